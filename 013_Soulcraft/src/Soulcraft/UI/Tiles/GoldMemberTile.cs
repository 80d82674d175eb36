/*
 * Shows the account's gold membership status on a tile and opens an info popup about it.
 * AssignReferences finds the text label and then refreshes at once, so Refresh can write to that
 * label. Refresh picks the text and the tint from AccountData.Premium. Opening the details builds
 * a separate, refreshed and inactive copy of the tile for the popup's left card, then hands off to
 * the base popup logic.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.Billing;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class GoldMemberTile : BaseTile
    {
        #region Fields

        private Label textBlock;


        #endregion

        #region Construction

        public GoldMemberTile()
            : this(false)
        {
        }

        public GoldMemberTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "GoldMemberTile";
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            // Must be assigned before the Refresh call below, because Refresh writes this label's
            // text.
            this.textBlock = GetChild<Label>("TextBlock", true);

            this.Refresh();
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = Program.RootScene.GetUIInstance<GoldMemberInfoPopup>();
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            GoldMemberInfoPopup popup = this.detailsPopup as GoldMemberInfoPopup;
            if (popup != null)
            {
                // The popup shows a clone rather than this tile; the clone is refreshed so its
                // text and tint match the current premium state, and it is marked inactive.
                GoldMemberTile tile = Program.RootScene.GetClonedTile<GoldMemberTile>();
                tile.Refresh();
                tile.Active = false;
                popup.LeftCard = tile;

                popup.StartPlayingWhenClosed = false;

                // Base only runs when the popup is a GoldMemberInfoPopup, so with any other popup,
                // or none, nothing opens.
                base.OnOpenDetailsPopup(sender);
            }
        }

        public override void Refresh()
        {
            // Premium accounts get the active text on blue and all others get the hearts text on
            // light red; base.Refresh runs after the tint is set.
            if (Program.RootScene.AccountData.Premium)
            {
                this.textBlock.Text = Localization.Get("tilecontent_gold_member_active");
                this.DefaultMaterial.BlendColor = TileColor_Blue;
            }
            else
            {
                this.textBlock.Text = Localization.Get("tilecontent_gold_member_hearts");
                this.DefaultMaterial.BlendColor = TileColor_LightRed;
            }

            base.Refresh();
        }

        /// <summary>
        /// Public entry into the protected popup handler, so code outside the tile can open the
        /// info popup directly.
        /// </summary>
        public void ForceOpenPopup(BaseElement sender)
        {
            this.OnOpenDetailsPopup(sender);
        }
        #endregion
    }
}
