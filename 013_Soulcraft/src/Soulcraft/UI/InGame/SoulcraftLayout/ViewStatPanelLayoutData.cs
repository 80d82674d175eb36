/*
 * Layout settings for a ViewStatPanel: each property setter records that its value was given, and
 * Apply first applies the base layout data, then copies only the given values onto the panel, so
 * unset settings leave the panel's own values alone.
 */
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class ViewStatPanelLayoutData : LayoutData
    {
        private Material statIconMaterial = null;
        /// <summary>
        /// A separate flag lets an explicitly assigned null material still override the panel,
        /// which a null check alone could not tell apart from unset.
        /// </summary>
        private bool isStatIconMaterialSet = false;

        private Size statIconSize = Size.Zero;
        private bool isStatIconSizeSet = false;

        public Material StatIconMaterial {
            get => statIconMaterial;
            set
            {
                statIconMaterial = value;
                isStatIconMaterialSet = true;
            }
        }

        public Size StatIconSize {
            get => statIconSize;
            set
            {
                statIconSize = value;
                isStatIconSizeSet = true;
            }
        }

        public ViewStatPanelLayoutData()
        {
            statIconMaterial = null;
            isStatIconMaterialSet = false;

            statIconSize = Size.Zero;
            isStatIconSizeSet = false;
        }

        public override void Apply(BaseElement element)
        {
            base.Apply(element);

            // Elements of any other type receive only the base layout settings.
            if (element is ViewStatPanel panel)
            {
                if (isStatIconMaterialSet)
                {
                    panel.StatIconMaterial = this.StatIconMaterial;
                }

                if (isStatIconSizeSet)
                {
                    panel.StatIconSize = this.StatIconSize;
                }
            }
        }
    }
}
