namespace Soulcraft.UI.Tiles
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Billing;
    using Soulcraft.Booster;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.Entities.Environment.LifeTimeEntities;
    using Soulcraft.Helpers;
    using Soulcraft.Player;
    using System;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Tracker;
    using static BralaVan.Application;
    using static Soulcraft.UI.Tiles.FreeGoldTile;
    using Soulcraft.Tutorial;

    /// <summary>
    /// Tile showing an essence with its buffs and crafting cost.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class EssenceTile : BaseTile
    {
        private Label amountLabel;

        private Label buffInfoLabel;

        private Label essenceCostLabel;

        private Panel essencePanel;

        private Panel essenceIconPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="EssenceTile"/> class.
        /// </summary>
        public EssenceTile()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EssenceTile"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// Flag whether to construct from content.
        /// </param>
        public EssenceTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "ForgeTile";
            this.TileLayout = LayoutType.Default;
        }

        /// <summary>
        /// Gets or sets essence type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public EssenceType Type { get; set; }

        /// <summary>
        /// Gets or sets cost to craft this stone.
        /// </summary>
        /// <value>
        /// Cost to craft this stone.
        /// </value>
        public SecureLong CraftingCost { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether whether to hide the essence amount.
        /// </summary>
        /// <value>
        /// A value indicating whether whether to hide the essence amount.
        /// </value>
        public bool HideEssenceAmount { get; set; }

        /// <summary>
        /// Gets or sets RewardAmount.
        /// </summary>
        /// <value>
        /// Representing RewardAmount.
        /// </value>
        public int RewardAmount { get; set; }

        /// <summary>
        /// Gets or sets the TileLayout.
        /// </summary>
        public LayoutType TileLayout { get; set; }

        /// <summary>
        /// This method is called when it is time to assign references to all presentation elements.
        /// </summary>
        /// <see cref="BaseElement.AssignReferences"/>
        public override void AssignReferences()
        {
            base.AssignReferences();
            this.amountLabel = this.GetChild<Label>("RuneCount");
            this.buffInfoLabel = this.GetChild<Label>("TextLabel");
            this.essenceCostLabel = this.GetChild<Label>("EssenceNumber");
            this.essencePanel = this.GetChild<Panel>("EssencePicture");
            this.essenceIconPanel = this.GetChild<Panel>("EssenceIcon");
        }

        /// <summary>
        /// Initializes custom elements.
        /// </summary>
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = this.rootScene.GetUIInstance<EssenceInfoPopup>();
        }

        /// <summary>
        /// Refresh tile.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            this.Title = Localization.Get("tilehead_essence") + " " + Localization.Get("essence_" + this.Type.ToString().ToLower());
            if (this.Type == EssenceType.Light)
            {
                this.buffInfoLabel.Text = Localization.Get("tilecontent_essence_buffs_light");
            }
            else
            {
                // The label text contains a backslash followed by n rather than a newline; the
                // line break depends on how the label renders that sequence. Light essence lists
                // no random buffs.
                this.buffInfoLabel.Text = Localization.Get("tilecontent_essence_buffs_random") + "\\n";

                switch (this.Type)
                {
                    case EssenceType.Fire:
                        this.buffInfoLabel.Text +=
                              Localization.Get("buff_damage_short") + "\\n" +
                              Localization.Get("buff_critdamage_short") + "\\n" +
                              Localization.Get("buff_critchance_short");
                        break;
                    case EssenceType.Earth:
                        this.buffInfoLabel.Text +=
                              Localization.Get("buff_health_short") + "\\n" +
                              Localization.Get("buff_armor_short") + "\\n" +
                              Localization.Get("buff_magicresist_short");
                        break;
                    case EssenceType.Water:
                        this.buffInfoLabel.Text +=
                              Localization.Get("buff_manainc_short") + "\\n" +
                              Localization.Get("buff_manareg_short") + "\\n" +
                              Localization.Get("buff_cooldown_short");
                        break;
                    case EssenceType.Air:
                        this.buffInfoLabel.Text +=
                              Localization.Get("buff_slowchance_short") + "\\n" +
                              Localization.Get("buff_stunchance_short") + "\\n" +
                              Localization.Get("buff_block_short");
                        break;
                }
            }

            this.essencePanel.DefaultMaterial.Name = "Essence" + this.Type.ToString();
            // During the essence popup tutorial step the owned amount is replaced by the cost
            // itself, showing "cost / cost" so the step reads as affordable whatever the player
            // owns.
            if (this.rootScene.Player.TutorialState == MenuTutorialState.Menu2_OpenEssencePopup)
            {
                this.essenceCostLabel.Text = this.CraftingCost.ToString() + " / " + this.CraftingCost.ToString();
            }
            else
            {
                // Essences is indexed by (int)Type - 1, so the first essence value must not map to
                // slot 0; a type whose value is 0 would throw here.
                this.essenceCostLabel.Text = this.rootScene.Player.Essences[(int)this.Type - 1].ToString() + " / " + this.CraftingCost.ToString();
            }

            // A zero crafting cost hides the "owned / cost" label; the reward and challenge
            // layouts below show it again with RewardAmount.
            this.essenceCostLabel.Visible = this.CraftingCost > 0;
            this.essenceIconPanel.DefaultMaterial.Name = "MiniEssence" + this.Type.ToString();

            // Reward and challenge layouts reuse the cost label for the reward amount and override
            // the essence title set above, so this block must run after the cost text is filled
            // in.
            if (this.TileLayout == LayoutType.Reward || this.TileLayout == LayoutType.ChallengeCurrent || this.TileLayout == LayoutType.ChallengeNext)
            {
                switch (this.TileLayout)
                {
                    case LayoutType.ChallengeCurrent:
                        this.Title = Localization.Get("tilehead_challenge_reward_current");
                        break;
                    case LayoutType.ChallengeNext:
                        this.Title = Localization.Get("tilehead_challenge_reward_next");
                        break;
                    case LayoutType.Reward:
                        this.Title = Localization.Get("tilehead_campaign_reward");
                        break;
                }

                this.amountLabel.Text = Localization.Get("tilehead_essence");
                this.amountLabel.Visible = true;
                this.essenceCostLabel.Text = this.RewardAmount.ToString();
                this.essenceCostLabel.Visible = true;
            }
            else
            {
                this.amountLabel.Visible = false;
            }

            // Greyscale returns before the normal colours are applied, so no later step can
            // restore white text or the type tint.
            if (this.GreyscaleOnly)
            {
                this.amountLabel.FontColor = Color.Grey;
                this.buffInfoLabel.FontColor = Color.Grey;
                this.essencePanel.DefaultMaterial.BlendColor = GreyScaleColor;
                this.essenceCostLabel.FontColor = Color.Grey;
                this.essenceIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;

                this.DefaultMaterial.BlendColor = GreyScaleColor;
                return;
            }

            if (this.rootScene.Player.TutorialState == MenuTutorialState.Menu2_OpenEssencePopup)
            {
                this.titleLabel.FontColor = Color.White;
                this.essenceCostLabel.FontColor = Color.White;
            }
            else
            {
                // The title turns gold only when the player cannot afford the craft and the amount
                // is not hidden; the cost label ignores HideEssenceAmount and still turns gold.
                this.titleLabel.FontColor = this.rootScene.Player.Essences[(int)this.Type - 1] < this.CraftingCost && !this.HideEssenceAmount ? Color.Gold : Color.White;
                this.essenceCostLabel.FontColor = this.rootScene.Player.Essences[(int)this.Type - 1] < this.CraftingCost ? Color.Gold : Color.White;
            }

            this.amountLabel.FontColor = Color.White;
            this.buffInfoLabel.FontColor = Color.White;
            this.essencePanel.DefaultMaterial.BlendColor = Color.White;
            this.essenceIconPanel.DefaultMaterial.BlendColor = Color.White;

            // The current challenge tint wins over the Light and other essence tints, so it
            // returns before them.
            if (this.TileLayout == LayoutType.ChallengeCurrent)
            {
                this.DefaultMaterial.BlendColor = TileColor_LightGreen;
                return;
            }

            if (this.Type == EssenceType.Light)
            {
                this.DefaultMaterial.BlendColor = TileColor_Gold;
            }
            else
            {
                this.DefaultMaterial.BlendColor = TileColor_Brown;
            }
        }

        /// <summary>
        /// Gets called when the opening popup button is triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup shows a clone, so the tile in the list keeps its own layout and state.
            // Only Type and TileLayout are copied; CraftingCost, RewardAmount and
            // HideEssenceAmount keep the clone's own values.
            EssenceTile tile = this.rootScene.GetClonedTile<EssenceTile>();
            tile.Type = this.Type;
            tile.TileLayout = this.TileLayout;

            EssenceInfoPopup popup = this.detailsPopup as EssenceInfoPopup;
            popup.LeftCard = tile;
            popup.HeaderText = Localization.Get("tilehead_essence") + " " + Localization.Get("tilehead_essence_" + this.Type.ToString().ToLower());
            popup.DetailText = Localization.Get("essence_" + this.Type.ToString().ToLower() + "_info");

            base.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// defines predefined essence challenge tile layouts.
        /// </summary>
        public enum LayoutType
        {
            /// <summary>
            /// Displays Essences reagular.
            /// </summary>
            Default,

            /// <summary>
            /// Displays Essences as Reward.
            /// </summary>
            Reward,

            /// <summary>
            /// Displays Essences as Previous Challenge requirement.
            /// </summary>
            ChallengeCurrent,

            /// <summary>
            /// Displays Essences as Challenge requirement.
            /// </summary>
            ChallengeNext
        }
    }

    /// <summary>
    /// the free gold tile.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class FreeGoldTile : BaseTile
    {
        /// <summary>
        /// the free gold type.
        /// </summary>
        public FreeGoldType Type;

        /// <summary>
        /// Gets or sets the free gold amount.
        /// </summary>
        public SecureLong FreeGoldAmount;

        /// <summary>
        /// Gets or sets the gold value modifier.
        /// </summary>
        /// <value>
        /// the gold value modifier.
        /// </value>
        public SecureLong GoldValueModifier;

        /// <summary>
        /// the is locked flag.
        /// </summary>
        public bool IsLocked;

        /// <summary>
        /// the is claimed flag.
        /// </summary>
        public bool IsClaimed;

        /// <summary>
        /// Indicates whether to show the next time the cliam will be available.
        /// </summary>
        public bool ShowNextClaimTime;

        private Panel goldPicturePanel;
        private Label goldAmount;

        private Panel lockedPanel;
        private Panel lockedIcon;
        private Label lockedLabel;

        private Panel freePanel;
        private Label freeGoldLabel;

        private Panel claimedPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeGoldTile"/> class.
        /// </summary>
        public FreeGoldTile()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeGoldTile"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// Flag whether to construct from content.
        /// </param>
        public FreeGoldTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "FreeGoldTile";
        }

        /// <summary>
        /// Gets or sets the gold package which was bought.
        /// </summary>
        /// <value>
        /// the gold package.
        /// </value>
        public SoulcraftGoldPackage GoldPackage { get; set; }

        /// <summary>
        /// This method is called when it is time to assign references to all presentation elements.
        /// </summary>
        /// <see cref="BaseElement.AssignReferences"/>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.goldPicturePanel = this.GetChild<Panel>("GoldPicture");
            this.goldAmount = this.GetChild<Label>("GoldAmount");

            this.lockedPanel = this.GetChild<Panel>("LockedPanel");
            this.lockedIcon = this.GetChild<Panel>("LockedIcon");
            this.lockedLabel = this.GetChild<Label>("LockedLabel");

            this.freePanel = this.GetChild<Panel>("FreePanel");
            this.freeGoldLabel = this.GetChild<Label>("FreeGoldLabel");

            this.claimedPanel = this.GetChild<Panel>("ClaimedPanel");
        }

        /// <summary>
        /// Initializes custom elements.
        /// </summary>
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = Program.RootScene.GetUIInstance<FreeItemPopup>();
        }

        /// <summary>
        /// Updates the tile state by the passed time period.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();

            // This runs every tick and replaces the label text that Refresh set, so only this
            // daily gold countdown changes over time.
            if (this.ShowNextClaimTime && this.Type == FreeGoldType.DailyGold)
            {
                // The countdown is shown only when the last sync succeeded and the device is
                // online; otherwise the label asks the player to log in.
                if (this.rootScene.LastSyncSuccessful && NetworkHelper.IsOnline())
                {
                    // Time left runs to the next UTC midnight, for example 14:20 UTC leaves 9:40.
                    // Hours drops whole days, which never occur here because the gap is under 24
                    // hours.
                    DateTime tomorrow = DateTime.UtcNow.AddDays(1).Date;
                    TimeSpan timeleft = tomorrow - DateTime.UtcNow;
                    this.freeGoldLabel.Text = Localization.Get("tilehead_gold_daily", new[] { this.GoldValueModifier.ToString() }) + " (" + timeleft.Hours + ":" + timeleft.Minutes.ToString("00") + ")";
                }
                else
                {
                    this.freeGoldLabel.Text = Localization.Get("tilehead_gold_daily", new[] { this.GoldValueModifier.ToString() }) + "\\n" + Localization.Get("tilecontent_gold_daily_login");
                }
            }
        }

        /// <summary>
        /// Refresh tile.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            switch (this.Type)
            {
                case FreeGoldType.DailyGold:
                    // Locked shows the locked panel and hides the free panel. Claimed only changes
                    // the picture and the locked texts, so a claimed tile that is not locked still
                    // shows the free panel.
                    this.lockedPanel.Visible = this.IsLocked;
                    this.freePanel.Visible = !this.IsLocked;
                    this.claimedPanel.Visible = false;

                    if (this.IsClaimed)
                    {
                        this.goldPicturePanel.DefaultMaterial.Name = "GoldpackFreeGained";
                        this.lockedIcon.DefaultMaterial.Name = "MiniOwned";
                        this.lockedLabel.Text = Localization.Get("tilestate_claimed");
                    }
                    else
                    {
                        this.goldPicturePanel.DefaultMaterial.Name = "GoldpackFree";
                    }

                    // Daily gold grows with the modifier up to a cap: modifier 3 gives 15 gold,
                    // modifier 6 gives 30, and 7 or more gives a flat 50 instead of 35.
                    if (this.GoldValueModifier < 7)
                    {
                        this.FreeGoldAmount = 5 * this.GoldValueModifier;
                    }
                    else
                    {
                        this.FreeGoldAmount = 50;
                    }

                    this.DefaultMaterial.BlendColor = this.IsLocked ? TileColor_BlueGray : TileColor_Brown;
                    this.freeGoldLabel.Text = Localization.Get("tilehead_gold_daily", new[] { this.GoldValueModifier.ToString() });
                    this.Title = Localization.Get("tilehead_gold_amount", new[] { this.FreeGoldAmount.ToString() });
                    break;

                case FreeGoldType.FacebookLike:
                    this.goldPicturePanel.DefaultMaterial.Name = "GoldpackFreeFacebook";

                    // The claimed state hides the free panel, but the not-claimed branch never
                    // shows it again; lockedPanel is set only in the not-claimed branch.
                    if (this.IsClaimed)
                    {
                        this.lockedIcon.DefaultMaterial.Name = "MiniOwned";
                        this.claimedPanel.Visible = true;
                        this.lockedIcon.Visible = true;
                        this.lockedLabel.Text = Localization.Get("tilestate_claimed");
                        this.lockedLabel.Visible = true;
                        this.freePanel.Visible = false;
                    }
                    else
                    {
                        this.claimedPanel.Visible = false;
                        this.lockedIcon.Visible = false;
                        this.lockedPanel.Visible = false;
                    }

                    this.DefaultMaterial.BlendColor = this.IsLocked ? TileColor_BlueGray : TileColor_Brown;
                    this.FreeGoldAmount = 10;
                    this.freeGoldLabel.Text = Localization.Get("tilecontent_gold_facebook");
                    this.Title = Localization.Get("tilehead_gold_amount", new[] { this.FreeGoldAmount.ToString() });
                    break;

                // This type grants nothing, so FreeGoldAmount is 0 and the title uses a no-gold
                // text. The locked and free panels keep whatever state they had.
                case FreeGoldType.GooglePlusOne:
                    this.goldPicturePanel.DefaultMaterial.Name = "PurchaseWarning";

                    this.FreeGoldAmount = 0;
                    this.freeGoldLabel.Text = Localization.Get("tilecontent_gold_google");
                    this.Title = Localization.Get("tilehead_gold_google_no_gold");

                    this.claimedPanel.Visible = false;

                    break;

                case FreeGoldType.CreateAccount:
                    this.lockedPanel.Visible = false;
                    this.freePanel.Visible = true;
                    this.claimedPanel.Visible = false;

                    this.FreeGoldAmount = 16;
                    this.DefaultMaterial.BlendColor = TileColor_Brown;
                    this.goldPicturePanel.DefaultMaterial.Name = "GoldpackFreeAccount";
                    this.freeGoldLabel.Text = Localization.Get("popuphead_register_account");
                    this.Title = Localization.Get("tilehead_gold_amount", new[] { this.FreeGoldAmount.ToString() });
                    break;

                case FreeGoldType.PaidPlatformGold:
                    this.lockedPanel.Visible = false;
                    this.freePanel.Visible = true;
                    this.claimedPanel.Visible = false;

                    // GoldPackage must be set before Refresh for this type, because its Amount and
                    // PackageId are read here.
                    this.FreeGoldAmount = this.GoldPackage.Amount;
                    this.DefaultMaterial.BlendColor = TileColor_Brown;
                    this.goldPicturePanel.DefaultMaterial.Name = SoulcraftGoldPackageManager.ProductToMaterialName(this.GoldPackage.PackageId);
                    this.freeGoldLabel.Text = Localization.Get("popuphead_gold_paid");
                    this.Title = Localization.Get("tilehead_gold_amount", new[] { this.FreeGoldAmount.ToString() });
                    break;
                case FreeGoldType.TapjoyOfferwall:
                    this.goldPicturePanel.DefaultMaterial.Name = "GoldpackFreePresent";
                    this.lockedPanel.Visible = false;
                    this.freePanel.Visible = true;
                    this.claimedPanel.Visible = false;

                    this.FreeGoldAmount = 16;
                    this.DefaultMaterial.BlendColor = TileColor_Brown;
                    this.freeGoldLabel.Text = Localization.Get("tilecontent_gold_special");
                    this.Title = Localization.Get("tilehead_gold_special");
                    break;
            }
        }

        /// <summary>
        /// Gets called when the opening popup button is triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup opens only when detailsPopup is a FreeItemPopup; otherwise the call does
            // nothing, not even the base handler.
            if (this.detailsPopup is FreeItemPopup popup)
            {
                // The clone gets the state copied over, then its elements are initialized and it
                // is refreshed before it is shown. GoldPackage is copied too, so for
                // PaidPlatformGold the clone's Refresh reads the same package.
                FreeGoldTile tile = Program.RootScene.GetClonedTile<FreeGoldTile>();
                tile.FreeGoldAmount = this.FreeGoldAmount;
                tile.GoldValueModifier = this.GoldValueModifier;
                tile.Type = this.Type;
                tile.IsLocked = this.IsLocked;
                tile.IsClaimed = this.IsClaimed;
                tile.GoldPackage = this.GoldPackage;
                tile.InitializeCustomElements();
                tile.ShowDetailsButton = false;
                tile.Refresh();

                popup.FreeItemType = FreeItemTypes.Gold;

                switch (this.Type)
                {
                    case FreeGoldType.CreateAccount:
                        popup.HeaderText = Localization.Get("popuphead_register_account");
                        popup.DetailText = Localization.Get("popuptext_register");
                        break;

                    case FreeGoldType.DailyGold:
                        popup.HeaderText = Localization.Get("popuphead_gold_daily");
                        popup.DetailText = Localization.Get("popuptext_gold_daily");
                        break;

                    case FreeGoldType.FacebookLike:
                        popup.HeaderText = Localization.Get("popuphead_gold_facebook");
                        popup.DetailText = Localization.Get("popuptext_gold_facebook");
                        break;

                    case FreeGoldType.GooglePlusOne:
                        popup.HeaderText = Localization.Get("popuphead_gold_google");
                        popup.DetailText = Localization.Get("popuptext_gold_google");
                        break;

                    case FreeGoldType.PaidPlatformGold:
                        popup.HeaderText = Localization.Get("popuphead_gold_paid");
                        popup.DetailText = Localization.Get("popuptext_gold_paid");
                        break;

                    case FreeGoldType.TapjoyOfferwall:
                        popup.HeaderText = Localization.Get("popuphead_gold_tapjoy");
                        popup.DetailText = Localization.Get("popuptext_gold_tapjoy");
                        break;
                }

                popup.LeftCard = tile;
                base.OnOpenDetailsPopup(sender);
            }
        }

        /// <summary>
        /// Called when [claim free gold].
        /// </summary>
        public void OnClaimFreeGold()
        {
            // Claiming does nothing while no account data is loaded.
            if (this.rootScene.AccountData == null)
            {
                return;
            }

            switch (this.Type)
            {
                case FreeGoldType.DailyGold:
                    // The account flag guards against a second claim, so only the first call adds
                    // gold and asks for a save.
                    if (!this.rootScene.AccountData.IsFreeDailyGoldClaimed)
                    {
                        this.rootScene.AccountData.IsFreeDailyGoldClaimed = true;
                        // FreeGoldAmount is set by Refresh, so Refresh must run before a claim or
                        // this adds a stale amount. For DailyGold the amount depends on
                        // GoldValueModifier.
                        this.rootScene.AccountData.Gold += this.FreeGoldAmount;
                        this.rootScene.SaveAccountData = true;

                        this.IsLocked = true;
                        this.IsClaimed = true;
                        // Locking and refreshing after the claim swaps the tile to its claimed
                        // look, which leaves the amount at the value just granted.
                        this.Refresh();

                        Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.DailyFreeGold, this.rootScene.Player.Level, (int)this.FreeGoldAmount, 0, 0, string.Empty);
                    }

                    break;

                case FreeGoldType.FacebookLike:
                    if (!this.rootScene.AccountData.LikeOnFacebook)
                    {
                        this.rootScene.AccountData.LikeOnFacebook = true;
                        this.rootScene.AccountData.Gold += this.FreeGoldAmount;
                        this.rootScene.SaveAccountData = true;

                        this.IsLocked = true;
                        this.IsClaimed = true;
                        this.Refresh();

                        Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.FacebookFreeGold, this.rootScene.Player.Level, (int)this.FreeGoldAmount, 0, 0, string.Empty);
                    }

                    // The page opens on every tap, even after the reward was claimed; gold is
                    // added only the first time.
                    string myurl = "http://www.facebook.com/ExampleGamePage";
                    Window.OpenWebsite(myurl);
                    break;

                // Account creation grants nothing here; only the registration popup opens.
                // PaidPlatformGold, TapjoyOfferwall and GooglePlusOne are ignored.
                case FreeGoldType.CreateAccount:
                    RegisterAccountPopup popup = this.rootScene.GetUIInstance<RegisterAccountPopup>();
                    this.rootScene.OpenPopupScene(popup);
                    break;
            }
        }

        /// <summary>
        /// Defines free gold type.
        /// </summary>
        public enum FreeGoldType
        {
            /// <summary>
            /// the facebook like gold reward
            /// </summary>
            FacebookLike,

            /// <summary>
            /// the daily free gold
            /// </summary>
            DailyGold,

            /// <summary>
            /// the register new account bonus
            /// </summary>
            CreateAccount,

            /// <summary>
            /// the paid platform gold
            /// </summary>
            PaidPlatformGold,

            /// <summary>
            /// the tapjoy offerwall gold
            /// </summary>
            TapjoyOfferwall,

            /// <summary>
            /// Google plus +1, grants no gold
            /// </summary>
            GooglePlusOne
        }
    }

    /// <summary>
    /// Tile offering the free daily win booster.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class FreeWinTile : BaseTile
    {
        private Panel lockedPanel;
        private Panel lockedIcon;
        private Label lockedLabel;
        private Panel freePanel;

        /// <summary>
        /// Gets or sets a value indicating whether whether the tile is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeWinTile"/> class.
        /// </summary>
        public FreeWinTile()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeWinTile"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// Flag whether to construct from content.
        /// </param>
        public FreeWinTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "FreeWinTile";
        }

        /// <summary>
        /// This method is called when it is time to assign references to all presentation elements.
        /// </summary>
        /// <see cref="BaseElement.AssignReferences"/>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.lockedPanel = this.GetChild<Panel>("LockedPanel");
            this.lockedIcon = this.GetChild<Panel>("LockedIcon");
            // The claimed icon and text are set once here and not in Refresh, so Refresh only
            // switches which panel is visible.
            if (this.lockedIcon != null && this.lockedIcon.DefaultMaterial != null)
            {
                this.lockedIcon.DefaultMaterial.Name = "MiniOwned";
            }

            this.lockedLabel = this.GetChild<Label>("LockedLabel");
            if (this.lockedLabel != null)
            {
                this.lockedLabel.Text = Localization.Get("tilestate_claimed");
            }

            this.freePanel = this.GetChild<Panel>("FreePanel");
        }

        /// <summary>
        /// Gets called when the opening popup button is triggered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup is cast with as, so if detailsPopup is not a FreeItemPopup the assignments
            // below throw.
            FreeItemPopup popup = this.detailsPopup as FreeItemPopup;

            FreeWinTile tile = Program.RootScene.GetClonedTile<FreeWinTile>();
            tile.IsLocked = this.IsLocked;

            popup.FreeItemType = FreeItemTypes.Booster;
            popup.LeftCard = tile;
            popup.HeaderText = Localization.Get("popuphead_booster_daily");
            popup.DetailText = Localization.Get("popuptext_booster_daily");

            base.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// Initializes custom elements.
        /// </summary>
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = Program.RootScene.GetUIInstance<FreeItemPopup>();
        }

        /// <summary>
        /// Refresh tile.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            this.lockedPanel.Visible = this.IsLocked;
            this.freePanel.Visible = !this.IsLocked;
        }

        /// <summary>
        /// the free win booster got claimed.
        /// </summary>
        public void ClaimFreeWinBooster()
        {
            if (this.rootScene.AccountData == null)
            {
                return;
            }

            // A booster is granted only if the daily claim is still open and no active booster
            // exists. A still-active booster leaves the claim unused and the tile unlocked.
            if (!this.rootScene.AccountData.IsFreeDailyBoosterClaimed)
            {
                if (this.rootScene.AccountData.ActiveBooster == null || !this.rootScene.AccountData.ActiveBooster.IsActive)
                {
                    this.rootScene.AccountData.IsFreeDailyBoosterClaimed = true;
                    // The new booster replaces any inactive one and is activated before the save
                    // is requested, so the saved account holds an active booster.
                    this.rootScene.AccountData.ActiveBooster = new WinBooster(new SecureLong(1), new SecureLong(0));
                    this.rootScene.AccountData.ActiveBooster.Activate();
                    this.rootScene.SaveAccountData = true;

                    this.IsLocked = true;
                    this.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Tile showing the gold balance before and after a gold package.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class GoldBalanceTile : BaseTile
    {
        private bool isCancelType;
        private SecureLong baseGold;
        private SecureLong addedGold;

        private Label basegoldLabel;
        private Label goldpackLabel;
        private Label resultGoldLabel;
        private Panel imagePanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoldBalanceTile"/> class.
        /// </summary>
        public GoldBalanceTile()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoldBalanceTile"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// Flag whether to construct from content.
        /// </param>
        public GoldBalanceTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "GoldBalanceTile";
        }

        /// <summary>
        /// Gets or sets a value indicating whether to the gold package will be payed or canceled.
        /// </summary>
        public bool IsCancelType
        {
            get { return this.isCancelType; }
            // Each setter refreshes at once, so label children must be assigned before any of
            // these properties is set.
            set { this.isCancelType = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets the old amount of gold.
        /// </summary>
        public SecureLong BaseGold
        {
            get { return this.baseGold; }
            set { this.baseGold = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets the new amount of gold.
        /// </summary>
        public SecureLong AddedGold
        {
            get { return this.addedGold; }
            set { this.addedGold = value; this.Refresh(); }
        }

        /// <summary>
        /// This method is called when it is time to assign references to all presentation elements.
        /// </summary>
        /// <see cref="BaseElement.AssignReferences"/>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.basegoldLabel = this.GetChild<Label>("BaseGold");
            this.goldpackLabel = this.GetChild<Label>("GoldPack");
            this.resultGoldLabel = this.GetChild<Label>("ResultGold");
            this.imagePanel = this.GetChild<Panel>("GoldPicture");

            // The title is set once when references are assigned; Refresh does not touch it.
            this.Title = Localization.Get("tilehead_gold_balance");
        }

        /// <summary>
        /// Refresh tile.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            this.basegoldLabel.Text = Localization.Get("tilehead_gold_amount", new[] { this.BaseGold.ToString() });

            if (!this.IsCancelType)
            {
                // The same package picture is shown whatever AddedGold is.
                this.imagePanel.DefaultMaterial.Name = "Goldpack05Dollar";

                this.goldpackLabel.FontColor = Color.Gold;
                this.goldpackLabel.Text = "+ " + Localization.Get("tilehead_gold_amount", new[] { this.AddedGold.ToString() });
                // The result shows the sum, for example 120 owned plus 50 added gives "= 170".
                this.resultGoldLabel.Text = "= " + Localization.Get("tilehead_gold_amount", new[] { (this.BaseGold + this.AddedGold).ToString() });
            }
            else
            {
                this.imagePanel.DefaultMaterial.Name = "PurchaseCancel";

                this.goldpackLabel.FontColor = Color.DarkRed;
                // A cancelled purchase shows the added gold in brackets and the result stays at
                // the old balance: 120 with 50 cancelled shows "(+ 50)" and "= 120". The closing
                // bracket goes through the localization argument.
                this.goldpackLabel.Text = "(+ " + Localization.Get("tilehead_gold_amount", new[] { this.AddedGold.ToString() + ")" });
                this.resultGoldLabel.Text = "= " + Localization.Get("tilehead_gold_amount", new[] { this.BaseGold.ToString() });
            }
        }
    }
}
