/*
 * Displays one purchasable gold package on a tile: its price, gold amount, bonus and
 * gold-membership badges, and a tint chosen by package id. Setting GoldPackage re-runs Refresh,
 * which reads the package and writes to the child controls found in AssignReferences, so those
 * references must be assigned before a package is set. UpdateControl changes the membership
 * badge's scale on every update. The details popup compares this package's gold against the rate
 * of the first normal package to report comparable bonus gold. BuyGold does not buy directly; it
 * queues a purchase command on the gold packs page.
 */
using System.Globalization;
using Delta.Platforms.MonoDroid;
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
using BralaVan;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class GoldTile : BaseTile
    {
        #region Fields

        /// <summary>
        /// WobbleSpeed multiplies Time.Milliseconds inside the sine, and WobbleRange is the size of
        /// the per-update scale step; small devices use 2.5 times that range (0.005).
        /// </summary>
        const float WobbleSpeed = 0.5f;
        const float WobbleRange = 0.002f;

        private SoulcraftGoldPackage goldPackage;

        private Panel goldPicturePanel;
        private Panel popuplarPanel;
        private Panel bonusGoldPanel;
        private Label bonusGoldValue;
        private Label goldPriceLabel;
        private Panel offerPanel;

        /// <summary>
        /// Copy of the package's BonusPercent taken in Refresh and used for the bonus label and for
        /// the popup texts.
        /// </summary>
        private int bonusPercent;

        private Panel goldMemberPanel;
        private Label goldMemberLabel;

        #endregion

        #region Properties

        public SoulcraftGoldPackage GoldPackage
        {
            get
            {
                return this.goldPackage;
            }

            set
            {
                // The setter refreshes at once, so the package must not be null and the child
                // references must already be assigned.
                this.goldPackage = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// This class only copies this value onto the popup's clone.
        /// </summary>
        public bool IsPromotional { get; set; }

        #endregion

        #region Construction

        public GoldTile()
            : this(false)
        {
        }

        public GoldTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "GoldTile";
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.goldPicturePanel = GetChild<Panel>("GoldPicture", true);
            this.popuplarPanel = GetChild<Panel>("OfferLeft", true);
            this.bonusGoldPanel = GetChild<Panel>("OfferRight", true);
            this.bonusGoldValue = GetChild<Label>("OfferRightLabel", true);
            this.goldPriceLabel = GetChild<Label>("GoldPrice", true);
            this.offerPanel = GetChild<Panel>("OfferPanel", true);
            this.goldMemberPanel = GetChild<Panel>("GoldMemberPanel", true);
            this.goldMemberLabel = GetChild<Label>("GoldMemberLabel", true);

            // The popup used by OnOpenDetailsPopup; if it is not a GoldDetailPopup, the details
            // handler does nothing.
            this.detailsPopup = Program.RootScene.GetUIInstance<GoldDetailPopup>();
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Each update adds a sine-based offset to the badge's current scale, so the change is
            // relative rather than an absolute size; small devices get a 2.5 times larger step.
            if (this.goldMemberPanel != null)
            {
                if (SystemInformation.IsSmallDevice == true)
                {
                    this.goldMemberPanel.Scale += MathHelper.Sin(Time.Milliseconds * WobbleSpeed) * WobbleRange * 2.5f;
                }
                else
                {
                    this.goldMemberPanel.Scale += MathHelper.Sin(Time.Milliseconds * WobbleSpeed) * WobbleRange;
                }
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            this.goldPriceLabel.Text = this.goldPackage.LocalizedPrice;

            this.popuplarPanel.Visible = this.goldPackage.IsPopular;

            // Packages with an amount of zero or less show the "become" title instead of an
            // amount. Amounts are grouped in the current culture, e.g. 12000 shows as 12,000 in an
            // English culture.
            string valueText = "";
            if (goldPackage.Amount.GetValue() > 0)
            {
                valueText = Localization.Get("tilehead_gold_amount", goldPackage.Amount.GetValue().ToString("N0", CultureInfo.CurrentCulture.NumberFormat));
            }
            else
            {
                valueText = Localization.Get("tilehead_gold_become");
            }
            this.titleLabel.Text = valueText;

            // A positive BonusPercent turns on both the bonus badge and the offer panel.
            bool isPromotion = this.goldPackage.BonusPercent > 0;

            this.bonusGoldPanel.Visible = isPromotion;
            this.offerPanel.Visible = isPromotion;

            this.goldMemberLabel.Visible = goldPackage.Amount.GetValue() > 0 ? isPromotion : true;

            if (this.GoldPackage.GivesGoldmembership)
            {
                this.goldMemberLabel.Text = Localization.Get("tilehead_gold_member");
            }
            else
            {
                this.goldMemberLabel.Text = Localization.Get("tilecontent_no_gold_membership");
            }
            this.goldMemberLabel.Visible = true;
            this.bonusPercent = this.goldPackage.BonusPercent;

            // The gold picture uses a material name that the package manager derives from the
            // package id.
            this.goldPicturePanel.DefaultMaterial.Name = SoulcraftGoldPackageManager.ProductToMaterialName(this.goldPackage.PackageId);
         
            // Membership packages are tinted by id: gold4 and gold5 are purple, gold6 is
            // anthracite and any other id is brown. Packages without membership use the origin
            // tint.
            if (this.goldPackage.GivesGoldmembership)
            {
                switch (this.goldPackage.PackageId)
                {
                    case "gold4":
                    case "gold5":
                        DefaultMaterial.BlendColor = TileColor_Purple;
                        break;
                    case "gold6":
                        DefaultMaterial.BlendColor = TileColor_Anthracite;
                        break;
                    default:
                        DefaultMaterial.BlendColor = TileColor_Brown;
                        break;
                }
            }
            else
            {
                DefaultMaterial.BlendColor = TileColor_Origin;
            }

            // The badge that UpdateControl scales is visible only for membership packages.
            this.goldMemberPanel.Visible = this.goldPackage.GivesGoldmembership;
            // The bonus label receives bonusPercent as plain integer text through the localized
            // format, e.g. "20" for a 20 percent bonus.
            this.bonusGoldValue.Text = Localization.Get("tilecontent_gold_percent", this.bonusPercent.ToString());
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            GoldDetailPopup popup = this.detailsPopup as GoldDetailPopup;
            if (popup != null)
            {
                // The popup displays a clone; assigning GoldPackage refreshes the clone through
                // the property setter.
                GoldTile tile = Program.RootScene.GetClonedTile<GoldTile>();
                tile.GoldPackage = this.goldPackage;
                tile.IsPromotional = IsPromotional;
                popup.LeftCard = tile;

                // The first entry of UsedNormalProductIndices sets the reference rate in gold per
                // price unit, and bonus gold is this amount minus what this price would buy at
                // that rate. E.g. 1000 gold for 2.0 gives 500 per unit, so 6000 gold for 10.0
                // shows 6000 - 5000 = 1000; the bought part is truncated to a whole number.
                SoulcraftGoldPackage basePackage = SoulcraftGoldPackageManager.ProductByIndex(SoulcraftGoldPackageManager.UsedNormalProductIndices[0]);
                double perfectGoldVsEuroRate = (long)basePackage.Amount / basePackage.DollarPrice;
                long comparableBonusGold = (long)this.goldPackage.Amount - (long)(this.goldPackage.DollarPrice * perfectGoldVsEuroRate);

                popup.HeaderText = Localization.Get("popuphead_gold_amount", goldPackage.Amount.ToString());
                // A membership package with gold lists its amount, bonus percent and comparable
                // bonus. A membership-only package replaces the header and lists four advantages.
                // A package without membership uses the no-goldmember text with the same three
                // values.
                if (this.goldPackage.GivesGoldmembership)
                {
                    if (goldPackage.Amount.GetValue() > 0)
                    {
                        popup.DetailText = Localization.Get("popuptext_gold1", this.goldPackage.Amount.ToString(), this.bonusPercent.ToString(), comparableBonusGold.ToString());
                    }
                    else
                    {
                        popup.HeaderText = Localization.Get("popuphead_gold_goldmember_only");

                        string advantages = "";
                        for (int i = 0; i < 4; i++)
                        {
                            // Advantage keys run from 1 to 4. Each one is followed by the literal
                            // two-character text backslash-n, because the source escapes the
                            // backslash.
                            advantages += Localization.Get("popuptext_goldmember_advantage" + (i + 1)) + "\\n";
                        }

                        popup.DetailText = Localization.Get("popuptext_gold_goldmember_only") + "\\n\\n" + advantages;
                    }
                }
                else
                {
                    popup.DetailText = Localization.Get("popuptext_gold_no_goldmember", this.goldPackage.Amount.ToString(), this.bonusPercent.ToString(), comparableBonusGold.ToString());
                }

                

                // Reached only when the cast succeeded, so a missing or different popup opens
                // nothing.
                base.OnOpenDetailsPopup(sender);
            }
        }

        /// <summary>
        /// Purchases go through the gold packs page as a Purchase command carrying the package id,
        /// so the page, not this tile, acts on it.
        /// </summary>
        internal void BuyGold()
        {
            GoldPacksPage goldPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
            goldPage.AddCommand(new CommandOne<GoldPacksMessage, string>(GoldPacksMessage.Purchase, this.GoldPackage.PackageId));
        }

        #endregion
    }
}
