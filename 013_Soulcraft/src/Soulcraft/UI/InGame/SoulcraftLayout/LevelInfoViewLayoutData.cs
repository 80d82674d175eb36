/*
 * Applies the base layout to an element, then sets up its custom elements only when that element
 * is a LevelInfoView.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Scenes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class LevelInfoViewLayoutData : LayoutData
    {
        public LevelInfoViewLayoutData()
        {
        }

        public override void Apply(BaseElement element)
        {
            base.Apply(element);

            // Any other element type gets just the base layout.
            LevelInfoView myInfo = element as LevelInfoView;
            if (myInfo != null)
            {
                myInfo.InitializeCustomElements();
            }
        }
    }
}
