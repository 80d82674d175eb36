/*
 * Shows a forge tile with a level number, an optional free-refresh marker and a look that depends
 * on the shop discount. Refresh picks the elite or normal style from the account's permanent item
 * discount or from IsAdvertisement. When UseSpecialNotifications is set, it compares Level with
 * the player's level, colours the level number and marks the tile as below par. UpdateControl then
 * pulses the wheel while the tile is below par. The two popup methods build a cloned tile from
 * this one's settings and show it in a hint popup or in a permanent-discount popup.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using BralaVan;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class SarielsForgeTile : BaseTile
    {
        #region Properties

        bool hasFreeRefresh;
        /// <summary>
        /// Setting this refreshes the tile at once, so references must already be assigned. The
        /// other settings on the tile should be in place first, or the automatic refresh uses old
        /// values.
        /// </summary>
        public bool HasFreeRefresh { get { return hasFreeRefresh; } set { hasFreeRefresh = value; Refresh(); } }

        /// <summary>
        /// Shown as text and compared with the player's level in Refresh.
        /// </summary>
        public int Level { get; set; }

        #endregion

        #region Constructors

        public SarielsForgeTile() 
            : this(false)
        { }
        public SarielsForgeTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "ForgeLevelTile";
            hasFreeRefresh = false;
            IsAdvertisement = false;
        }

        #endregion

        #region References
        /// <summary>
        /// Reference to text field controller
        /// </summary>
        public Label TextLabel;
        Panel forgingWheelPanel;
        Label levelNumberLabel;
        Label refreshLabel;
        Panel refreshIconPanel;
        #endregion

        #region Pulsate stuff

        /// <summary>
        /// Set only by Refresh, and only true when special notifications are on and the player's
        /// level is above Level. It turns the pulse animation on.
        /// </summary>
        bool levelBelowPar;
        public bool LevelBelowPar { get { return levelBelowPar; } }
        public bool UseSpecialNotifications { get; set; }
        /// <summary>
        /// Advertisement copies always get the elite look, lose the bottom panel and show the VIP
        /// text.
        /// </summary>
        public bool IsAdvertisement { get; set; }

        /// <summary>
        /// Direction of the pulse. It flips each time the angle reaches 0 or 360.
        /// </summary>
        bool notificationPulseOutwards = false;
        float notificationScaleAngle = 0.0f;

        protected override void UpdateControl()
        {
            base.UpdateControl();
            // The angle moves by 270 times Time.Delta per update and bounces between 0 and 360.
            // Because |sin| is between 0 and 1, the scale swings between 0.83 and about 0.913.
            if (levelBelowPar)
            {
                if (notificationPulseOutwards)
                    notificationScaleAngle += Time.Delta * 270.0f;
                else
                    notificationScaleAngle -= Time.Delta * 270.0f;

                if (notificationScaleAngle > 360.0f)
                {
                    notificationScaleAngle = 360.0f;
                    notificationPulseOutwards = false;
                }
                else if (notificationScaleAngle < 0.0f)
                {
                    notificationScaleAngle = 0.0f;
                    notificationPulseOutwards = true;
                }
                forgingWheelPanel.Scale = MathHelper.Abs(MathHelper.Sin(notificationScaleAngle)) / 12.0f + 0.83f;
            }
        }
        #endregion

        #region Initialization

        Panel bottomPanel;

        /// <summary>
        /// Gets references to visible controls
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            forgingWheelPanel = GetChild<Panel>("EssenceBorder");
            levelNumberLabel = GetChild<Label>("LevelNumber");
            TextLabel = GetChild<Label>("LevelLabel");
            refreshIconPanel = GetChild<Panel>("GoldIcon");
            refreshLabel = GetChild<Label>("GoldPrice");
            bottomPanel = GetChild<Panel>("Bottom");
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            this.detailsPopup = Program.RootScene.GetUIInstance<SarielsHintPopup>();
        }
        #endregion

        #region Refresh

        public override void Refresh()
        {
            base.Refresh();
            // Either an active discount or advertisement mode selects the elite look. Otherwise
            // the normal look is used.
            if (this.IsShopDiscounted() || this.IsAdvertisement)
            {
                this.DefaultMaterial.BlendColor = TileColor_Anthracite;
                this.forgingWheelPanel.DefaultMaterial.Name = "ForgingWheelElite";
            }
            else
            {
                this.DefaultMaterial.BlendColor = TileColor_Brown;
                this.forgingWheelPanel.DefaultMaterial.Name = "ForgingWheel";
            }
            this.bottomPanel.Visible = !this.IsAdvertisement;
            // The marker's icon and label are always shown or hidden together.
            if (hasFreeRefresh)
            {
                refreshIconPanel.Visible = true;
                refreshLabel.Visible = true;
            }
            else
            {
                refreshLabel.Visible = false;
                refreshIconPanel.Visible = false;
            }


            // Without a scene or player, there is no level to compare against, so the level text
            // and notification state stay as they were.
            if (this.rootScene == null || this.rootScene.Player == null)
            {
                return;
            }
            this.levelNumberLabel.Text = this.Level.ToString();
            if (UseSpecialNotifications)
            {
                if (this.rootScene.Player.Level > this.Level)
                {
                    // Example: tile level 5 with player level 7 gives a difference of 2, so the
                    // number is red. Player level 6 gives a difference of 1, so it is yellow. The
                    // tile counts as below par in both cases.
                    if (this.rootScene.Player.Level - this.Level > 1)
                        this.levelNumberLabel.FontColor = Color.Red;
                    else if (this.rootScene.Player.Level - this.Level > 0)
                        this.levelNumberLabel.FontColor = Color.Yellow;

                    this.levelBelowPar = true;
                    TextLabel.Text = Localization.Get("tilecontent_sariels_forge_low_level");
                }
                else
                {
                    // A tile at or above the player's level does not pulse and shows white text.
                    // The text depends on the discount.
                    this.levelBelowPar = false;
                    this.levelNumberLabel.FontColor = Color.White;
                    if (this.IsShopDiscounted())
                    {
                        TextLabel.Text = Localization.Get("tilecontent_sariels_forge_vip");
                    }
                    else
                    {
                        TextLabel.Text = Localization.Get("tilecontent_sariels_forge");
                    }
                }
                // Applied after the level check, so advertisement copies always show the VIP text,
                // even when below par.
                if (this.IsAdvertisement)
                {
                    TextLabel.Text = Localization.Get("tilecontent_sariels_forge_vip");
                }
            }
            else
            {
                this.levelBelowPar = false;
                this.levelNumberLabel.FontColor = Color.White;
                // With notifications off, the wheel's scale is reset to 1, because a pulse could
                // have left it at any value in its range.
                this.forgingWheelPanel.Scale = 1.0f;
            }
        }

        private bool IsShopDiscounted()
        {
            // Any discount level above zero counts as discounted.
            return this.rootScene.AccountData.PermanentItemDiscountLevel > 0;
        }
        #endregion

        #region Interactions

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            SarielsHintPopup popup = this.detailsPopup as SarielsHintPopup;
            SarielsForgeTile clonedTile = Program.RootScene.GetClonedTile<SarielsForgeTile>();
            // Level is copied before HasFreeRefresh because that setter refreshes the clone, and
            // the refresh should already see the copied level.
            clonedTile.Level = this.Level;
            clonedTile.HasFreeRefresh = this.HasFreeRefresh;
            popup.LeftCard = clonedTile;
            // Makes the clone inactive so the copy shown in the popup is display-only.
            popup.LeftCard.Active = false;
            popup.HeaderText = Localization.Get("popuphead_sariels_forge");
            popup.DetailText = Localization.Get("popuptext_sariels_forge");
            // The popup's card and texts are filled in before the base handler is called.
            base.OnOpenDetailsPopup(sender);
        }

        public void OpenPermanentDiscountPopup()
        {

            PermaItemDetailPopup popup = rootScene.GetUIInstance<PermaItemDetailPopup>();
            SarielsForgeTile leftCard = rootScene.GetClonedTile<SarielsForgeTile>();
            leftCard.Level = this.Level;
            leftCard.HasFreeRefresh = this.HasFreeRefresh;
            // HasFreeRefresh has already refreshed the clone, but only before these flags were
            // copied. That is why Refresh is called again below.
            leftCard.UseSpecialNotifications = this.UseSpecialNotifications;

            if (!this.IsShopDiscounted())
            {
                // Without a discount, the card is shown in advertisement mode, giving it the elite
                // look and VIP text of what the discount offers.
                leftCard.IsAdvertisement = true;
            }

            leftCard.Refresh();
            popup.LeftCard = leftCard;
            popup.HeaderText = Localization.Get("popuphead_permanent_itemdiscount");
            popup.DetailText = Localization.Get("popuptext_permanent_itemdiscount");
            // Any open popup is closed first, so only the permanent-discount popup is shown.
            if (rootScene.IsAnyPopupOpen())
            {
                rootScene.ClosePopupScene();
            }
            rootScene.OpenPopupScene(popup);
        }
        #endregion
    }
}
