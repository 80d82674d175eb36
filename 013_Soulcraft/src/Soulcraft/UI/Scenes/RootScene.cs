namespace Soulcraft.UI.Scenes
{
    using System;
    using System.Collections.Generic;
    using Authentication;
    using Billing;
    using Billing.Android;
    using Delta;
    using BralaVan;
    using Delta.InputSystem;
    using Delta.InputSystem.Devices;
    using Delta.Platforms.MonoDroid;
    using Delta.Rendering.Enums;
    using Delta.Rendering.Models.Animations;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Commands;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.Effects;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Materials;
    using Delta.UserInterface.Scenes;
    using InputCommand = Delta.UserInterface.Commands.InputCommand;
    using LayoutProperties = Delta.UserInterface.LayoutProperties;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Helpers.Threading;
    using Delta.Utilities.Tracker;
    using Delta.Utilities.Xml;

    using Soulcraft.Campaign;
    using Soulcraft.ContentDownloader;
    using Soulcraft.Engine;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.Entities.Environment.LifeTimeEntities;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Helpers;
    using Soulcraft.Interstitial;
    using Soulcraft.Level;
    using Soulcraft.Multiplayer;
    using Soulcraft.Skills.Shapes;
    using Soulcraft.Social.ClanSystem;
    using Soulcraft.Social.FriendSystem;
    using Soulcraft.Social.LadderSystem;
    using Soulcraft.Social.Pictures;
    using Soulcraft.SurvivalMode;
    using Soulcraft.UI.Notifications.GoldRewards;
    using Soulcraft.Player;
    using Soulcraft.Tutorial;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Controls;
    using Soulcraft.UI.Hooks;
    using Soulcraft.UI.Scenes.Pages;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Popups.Game;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;
    using Soulcraft.UI.Widgets;

    /// <summary>
    /// The root scene for the menu.
    /// </summary>
    public class RootScene : BaseScene
    {
        /// <summary>
        /// The name of the menu music.
        /// </summary>
        public const string MenuMusicName = "Soulcraft_Main";

        /// <summary>
        /// The name of the open popup sound.
        /// </summary>
        private const string OpenPopupSoundName = "menu_set_nav_point";
        
        /// <summary>
        /// The name of the material that gets shown when waiting.
        /// </summary>
        private const string WaitLockMaterialName = "Saving";

        /// <summary>
        /// The current active player.
        /// </summary>
        private BasePlayer player;

        /// <summary>
        /// The interstitial manager.
        /// </summary>
        public InterstitialManager InterstitialManager;

        /// <summary>
        /// The angel animation.
        /// </summary>
        public AnimationGroup AngelAnimationGroup;

        /// <summary>
        /// The hook manager for the ui elements.
        /// </summary>
        public SoulcraftHookManager HookManager;

        /// <summary>
        /// The gamepad input handler.
        /// </summary>
        public UIGamepadHandler GamepadInputHandler;

        /// <summary>
        /// The notification material (new active tile).
        /// </summary>
        public static Material NotificationMaterial;

        /// <summary>
        /// The bigger notification material (new active tile).
        /// </summary>
        public static Material NotificationMaterialBig;

        /// <summary>
        /// The dictionary with cached UI Instances.
        /// </summary>
        private Dictionary<Type, BaseElement> uiCache;

        /// <summary>
        /// The animated material effect.
        /// </summary>
        private AnimatedMaterialEffect skyEffect;
        private AnimatedMaterialEffect cloudEffect;

        /// <summary>
        /// The list of menu pages.
        /// </summary>
        public List<BasePage> menuPages;

        /// <summary>
        /// The currently active page.
        /// </summary>
        private int currentActivePage;

        /// <summary>
        /// The sub menu panel.
        /// </summary>
        private Panel subMenuPanel;

        /// <summary>
        /// The top menu panel.
        /// </summary>
        private Panel topMenuPanel;

        /// <summary>
        /// The button panel.
        /// </summary>
        private Panel buttonPanel;

        /// <summary>
        /// The tab panel.
        /// </summary>
        private MainTabControl tabControl;

        /// <summary>
        /// The currently active popup scene.
        /// </summary>
        private BasePopupScene activePopupScene;

        /// <summary>
        /// The currently active message box.
        /// </summary>
        private BasePopupScene messageBox;

        /// <summary>
        /// The darken material.
        /// </summary>
        private Material darkenMaterial;

        /// <summary>
        /// The pending level (waiting for the loading screen).
        /// </summary>
        private MetaLevel pendingLevel;

        /// <summary>
        /// The pending campaign level (waiting for the loading screen).
        /// </summary>
        private CampaignLevel pendingCampaignLevel;

        /// <summary>
        /// Switch to this menu page.
        /// </summary>
        private int switchToMenuId;
        
        /// <summary>
        /// The current visibility flags.
        /// </summary>
        private TopMenuFlags currentVisibilityFlags;

        /// <summary>
        /// The visibility flags before popup.
        /// </summary>
        private TopMenuFlags visibilityFlagsBeforePopup;

        /// <summary>
        /// The next popup to open (wait one tick so that the player doesnt see flickering).
        /// </summary>
        private BasePopupScene nextPopupToOpen;

        /// <summary>
        /// Indicator if the next popup is a messagebox or popupscene.
        /// </summary>
        private bool nextPopupIsMessage;

        /// <summary>
        /// Close the popup scene.
        /// </summary>
        private bool? closePopupScene;

        /// <summary>
        /// The material shown during popup blocks.
        /// </summary>
        private Material waitLockMaterial;

        /// <summary>
        /// The draw area of the wait lock material.
        /// </summary>
        private Rectangle waitLockMaterialDrawArea;

        /// <summary>
        /// Indicates whether the wait lock is active. Menu will not respond to input if it
        /// is active. This prevents ghost click while doing asynch stuff server in the background.
        /// </summary>
        private bool isWaitLockActive;

        /// <summary>
        /// Queue for pending messagebox popups.
        /// </summary>
        private Queue<StoredMessage> messageQueue;

        /// <summary>
        /// Lock for the private message queue.
        /// </summary>
        private object messageQueueLock;

        /// <summary>
        /// Already show an interstitial.
        /// </summary>
        private bool alreadyShownAnInterstitial;

        /// <summary>
        /// The cursor for the xbox gamepad.
        /// </summary>
        private Cursor cursor;

        /// <summary>
        /// The thread save command queue.
        /// </summary>
        private CommandQueue<UIMessage> commandQueue;

        /// <summary>
        /// The object reponsible for displaying the player stats on the menu.
        /// </summary>
        private PlayerMenuStats playerMenuStats;

        /// <summary>
        /// The player stat package manager.
        /// </summary>
        private PlayerStatPackageManager playerStatPackageManager;

        /// <summary>
        /// Save account data asap.
        /// </summary>
        public bool SaveAccountData { get; set; }

        /// <summary>
        /// Save the authenticator data.
        /// </summary>
        public bool SaveAuthenticator { get; set; }

        /// <summary>
        /// Gets or sets the current account data.
        /// </summary>
        public AccountData AccountData { get; set; }

        /// <summary>
        /// Gets or sets the account data that the sever sent.
        /// </summary>
        public AccountData ServerAccountData { get; set; }
        
        /// <summary>
        /// Gets the current authenticator.
        /// </summary>
        public Authenticator Authenticator { get; private set; }

        /// <summary>
        /// Gets or sets the time stamp of the last reset.
        /// </summary>
        public DateTime LastResetTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the account sync popup should be forced.
        /// </summary>
        public bool ForceSyncPopup { get; set; }

        /// <summary>
        /// Gets or sets the player.
        /// </summary>
        public BasePlayer Player
        {
            get
            {
                return this.player;
            }

            set
            {
                this.player = value;
                if (this.player != null)
                {
                    // Set the tutorial state hook (Problem with tutorial savegames)
                    this.HookManager.SetTutorialState(this.player.TutorialState);

                    // Refresh the character instances.
                    this.player.RefreshCampaignInstance();

                    // Check for new purchased items.
                    foreach (Equipment.Item currentItem in this.player.Inventory.ItemList)
                    {
                        // Items still marked PendingPurchase are queued once for auto-equip.
                        // ForceEquip equips them after the purchase completes.
                        if (currentItem.PendingPurchase && !this.AutoEquipItems.Contains(currentItem))
                        {
                            this.AutoEquipItems.Add(currentItem);
                        }
                    }

                    // Set Menu Health
                    player.SetMenuHealthFromLoading(player.MenuHealth);
                }
            }
        }

        /// <summary>
        /// Gets or sets the menu level reference.
        /// </summary>
        public SoulcraftLevel Level { get; set; }

        /// <summary>
        /// Gets a value indicating whether an account data sync is still in progress.
        /// </summary>
        public bool AccountDataSyncInProgress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the last account data sync was successful.
        /// </summary>
        public bool LastSyncSuccessful { get; private set; }

        /// <summary>
        /// Gets a value indicating whether different accounts are loaded after the sync.
        /// </summary>
        public bool DifferentAccountsAfterSync { get; private set; }

        /// <summary>
        /// Gets the news data.
        /// </summary>
        public NewsData NewsData { get; private set; }

        /// <summary>
        /// Gets or sets the tutorial hint.
        /// </summary>
        public TutorialHint TutorialHint { get; private set; }

        /// <summary>
        /// Gets or sets the tutorial finger.
        /// </summary>
        public TutorialFinger TutorialFinger { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the quests should be refreshed.
        /// </summary>
        public bool RefreshQuests { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sariels first offer can show up.
        /// </summary>
        public bool AllowSarielOffer { get; set; }

        /// <summary>
        /// Gets or sets the list of items to automatically equip for the main character.
        /// </summary>
        public List<Equipment.Item> AutoEquipItems { get; set; }

        /// <summary>
        /// The purchase service that performs google play billing.
        /// </summary>
        public PurchaseManager<RawPurchase> PurchaseService { get; set; }

        /// <summary>
        /// The lock for AccountData object syncronisation.
        /// </summary>
        public object AccountDataSyncLock = new object();

        /// <summary>
        /// Gets the league: its players, the own place and the current opponent.
        /// </summary>
        public LadderContainer LadderContainer { get; private set; }

        /// <summary>
        /// Gets the clans and the own clan.
        /// </summary>
        public ClanContainer ClanContainer { get; private set; }

        /// <summary>
        /// Gets the friends and their messages.
        /// </summary>
        public FriendContainer FriendsContainer { get; private set; }

        /// <summary>
        /// Gets the profile pictures of the players.
        /// </summary>
        public ProfilePictureManager ProfilePictureManager { get; private set; }

        /// <summary>
        /// Gets the clan that is fought in a clan war.
        /// </summary>
        public ClanFightingContingent CurrentEnemyClan { get; private set; }

        /// <summary>
        /// Gets the characters of the enemy clan's fighters as they arrive from the server.
        /// </summary>
        public List<BasePlayer> ClanFightersDataList { get; private set; }

        /// <summary>
        /// Gets or sets the player whose defense is fought in a league game.
        /// </summary>
        public BasePlayer SocialEnemyPlayer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a recommended purchase is running.
        /// </summary>
        public bool IsRecommendationPurchaseInProcess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a purchase that can not be paid stays silent.
        /// </summary>
        public bool SuppressNotEnoughResourcesPopup { get; set; }

        /// <summary>
        /// Gets or sets the gold reward that the gold rewards page selects when it opens.
        /// </summary>
        public GoldReward GoldRewardToPreselect { get; set; }

        /// <summary>
        /// Gets a value indicating whether the last game was a league, clan war or daily challenge.
        /// </summary>
        public bool LastGameWasSocialMode { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the running shape tutorial was started from the
        /// daily challenge.
        /// </summary>
        public bool IsShapeTutorialFromSurvival { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RootScene"/> class.
        /// </summary>
        public RootScene()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RootScene"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// Construct a scene object by using the default scene content.
        /// </param>
        public RootScene(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "RootPanel";

            this.uiCache = new Dictionary<Type, BaseElement>();
            this.menuPages = new List<BasePage>();
            
            this.HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Strech;
            this.VerticalAlignment = LayoutProperties.VerticalAlignmentType.Strech;
            
            this.TutorialHint = null;
            this.TutorialFinger = null;
            this.currentVisibilityFlags = TopMenuFlags.None;

            this.cursor = new Cursor();
            
            this.commandQueue = new CommandQueue<UIMessage>(this.HandleCommand);
            
            this.HookManager = new SoulcraftHookManager();

            BaseElement.HookManager = this.HookManager;
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.RootScene, this);
            this.Background = null;
            this.currentActivePage = -1;
            this.alreadyShownAnInterstitial = false;
            this.messageQueueLock = new object();
            this.messageQueue = new Queue<StoredMessage>();
            this.InterstitialManager = new InterstitialManager();
            this.GamepadInputHandler = new UIGamepadHandler();

            this.NewsData = new NewsData();
            if (!this.NewsData.Load())
            {
                this.NewsData = null;
            }

            this.SaveAccountData = false;
            this.SaveAuthenticator = false;
            this.RefreshQuests = false;

            NotificationMaterial = new Material("NewSymbol");
            NotificationMaterialBig = new Material("NewSymbolBig");
            
            this.playerStatPackageManager = new PlayerStatPackageManager();
            this.playerMenuStats = new PlayerMenuStats(this, this.playerStatPackageManager);

            // Initialize Purchase Service
            this.InitializePurchaseService();

            // Initialize Authenticator
            this.Authenticator = new Authenticator();

            this.AutoEquipItems = new List<Equipment.Item>();
            UpdateLastResetTime();

            this.LadderContainer = new LadderContainer();
            this.ClanContainer = new ClanContainer();
            this.FriendsContainer = new FriendContainer();
            this.ProfilePictureManager = new ProfilePictureManager();
            this.ClanFightersDataList = new List<BasePlayer>();
        }

        /// <summary>
        /// Initializes the purchase service.
        /// </summary>
        public void InitializePurchaseService()
        {
            PurchaseManagerAndroid purchaseManager = new PurchaseManagerAndroid(MonoDroidActivity.Current);
            this.PurchaseService = purchaseManager;
            // The billing manager is disposed when the activity is destroyed and recreated for the
            // new activity on create, so PurchaseService is null in between.
            MonoDroidActivity.OnActivityDestroy = this.OnActivityDestroy;
            MonoDroidActivity.OnActivityCreate = this.OnActivityCreate;
        }

        /// <summary>
        /// Gets the purchase service that handles the given kind of purchase.
        /// </summary>
        public PurchaseManager<RawPurchase> GetPurchaseService(PurchaseServices service)
        {
            return this.PurchaseService;
        }

        /// <summary>
        /// Actions to perform when the activity is destroyed.
        /// </summary>
        private void OnActivityDestroy()
        {
            this.PurchaseService.Dispose();
            this.PurchaseService = null;
        }

        /// <summary>
        /// Actions to perform when the activity is created.
        /// </summary>
        private void OnActivityCreate()
        {
            this.PurchaseService = new PurchaseManagerAndroid(MonoDroidActivity.Current);
        }

        /// <summary>
        /// Open the menu.
        /// </summary>
        public override void Open()
        {
            base.Open();
            if (this.darkenMaterial == null)
            {
                // This is a half-transparent black overlay used behind highlighted elements and
                // the wait lock.
                this.darkenMaterial = new Material(new Color(0f, 0f, 0f, 0.5f));
            }

            if (this.skyEffect == null)
            {
                this.skyEffect = new AnimatedMaterialEffect(
                    "MenuNightskySkyOnly_Tileable",
                    RenderLayer.Background,
                    new Point(0.005f, 0f),
                    1f,
                    true);
                this.AddEffect(this.skyEffect);
            }
            
            if (this.cloudEffect == null)
            {
                this.cloudEffect = new AnimatedMaterialEffect(
                    "MenuNightskyClouds_Tileable",
                    RenderLayer.Background,
                    new Point(0.015f, 0f),
                    2f,
                    true);
                this.AddEffect(this.cloudEffect);
            }            

            // download news if the old temporary file could be deleted
            string tempNewsFile = DirectoryHelper.GetBaseDirectory() + "/NewsTemp.xml";
            FileHelper.SafeDelete(tempNewsFile);
            if (!FileHelper.Exists(tempNewsFile))
            {
                Downloader newsDownloader = new Downloader(NetworkHelper.SoulcraftNewsHttpUrl, tempNewsFile);
                newsDownloader.OnDownloadFinished = this.FinishedNewsDownloading;
                newsDownloader.Download();
            }
        }

        /// <summary>
        /// Draw the root scene.
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            // Highlighted elements are drawn a second time over the darkening layer so that they
            // stand out during the tutorial.
            if (BaseElement.HighlightElements != null)
            {
                this.darkenMaterial.Draw(Screen.Area, Screen.Area);
                foreach (BaseElement currentElement in BaseElement.HighlightElements)
                {
                    if (currentElement != null)
                    {
                        currentElement.Draw();
                    }
                }
            }

            if (Delta.InputSystem.Input.ActiveDevice == DeviceType.GamePad)
            {
                this.GamepadInputHandler.Draw();
            }
            else
            {
                // Active tile borders are shown again whenever the gamepad is not the active
                // device.
                BaseTile.SuppressActiveBorder = false;
            }

            if (this.isWaitLockActive)
            {
                this.darkenMaterial.Draw(Screen.Area, Screen.Area);
                this.waitLockMaterial.Draw(this.waitLockMaterialDrawArea, Rectangle.One);
            }

            if (this.cursor != null)
            {
                this.cursor.Draw();
            }

            this.playerMenuStats.Draw();
        }

        /// <summary>
        /// Switch between page tabs.
        /// </summary>
        /// <param name="menuType">
        /// The menutype.
        /// </param>
        /// <returns>
        /// The page id of the menu page.
        /// </returns>
        public int SwitchTab(Type menuType)
        {
            return this.SwitchTab(menuType, false);
        }
        /// <summary>
        /// Switch between page tabs.
        /// </summary>
        /// <param name="menuType">
        /// The menutype.
        /// </param>
        /// <param name="clearActiveTab">
        /// Resets the active sub page of the target page.
        /// </param>
        /// <returns>
        /// The page id of the menu page.
        /// </returns>
        public int SwitchTab(Type menuType, bool clearActiveTab)
        {
            // If menuType is not found, newIndex ends up equal to menuPages.Count, which is out of
            // range for tabControl.SetActivePage.
            int newIndex = 0;
            foreach (BaseMainPage currentPage in this.menuPages)
            {
                if (currentPage.GetType() == menuType)
                {
                    if (clearActiveTab)
                    {
                        currentPage.activeSubPageId = 0;
                    }
                    break;
                }
                else
                {
                    newIndex++;
                }
            }

            // SetActivePage is skipped when the target is already active. The index is still
            // returned so that callers can address the sub page.
            if (newIndex != this.currentActivePage)
            {
                this.tabControl.SetActivePage(newIndex);
            }
            
            return newIndex;
        }

        /// <summary>
        /// Open the next page.
        /// </summary>
        public void OpenNextPage()
        {
            // The upper bound is the page before ResultPage, so stepping forward never reaches
            // ResultPage or the pages listed after it.
            int newIndex = System.Math.Min(this.currentActivePage + 1, this.menuPages.IndexOf(this.GetMainPage<ResultPage>()) - 1);

            this.SwitchTab(newIndex);
        }

        /// <summary>
        /// Open the prev page.
        /// </summary>
        public void OpenPrevPage()
        {
            int newIndex = System.Math.Max(this.currentActivePage - 1, 0);

            List<MainTabButton> mainTabs = this.tabControl.GetChildren<MainTabButton>();
            // Disabled tabs are skipped going backward. Index 0 is always accepted.
            while (newIndex > 0 && !mainTabs[newIndex].Enable)
            {
                newIndex--;
            }

            this.SwitchTab(newIndex);
        }

        /// <summary>
        /// Open the menu page with the given id.
        /// </summary>
        public void SwitchTab(int menuId)
        {
            // Switching is deferred and performed by ExecuteSwitchTab on the next UpdateControl.
            this.switchToMenuId = menuId;
        }

        /// <summary>
        /// Switch the main tab and sub tab.
        /// </summary>
        /// <param name="menuType">
        /// The menu type.
        /// </param>
        /// <param name="subPageType">
        /// The instance of the switch page.
        /// </param>
        public void SwitchTab(Type menuType, Type subPageType)
        {
            int mainPageId = this.SwitchTab(menuType);
            (this.menuPages[mainPageId] as BaseMainPage).SwitchTab(subPageType);
        }

        /// <summary>
        /// Execute the switch.
        /// </summary>
        private void ExecuteSwitchTab()
        {
            if (this.switchToMenuId != this.currentActivePage)
            {
                if (this.currentActivePage != -1)
                {
                    BaseSubPage activeSub = (this.menuPages[this.currentActivePage] as BaseMainPage).GetActiveSubPage();
                    this.menuPages[this.currentActivePage].Close();
                }

                BaseMainPage newPage = this.menuPages[this.switchToMenuId] as BaseMainPage;                
                List<MainTabButton> mainTabs = this.tabControl.GetChildren<MainTabButton>();
                // Disabled tabs are skipped going forward. PlayPage and ResultPage are always
                // accepted even if their tab is disabled, and so is a page without a tab.
                while (!(newPage is PlayPage) && !(newPage is ResultPage) && switchToMenuId < mainTabs.Count && !mainTabs[switchToMenuId].Enable)
                {
                    switchToMenuId++;
                    newPage = this.menuPages[this.switchToMenuId] as BaseMainPage;
                }

                // All menu parts are shown again after a switch, which overrides any reduced
                // visibility set earlier.
                this.SetTopMenuVisibility(TopMenuFlags.All);
                this.currentActivePage = switchToMenuId;
                this.menuPages[this.currentActivePage].Open();
                this.tabControl.SetActivePage(this.currentActivePage);
            }
        }

        /// <summary>
        /// Resets all stored subtab ids.
        /// </summary>
        public void ResetSubPages()
        {
            // Reset sub pages
            foreach (BasePage page in this.menuPages)
            {
                // Every non-MainPage entry is assumed to be a BaseMainPage, because the cast
                // result is used without a null check.
                if (!(page is MainPage))
                {
                    (page as BaseMainPage).ResetStoredSubPageId();
                }
            }
            List<BaseSubPage> spList = this.GetMainPage<PlayPage>().GetSubPages();
            foreach (BaseSubPage sp in spList)
            {
                if (sp is PlayDailyQuestPage)
                {
                    (sp as PlayDailyQuestPage).ResetChest();
                }
            }
        }

        /// <summary>
        /// Add a new player stat package to the manager.
        /// </summary>
        /// <param name="playerStatPackage">
        /// The player stat package.
        /// </param>
        public void AddPlayerStatPackage(PlayerStatPackage playerStatPackage)
        {
            this.playerStatPackageManager.AddPlayerStatPackage(playerStatPackage);
        }

        /// <summary>
        /// Gets the active tab buttons.
        /// </summary>
        /// <returns>Returns the active tab.</returns>
        public BaseControl GetActiveTabButton()
        {
            return this.tabControl.GetActiveButton();
        }

        /// <summary>
        /// Gets the active page.
        /// </summary>
        /// <returns>Returns the current active page.</returns>
        public BasePage GetActivePage()
        {
            if (this.menuPages != null &&
                this.menuPages.Count > 0 &&
                this.currentActivePage >= 0 &&
                this.currentActivePage < this.menuPages.Count)
            {
                return this.menuPages[this.currentActivePage];
            }

            return null;
        }

        /// <summary>
        /// Assign all required references.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            // Register all main menu pages.
            this.menuPages.Add(this.GetUIInstance<MainPage>());
            this.menuPages.Add(this.GetUIInstance<SarielsShopPage>());
            this.menuPages.Add(this.GetUIInstance<GoldPage>());
            this.menuPages.Add(this.GetUIInstance<ShapesMainPage>());
            this.menuPages.Add(this.GetUIInstance<ElixirPage>());
            this.menuPages.Add(this.GetUIInstance<ItemsPage>());
            this.menuPages.Add(this.GetUIInstance<SkillsPage>());
            this.menuPages.Add(this.GetUIInstance<PlayPage>());
            this.menuPages.Add(this.GetUIInstance<ResultPage>());
            // Opened from the league, clan and challenge links only; it has no tab of its own.
            this.menuPages.Add(this.GetUIInstance<SocialPage>());

            this.topMenuPanel = this.GetChild<Panel>("TopPanel");
            this.tabControl = this.topMenuPanel.GetChild<MainTabControl>("MainTabControl");

            this.playerMenuStats.AssignReferences();

            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonCharacter, this.GetMainPage<MainPage>().GetChild<AnchorButton>("Subtab2", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonLogin, this.GetMainPage<MainPage>().GetChild<AnchorButton>("Subtab3", true));

            // Sariels Shop
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonSariel, this.tabControl.GetChild<MainTabButton>("MainTabButtonSariel", true));
            SarielsShopPage sarielsShopPage = this.GetMainPage<SarielsShopPage>();
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonSarielOffer, sarielsShopPage.GetChild<AnchorButton>("Subtab1", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonSarielPack, sarielsShopPage.GetChild<AnchorButton>("Subtab2", true));
            this.HookManager.RegisterElement(UIElementIdentifier.SarielPage_Unlocks, sarielsShopPage.GetChild<AnchorButton>("Subtab3", true));

            // Skins Shop
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonSkin, this.tabControl.GetChild<MainTabButton>("MainTabButtonSkin", true));

            // Elixir Shop
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonElixir, this.tabControl.GetChild<MainTabButton>("MainTabButtonElexir", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonElixirPotion, this.GetMainPage<ElixirPage>().GetChild<AnchorButton>("Subtab1", true));

            // Free Gold
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonGold, this.tabControl.GetChild<MainTabButton>("MainTabButtonGold", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonFreeGold, this.GetMainPage<GoldPage>().GetChild<AnchorButton>("Subtab2", true));

            // Items Page
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonItems, this.tabControl.GetChild<MainTabButton>("MainTabButtonItems", true));
            ItemsPage itemsPage = this.GetMainPage<ItemsPage>();
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonWeaponItem, itemsPage.GetChild<AnchorButton>("Subtab1", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonAmuletItem, itemsPage.GetChild<AnchorButton>("Subtab2", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonBootsItem, itemsPage.GetChild<AnchorButton>("Subtab3", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonArmorItem, itemsPage.GetChild<AnchorButton>("Subtab4", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonHelmetItem, itemsPage.GetChild<AnchorButton>("Subtab5", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonGemItem, itemsPage.GetChild<AnchorButton>("Subtab6", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonItemStats, itemsPage.GetChild<AnchorButton>("Subtab7", true));

            // Skills Page
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonSkills, this.tabControl.GetChild<MainTabButton>("MainTabButtonSkills", true));
            SkillsPage skillsPage = this.GetMainPage<SkillsPage>();
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonWeaponSkill, skillsPage.GetChild<AnchorButton>("Subtab1", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonMagicSkill, skillsPage.GetChild<AnchorButton>("Subtab2", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonMoveSkill, skillsPage.GetChild<AnchorButton>("Subtab3", true));
            this.HookManager.RegisterElement(UIElementIdentifier.TabButtonArmorSkill, skillsPage.GetChild<AnchorButton>("Subtab4", true));

            // Play Page
            this.HookManager.RegisterElement(UIElementIdentifier.MainTabButtonPlay, this.tabControl.GetChild<MainTabButton>("MainTabButtonPlay", true));
            PlayPage playPage = this.GetMainPage<PlayPage>();
            this.HookManager.RegisterElement(UIElementIdentifier.PlayPage_Campaign, playPage.GetChild<AnchorButton>("Subtab1", true));
            this.HookManager.RegisterElement(UIElementIdentifier.PlayPage_Daily, playPage.GetChild<AnchorButton>("Subtab2", true));
            this.HookManager.RegisterElement(UIElementIdentifier.PlayPage_Quest, playPage.GetChild<AnchorButton>("Subtab3", true));
            this.HookManager.RegisterElement(UIElementIdentifier.PlayPage_Custom, playPage.GetChild<AnchorButton>("Subtab4", true));

            this.buttonPanel = this.GetChild<Panel>("ButtonPannel");

            // Open the main menu page.
            this.currentActivePage = 0;
            foreach (BasePage page in this.menuPages)
            {
                if (page != null && page != this.menuPages[this.currentActivePage])
                {
                    page.Close();
                }
            }

            this.menuPages[this.currentActivePage].Open();

            // Gamepad cursor off.
            this.GamepadInputHandler.UpdateGamepadButtonContext();
            // Player must already be set before references are assigned, or this line throws.
            this.HookManager.UpdateMenuVisibility(this.Player.TutorialState);
        }

        /// <summary>
        /// Initializes the UI elements appearing in popups.
        /// </summary>
        public override void InitializeCustomElements()
        {
            this.subMenuPanel = this.GetChild<Panel>("SubMenuPanel");

            // Register all main menu pages.
            BasePage tempPage = this.GetUIInstance<MainPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<ElixirPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<GoldPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();
            
            tempPage = this.GetUIInstance<ItemsPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<PlayPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<SarielsShopPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<SkillsPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();
            
            tempPage = this.GetUIInstance<ShapesMainPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<ResultPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();

            tempPage = this.GetUIInstance<SocialPage>();
            this.subMenuPanel.Add(tempPage);
            tempPage.InitializeCustomElements();
            
            // Register all popups.
            BasePopupScene tempPopup = this.GetUIInstance<BoosterDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<CreateCharacterPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<FreeItemPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<GoldDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ItemComparePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ItemDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<LocationDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<GuardianPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<NoGuardianEquippedPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ShapeDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ShapeRotationPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<TutorialHeroConfirmationPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<BackupShapePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<HeroPackDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<RedeemCodePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<VaultInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<PetPreviewPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<PlayerSkinPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<EtherealItemPreviewPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<PotionDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<PotionPackDetailPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<RegisterAccountPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SarielsHintPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SkillDetailPoup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<GoldMemberInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<NewsPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<WarningPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ResetWarningPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DeleteWarningPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<LogoutWarningPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<MessageBoxPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<InterstitialPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<InterstitialCreateAccountPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<RatePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<AccountComparePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<BuyGoldPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SyncPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<CampaignPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DailyClaimPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<AskNewStoryCharacterPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<CraftPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<EssencePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<EssenceInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SarielsCraftingHintPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DefeatInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<BonusGoldPackage1Popup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<BonusGoldPackage2Popup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<TermsPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DemoModePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ItemRecommendationPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<CleanInventoryPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<PackageSuggestionPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<UnlockChapterPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<NotEnoughGoldPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ComboSystemInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<HealthRecoveryPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<LoginPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<RegisterConfirmedPopup>();
            this.Add(tempPopup);            
            tempPopup = this.GetUIInstance<FriendSyncPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<AccountNamePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<AddFriendPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<FriendDetailsPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<FriendCharacterOverviewPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DefenseReplacePopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<DefenseCraftingPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SocialLeagueInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<SocialPlayerSkinPreviewPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanDetailsPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanManagementPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanInvitationPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanMemberKickPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<LeaveClanPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanPlayerPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanLeagueInfoPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<ClanChatBoardPopup>();
            this.Add(tempPopup);
            tempPopup = this.GetUIInstance<MessageBoardPopup>();
            this.Add(tempPopup);
            
            // Important for keyboard focus, keyboard needs to be added last, otherwise the gamepad input code will fail
            KeyboardPopup keyboardP = this.GetUIInstance<KeyboardPopup>();
            keyboardP.Visible = false;
            this.Add(keyboardP);

            // Add tutorial hint (overlay)
            this.TutorialHint = new TutorialHint();
            this.TutorialHint.Visible = false;
            this.Add(this.TutorialHint);

            // Add finger cursor
            this.TutorialFinger = new TutorialFinger();
            this.TutorialFinger.Visible = false;
            this.Add(this.TutorialFinger);

            // Add lock material
            this.waitLockMaterial = new Material(WaitLockMaterialName);
            
            // Register all tutorial ui hooks
            this.HookManager.RegisterAllTutorialHooks();
            this.HookManager.RegisterNotificationHooks();
        }

        /// <summary>
        /// Gets a list of preload data needed for the scene.
        /// </summary>
        /// <param name="data">
        /// The list of preload data.
        /// </param>
        public override void GetPreloadData(BasePreloadData data)
        {
            // Special preload call here because this scene never leaves the background.
            base.GetPreloadData(data);
            data.AddSound(RootScene.OpenPopupSoundName);

            if (this.cursor != null)
            {
                this.cursor.GetPreloadData(data);
            }

            data.AddMaterial(RootScene.WaitLockMaterialName);

            this.playerMenuStats.GetPreloadData(data);
        }

        /// <summary>
        /// Adds a ui instance to the cache.
        /// </summary>
        /// <param name="uiElement">
        /// The ui element.
        /// </param>
        public void AddUIInstance(BaseElement uiElement)
        {
            // The dictionary Add throws if an instance of the same runtime type is registered
            // twice. Each type has one cached instance.
            this.uiCache.Add(uiElement.GetType(), uiElement);
        }
        
        /// <summary>
        /// Gets a ui element instance from the cache.
        /// </summary>
        /// <typeparam name="T">
        /// The ui element type.
        /// </typeparam>
        /// <returns>
        /// The ui instance, otherwise null.
        /// </returns>
        public T GetUIInstance<T>() where T : BaseElement
        {
            BaseElement element = null;
            if (this.uiCache.TryGetValue(typeof(T), out element))
            {
                return (T)element;
            }

            // Returns null when the type was never registered through AddUIInstance. Lookup uses
            // the exact type, so a base type does not find a derived instance.
            return default(T);
        }

        /// <summary>
        /// Gets a new cloned tile, out of the cache.
        /// </summary>
        /// <typeparam name="T">
        /// The tile type.
        /// </typeparam>
        /// <returns>
        /// The cloned tile, otherwise null.
        /// </returns>
        public T GetClonedTile<T>() where T : BaseTile
        {
            BaseElement element = null;
            if (this.uiCache.TryGetValue(typeof(T), out element))
            {
                // Tiles are handed out as clones, so callers can modify them without touching the
                // cached template.
                return (T)element.Clone();
            }

            return default(T);
        }

        /// <summary>
        /// Update menu control.
        /// </summary>
        protected override void UpdateControl()
        {
            // Regenerate menu health
            if (this.Player.MenuHealth < 100)
            {
                // Elapsed seconds since the last menu health save feed the regeneration timer.
                // This is done only while health is below 100.
                TimeSpan counter = DateTime.UtcNow - this.Player.TimeOfMenuHealthSave;
                this.Player.MenuHealthTimer = (float)counter.TotalSeconds;
            }
            
            this.Player.UpdateChallengeQuestNotifier();
            this.Player.UpdateDailyQuestNotifier();

            // Menu health is not applied while a sync may still replace Player or AccountData.
            if (!this.AccountDataSyncInProgress)
            {
                this.Player.UpdateMenuHealth(this.Player.MenuHealthTimer);
            }

            // Save Account data if needed.
            if (this.SaveAccountData)
            {
                this.SaveAccountData = false;
                if (this.AccountData != null)
                {
                    this.AccountData.Save();
                }
            }

            // Save the Authenticator if needed.
            if (this.SaveAuthenticator)
            {
                this.SaveAuthenticator = false;
                if (this.Authenticator != null)
                {
                    this.Authenticator.Save();
                }
            }

            // The deferred actions run in this order: tab switch, then popup close, then popup
            // open. A popup that was closed and opened again in the same tick is therefore closed
            // before the new one opens.
            this.ExecuteSwitchTab();
            this.ExecuteClosePopup();
            this.ExecuteOpenPopup();

            if (this.ForceSyncPopup)
            {
                this.ForceAccountSyncPopup();
            }

            base.UpdateControl();

            // InterstitialManager is only ticked after an interstitial has been attempted since
            // the last return from a game.
            if (this.alreadyShownAnInterstitial)
            {
                this.InterstitialManager.Update();
            }

            // Show messagebox popups by queue
            lock (this.messageQueueLock)
            {
                // Only one message box is shown at a time. The next queued message is dequeued
                // only when no box is open, and the lock is needed because ShowMessageBox is
                // called from the sync thread.
                if (this.messageQueue.Count > 0 && (this.messageBox == null || !this.messageBox.IsOpen))
                {
                    StoredMessage toShow = this.messageQueue.Dequeue();
                    this.ShowMessageBoxInternal(toShow.Title, toShow.Message, toShow.Buttons, toShow.ResultDelegate);
                }
            }

            // Process thread save commands.
            this.commandQueue.ProcessCommands();

            this.playerStatPackageManager.Tick();
            this.playerMenuStats.Tick();
            this.playerMenuStats.Update();
            MultiplayerSystem.Instance.Tick();
        }

        /// <summary>
        /// Handles the input commands.
        /// </summary>
        /// <param name="childControl">The child control.</param>
        /// <param name="command">The command.</param>
        /// <param name="compareControl">The control to compare for focus changes.</param>
        /// <returns>Returns true if the command was handled.</returns>
        protected override bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl compareControl = null)
        {
            this.GamepadInputHandler.HandleGamepadInput(childControl, command);
            return base.OnHandleInputCommand(childControl, command, compareControl);
        }

        /// <summary>
        /// Gets the account data as xml text.
        /// </summary>
        public string GetAccountXmlText()
        {
            if (this.AccountData == null)
            {
                return "";
            }

            XmlNode xmlData = new XmlNode("AccountDataFile", true);
            // The XML is written in instance mode; the 162 is passed through to XmlInfo unchanged.
            // An empty string means there is no account data, and the upload skips it.
            XmlInfo xmlInfo = new XmlInfo(xmlData, 162, LoadSaveMode.InstanceMode);
            this.AccountData.SaveToXml(xmlData, xmlInfo);
            xmlInfo.LoadSaveFinished();

            return xmlData.GetXmlText();
        }

        /// <summary>
        /// Sync AccountData with Server if possible.
        /// </summary>
        public void SyncAccountData(bool showMessageOnFail)
        {
            this.SyncAccountData(showMessageOnFail, false);
        }
        /// <summary>
        /// Sync AccountData with Server if possible.
        /// </summary>
        public void SyncAccountData(bool showMessageOnFail, bool forceLocal)
        {
            // This is a test-and-set under AccountDataSyncLock, so only one sync runs at a time. A
            // second call made while a sync is running returns at once and does nothing; it is not
            // queued for later.
            lock (this.AccountDataSyncLock)
            {
                if (this.AccountDataSyncInProgress)
                {
                    Log.Info("Account sync already in Progress! Ignoring request.");
                    return;
                }

                this.AccountDataSyncInProgress = true;
            }

            this.LastSyncSuccessful = false;
            this.DifferentAccountsAfterSync = false;
            // The sync runs on a thread-pool thread. Every field it writes (AccountData,
            // ServerAccountData, LastSyncSuccessful, DifferentAccountsAfterSync) is written off
            // the UI thread; a synced Player is handed to the UI thread through the command queue.
            // The in-progress flag is only cleared at the very end, and UpdateControl skips menu
            // health updates until then.
            System.Threading.ThreadPool.QueueUserWorkItem(
                s =>
                {
                    // Start new thread that will execute all network calls.
                    Log.Info("SYNC SERVER THREAD!!!");

                    Authenticator authenticator = Program.RootScene.Authenticator;
                    AuthenticationResult authResult = null;
                    AccountData oldAccountData = Program.RootScene.AccountData;
                    AccountData newAccountData = null;
                    bool isOnline = NetworkHelper.IsOnline();
                    bool nextsucc = false;
                    BasePlayer syncedPlayer = null;

                    // Try to signin.
                    if (isOnline)
                    {
                        Log.Info("Sign in with any given login.");
                        authResult = authenticator.SignIn();
                        nextsucc = authResult.SuccessedSignIn;

                        // The server status text is compared against a localization key, so the
                        // message is only shown for that exact status.
                        if (showMessageOnFail && !nextsucc && authResult.StatusText.Equals("messagetext_server_newversion"))
                        {
                            // Show error message.
                            Program.RootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_server_newversion"), MessageBoxPopup.MessageButton.OK);
                        }
                    }

                    // Update local premium flag.
                    if (nextsucc)
                    {
                        Log.Info("Update local account premium flag.");
                        // The premium flag and days-in-a-row are copied onto the local data as
                        // soon as sign-in succeeds, even if the later download or upload fails.
                        oldAccountData.Premium = authResult.Client.PremiumAccount;
                        oldAccountData.DaysInRowPlayed = authResult.Client.DaysInRowPlayed;
                    }

                    // Try to download remote account data.
                    if (nextsucc && !forceLocal)
                    {
                        // The remote savegame is downloaded only when the server forces it or the
                        // timestamps differ by more than 5 minutes either way. Otherwise the local
                        // data is uploaded as is.
                        if (authResult.Client.ForceServerSavegame ||
                            Math.Abs((authResult.Client.LastSyncTimeStamp - oldAccountData.SyncTimeStamp).TotalMinutes) > 5)
                        {
                            Log.Info("Try to download remote account data.");
                            authResult.Client.SendLoadSavegame();

                            if (authResult.Client.BlockUntilSavegameAvailable(NetworkHelper.DefaultLongTimeout))
                            {
                                newAccountData = authResult.Client.GetSaveGame();
                            }
                            else
                            {
                                if (showMessageOnFail && authResult.Client.StatusText.Equals("messagetext_server_accountdata_tonew"))
                                {
                                    // Show error message.
                                    Program.RootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_server_accountdata_tonew"), MessageBoxPopup.MessageButton.OK);
                                }
                            }
                        }
                    }

                    // Compare local and remote account data.
                    AccountData backupOldAccountData = this.AccountData;
                    // There are three outcomes. If the server forces its savegame, the remote data
                    // wins. If forceLocal is set, the local data is kept. If the two sides are
                    // close enough, the local data is kept and only its timestamp is adopted.
                    // Anything else is left for the user to choose through ServerAccountData and
                    // DifferentAccountsAfterSync.
                    if (nextsucc && newAccountData != null)
                    {
                        Log.Info("Compare local and remote account data.");
                        if (authResult.Client.ForceServerSavegame)
                        {
                            Log.Info("Use remote account data.");
                            oldAccountData = newAccountData;
                            oldAccountData.SyncTimeStamp = authResult.Client.LastSyncTimeStamp;
                        }
                        else if (forceLocal)
                        {
                            Log.Info("Use local account data.");
                        }
                        else if (((newAccountData.Premium == oldAccountData.Premium) &&
                                (Math.Abs((long)newAccountData.Gold - (long)oldAccountData.Gold) <= 16)) &&
                                (newAccountData.CharacterList[newAccountData.LastPlayedCharakterId].LevelStartLevel == oldAccountData.CharacterList[oldAccountData.LastPlayedCharakterId].LevelStartLevel))
                        {
                            oldAccountData.SyncTimeStamp = authResult.Client.LastSyncTimeStamp;
                        }
                        else
                        {
                            Log.Info("Let the user coose between remote andand local account data");
                            this.ServerAccountData = newAccountData;
                            this.AccountData = oldAccountData;
                            this.LastSyncSuccessful = false;
                            this.DifferentAccountsAfterSync = true;
                        }
                    }

                    // In the conflict case this assigns the local data again. The server data
                    // stays parked in ServerAccountData for AccountComparePopup.
                    this.AccountData = oldAccountData;
                    // Upload local account data.
                    if (nextsucc && !this.DifferentAccountsAfterSync)
                    {
                        Log.Info("Upload local account data.");
                        string accountXmlText = this.GetAccountXmlText();
                        if (!accountXmlText.Equals(""))
                        {
                            authResult.Client.SendStoreSavegame(accountXmlText, Tracker.Instance.Config.UserId, this.ClanContainer, this.LadderContainer.LocalLadderEvent);
                            if (authResult.Client.BlockUntilSavegameSent(NetworkHelper.DefaultLongTimeout))
                            {
                                this.LastSyncSuccessful = true;
                                this.LadderContainer.LocalLadderEvent = null;
                                this.AccountData.Premium = authResult.Client.PremiumAccount;
                                this.AccountData.SyncTimeStamp = authResult.Client.LastSyncTimeStamp;
                                this.AccountData.DaysInRowPlayed = authResult.Client.DaysInRowPlayed;
                                // Extra gold granted by the server is added only after the
                                // savegame has been stored. The new total is therefore saved
                                // locally (SaveAccountData below) and reaches the server on the
                                // next sync.
                                this.AccountData.Gold = this.AccountData.Gold + authResult.Client.ExtraGold;
                                this.ClanContainer = authResult.Client.Clans;
                                // Was there a daily reset? - update timer accordingly
                                if (authResult.Client.IsNewDay)
                                {
                                    this.AccountData.IsFreeDailyBoosterClaimed = false;
                                    this.AccountData.IsFreeDailyChestClaimed = false;
                                    this.AccountData.IsFreeDailyGoldClaimed = false;
                                    this.AccountData.AllowAdFreeGames = true;
                                    foreach (BasePlayer currChar in this.AccountData.CharacterList)
                                    {
                                        currChar.RefreshRefillReset();
                                    }
                                    Program.RootScene.UpdateLastResetTime();
                                }
                            }
                            else
                            {
                                if (showMessageOnFail)
                                {
                                    this.ShowMessageBox("ERROR", "Could not store savegame on Server", MessageBoxPopup.MessageButton.OK);
                                }
                            }
                        }
                    }

                    if (!this.LastSyncSuccessful && !this.DifferentAccountsAfterSync)
                    {
                        this.AccountData = backupOldAccountData;
                    }
                    
                    if (LastSyncSuccessful)
                    {
                        // LastPlayedCharakterId is clamped to the last character. For example, id
                        // 3 with 2 characters selects index 1. An empty CharacterList would give
                        // index -1.
                        int activeChar = this.AccountData.LastPlayedCharakterId;
                        if (activeChar >= this.AccountData.CharacterList.Count)
                        {
                            activeChar = this.AccountData.CharacterList.Count - 1;
                        }
                        syncedPlayer = AccountData.CharacterList[activeChar];
                    }

                    // Dispose the client.
                    if (nextsucc && authResult.Client != null)
                    {
                        authResult.Client.Dispose();
                        authResult.Client = null;
                    }

                    // Event 23 is tracked with parameter 0 on success and 1 on failure. Nothing is
                    // tracked for a conflict, because that is still awaiting the user's choice.
                    if (this.LastSyncSuccessful)
                    {
                        // Track the successful sync.
                        Tracker.Instance.TrackEvent(23, syncedPlayer.Level, 0, 0, 0);
                    }
                    else
                    {
                        if (!this.DifferentAccountsAfterSync)
                        {
                            // Track the failed sync.
                            Tracker.Instance.TrackEvent(23, this.Player.Level, 0, 1, 0);
                        }
                    }


                    // Saving is only requested here. The actual AccountData.Save happens on the
                    // next UpdateControl tick on the UI thread.
                    this.SaveAccountData = true;
                    if (syncedPlayer != null)
                    {
                        // Assigning Player runs the setter side effects (the tutorial hooks, the
                        // campaign refresh and the auto-equip scan), so it is done on the UI
                        // thread, which then ends the sync.
                        this.AddCommand(new CommandOne<UIMessage, BasePlayer>(UIMessage.AccountSynced, syncedPlayer));
                    }
                    else
                    {
                        lock (this.AccountDataSyncLock)
                        {
                            this.AccountDataSyncInProgress = false;
                        }
                    }
                });
        }

        /// <summary>
        /// Update the last resettime.
        /// </summary>
        public void UpdateLastResetTime()
        {
            // The reset day is stored as a UTC date at midnight, so the next reset is the
            // following UTC midnight.
            this.LastResetTime = DateTime.UtcNow.Date;
        }

        /// <summary>
        /// Calculates the next point in time there can be a daily reset 
        /// </summary>
        /// <returns>Time of UTC midnight date for tomorow</returns>
        public DateTime GetNextResetTime()
        {
            DateTime nextResetTime = this.LastResetTime;
            nextResetTime = nextResetTime.AddDays(1);
            return nextResetTime.Date;
        }

        /// <summary>
        /// Returns the time span until the next reset.
        /// </summary>
        /// <returns>TimeStamp representing the difference</returns>
        public TimeSpan GetTimeSpanUntilReset()
        {
            return this.GetNextResetTime() - DateTime.UtcNow;
        }

        /// <summary>
        /// Return a time span until the next reset 
        /// </summary>
        /// <returns>string (time until next reset) (00:00:00)</returns>
        public string GetNextResetTimeDisplayValue()
        {
            // A negative span means the reset time has already passed, and then 0:00:00 is shown.
            // Hours are not zero-padded and leave out whole days. For example, 5 h 3 min 9 s shows
            // as 5:03:09.
            TimeSpan timeUntilReset = this.GetNextResetTime() - DateTime.UtcNow;            
            if (timeUntilReset.CompareTo(TimeSpan.Zero) >= 0)
            {
                return (timeUntilReset.Hours).ToString() + ":" + timeUntilReset.Minutes.ToString("00") + ":" + timeUntilReset.Seconds.ToString("00");
            }
            else
            {
                return "0:00:00";
            }
        }

        /// <summary>
        /// Opens a popup ad.
        /// </summary>
        /// <param name="popup">The ad.</param>
        public void OpenPopupScene(BasePopupScene popup)
        {
            this.OpenPopupScene(popup, false);
        }

        /// <summary>
        /// Opens a popup ad.
        /// </summary>
        /// <param name="popup">The ad.</param>
        /// <param name="isMsg">Indicates whether the ad is a messagebox.</param>
        public void OpenPopupScene(BasePopupScene popup, bool isMsg)
        {
            // Opening a popup is deferred to the next UpdateControl via ExecuteOpenPopup. A second
            // call before that tick replaces the pending popup; it does not queue it.
            this.nextPopupToOpen = popup;
            this.nextPopupIsMessage = isMsg;
        }

        /// <summary>
        /// Handles the scheduled popup opening.
        /// </summary>
        private void ExecuteOpenPopup()
        {
            if (this.nextPopupToOpen != null)
            {
                BasePopupScene toOpen = this.nextPopupToOpen;
                if (this.menuPages[this.currentActivePage] != null)
                {
                    BaseMainPage main = this.menuPages[this.currentActivePage] as BaseMainPage;
                    if (main != null)
                    {
                        toOpen.OwnerPage = main.GetActiveSubPage();
                    }
                }

                this.nextPopupToOpen = null;
                // A normal popup is refused while another one is active. Message boxes bypass this
                // check and can stack on top of a popup.
                if (this.activePopupScene != null && !this.nextPopupIsMessage)
                {
                    Log.Warning("You tried to open a popupscene, while another popup is already open. Please close the currently active Popup first! (" + this.activePopupScene.GetType().ToString() + ")", false);
                    return;
                }
                
                if (!this.nextPopupIsMessage)
                {
                    // The top menu flags are remembered here so that ExecuteClosePopup can restore
                    // them. While the popup is open only the player stats stay shown, and the sky
                    // and clouds are dimmed to half brightness.
                    this.visibilityFlagsBeforePopup = this.currentVisibilityFlags;
                    this.activePopupScene = toOpen;
                    this.SetTopMenuVisibility(TopMenuFlags.PlayerStats);
                    float colorIntensity = 0.5f;
                    if (this.skyEffect != null)
                    {
                        this.skyEffect.BlendColor = new Color(colorIntensity, colorIntensity, colorIntensity, 1f);
                    }
                    if (this.cloudEffect != null)
                    {
                        this.cloudEffect.BlendColor = new Color(colorIntensity, colorIntensity, colorIntensity, 1f);
                    }
                    Soulcraft.Engine.Sound.Play(RootScene.OpenPopupSoundName);
                }
                else
                {
                    this.messageBox = toOpen;
                }

                toOpen.Open();
                this.GamepadInputHandler.UpdateGamepadButtonContext();
            }
        }

        /// <summary>
        /// Handles the scheduled popup closing.
        /// </summary>
        private void ExecuteClosePopup()
        {
            if (this.closePopupScene.HasValue)
            {
                bool isMsg = this.closePopupScene.Value;
                this.closePopupScene = null;
                this.GamepadInputHandler.ClearGamepadButtonContext();
                // A message box close skips this check, so messageBox must be non-null when isMsg
                // is true.
                if (this.activePopupScene == null && !isMsg)
                {
                    Log.Warning("Tried to close popup, while no popup was open?!", false);
                    return;
                }
                
                if (isMsg)
                {
                    this.messageBox.Close();
                    this.messageBox = null;
                }
                else
                {
                    this.activePopupScene.Close();
                    this.activePopupScene = null;
                    this.subMenuPanel.Visible = true;
                    this.topMenuPanel.Visible = true;
                    this.buttonPanel.Visible = true;
                    this.menuPages[this.currentActivePage].Visible = true;
                    this.menuPages[this.currentActivePage].RefreshPageContent();
                    BaseControl.ResetControlState(this.menuPages[this.currentActivePage]);
                    if (this.skyEffect != null)
                    {
                        this.skyEffect.BlendColor = Color.White;
                    }
                    if (this.cloudEffect != null)
                    {
                        this.cloudEffect.BlendColor = Color.White;
                    }
                    this.SetTopMenuVisibility(this.visibilityFlagsBeforePopup);
                    this.visibilityFlagsBeforePopup = TopMenuFlags.None;
                }

                this.GamepadInputHandler.UpdateGamepadButtonContext();
            }
        }

        /// <summary>
        /// Gets the current active popup, that is currently open.
        /// </summary>
        /// <returns>The popup, otherwise null.</returns>
        public BasePopupScene GetActivePopup()
        {
            return this.activePopupScene;
        }

        /// <summary>
        /// Gets the current active messagebox popup, that is currently open.
        /// </summary>
        /// <returns>The popup, otherwise null.</returns>
        public BasePopupScene GetActiveMessageBox()
        {
            return this.messageBox;
        }

        /// <summary>
        /// Determines whether any popup scene is open.
        /// </summary>
        /// <returns>Returns true if any popup scene is open.</returns>
        public bool IsAnyPopupOpen()
        {
            return this.activePopupScene != null;
        }
        /// <summary>
        /// Determines whether any message popup scene is open.
        /// </summary>
        /// <returns>Returns true if any popup scene is open.</returns>
        public bool IsAnyMessageBoxOpen()
        {
            return this.messageBox != null;
        }

        /// <summary>
        /// Closes the current popup.
        /// </summary>
        public void ClosePopupScene()
        {
            this.ClosePopupScene(false);
        }
        /// <summary>
        /// Closes the current popup.
        /// </summary>
        /// <param name="isMsg">Indicator whether the popup is a messagebox.</param>
        public void ClosePopupScene(bool isMsg)
        {
            // The close is deferred to the next tick. If both a popup and a message box are closed
            // in the same tick, only the last call takes effect.
            this.closePopupScene = isMsg;
        }
        
        /// <summary>
        /// Shows a message box popup.
        /// </summary>
        /// <param name="title">The message box title.</param>
        /// <param name="message">The message box text.</param>
        /// <param name="buttons">The message box buttons.</param>
        internal void ShowMessageBox(string title, string message, MessageBoxPopup.MessageButton buttons)
        {
            this.ShowMessageBox(title, message, buttons, null);
        }

        /// <summary>
        /// Shows a message box popup.
        /// </summary>
        /// <param name="title">The message box title.</param>
        /// <param name="message">The message box text.</param>
        /// <param name="buttons">The message box buttons.</param>
        public void ShowMessageBox(string title, string message, MessageBoxPopup.MessageButton buttons, MessageBoxPopup.MessageResultDelegate resultDelegate)
        {
            // This can be called from any thread. The message is only queued here and shown later
            // by UpdateControl on the UI thread.
            lock (this.messageQueueLock)
            {
                this.messageQueue.Enqueue(new StoredMessage(title, message, buttons, resultDelegate));
            }
        }

        /// <summary>
        /// Shows a message box popup.
        /// </summary>
        /// <param name="title">The message box title.</param>
        /// <param name="message">The message box text.</param>
        /// <param name="buttons">The message box buttons.</param>
        private void ShowMessageBoxInternal(string title, string message, MessageBoxPopup.MessageButton buttons, MessageBoxPopup.MessageResultDelegate resultDelegate)
        {
            // This is a no-op if a box is already open. UpdateControl only dequeues once
            // messageBox is null or closed, so a queued message is not lost here.
            if (this.messageBox == null)
            {
                MessageBoxPopup popupScene = this.GetUIInstance<MessageBoxPopup>();
                popupScene.ShowMessageBox(title, message, buttons, resultDelegate);
                // The handler is removed again in OnMessageBoxClosed, so it is attached exactly
                // once per shown box.
                popupScene.ResultDelegate += this.OnMessageBoxClosed;
                this.OpenPopupScene(popupScene, true);
            }
        }
        
        /// <summary>
        /// Shows the keyboard for the given textbox.
        /// </summary>
        /// <param name="usedTextbox">
        /// The used textbox.
        /// </param>
        public void ShowKeyboard(TextBox usedTextbox)
        {
            this.ShowKeyboard(usedTextbox, null);
        }
        /// <summary>
        /// Shows the keyboard for the given textbox.
        /// </summary>
        /// <param name="usedTextbox">
        /// The used textbox.
        /// </param>
        /// <param name="closeDelegate">
        /// A delegate called when the keyboard is closed.
        /// </param>
        public void ShowKeyboard(TextBox usedTextbox, KeyboardPopup.KeyboardPopupClosed closeDelegate)
        {
            KeyboardPopup keyboard = this.GetUIInstance<KeyboardPopup>();
            keyboard.Show(usedTextbox, closeDelegate);
            this.GamepadInputHandler.UpdateGamepadButtonContext();
        }
        /// <summary>
        /// Called when the message box is closed.
        /// </summary>
        internal void OnMessageBoxClosed(MessageBoxPopup.MessageResult result)
        {
            MessageBoxPopup messagePopup = this.GetUIInstance<MessageBoxPopup>();
            messagePopup.ResultDelegate -= this.OnMessageBoxClosed;
            this.ClosePopupScene(true);
        }
        /// <summary>
        /// Determines whether the top menu element is visible.
        /// </summary>
        /// <param name="flags">
        /// The top menu element.
        /// </param>
        /// <returns>
        /// Returns true if the element is visible.
        /// </returns>
        public bool IsMenuElementVisible(TopMenuFlags flags)
        {
            if ((flags & TopMenuFlags.TopMenu) == TopMenuFlags.TopMenu)
            {
                return this.topMenuPanel.Visible;
            }

            if ((flags & TopMenuFlags.SubMenu) == TopMenuFlags.SubMenu)
            {
                return this.subMenuPanel.Visible;
            }

            if ((flags & TopMenuFlags.Buttons) == TopMenuFlags.Buttons)
            {
                return this.buttonPanel.Visible;
            }

            if ((flags & TopMenuFlags.TabControl) == TopMenuFlags.TabControl)
            {
                return this.tabControl.Visible;
            }

            return true;
        }

        /// <summary>
        /// Switch visibility of smenu elements.
        /// </summary>
        /// <param name="flags">The menu elements.</param>
        public void SetTopMenuVisibility(TopMenuFlags flags)
        {
            this.topMenuPanel.Visible = (flags & TopMenuFlags.TopMenu) == TopMenuFlags.TopMenu;
            this.subMenuPanel.Visible = (flags & TopMenuFlags.SubMenu) == TopMenuFlags.SubMenu;
            this.buttonPanel.Visible = (flags & TopMenuFlags.Buttons) == TopMenuFlags.Buttons;
            this.tabControl.Visible = (flags & TopMenuFlags.TabControl) == TopMenuFlags.TabControl;
            this.playerMenuStats.SetVisibility(flags);
            this.currentVisibilityFlags = flags;
        }

        /// <summary>
        /// Return from game to menu.
        /// </summary>
        public void ReturnFromGame()
        {
            // The mode is read before Dispose, because Dispose may reset it.
            bool isGuardianSingle = MultiplayerSystem.Instance.Mode == MultiplayerMode.GuardianSingle;
            MultiplayerSystem.Instance.Dispose();
            Input.MergeGamePadInput = true;
            this.alreadyShownAnInterstitial = false;

            // Check if the sariel offer needs a refresh.
            ShopHelper.CreateSarielsOffer(this.Player);

            if (isGuardianSingle)
            {
                this.SwitchTab(typeof(MainPage), typeof(MainHomePage));
                this.ClosePopupScene();
                DemoModePopup demoMode = this.GetUIInstance<DemoModePopup>();
                demoMode.AssignReferences();
                demoMode.IsPostGamePopup = true;
                this.OpenPopupScene(demoMode);
            }
            else
            {
                // Index 8 is ResultPage in the order set up by AssignReferences.
                this.SwitchTab(8);
            }

            // Reset all subpages except for the active one.
            for (int currIdx = 0; currIdx < this.menuPages.Count; currIdx++)
            {
                BaseMainPage currentPage = this.menuPages[currIdx] as BaseMainPage;
                if (currentPage != null)
                {
                    if (currentPage is PlayPage)
                    {
                        // Play page has a special handling here in place.
                        PlayPage playPage = currentPage as PlayPage;
                        if (playPage.LastSelectedGameMode != null)
                        {
                            playPage.SwitchTab(playPage.LastSelectedGameMode.GetType());
                            playPage.LastSelectedGameMode = null;
                        }
                    }
                    else
                    {
                        // Every other main page is reset to its first sub tab.
                        currentPage.SwitchTab(0);
                    }
                }
            }
        }
        
        /// <summary>
        /// Buy something with gold.
        /// </summary>
        /// <param name="goldAmount">The required gold amount.</param>
        /// <returns>Returns true if the gold could be spend.</returns>
        public bool BuyForGold(SecureLong goldAmount, int trackParam1 = 0, int trackParam2 = 0)
        {
            // Gold is deducted only if it covers the full amount. Otherwise the current popup, and
            // its parent, are closed and NotEnoughGoldPopup is opened instead.
            if (this.AccountData.Gold >= goldAmount)
            {
                // Decrease gold amount
                this.AccountData.Gold -= goldAmount;

                // Track the spent gold.
                if (this.Player != null)
                {
                    Tracker.Instance.TrackEvent(7, this.Player.Level, (int)goldAmount, trackParam1, trackParam2);
                }
                return true;
            }

            // When the active popup has a parent, both are closed directly and the parent links
            // are cleared first. The player is then sent to the campaign tab.
            if (this.activePopupScene != null && this.activePopupScene.ParentPopup != null)
            {
                var parent = this.activePopupScene.ParentPopup;
                this.activePopupScene.ParentPopup = null;
                parent.ParentPopup = null;
                this.activePopupScene.Close();
                parent.Close();
                this.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));
            }

            if (this.activePopupScene != null)
            {
                this.ClosePopupScene();
            }

            NotEnoughGoldPopup popup = this.GetUIInstance<NotEnoughGoldPopup>();
            OutOfGoldTile tile = this.GetClonedTile<OutOfGoldTile>();
            popup.LeftCard = tile;
            this.OpenPopupScene(popup);

            return false;
        }

        /// <summary>
        /// Buy something with souls.
        /// </summary>
        /// <param name="soulAmount">The required soul amount.</param>
        /// <returns>Returns true if the souls could be spend.</returns>
        public bool BuyForSoul(SecureLong soulAmount, int trackParam1 = 0, int trackParam2 = 0)
        {
            // Unlike BuyForGold, a failed soul purchase shows no popup and simply returns false.
            if (this.Player.Souls >= soulAmount)
            {
                // Decrease soul amount
                this.Player.Souls -= soulAmount;

                // Track the spent souls.
                if (this.Player != null)
                {
                    Tracker.Instance.TrackEvent(18, this.Player.Level, (int)soulAmount, trackParam1, trackParam2);
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Buy something with essences of one kind.
        /// </summary>
        /// <param name="essenceAmount">The required amount of essences.</param>
        /// <param name="type">The kind of essence.</param>
        /// <returns>Returns true if the essences could be spend.</returns>
        public bool BuyForEssences(SecureLong essenceAmount, EssenceType type)
        {
            // EssenceType values are 1-based against the Essences array.
            if (this.Player.Essences[(int)type - 1] >= essenceAmount)
            {
                this.Player.Essences[(int)type - 1] -= essenceAmount;
                this.SaveAccountData = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Buy something for the defense with defense points.
        /// </summary>
        /// <param name="pointAmount">The required amount of defense points.</param>
        /// <returns>Returns true if the defense points could be spend.</returns>
        public bool BuyForDefensePoints(SecureLong pointAmount, int trackParam1 = 0, int trackParam2 = 0)
        {
            if (this.Player.DefensePoints >= pointAmount)
            {
                this.Player.DefensePoints -= pointAmount;
                this.SaveAccountData = true;
                Tracker.Instance.TrackEvent(32, this.Player.Level, (int)pointAmount, trackParam1, trackParam2);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get item for free.
        /// </summary>
        /// <returns>Returns true (Do something when the player has no reaction).</returns>
        public bool GetForFree()
        {
            return true;
        }

        /// <summary>
        /// Gets the text color depending on the amount.
        /// </summary>
        /// <param name="amount">The amount of gold.</param>
        /// <returns>The text color used for display.</returns>
        private Color GetGoldTextColor(SecureLong amount)
        {
            if (this.AccountData.Gold >= amount)
            {
                return Color.White;
            }

            return Color.Gold;
        }

        /// <summary>
        /// Gets the text color depending on the amount.
        /// </summary>
        /// <param name="amount">The amount of essence.</param>
        /// <returns>The text color used for display.</returns>
        private Color GetEssenceTextColor(EssenceType type, SecureLong amount)
        {
            // EssenceType values are 1-based against the Essences array. For example, a type with
            // value 1 reads Essences[0].
            if (this.Player.Essences[(int)type - 1] >= amount)
            {
                return Color.White;
            }

            return Color.Red;
        }

        /// <summary>
        /// Setup a given action button depending on the required amount of materials.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="type">The type of the button.</param>
        /// <param name="amount">The required amount of material.</param>
        /// <param name="buy">The buy or refresh state.</param>
        public void SetupButton(ActionButton button, ActionButtonState type, SecureLong amount = default(SecureLong), bool buy = false)
        {
            this.SetupButton(button, type, amount, buy, "");
        }

        /// <summary>
        /// Setup a given action button depending on the required amount of materials.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="type">The type of the button.</param>
        /// <param name="amount">The required amount of material.</param>
        /// <param name="buy">The buy or refresh state.</param>
        /// <param name="overrideText">The text to override the displayed 'label'.</param>
        public void SetupButton(ActionButton button, ActionButtonState type, SecureLong amount, bool buy, string overrideText)
        {
            button.Visible = true;
            button.Enable = true;
            button.ActionState = type;
            button.ButtonLabel.FontColor = Color.White;
            // The amount is formatted once through ValueHelper with 2 as its second argument, and
            // that string is reused by the gold, soul, refresh and upgrade labels.
            string goldString = ValueHelper.GetValue((long)amount, 2);
            button.SoundName = "general_pickup_sword";

            switch (type)
            {
                case ActionButtonState.Gold:
                    button.ButtonLabel.Text = Localization.Get("button_buy", new[] { goldString });
                    button.SoundName = "sell_item";
                    button.ButtonLabel.FontColor = this.GetGoldTextColor(amount);
                    break;
                case ActionButtonState.Souls:
                    button.SoundName = "sell_item";
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_buy", new[] { goldString });
                        button.Enable = this.Player.Souls >= amount;
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_sell", new[] { goldString });
                    }
                    break;
                case ActionButtonState.Refresh:
                    if (buy)
                    {
                        if (this.Player.FreeRefreshCount > 0)
                        {
                            button.ButtonLabel.Text = Localization.Get("button_refresh");
                        }
                        else
                        {
                            // When no free refresh is left, the button becomes a gold purchase and
                            // shows the price in gold.
                            button.ActionState = ActionButtonState.Gold;
                            button.ButtonLabel.FontColor = this.GetGoldTextColor(amount);
                            button.ButtonLabel.Text = Localization.Get("button_refresh") + " " + goldString;
                            button.SoundName = "sell_item";
                        }
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_retry");
                        button.SoundName = "card_get_goodie";
                    }
                    break;
                case ActionButtonState.Equip:
                    button.ButtonLabel.Text = Localization.Get("button_equip");
                    button.SoundName = "general_drop_cloth";
                    break;
                case ActionButtonState.Upgrade:
                    if (buy)
                    {
                        button.ActionState = ActionButtonState.Gold;
                        button.ButtonLabel.FontColor = this.GetGoldTextColor(amount);
                        button.ButtonLabel.Text = Localization.Get("button_upgrade", new[] { goldString });
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_crafting", new[] { "" });
                    }
                    break;
                case ActionButtonState.Free:
                    button.ButtonLabel.Text = Localization.Get("button_free");
                    if (buy)
                    {
                        button.SoundName = "sell_item";
                    }
                    else
                    {
                        button.SoundName = "general_drop_cloth";
                    }
                    break;
                case ActionButtonState.Dollar:
                    button.ButtonLabel.Text = Localization.Get("button_buy", new[] { overrideText });
                    button.SoundName = "sell_item";
                    break;
                case ActionButtonState.Continue:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_continue");
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_next");
                    }
                    break;
                case ActionButtonState.Back:
                    button.ButtonLabel.Text = Localization.Get("button_back");
                    break;
                case ActionButtonState.Play:
                    {
                        button.SoundName = "choose_map";
                        button.ButtonLabel.Text = Localization.Get("button_play");                        
                        button.SetPlayButtonMaterials();
                        break;
                    }
                case ActionButtonState.Register:
                    {
                        button.ButtonLabel.Text = Localization.Get(buy ? "button_register" : "button_account");
                        break;
                    }
                case ActionButtonState.Retry:
                    button.ButtonLabel.Text = Localization.Get("button_retry");
                    break;
                case ActionButtonState.Report:
                    button.ButtonLabel.Text = Localization.Get("button_report");
                    break;
                case ActionButtonState.Goldmember:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_instant");
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_goldmember");
                    }
                    break;
                // All of these states fall through and show the logout label.
                case ActionButtonState.Euro:
                case ActionButtonState.Locked:
                case ActionButtonState.Owned:
                case ActionButtonState.Read:
                case ActionButtonState.Unlocked:
                case ActionButtonState.Giveup:
                case ActionButtonState.Logout:
                    button.ButtonLabel.Text = Localization.Get("button_logout");
                    break;
                case ActionButtonState.Rename:
                    button.ButtonLabel.Text = Localization.Get("button_rename");
                    break;
                case ActionButtonState.Delete:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_delete_confirm");
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_delete");
                    }
                    break;
                case ActionButtonState.Select:
                    button.ButtonLabel.Text = Localization.Get("button_select");
                    break;
                case ActionButtonState.Create:
                    button.ButtonLabel.Text = Localization.Get("button_create");
                    break;
                case ActionButtonState.Chapter:
                    button.ButtonLabel.Text = Localization.Get("button_next_chapter");
                    break;
                case ActionButtonState.Reset:
                    button.ButtonLabel.Text = Localization.Get("button_reset_char");
                    break;
                case ActionButtonState.Skip:
                    button.SoundName = "drum1";
                    button.ButtonLabel.Text = Localization.Get("button_skip", new[] { "" });
                    break;
                case ActionButtonState.Targas:
                    button.ButtonLabel.Text = Localization.Get("button_targas");
                    break;
                case ActionButtonState.Coop:
                    button.ButtonLabel.Text = Localization.Get("button_coop");
                    // This uses the player field, not the Player property, so it reads the same
                    // object without going through the getter.
                    if (player.GuardianSpirit == null)
                    {
                        button.ButtonLabel.FontColor = Color.Gold;
                    }   
                    break;
                case ActionButtonState.Detail:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("buy");
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_details");
                    }

                    break;
                case ActionButtonState.Preview:
                    button.ButtonLabel.Text = Localization.Get("button_preview");
                    break;
                case ActionButtonState.EssenceLight:
                    
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft", new[] { amount.ToString() });
                        button.ButtonLabel.FontColor = this.GetEssenceTextColor(EssenceType.Light, amount);
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft_accept");
                        button.SoundName = "upgrade";
                    }
                    break;
                case ActionButtonState.EssenceFire:
                    
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft", new[] { amount.ToString() });
                        button.ButtonLabel.FontColor = this.GetEssenceTextColor(EssenceType.Fire, amount);

                        
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft_accept");
                        button.SoundName = "upgrade";
                    }
                    break;
                case ActionButtonState.EssenceEarth:
                    
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft", new[] { amount.ToString() });
                        button.ButtonLabel.FontColor = this.GetEssenceTextColor(EssenceType.Earth, amount);

                        
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft_accept");
                        button.SoundName = "upgrade";
                    }
                    break;
                case ActionButtonState.EssenceWater:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft", new[] { amount.ToString() });
                        button.ButtonLabel.FontColor = this.GetEssenceTextColor(EssenceType.Water, amount);
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft_accept");
                        button.SoundName = "upgrade";
                    }
                    break;
                case ActionButtonState.EssenceAir:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft", new[] { amount.ToString() });
                        button.ButtonLabel.FontColor = this.GetEssenceTextColor(EssenceType.Air, amount);
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_craft_accept");
                        button.SoundName = "upgrade";
                    }
                    break;
                case ActionButtonState.Close:
                    if (buy)
                    {
                        button.ButtonLabel.Text = Localization.Get("button_cancel");
                    }
                    else
                    {
                        button.ButtonLabel.Text = Localization.Get("button_close");
                    }
                    break;
                case ActionButtonState.Daily:
                    button.ButtonLabel.Text = Localization.Get("button_play_daily");
                    break;
                case ActionButtonState.Heart:
                    button.ButtonLabel.Text = Localization.Get("button_potion_shortage");
                    button.ButtonLabel.FontColor = Color.Yellow;
                    break;
                case ActionButtonState.Soulcraftsignin:
                    button.ButtonLabel.Text = Localization.Get("button_login");
                    break;
                case ActionButtonState.Facebooksignin:
                    button.ButtonLabel.Text = Localization.Get("button_account");
                    break;
                case ActionButtonState.DefensePoints:
                    button.SoundName = "sell_item";
                    button.ButtonLabel.Text = Localization.Get("button_buy", new[] { goldString });
                    button.Enable = !buy || this.Player.DefensePoints >= amount;
                    break;
                case ActionButtonState.Replace:
                case ActionButtonState.Challenge:
                case ActionButtonState.Befriend:
                case ActionButtonState.Unfriend:
                case ActionButtonState.No:
                case ActionButtonState.ClanJoin:
                case ActionButtonState.ClanCreate:
                    button.ButtonLabel.Text = Localization.Get("button_" + type.ToString().ToLower());
                    break;
                case ActionButtonState.Elitediscount:
                    button.ButtonLabel.Text = overrideText;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finished the download of the news.
        /// </summary>
        private void FinishedNewsDownloading()
        {
            string oldNewsFile = DirectoryHelper.GetBaseDirectory() + "/NewsData.xml";
            string tempNewsFile = DirectoryHelper.GetBaseDirectory() + "/NewsTemp.xml";
            // The new news file replaces the old one only after the old file was deleted. If the
            // delete fails, the temp file stays and the current NewsData is kept.
            FileHelper.SafeDelete(oldNewsFile);
            if (!FileHelper.Exists(oldNewsFile))
            {
                string fileContent = FileHelper.GetText(tempNewsFile);
                NewsData newNewsData = new NewsData();
                newNewsData.Load(fileContent);
                newNewsData.Save();
                this.NewsData = newNewsData;
                FileHelper.SafeDelete(tempNewsFile);
            }
        }

        /// <summary>
        /// Set the tutorial state of the players, de-/activates UI elements accordingly.
        /// </summary>
        /// <param name="state">The state that should be set.</param>
        public void SetTutorialState(MenuTutorialState state)
        {
            if (this.Player != null && this.AccountData != null)
            {                
                // The hooks are only updated when the player was already in a non-default tutorial
                // state before this change. The state itself is always stored and tracked.
                bool isTutorialState = this.Player.TutorialState != default(MenuTutorialState);
                this.Player.TutorialState = state;

                // Set UI hooks.
                if (isTutorialState)
                {                    
                    this.HookManager.SetTutorialState(state);
                }

                // Track the tutorial state change.
                Tracker.Instance.TrackEvent(4, this.Player.Level, 0, (int)state, 0);

                this.SaveAccountData = true;
            }
        }

        /// <summary>
        /// Force to show another interstitial even if alreadyShown is true.
        /// </summary>
        public void ForceShowAnotherInterstitial()
        {
            this.alreadyShownAnInterstitial = false;
        }

        /// <summary>
        /// Try to start a level that has been selected.
        /// </summary>
        /// <param name="level">
        /// The selected level.
        /// </param>
        /// <param name="campaignLevel">
        /// The campaign level.
        /// </param>
        public void TryStartLevel(MetaLevel level, CampaignLevel campaignLevel)
        {
            this.TryStartLevel(level, campaignLevel, false);
        }
        /// <summary>
        /// Try to start a level that has been selected.
        /// </summary>
        /// <param name="level">
        /// The selected level.
        /// </param>
        /// <param name="campaignLevel">
        /// The campaign level.
        /// </param>
        public void TryStartLevel(MetaLevel level, CampaignLevel campaignLevel, bool neverShowInterstitial)
        {
            bool result = false;
            this.LastGameWasSocialMode = level.LevelType == LevelType.Social || level.LevelType == LevelType.ClanWar || level.LevelType == LevelType.SocialSurvival;
            this.pendingLevel = level;
            this.pendingCampaignLevel = campaignLevel;

            // Show & set always as shown - only the first game gets shown
            if (!this.alreadyShownAnInterstitial && !neverShowInterstitial)
            {
                result = this.InterstitialManager.TryShowInterstitial(IntersticialUsageType.PreGame, false);
                this.alreadyShownAnInterstitial = true;
            }

            // When an interstitial is shown, the level stays pending in pendingLevel and
            // pendingCampaignLevel for a later StartLevel call.
            if (!result)
            {
                this.StartLevel();
            }
        }

        /// <summary>
        /// Starts a league game on a random level the player can play, against the defense of the
        /// social enemy player.
        /// </summary>
        public void TryStartRandomSocialLevel(bool neverShowInterstitial, LevelType levelType)
        {
            int locationId = MetaLevelData.GetRandomLocationId(this.Player);
            MetaLevel level = CopyMetaLevel(MetaLevelData.Get(locationId, MetaLevelData.GetRandomLevelId(locationId, this.Player.Level)), levelType);
            if (this.SocialEnemyPlayer != null)
            {
                level.DifficultyLevel = this.SocialEnemyPlayer.DefenseLevel;
            }

            this.TryStartLevel(level, null, neverShowInterstitial);
        }

        /// <summary>
        /// Starts a survival game of the match at its location.
        /// </summary>
        public void TryStartSurvivalChallenge(SurvivalMatchData match, LevelType levelType)
        {
            SurvivalMatchData.LatestInstance = match;
            MetaLevel level = new MetaLevel { Name = "gamemode_survival", FileName = "Survival", LocationId = match.LocationId, LevelType = levelType };
            level.DifficultyLevel = match.InitialUnitLevel;

            this.TryStartLevel(level, null, true);
        }

        /// <summary>
        /// Starts the tutorial level of a shape; the player already plays that shape.
        /// </summary>
        public void StartTutorialLevel(MetaLevel level, SkinId shape)
        {
            this.TryStartLevel(level, null, true);
        }

        /// <summary>
        /// Starts a league game against the player's own defense.
        /// </summary>
        public void StartOwnDefenseTest()
        {
            this.SocialEnemyPlayer = this.Player;
            this.TryStartRandomSocialLevel(true, LevelType.Social);
        }

        /// <summary>
        /// Sets the clan to fight in the next clan war.
        /// </summary>
        public void SetEnemyClan(Clan clan)
        {
            this.CurrentEnemyClan = new ClanFightingContingent(clan);
            this.ClanFightersDataList.Clear();
        }

        /// <summary>
        /// A level of the catalogue played in another mode.
        /// </summary>
        private static MetaLevel CopyMetaLevel(MetaLevel level, LevelType levelType)
        {
            return new MetaLevel
            {
                Name = level.Name,
                Description = level.Description,
                FileName = level.FileName,
                ModeIconName = level.ModeIconName,
                IconName = level.IconName,
                LocationId = level.LocationId,
                LevelId = level.LevelId,
                Difficulty = level.Difficulty,
                DifficultyLevel = level.DifficultyLevel,
                LevelType = levelType
            };
        }

        /// <summary>
        /// Start the level, that is currently pending.
        /// </summary>
        public void StartLevel()
        {
            // This guard keeps the level from starting twice while a loading scene is already the
            // override scene.
            if (!(Program.OverrideScene is LoadingScene))
            {
                this.GamepadInputHandler.ClearGamepadButtonContext();
                InputHelper.SetupGamePadButtons(MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop);
                
                BasePlayer activePlayer = this.Player;
                CampaignLevelState levelState = CampaignLevelState.Undefined;

                if (this.pendingCampaignLevel != null)
                {
                    levelState = this.pendingCampaignLevel.State;
                    // Campaign levels 3, 8, 15 and 23 are played with fixed flashback characters
                    // instead of the player's character.
                    switch (this.pendingCampaignLevel.LevelId)
                    {
                        case 3:
                            activePlayer = Angel.FlashBackAngel1;
                            break;
                        case 8:
                            activePlayer = Angel.FlashBackAngel2;
                            break;
                        case 15:
                            activePlayer = Angel.FlashBackAngel3;
                            break;
                        case 23:
                            activePlayer = Angel.FlashBackAngel4;
                            break;
                    }

                    // LevelToDifficultyTable is indexed by level minus one. For each column whose
                    // threshold is not -1 and is reached, that difficulty is assigned, so the
                    // highest qualifying column wins.
                    int[] difficultyTable = UnitHelper.LevelToDifficultyTable[activePlayer.Level - 1];
                    for (int i = 0; i < difficultyTable.Length; i++)
                    {
                        if (difficultyTable[i] != -1 && this.pendingCampaignLevel.MetaLevel.DifficultyLevel >= difficultyTable[i])
                        {
                            this.pendingCampaignLevel.MetaLevel.Difficulty = (DifficultyType)i;
                        }
                    }
                }

                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.GuardianSingle)
                {
                    activePlayer = Angel.FlashBackAngel2;
                }

                // The daily challenge is played with the hero of its match.
                if (this.pendingLevel.LevelType == LevelType.SocialSurvival)
                {
                    activePlayer = Angel.Create(SurvivalMatchData.GetLatest());
                }

                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                {
                    activePlayer = MultiplayerSystem.Instance.MultiplayerCharacter;
                }

                activePlayer.PrepareStartLevel();

                // Non-premium players start the level with health scaled by menu health. For
                // example, a max health of 200 at 40 percent menu health gives 80.
                if (activePlayer == this.Player && !this.AccountData.Premium)
                {
                    this.Player.Health = this.Player.MaxHealth * this.Player.MenuHealth / 100f;
                }

                if (levelState != CampaignLevelState.Undefined)
                {
                    this.pendingCampaignLevel.State = levelState;
                }

                // For multiplayer: set level and controlled caster
                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                {
                    MultiplayerSystem.Instance.SetLevelInfo(this.pendingLevel, this.pendingCampaignLevel);
                }
                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                {
                    MultiplayerSystem.Instance.SetControlledCaster(activePlayer.GuardianSpirit);
                }
                else if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                {
                    MultiplayerSystem.Instance.SetControlledCaster(activePlayer);
                }

                // Set Menu Health for Loading
                if (activePlayer.MenuHealth < 10)
                {
                    activePlayer.MenuHealth = 10;
                    this.Player.SetMenuHealthTimer();
                    activePlayer.Health = this.Player.MaxHealth * 0.1f;
                }


                LoadingScene scene = new LoadingScene(this.pendingLevel, activePlayer, this.AccountData, this.pendingCampaignLevel);

                if (scene != null)
                {
                    this.SaveAccountData = true;
                    scene.Load();
                    scene.AssignReferences();
                    scene.Open();
                }
                else
                {
                    Log.Warning("Could not create loading scene.", false);
                }

                // The pending level is cleared only on this path. If a loading scene is already
                // active, the pending level stays set.
                this.pendingLevel = null;
                this.pendingCampaignLevel = null;
            }
        }


        /// <summary>
        /// Shows a wait notification.
        /// </summary>
        /// <param name="lockScreen">
        /// Indicates whether the screen should be locked while performing server operations.
        /// </param>
        public void ShowWaitNotification(bool lockScreen)
        {
            this.isWaitLockActive = true;

            Size materialSize = new Size(0.1f);
            // The lock icon covers 10 percent of the screen and is centered at the middle of the
            // screen.
            this.waitLockMaterialDrawArea = new Rectangle(Point.Half - new Point(materialSize.WidthHalf, materialSize.HeightHalf), materialSize);

            // Lock all input events
            BaseElement fakeElement = new Panel();
            if (lockScreen)
            {
                // Replacing the active input list with a single unused panel makes every real
                // element ignore input until HideWaitNotification(true) clears it.
                BaseElement.ActiveInputElements = new List<BaseElement>();
                BaseElement.ActiveInputElements.Add(fakeElement);
            }
        }

        /// <summary>
        /// Hide the waiting notification.
        /// </summary>
        /// <param name="unlockScreen">
        /// Indicates whether the screen should be unlocked to allow user input on throbber screen.
        /// </param>
        public void HideWaitNotification(bool unlockScreen)
        {
            this.isWaitLockActive = false;

            // Unlock input events
            if (unlockScreen)
            {
                BaseElement.ActiveInputElements = null;
            }
        }

        /// <summary>
        /// Force an account sync popup.
        /// </summary>
        private void ForceAccountSyncPopup()
        {
            this.ForceSyncPopup = false;
            AccountComparePopup popup = this.GetUIInstance<AccountComparePopup>();
            if (popup != null)
            {
                CharacterTile localTile = this.GetClonedTile<CharacterTile>();
                if (localTile != null)
                {
                    localTile.Character = this.Player;
                }

                CharacterTile serverTile = this.GetClonedTile<CharacterTile>();
                if (serverTile != null)
                {
                    // This assumes ServerAccountData was set by a conflicting sync and that its
                    // LastPlayedCharakterId is within range.
                    var serverCharacter = this.ServerAccountData.CharacterList[this.ServerAccountData.LastPlayedCharakterId];
                    serverTile.Character = serverCharacter;
                }

                popup.LeftCard = localTile;
                popup.RightCard = serverTile;

                // Any open popup is closed first, because a second popup would otherwise be
                // refused. Both the close and the open take effect on the next tick, close first.
                if (this.IsAnyPopupOpen())
                {
                    this.ClosePopupScene();
                }

                this.OpenPopupScene(popup);
            }
        }

        /// <summary>
        /// Add another command.
        /// </summary>
        /// <param name="cmd">
        /// The command.
        /// </param>
        public void AddCommand(Command<UIMessage> cmd)
        {
            this.commandQueue.Enqueue(cmd);
        }

        /// <summary>
        /// Handle a single commmand.
        /// </summary>
        /// <param name="cmd">
        /// The command.
        /// </param>
        private void HandleCommand(Command<UIMessage> cmd)
        {
            switch (cmd.Type)
            {
                case UIMessage.GoldPriceResponse:
                    CommandTwo<UIMessage, string, string> args = cmd as CommandTwo<UIMessage, string, string>;
                    // Price commands carry the package name in Param1 and the localized
                    // price in Param2.
                    var pkg = SoulcraftGoldPackageManager.ProductByPackageName(args.Param1);
                    pkg.LocalizedPrice = args.Param2;
                    break;
                case UIMessage.AccountSynced:
                    // The synced player is set before the sync counts as finished.
                    this.Player = (cmd as CommandOne<UIMessage, BasePlayer>).Param1;
                    lock (this.AccountDataSyncLock)
                    {
                        this.AccountDataSyncInProgress = false;
                    }

                    break;
                default:
                    Log.Info("Unknown UIMessage: " + cmd.Type.ToString());
                    break;
            }
        }

        /// <summary>
        /// Gets a main page.
        /// </summary>
        /// <typeparam name="T">The type of the page.</typeparam>
        /// <returns>The desired page.</returns>
        private T GetMainPage<T>() where T : BasePage
        {
            // Returns the first page of type T in menuPages, or null if there is none.
            T result = default(T);

            for (int i = 0; i < this.menuPages.Count; i++)
            {
                T currentPage = this.menuPages[i] as T;
                if (currentPage != null)
                {
                    result = currentPage;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Check if any reward is claimable.
        /// </summary>
        /// <returns>True if any reward is claimable.</returns>
        public bool IsAnyRewardClaimable()
        {
            if (this.AccountData == null || this.Player == null)
            {
                return false;
            }

            // A reward counts when daily gold is unclaimed or paid gold is waiting. It is never
            // reported during the InGame1 tutorial state.
            bool available =
                !this.AccountData.IsFreeDailyGoldClaimed ||
                this.Authenticator.LoginData.PaidGoldAvailable;

            return available && this.Player.TutorialState != MenuTutorialState.InGame1;
        }

        /// <summary>
        /// Get reroll price for character class.
        /// </summary>
        /// <param name="level">The level of the character.</param>
        /// <returns>The reroll costs.</returns>
        public SecureLong GetRerollCost(int level)
        {
            // The cost is 75 percent of the level, rounded toward zero. For example, level 10
            // gives 7.
            return new SecureLong((long)(level * 0.75f));
        }

        /// <summary>
        /// Forces the equip of a just boughen item.
        /// </summary>
        private void ForceEquip()
        {
            if (this.AutoEquipItems.Count > 0)
            {
                List<Equipment.Item> temp = new List<Equipment.Item>();

                // Items are collected first and removed in a second loop, because removing from
                // AutoEquipItems while enumerating it would throw.
                foreach (Equipment.Item currentItem in this.AutoEquipItems)
                {
                    if (!currentItem.PendingPurchase)
                    {
                        temp.Add(currentItem);
                    }
                }

                // Remove them here otherwise we got a concurrency exception.
                foreach (Equipment.Item currentItem in temp)
                {
                    // An item already equipped in the same slot is moved back to the inventory
                    // before the new one is equipped.
                    if (this.Player.Items[(int)currentItem.Type] != null)
                    {
                        this.Player.Inventory.AddItem(this.Player.Items[(int)currentItem.Type]);
                    }

                    this.Player.Inventory.RemoveItem(currentItem);
                    this.Player.AddItem(currentItem);
                    this.AutoEquipItems.Remove(currentItem);
                }

                if (temp.Count > 0)
                {
                    BasePage page = this.GetActivePage();
                    if (page is ItemsPage)
                    {
                        BaseItemsPage subPage = (page as ItemsPage).GetActiveSubPage() as BaseItemsPage;
                        if (subPage != null)
                        {
                            subPage.RefreshAllTiles();
                        }
                    }
                    else if (page is SarielsShopPage)
                    {
                        SarielsOfferPage subPage = (page as SarielsShopPage).GetActiveSubPage() as SarielsOfferPage;
                        if (subPage != null)
                        {
                            subPage.RefreshAllTiles();
                        }
                    }
                }
            }
        }
    }
}
