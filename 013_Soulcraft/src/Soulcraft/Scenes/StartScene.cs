namespace Soulcraft.Scenes
{
    using System;
    using System.Reflection;
    using System.Threading;
    using BralaVan;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.AttributeModifiers;
    using Soulcraft.Engine;
    using Soulcraft.Entities.Units;
    using Soulcraft.Entities.Units.Enemies;
    using Soulcraft.Equipment;
    using Soulcraft.Helpers;
    using Soulcraft.Network;
    using Soulcraft.Player;
    using Soulcraft.Skills;
    using Soulcraft.UI.Scenes.Popups.Menu;

    /// <summary>
    /// The start scene, which preloads everything needed for the game and is visible while doing
    /// so.
    /// </summary>
    public class StartScene : Delta.UserInterface.Scenes.BaseScene
    {
        /// <summary>
        ///  An instance only used for loading purposes.
        /// </summary>
        private Preloader preloader;

        /// <summary>
        /// The loading bar UI instance.
        /// </summary>
        private ProgressBar loadingBar;

        /// <summary>
        /// True the first frame after open being called.
        /// </summary>
        private bool firstFrame;

        /// <summary>
        /// If true, the screen will be changed to SyncScene.
        /// </summary>
        private bool forceSyncScreen;

        /// <summary>
        /// True if account data has been completely loaded. Needed to make sure everything is preloaded before changing scene, if so
        /// we can change the scene immediately after accountdata is loaded.
        /// </summary>
        private bool accountDataLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartScene" /> class.
        /// </summary>
        public StartScene(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "StartScene";
            this.firstFrame = true;
            this.accountDataLoaded = false;
            // Scenes are only registered and preloaded here, not in PreloadAll.
            var data = StartScene.GetPreloadData(true);
            this.preloader = new Preloader(data);
        }

        /// <summary>
        /// Gets a preload data object by:
        /// - collecting all scenes to preload.
        /// - collecting all entities to preaload.
        /// </summary>
        /// <param name="preloadScenes">if set to <c>true</c> [preload scenes].</param>
        /// <returns>a data object containing information about things to preload in the future.</returns>
        private static PreloadData GetPreloadData(bool preloadScenes)
        {
            var preloadData = new PreloadData();

            // Collects every non abstract enemy, skill, buff and scene type in this assembly by
            // reflection, so new subclasses are preloaded with no list to update.
            var unitBaseType = typeof(BaseEnemy);
            var skillBaseType = typeof(BaseSkill);
            var buffBaseType = typeof(BaseAttributeBuff);
            var sceneBaseType = typeof(BaseElement);
            var assembly = typeof(StartScene).Assembly;
            var assemblyTypes = assembly.GetTypes();
            foreach (var type in assemblyTypes)
            {
                if (!type.IsAbstract)
                {
                    if (unitBaseType.IsAssignableFrom(type))
                    {
                        preloadData.AddUnit(type);
                    }

                    // DefaultWeaponSkill is excluded by name from skill preloading.
                    if (skillBaseType.IsAssignableFrom(type) && type.Name != "DefaultWeaponSkill")
                    {
                        preloadData.AddSkill(type);
                    }

                    if (buffBaseType.IsAssignableFrom(type))
                    {
                        preloadData.AddBuff(type);
                    }

                    if (preloadScenes && sceneBaseType.IsAssignableFrom(type))
                    {
                        // The menu's pages, popups and tiles are cached once, each marked for the
                        // UI cache.
                        if (UICacheAttribute.IsUICacheType(type))
                        {
                            preloadData.AddScene(type);
                        }
                    }
                }
            }

            // Chest is added by hand because it is not an enemy subclass.
            preloadData.AddUnit(typeof(Chest));
            preloadData.AddEnemyGroups();
            preloadData.AddDefaultQuests();
            var weaponMeshes = WeaponItem.GetWeaponMeshNames();
            foreach (var mesh in weaponMeshes)
            {
                preloadData.AddMesh(mesh);
            }

            return preloadData;
        }

        /// <summary>
        /// Called when the scene is opened.
        /// </summary>
        public override void Open()
        {
            base.Open();
            this.loadingBar.Reset();
            this.firstFrame = true;
            this.forceSyncScreen = false;
            Program.OverrideScene = this;
        }

        /// <summary>
        /// Called when the scene is closed; the menu behind it takes over.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Program.OverrideScene = null;
        }

        /// <summary>
        /// Assigns the loading bar of the layout.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            this.loadingBar = this.GetChild<ProgressBar>("LoadingWidget", true);
            this.loadingBar.Progress = 0.0f;
        }

        /// <summary>
        /// Called when the scene is updated.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();

            // Progress loading is started on the first update after Open, not in the constructor,
            // and again on each reopen.
            if (this.firstFrame)
            {
                Progress.ProgressManager.Instance.Load(true);
                Campaign.CampaignManager.Instance.Load(true);
                Skills.Shapes.ShapeManager.Instance.Load(true);
                this.firstFrame = false;
            }

            if (!this.preloader.PreloadFinished)
            {
                this.preloader.PreloadNext();
                // Account loading starts once, as soon as the preloader reaches the enemy groups
                // (one update may load past them), so the network work overlaps the rest of
                // preloading.
                if (!this.accountDataLoaded && this.preloader.StateNames.IndexOf(this.preloader.State) >= this.preloader.StateNames.IndexOf(Preloader.LoadingEnemyGroups))
                {
                    this.accountDataLoaded = true;
                    this.LoadAccountData();
                }
            }
            else if (Program.RootScene.AccountData != null && Program.RootScene.AccountData.IsLoaded)
            {
                this.ContinueToNextScene();
            }

            // The bar is the share of items loaded, for example 30 of 120 gives 0.25.
            this.loadingBar.Progress = (float)this.preloader.TotalIndex / (float)this.preloader.TotalCount;
        }

        /// <summary>
        /// Preloads all data needed for the game (scenes, meshes, sounds, ...).
        /// </summary>
        /// <param name="fromContent">if set to <c>true</c> load all data from content rather from temporary folder.</param>
        public static void PreloadAll(bool fromContent)
        {
            var preloadData = StartScene.GetPreloadData(false);
            var preloader = new Preloader(preloadData);
            preloader.PreloadAll();
        }

        private void LoadAccountData()
        {
            // Runs on a background thread so the network login and savegame wait do not block the
            // frames.
            var preloadThread = new Thread(() =>
            {
                bool online = NetworkHelper.IsOnline();
                bool resetAccount = false;
                LoginData globalLoginData = Program.RootScene.Authenticator.LoginData;
                globalLoginData.UserdataValidated = false;

                var globalGuestLoginData = new LoginData();
                globalGuestLoginData.Load(true);

                AccountData accountData = new AccountData();
                resetAccount = !accountData.Load();
                // Busy waits until the local load leaves the Loading state.
                do
                {
                }
                while (accountData.IOState == IOState.Loading);

                if (accountData.IOState == IOState.Failed)
                {
                    Log.Info("Failed loading local accountdata (maybe due to character reset). Using empty new one now.");
                    resetAccount = true;
                }
                else
                {
                    // A local save from another user counts as a reset, so the server copy is
                    // taken instead.
                    resetAccount = resetAccount || accountData.Username != globalLoginData.Username;
                }

                if (online)
                {
                    // An empty username means there is no account yet, so the client registers a
                    // new one.
                    bool registerMode = globalLoginData.Username == string.Empty;
                    SCClient client = new SCClient(NetworkHelper.SoulcraftServerAdress, NetworkHelper.SoulcraftServerPort, globalLoginData.Username, globalLoginData.HashedPassword, registerMode);
                    if (client.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout))
                    {
                        // Server credentials are only taken when the login data has not been
                        // stored yet.
                        if (!globalLoginData.IsStored)
                        {
                            globalLoginData.HashedPassword = client.Password;
                            globalLoginData.Username = client.Username;
                            if (registerMode)
                            {
                                globalLoginData.AutoCreated = true;
                            }
                        }

                        globalLoginData.UserdataValidated = true;

                        if (registerMode)
                        {
                            globalGuestLoginData.HashedPassword = client.Password;
                            globalGuestLoginData.Username = client.Username;
                            globalGuestLoginData.AutoCreated = true;
                            globalGuestLoginData.Save(true);
                        }

                        client.SendLoadSavegame();
                        if (client.BlockUntilSavegameAvailable(NetworkHelper.DefaultLongTimeout))
                        {
                            AccountData onlineAccountData = client.GetSaveGame();
                            if (onlineAccountData != null)
                            {
                                onlineAccountData.IsLoaded = true;
                                onlineAccountData.Username = globalLoginData.Username;
                                onlineAccountData.Premium = client.PremiumAccount;

                                Program.RootScene.ServerAccountData = onlineAccountData;
                                // The server copy wins when the server requires it or the local
                                // one is reset; if only the sync stamps differ, the player is sent
                                // to the sync screen.
                                if (client.ForceServerSavegame || resetAccount)
                                {
                                    accountData = onlineAccountData;
                                }
                                else if (accountData.SyncTimeStamp != onlineAccountData.SyncTimeStamp)
                                {
                                    accountData.Username = globalLoginData.Username;
                                    this.forceSyncScreen = true;
                                }
                            }
                        }

                        accountData.Premium = client.PremiumAccount;
                        HoneyTracks.Tracking.GetInstance().TrackLogin();
                        HoneyTracks.Tracking.GetInstance().TrackFeatureUsage("Play", "Online", globalLoginData.Username, 1);
                    }
                    else
                    {
                        Program.RootScene.ShowMessageBox(Localization.Get("messageheader_error"), Localization.Get(client.StatusText), MessageBoxPopup.MessageButton.OK, null);
                    }

                    if (client != null)
                    {
                        client.Dispose();
                        client = null;
                    }
                }
                else
                {
                    HoneyTracks.Tracking.GetInstance().TrackFeatureUsage("Play", "Offline", globalLoginData.Username, 1);
                }

                // Falls back to a fresh default account when there are no characters, the user
                // differs or the data never loaded.
                if (accountData.CharacterList.Count == 0 || accountData.Username != globalLoginData.Username || !accountData.IsLoaded)
                {
                    accountData = AccountData.DefaultAngelAccount;
                    accountData.Username = globalLoginData.Username;
                }

                // The start count is capped at 6.
                accountData.ApplicationStarts += 1;
                if (accountData.ApplicationStarts > 6)
                {
                    accountData.ApplicationStarts = 6; // don't need to know for higher values
                }

                if (globalLoginData.Version < 2)
                {
                    if (globalGuestLoginData.Username != globalLoginData.Username && globalLoginData.Username != string.Empty)
                    {
                        // A register before version two did not mean, that the user actually bought a register
                        // or activated a guest account, but only played offline with that profile..
                        globalLoginData.AutoCreated = false;
                    }
                }

                // AccountData is set last, because Update moves on as soon as it is set and
                // loaded.
                Program.RootScene.AccountData = accountData;
                Program.RootScene.AccountData.Save();
                Program.RootScene.Authenticator.Save();
                return;
            });
            preloadThread.Start();
        }

        /// <summary>
        /// Continues to next scene.
        /// </summary>
        private void ContinueToNextScene()
        {
            int lastPlayedId = Program.RootScene.AccountData.LastPlayedCharakterId;
            // An out of range id is clamped to the last character; an empty list would still fail.
            if (lastPlayedId >= Program.RootScene.AccountData.CharacterList.Count)
            {
                lastPlayedId = Program.RootScene.AccountData.CharacterList.Count - 1;
            }

            Program.RootScene.Player = Program.RootScene.AccountData.CharacterList[lastPlayedId];
            Program.RootScene.Player.LoadResources();

            Music.Play(Soulcraft.UI.Scenes.RootScene.MenuMusicName);
            // The sync popup takes priority over every other next step in the menu.
            Program.RootScene.ForceSyncPopup = this.forceSyncScreen;
            Program.RootScene.Load();
            Program.RootScene.InitializeCustomElements();
            Program.RootScene.AssignReferences();
            this.Close();
        }
    }
}
