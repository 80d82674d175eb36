using Android.Content;
using BralaVan;
using BralaVan.Dynamic;
using Delta.InputSystem.Buttons;
using Delta.Platforms.MonoDroid;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Base;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Tracker;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;
using Soulcraft.Engine.Achievements;
using Soulcraft.I18n;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using System;
using System.IO;
using Environment = System.Environment;
using Soulcraft.PushNotifications.Android;
using Android.Util;
using Delta.Utilities.Xml;
namespace Soulcraft
{
    /// <summary>
    /// Main program entry point.
    /// </summary>
    public static class Program
    {
        private static BaseScene overrideScene;

        public static RootScene RootScene;

        /// <summary>
        /// Gets or sets the override scene.
        /// </summary>
        public static BaseScene OverrideScene
        {
            get { return Program.overrideScene; }
            set
            {
                Program.overrideScene = value;

                //Show or hide the mouse
                if (overrideScene == null || overrideScene != null && overrideScene.GetType() == typeof(GameScene))
                {
                    // The window can still be null early in startup, so the cursor calls are
                    // guarded.
                    if (Application.Window != null)
                    {
                        Application.Window.HideCursor();
                    }
                }
                else
                {
                    if (Application.Window != null)
                    {
                        Application.Window.ShowCursor();
                    }
                }

                if (overrideScene != null)
                {
                    // Ad placement is only set for menu-like overrides while a gamepad is not the
                    // active device.
                    if (overrideScene.GetType() != typeof(GameScene) && Delta.InputSystem.Input.ActiveDevice != Delta.InputSystem.Devices.DeviceType.GamePad)
                    {
                        if (!SoulcraftVersionInfo.SoulcraftVersion.IsAdFree)
                        {
                            AdHelper.HorizontalAlignment = Delta.Platforms.MonoDroid.HorizontalAlignment.Center;
                            AdHelper.VerticalAlignment = Delta.Platforms.MonoDroid.VerticalAlignment.Bottom;
                        }
                    }
                }
            }
        }

        #region Main (static void Main(string[] args))

        /// <summary>
        /// Main entry point of the program, the operating system calls this method on startup.
        /// </summary>
        public static void Main(string[] args)
        {
            StartSoulcraft(args);
        }

        /// <summary>
        /// Startup order matters here: achievements, the ad-free checker and the tracker are set up
        /// before the window loop starts, and the language is chosen before anything is drawn.
        /// </summary>
        public static void StartSoulcraft(string[] args)
        {
            AchievementManager.AddAPI(AchievementAPIType.Google);
            AchievementManager.SetActiveAPI(AchievementAPIType.Google);

            SoulcraftVersionInfo.SoulcraftVersion.AdFreeCheckerInstance = new AdFreeChecker();

            // The tracker identifies this install by platform, device identifier and the short
            // integer form of the current version.
            Config trackerConfig = new Config
            {
                Platform = (int) SoulcraftVersionInfo.PlatformHelper.GetPlatform().Platform,
                UserId = SystemInformation.DeviceIdentifier.Value,
                Version = VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
            };
            Tracker.Create(trackerConfig);

            //Clear the screen to black
            Screen.BackgroundColor = Color.Black;
            bool firstFrame = true;

            Language.LoadFallbackLanguage();
            // Only on a first run with no saved settings is the language taken from the device;
            // after that the stored choice is kept.
            if (Settings.IsUncreated)
            {
                // The device code is mapped onto one of the supported names, so the Language
                // setter's membership check accepts it.
                Setup.Language = Setup.GetSupportedLanguageFromCode(SystemInformation.GetDeviceLanguage());
            }

            SystemInformation.SetKeepScreenOn(true);

            //Do not kill on home press
            MonoDroidActivity.KillOnHomePress = false;

            #region Data setup

            // The data folder counts as present when its .nomedia marker exists; if the marker is
            // missing, the folder is created and an empty marker is written.
            if (!FileHelper.Exists(DirectoryHelper.GetBaseDataDirectory() + "/.nomedia"))
            {
                string directory = FileHelper.GetUncheckedSdCardDataPath();
                Android.Util.Log.Info("SC", "No data direction found, creating folder : " + directory);
                // CreateDirectory does nothing if the folder already exists, so this is safe to
                // repeat when only the marker was lost.
                Directory.CreateDirectory(directory);
                File.WriteAllText(directory + "/.nomedia", "");
            }

            #endregion

            var intent = new Intent(MonoDroidActivity.Current.ApplicationContext, typeof(NotificationServiceAndroid));
            MonoDroidActivity.Current.StartService(intent);

            // This runs after the first-run language detection, so the detected language is the
            // one loaded.
            Language.SetLanguage(Setup.Language);
            Setup.RenderDebug = false;
            Setup.EditPathNodes = false;

            if (Setup.HdPhysics)
            {
                Delta.Rendering.Effects.Effect.DisablePhysics = false;
            }

            // Check if we are launching from something else. 
            // args[0] = "Scene": Show scene viewer.
            // args[0] = "Level": Open the level editor with the level named in args[1]
            string launchType = "";
            // With no arguments the launch type stays empty, and the normal splash and start scene
            // path is taken.
            if (args.Length > 0)
            {
                launchType = args[0];
            }
            // Scene mode expects args[1] to be an XML file that holds an "Element" child; a
            // missing second argument throws on the first frame.
            if (launchType.Equals("Scene"))
            {
                var camera = new Delta.Rendering.Cameras.LookAtCamera(new Delta.Utilities.Datatypes.Vector(1f, -6.5f, 0.35f));
                bool firstStart = true;
                BaseElement.IsInEditor = false;
                Application.Start(() =>
                    {
                        // Loading happens inside the first frame, not before Start, so the window
                        // and renderer exist when the scene is built.
                        if (firstStart)
                        {
                            firstStart = false;
                            RootScene = new RootScene();
                            RootScene.Open();

                            XmlNode root = XmlNode.LoadFile(args[1]);
                            var xmlInfo = new XmlInfo(root);
                            XmlNode elementNode = root.GetChild("Element");
                            BaseElement element = xmlInfo.LoadFromXml<BaseElement>(elementNode);
                            // References are assigned before the scene is opened and added, so the
                            // scene can find its linked elements.
                            element.AssignReferences();
                            if (element is BaseScene s)
                            {
                                s.Open();
                            }
                            RootScene.Add(element);
                        }
                        RootScene.Update();
                        RootScene.Draw();
                    });
            }
            else
            {
                Font noticeFont = null;
                Rectangle betaDrawArea = Rectangle.Zero;
                // Number of frames the splash screen is shown before the game starts
                int splashScreenRemainingTime = 2;
                var splashMaterial = new Material2DColored("LoadingSoulcraft");
                float width = Application.Window.ViewportPixelWidth;
                // Both sides are divided by the viewport width, so an 818x149 pixel image keeps
                // its aspect ratio on screen. On a 1636 pixel wide viewport it fills half the
                // width, 0.5 by about 0.091.
                var splashSize = new Size(818f / width, 149f / width);
                // Centres the splash at (0.5, 0.5) by subtracting half its size.
                var splashMaterialDrawArea = new Rectangle(0.5f - splashSize.WidthHalf, 0.5f - splashSize.HeightHalf, splashSize.Width, splashSize.Height);

                DateTime lastFrameUpdateTime = DateTime.UtcNow;
                Application.Start(() =>
                {
                    // For the first two frames only the splash is drawn, so it appears before the
                    // costly scene loading blocks the next frame.
                    if (splashScreenRemainingTime > 0)
                    {
                        if (splashMaterial != null)
                        {
                            splashMaterial.Draw(splashMaterialDrawArea, 0);
                        }
                        --splashScreenRemainingTime;
                    }
                    else
                    {
                        // One-time setup runs on the first frame after the splash: input buttons,
                        // the notice font and the chosen start scene.
                        if (firstFrame == true)
                        {
                            firstFrame = false;

                            InputHelper.SetupGameButtons();
                            noticeFont = Font.GetDefaultFont(RenderLayer.Dynamic);
                            // This is a full-width strip one line tall along the bottom edge of
                            // the screen.
                            betaDrawArea = new Rectangle(0, Screen.Area.Bottom - noticeFont.LineHeight, 1, noticeFont.LineHeight);
                            // Level mode opens the level editor on the level named in args[1]
                            // instead of the start scene.
                            if (launchType.Equals("Level"))
                            {
                                RootScene = new RootScene(true);
                                RootScene.Open();
                                LevelEditorScene levelEditor = new LevelEditorScene();
                                levelEditor.LevelName = args[1];
                                levelEditor.Load();
                                levelEditor.AssignReferences();
                                levelEditor.Open();
                            }
                            else
                            {
                                RootScene = new RootScene(true);
                                RootScene.Open();
                                StartScene startScene = new StartScene(true);
                                startScene.Load();
                                startScene.AssignReferences();
                                startScene.Open();
                            }
                        }

                        bool updateSurface = true;

                        //Update the overridden scene if it exists, otherwise just the RootScene
                        if (updateSurface)
                        {
                            // When an override scene is set, it replaces the root scene entirely
                            // for update and draw.
                            if (overrideScene == null)
                            {
                                RootScene.Update();
                                RootScene?.Draw();
                            }
                            else
                            {
                                overrideScene.Update();
                                overrideScene?.Draw();
                            }
                            Sound.Tick();
                            PageHistory.Update();
                        }
                    }
                    //Log length of play period
                    DateTime now = DateTime.UtcNow;
                    TimeSpan timeBetweenFrames = now - lastFrameUpdateTime;
                    // A gap of more than 30 minutes between two frames, for example after the app
                    // was in the background, is reported as event 11.
                    if (timeBetweenFrames.TotalMinutes > 30)
                    {
                        Tracker.Instance.TrackEvent(11, 0, 0, 0, 0, "");
                    }
                    // Updated every frame, including splash frames, so the gap is always measured
                    // between consecutive frames.
                    lastFrameUpdateTime = now;
                });
            }
        }

        #endregion
    }

    #region Setup class

    /// <summary>
    /// Settings are loaded lazily: each property reads its stored value on first access, then
    /// caches it in a field with a matching Loaded flag. Setters update the cache and write through
    /// to Settings.Optional.
    /// </summary>
    public static class Setup
    {
        //True if the device is too small to play the game properly
        private static bool smallDevice;

        private static bool smallDeviceLoaded;

        #region Variables

        private static KeyboardButton forward;
        private static bool forwardLoaded;
        private static KeyboardButton backward;
        private static bool backwardLoaded;
        private static KeyboardButton leftward;
        private static bool leftwardLoaded;
        private static KeyboardButton rightward;
        private static bool rightwardLoaded;
        private static bool renderDebug;
        private static bool renderDebugLoaded;
        private static bool editPathNodes;
        private static bool editPathNodesLoaded;
        private static bool renderUI;
        private static bool renderUILoaded;
        private static bool screenshotMode;
        private static bool screenshotModeLoaded;
        private static bool usePathCaching;
        private static bool usePathCachingLoaded;
        private static float soundVolume;
        private static bool soundVolumeLoaded;
        private static float musicVolume;
        private static bool musicVolumeLoaded;
        private static string[] supportedLanguages;
        // True if the device has at least 4 cores.
        private static bool hdPhysics;
        private static bool hdPhysicsLoaded;
        private static bool dynamicController;
        private static bool dynamicControllerLoaded;
        private static bool tabletControlsController;
        private static bool tabletControlsLoaded;
        private static bool allowPushNotifications;
        private static bool pushNotificationLoaded;
        private static float controllerVisibility;
        private static bool controllerVisibilityLoaded;
        private static float hudSize;
        private static bool hudSizeLoaded;

        public enum DefaultLanguages
        {
            English, German, French, Italian, Portuguese, Spanish
        }

        #endregion

        #region Small device

        public static bool SmallDevice
        {
            get
            {
                if (!smallDeviceLoaded)
                {
                    smallDeviceLoaded = true;
                    // Defaults to the platform's value; a value set here is cached but not
                    // persisted.
                    smallDevice = SystemInformation.IsSmallDevice;
                }
                return smallDevice;
            }
            set { smallDevice = value; }
        }

        #endregion

        #region Forward

        public static KeyboardButton Forward
        {
            get
            {
                if (!forwardLoaded)
                {
                    forwardLoaded = true;
                    string save = Settings.Optional.Get("Forward", "W");
                    // The key is stored by its enum name, so renaming a KeyboardButton member
                    // breaks saved bindings.
                    forward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return forward;
            }
            set { Settings.Optional.Set("Forward", (forward = value).ToString()); }
        }

        #endregion

        #region Backward

        public static KeyboardButton Backward
        {
            get
            {
                if (!backwardLoaded)
                {
                    backwardLoaded = true;
                    string save = Settings.Optional.Get("Backward", "S");
                    backward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return backward;
            }
            set { Settings.Optional.Set("Backward", (backward = value).ToString()); }
        }

        #endregion

        #region Leftward

        public static KeyboardButton Leftward
        {
            get
            {
                if (!leftwardLoaded)
                {
                    leftwardLoaded = true;
                    string save = Settings.Optional.Get("Leftward", "A");
                    leftward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return leftward;
            }
            set { Settings.Optional.Set("Leftward", (leftward = value).ToString()); }
        }

        #endregion

        #region Rightward

        public static KeyboardButton Rightward
        {
            get
            {
                if (!rightwardLoaded)
                {
                    rightwardLoaded = true;
                    string save = Settings.Optional.Get("Rightward", "D");
                    rightward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return rightward;
            }
            set { Settings.Optional.Set("Rightward", (rightward = value).ToString()); }
        }

        #endregion

        #region Render debug

        public static bool RenderDebug
        {
            get
            {
                if (!renderDebugLoaded)
                {
                    renderDebugLoaded = true;
                    // If the stored text does not parse, TryParse leaves the value false, whatever
                    // the default is.
                    bool.TryParse(Settings.Optional.Get("RenderDebug", false.ToString()), out renderDebug);
                }
                return renderDebug;
            }
            set { Settings.Optional.Set("RenderDebug", (renderDebug = value).ToString()); }
        }

        #endregion

        #region Edit path nodes

        public static bool EditPathNodes
        {
            get
            {
                if (!editPathNodesLoaded)
                {
                    editPathNodesLoaded = true;
                    bool.TryParse(Settings.Optional.Get("EditPathNodes", false.ToString()), out editPathNodes);
                }
                return editPathNodes;
            }
            set { Settings.Optional.Set("EditPathNodes", (editPathNodes = value).ToString()); }
        }

        #endregion

        #region Render UI

        public static bool RenderUI
        {
            get
            {
                if (!renderUILoaded)
                {
                    renderUILoaded = true;
                    // The default is true, but an unparsable stored value still yields false.
                    bool.TryParse(Settings.Optional.Get("RenderUI", true.ToString()), out renderUI);
                }
                return renderUI;
            }
            set { Settings.Optional.Set("RenderUI", (renderUI = value).ToString()); }
        }

        #endregion

        #region Screenshot mode

        public static bool ScreenshotMode
        {
            get
            {
                if (!screenshotModeLoaded)
                {
                    screenshotModeLoaded = true;
                    bool.TryParse(Settings.Optional.Get("ScreenshotMode", false.ToString()), out screenshotMode);
                }
                return screenshotMode;
            }
            set { Settings.Optional.Set("ScreenshotMode", (screenshotMode = value).ToString()); }
        }

        #endregion

        #region Use path caching

        public static bool UsePathCaching
        {
            get
            {
                if (!usePathCachingLoaded)
                {
                    usePathCachingLoaded = true;
                    bool.TryParse(Settings.Optional.Get("UsePathCaching", false.ToString()), out usePathCaching);
                }
                return usePathCaching;
            }
            set { Settings.Optional.Set("UsePathCaching", (usePathCaching = value).ToString()); }
        }

        #endregion

        #region Sound volume

        public static float SoundVolume
        {
            get
            {
                if (!soundVolumeLoaded)
                {
                    soundVolumeLoaded = true;
                    float defaultVolume = 1.0f;
                    // The invariant culture is used for both write and read, so "0.8" round-trips
                    // on devices whose locale uses a decimal comma. A malformed stored value makes
                    // float.Parse throw.
                    soundVolume = float.Parse(Settings.Optional.Get("SoundVolume", defaultVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return soundVolume;
            }
            set { Settings.Optional.Set("SoundVolume", (soundVolume = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Music volume

        public static float MusicVolume
        {
            get
            {
                if (!musicVolumeLoaded)
                {
                    musicVolumeLoaded = true;
                    float defaultVolume = 0.8f;
                    musicVolume = float.Parse(Settings.Optional.Get("MusicVolume", defaultVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return musicVolume;
            }
            set { Settings.Optional.Set("MusicVolume", (musicVolume = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Supported languages

        // The languages supported by this game
        public static string[] SupportedLanguages
        {
            get
            {
                if (supportedLanguages == null)
                {
                    string text = "";
                    // This builds "English, German, ..." from the enum so the stored value can be
                    // compared against it.
                    DefaultLanguages[] defaultSupportedLanguages = EnumHelper.GetValues<DefaultLanguages>();
                    for (int i = 0; i < defaultSupportedLanguages.Length; ++i)
                    {
                        text += defaultSupportedLanguages[i].ToString() + (i < defaultSupportedLanguages.Length - 1 ? ", " : "");
                    }

                    string[] defaultSupportedLanguagesStr = text.Split(", ");
                    supportedLanguages = Settings.Optional.Get("SupportedLanguages", text).Split(", ");
                    // A stored list is only accepted when its count matches the enum, for example
                    // 6 entries; otherwise the enum list is used. The setter saves the list, but
                    // this cached array is not refreshed until restart.
                    if (supportedLanguages.Length != defaultSupportedLanguagesStr.Length)
                    {
                        supportedLanguages = defaultSupportedLanguagesStr;
                    }
                }
                return supportedLanguages;
            }
            set
            {
                // A null or empty list is ignored rather than saved.
                if (value != null && value.Length > 0)
                {
                    string text = "";
                    for (int i = 0; i < value.Length; ++i)
                    {
                        text += value[i] + (i < value.Length - 1 ? ", " : "");
                    }
                    Settings.Optional.Set("SupportedLanguages", text);
                }
            }
        }

        //The language code is read from the platform. Return DefaultLanguages as a string.
        public static string GetSupportedLanguageFromCode(string languageCode)
        {
            // Lowercasing and turning "-" into "_" makes "en-US" and "en_us" both reduce to "en";
            // unknown codes fall back to English.
            languageCode = languageCode.ToLower();
            string returnLanguage = DefaultLanguages.English.ToString();
            //Format: en-US
            languageCode = languageCode.Replace("-", "_");
            if (languageCode.Contains("_"))
            {
                string[] split = languageCode.Split('_');
                languageCode = split[0];
            }
            switch (languageCode)
            {
                case "de":
                    returnLanguage = DefaultLanguages.German.ToString();
                    break;
                case "en":
                    returnLanguage = DefaultLanguages.English.ToString();
                    break;
                case "fr":
                    returnLanguage = DefaultLanguages.French.ToString();
                    break;
                case "it":
                    returnLanguage = DefaultLanguages.Italian.ToString();
                    break;
                case "pt":
                    returnLanguage = DefaultLanguages.Portuguese.ToString();
                    break;
                case "es":
                    returnLanguage = DefaultLanguages.Spanish.ToString();
                    break;
            }
            return returnLanguage;
        }

        // The language to load
        public static string Language
        {
            get { return Settings.Language; }
            // Values not listed in SupportedLanguages are silently dropped, keeping the previous
            // language.
            set
            {
                bool validLanguage = false;
                foreach (string language in SupportedLanguages)
                {
                    if (language == value)
                    {
                        validLanguage = true;
                    }
                }
                if (validLanguage)
                {
                    Settings.Language = value;
                }
            }
        }

        #endregion

        #region HD Physics

        public static bool HdPhysics
        {
            get
            {
                if (!hdPhysicsLoaded)
                {
                    hdPhysicsLoaded = true;
                    // This is derived from hardware each run and is never stored; four or more
                    // cores enable physics effects at startup.
                    hdPhysics = SystemInformation.CoreCount >= 4;
                }
                return hdPhysics;
            }
        }

        #endregion

        #region Dynamic controller

        public static bool DynamicController
        {
            get
            {
                if (!dynamicControllerLoaded)
                {
                    dynamicControllerLoaded = true;
                    bool.TryParse(Settings.Optional.Get("DynamicController", true.ToString()), out dynamicController);
                }
                return dynamicController;
            }
            set { Settings.Optional.Set("DynamicController", (dynamicController = value).ToString()); }
        }

        #endregion

        #region Tablet controls

        public static bool TabletControls
        {
            get
            {
                if (!tabletControlsLoaded)
                {
                    tabletControlsLoaded = true;
                    // With no stored value, tablet controls default to on unless the device counts
                    // as small.
                    bool.TryParse(Settings.Optional.Get("TabletControls", (!SmallDevice).ToString()), out tabletControlsController);
                    Delta.Utilities.Helpers.Log.Info("TabletControls=" + tabletControlsController.ToString());
                }
                return tabletControlsController;
            }
            set { Settings.Optional.Set("TabletControls", (tabletControlsController = value).ToString()); }
        }

        #endregion

        #region Allow push notifications

        public static bool AllowPushNotifications
        {
            get
            {
                if (!pushNotificationLoaded)
                {
                    pushNotificationLoaded = true;
                    bool.TryParse(Settings.Optional.Get("AllowPushNotifications", true.ToString()), out allowPushNotifications);
                }
                return allowPushNotifications;
            }
            set { Settings.Optional.Set("AllowPushNotifications", (allowPushNotifications = value).ToString()); }
        }

        #endregion

        #region Controller visibility

        public static float ContollerVisibility
        {
            get
            {
                if (!controllerVisibilityLoaded)
                {
                    controllerVisibilityLoaded = true;
                    float defaultVisibility = 1.0f;
                    // The key spelling "ContollerVisibility" is what is stored, so it must stay as
                    // it is to read saved values.
                    controllerVisibility = float.Parse(Settings.Optional.Get("ContollerVisibility", defaultVisibility.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return controllerVisibility;
            }
            set { Settings.Optional.Set("ContollerVisibility", (controllerVisibility = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Hud size

        public static float HudSize
        {
            get
            {
                if (!hudSizeLoaded)
                {
                    hudSizeLoaded = true;
                    float defaultHudSize = 1.0f;
                    hudSize = float.Parse(Settings.Optional.Get("HudSize", defaultHudSize.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return hudSize;
            }
            set { Settings.Optional.Set("HudSize", (hudSize = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion
    }

    #endregion
}
