/*
 * Shows the account's vault gold on a tile that is tinted by premium status, and opens a vault
 * info popup when its details are requested. Refresh reads Premium and VaultGold from the root
 * scene's account data each time, so rootScene must be available. The details handler refreshes a
 * cloned tile, puts it into a VaultInfoPopup with fixed texts and opens that popup.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class VaultTile : BaseTile
    {
        #region Constructors

        public VaultTile()
            : this(false)
        { }
        public VaultTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "VaultTile";
            // The constructor turns off the details button for every vault tile.
            this.showDetailsButton = false;
        }

        #endregion

        #region References
        protected Label amountLabel;
        protected Label goldMemberLabel;
        protected Panel goldIcon;

        protected Panel picturePanel;
        protected Label descriptionLabel;
        protected Panel infoIcon;
        protected Label infoLabel;
        protected Panel claimedPicturePanel;
        protected Panel pathPanel;
        #endregion

        #region Initialization

        public override void AssignReferences()
        {
            base.AssignReferences();
            amountLabel = GetChild<Label>("GoldAmount");
            goldMemberLabel = GetChild<Label>("GoldMemberLabel");
            goldIcon = GetChild<Panel>("GoldIcon");
            picturePanel = GetChild<Panel>("RewardPicture");
            descriptionLabel = GetChild<Label>("InfoLabel");
            infoIcon = GetChild<Panel>("GoldMemberIcon");
            infoLabel = GetChild<Label>("GoldmemberLabel");
            claimedPicturePanel = GetChild<Panel>("ClaimedPicture");
            pathPanel = GetChild<Panel>("PathPanel");
        }

        #endregion

        #region Refresh
        public override void Refresh()
        {
            base.Refresh();
            // Premium accounts get a dark green tint and all others get light red.
            if (rootScene.AccountData.Premium)
            {
                this.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
            }
            else
            {
                this.DefaultMaterial.BlendColor = BaseTile.TileColor_LightRed;
            }
            // The amount is read again on every refresh. Changes to the vault gold appear only
            // after the next Refresh.
            amountLabel.Text = rootScene.AccountData.VaultGold.ToString();
			titleLabel.Text = Localization.Get("tilehead_vault");
            descriptionLabel.Text = Localization.Get("tilecontent_sariels_vault");
            picturePanel.DefaultMaterial.Name = "SarielsVault";
        }
        #endregion
        #region Interactions

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            base.OnOpenDetailsPopup(sender);
            VaultTile leftCard = rootScene.GetClonedTile<VaultTile>();
            leftCard.Refresh();
            // The popup is looked up again on each open instead of in InitializeCustomElements,
            // and its card and texts are set before it is opened.
            detailsPopup = rootScene.GetUIInstance<VaultInfoPopup>();
            (detailsPopup as VaultInfoPopup).LeftCard = leftCard;
            detailsPopup.HeaderText = Localization.Get("popuphead_vault_info");
            detailsPopup.DetailText = Localization.Get("popuptext_vault_info");

            // Opened directly, without closing any popup that may already be open.
            rootScene.OpenPopupScene(detailsPopup);
        }
        #endregion
    }
}
