/*
 * Shows the result of a craft: the crafted item's name and picture, the essence used, the buff
 * gained or an "updated" note, and one dot per buff slot. Refresh hides the path, offer,
 * weak-label, arrow and bottom elements of the shared "ItemTile" content, then fills the rest from
 * CraftedItem, CraftedEssence and CraftedBuff. CraftedItem must be set before Refresh, which reads
 * it without a null check.
 */
#region

using Soulcraft.AttributeModifiers;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;

#endregion

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class CraftResultTile : BaseTile
    {
        #region Constructors

        public CraftResultTile()
            : this(false)
        {
        }

        public CraftResultTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Reuses the "ItemTile" content, which is why several of its elements are bound only
            // to be hidden.
            contentName = "ItemTile";
        }

        #endregion

        #region Members

        private Panel pathPanel;

        private Panel itemPicturePanel;

        private Panel buffPanel;
        private Label buffValueLabel;

        private Label buffNameLabel;

        private Panel dotPanel;
        private Panel dot1Panel;
        private Panel dot2Panel;
        private Panel dot3Panel;
        private Panel dot4Panel;

        private Panel offerPanel;

        private Label weakLabel;

        private Panel arrowPanel;

        private Panel goldmemberPanel;

        private Panel bottomPanel;

        public Item CraftedItem { get; set; }
        public EssenceType CraftedEssence { get; set; }
        public BaseBuff CraftedBuff { get; set; }

        #endregion

        public override void AssignReferences()
        {
            base.AssignReferences();

            pathPanel = GetChild<Panel>("PathPanel");

            itemPicturePanel = GetChild<Panel>("ItemPicture");

            buffPanel = GetChild<Panel>("BuffPanel");
            buffValueLabel = GetChild<Label>("Value");

            buffNameLabel = GetChild<Label>("Buff");

            dotPanel = GetChild<Panel>("DotPanel");
            dot1Panel = GetChild<Panel>("Dot1");
            dot2Panel = GetChild<Panel>("Dot2");
            dot3Panel = GetChild<Panel>("Dot3");
            dot4Panel = GetChild<Panel>("Dot4");

            offerPanel = GetChild<Panel>("OfferPanel");

            weakLabel = GetChild<Label>("WeakLabel");

            arrowPanel = GetChild<Panel>("Arrow");

            goldmemberPanel = GetChild<Panel>("GoldmemberPanel");

            bottomPanel = GetChild<Panel>("Bottom");
        }

        public override void Refresh()
        {
            base.Refresh();

            // These parts of the shared content have no meaning for a craft result, so they are
            // hidden on every refresh.
            pathPanel.Visible = false;
            offerPanel.Visible = false;
            weakLabel.Visible = false;
            arrowPanel.Visible = false;
            bottomPanel.Visible = false;

            Title = CraftedItem.Name;

            itemPicturePanel.DefaultMaterial.Name = CraftedItem.MaterialName;
            
            // The gold-member panel shows the picture of the essence that was spent.
            goldmemberPanel.DefaultMaterial.Name = "Essence" + CraftedEssence;

            // A null CraftedBuff stands for an upgrade without a new buff, as a Light craft
            // produces, so a generic "updated" text is shown with an empty value.
            if (CraftedBuff != null)
            {
                buffNameLabel.Text = Localization.Get(CraftedBuff.Name + "_short");
                buffValueLabel.Text = CraftedBuff.GetDisplayValue();
            }
            else
            {
                buffNameLabel.Text = Localization.Get("tilecontent_updated");
                buffValueLabel.Text = "";
            }

            // With no buffs the dots are not touched at all and keep whatever materials they had.
            var buffCount = CraftedItem.BuffList.Count;
            if (buffCount > 0)
            {
                SetBuffDot(buffCount, 4, dot4Panel);
                SetBuffDot(buffCount, 3, dot3Panel);
                SetBuffDot(buffCount, 2, dot2Panel);
                SetBuffDot(buffCount, 1, dot1Panel);
            }
        }

        /// <summary>
        /// Slots up to count are full and the rest empty, and every dot gets the colour for the
        /// total count: a count of 3 fills dots 1 to 3, leaves dot 4 empty and tints all four
        /// purple. Counts outside 1 to 4 keep the existing colour, and a missing panel is skipped.
        /// </summary>
        private void SetBuffDot(int count, int slot, Panel panel)
        {
            if (panel != null)
            {
                if (count >= slot)
                {
                    panel.DefaultMaterial.Name = "ItemDotFull";
                }
                else
                {
                    panel.DefaultMaterial.Name = "ItemDotEmpty";
                }
                switch (count)
                {
                    case 1:
                        panel.DefaultMaterial.BlendColor = Color.White;
                        break;
                    case 2:
                        panel.DefaultMaterial.BlendColor = TileColor_Blue;
                        break;
                    case 3:
                        panel.DefaultMaterial.BlendColor = TileColor_Purple;
                        break;
                    case 4:
                        panel.DefaultMaterial.BlendColor = TileColor_Gold;
                        break;
                }
            }
        }
    }
}
