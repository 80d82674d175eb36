/*
 * Presents a tile for entering a redeem code and passes a submitted code on to the gold-packs
 * page. Refresh gives the tile a fixed picture and text and hides the bottom panel. Opening the
 * details shows a RedeemCodePopup with a freshly refreshed copy of this tile as its left card.
 * RedeemCode queues the code as a command on the GoldPacksPage instance, which does the actual
 * redemption.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class RedeemCodeTile : BaseTile
    {
        #region Constructors

        public RedeemCodeTile() 
            : this(false)
        { }
        public RedeemCodeTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "RedeemCodeTile";
        }

        #endregion

        #region References
        /// <summary>
        /// Reference to text field controller
        /// </summary>
        Label infoLabel;

        /// <summary>
        /// Picture area. Refresh always sets it to the redeem-code image.
        /// </summary>
        Panel picturePanel;
        /// <summary>
        /// Bottom strip of the tile. It is hidden on every refresh.
        /// </summary>
        Panel bottomPanel;
        #endregion

        #region Initialization

        /// <summary>
        /// Gets references to visible controls
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            picturePanel = GetChild<Panel>("GoldPicture");
            infoLabel = GetChild<Label>("FreeGoldLabel");
            bottomPanel = GetChild<Panel>("Bottom");
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            // The popup is looked up once here and reused by OnOpenDetailsPopup, which casts it
            // back to RedeemCodePopup.
            this.detailsPopup = rootScene.GetUIInstance<RedeemCodePopup>();
        }
        #endregion

        #region Refresh

        public override void Refresh()
        {
            base.Refresh();
            picturePanel.DefaultMaterial.Name = "Redeemcode";
            infoLabel.Text = Localization.Get("tilecontent_redeem_code");
            this.bottomPanel.Visible = false;
        }
        #endregion

        #region Interactions

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            base.OnOpenDetailsPopup(sender);
            // A separate cloned tile is used as the popup's left card, so this tile is not moved
            // into the popup.
            var leftCard = rootScene.GetClonedTile<RedeemCodeTile>();
            leftCard.Refresh();
            RedeemCodePopup popup = this.detailsPopup as RedeemCodePopup;
            if (popup != null && leftCard != null)
            {
                popup.LeftCard = leftCard;
                // If a popup scene is open at this point, it is closed and the RedeemCodePopup is
                // opened again, so it appears with the left card just assigned.
                if (rootScene.IsAnyPopupOpen())
                {
                    rootScene.ClosePopupScene();
                    rootScene.OpenPopupScene(popup);
                }
            }
        }
        /// <summary>
        /// Does not redeem anything itself. It wraps the code in a RedeemCode command for the
        /// gold-packs page to process.
        /// </summary>
        internal void RedeemCode(string redeeemCode)
        {
            GoldPacksPage page = rootScene.GetUIInstance<GoldPacksPage>();

            page.AddCommand(new CommandOne<GoldPacksMessage, string>(GoldPacksMessage.RedeemCode, redeeemCode));
        }
        #endregion
    }
}
