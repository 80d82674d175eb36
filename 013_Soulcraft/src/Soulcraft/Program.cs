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
using Soulcraft.Player;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using System;
using System.IO;
using Environment = System.Environment;
using StartScene = Soulcraft.Scenes.StartScene;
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

        /// <summary>
        /// The screen-filling scene the scene viewer shows an element in when the file's element
        /// is not a scene itself.
        /// </summary>
        private class ViewerScene : BaseScene
        {
            public ViewerScene()
            {
                this.HorizontalAlignment = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Strech;
                this.VerticalAlignment = Delta.UserInterface.LayoutProperties.VerticalAlignmentType.Strech;
            }
        }

        /// <summary>
        /// Builds the root as the start scene leaves it: the progress, campaign and shape data,
        /// the default account and the cached pages, popups and tiles.
        /// </summary>
        private static void OpenRoot()
        {
            RootScene = new RootScene(true);
            Progress.ProgressManager.Instance.Load(true);
            Campaign.CampaignManager.Instance.Load(true);
            Skills.Shapes.ShapeManager.Instance.Load(true);
            RootScene.AccountData = AccountData.DefaultAngelAccount;
            RootScene.Player = RootScene.AccountData.CharacterList[0];
            RootScene.Open();
            foreach (Type type in typeof(Program).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(BaseElement).IsAssignableFrom(type) && UICacheAttribute.IsUICacheType(type))
                {
                    Preloader.PreloadScene(type);
                }
            }
            RootScene.Load();
            RootScene.InitializeCustomElements();
            RootScene.AssignReferences();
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
            // missing second argument throws on the first frame, a file that cannot be read or
            // holds no element is reported as an error.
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
                            // Elements read the player, the tutorial finger and the cached
                            // pages, popups and tiles from the root, so the viewer builds the root
                            // but never shows it.
                            OpenRoot();
                            RootScene.Visible = false;

                            XmlNode root = XmlNode.LoadFile(args[1]);
                            XmlNode elementNode = root?.GetChild("Element");
                            if (elementNode == null)
                            {
                                Application.Error("The scene file '" + args[1] + "' could not be loaded or holds no element.");
                                return;
                            }
                            var xmlInfo = new XmlInfo(root);
                            BaseElement element = xmlInfo.LoadFromXml<BaseElement>(elementNode);
                            // References are assigned before the scene is opened, so the scene can
                            // find its linked elements. The scene is the one in front, as a loading
                            // or game scene is; any other element is shown in a blank scene.
                            element.AssignReferences();
                            if (!(element is BaseScene shown))
                            {
                                shown = new ViewerScene();
                                shown.Add(element);
                            }
                            shown.Open();
                            OverrideScene = shown;
                        }
                        // The scene is updated and drawn on its own, as the root of the screen.
                        OverrideScene?.Update();
                        OverrideScene?.Draw();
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
                            // The level ends on the result page of the menu, so the root is
                            // built as the start scene leaves it.
                            if (launchType.Equals("Level"))
                            {
                                OpenRoot();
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
}
