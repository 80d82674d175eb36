/*
 * Runs one level as a scene. The constructor binds the level, player, HUD, pause button and pause
 * menu. Update ticks the level, sends gamepad, keyboard and button input into one pause toggle,
 * and closes the scene a fixed delay after the level is won or failed. Close unloads the level and
 * clears the home-button hook that the first Open installed. Pause state lives in two places, the
 * level's IsPaused and the local pauseClicked flag, and the code flips them together so that they
 * stay in step.
 */
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta;
using Delta.InputSystem;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Level;
using Soulcraft.UI;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Effects;
using Delta.PhysicsEngine;
using Soulcraft.Scenes;
using Delta.Platforms.MonoDroid;
using Soulcraft.Skills;
using Soulcraft.Quests;
using Delta.Scenes.UserInterfaces.Controls;
using Soulcraft.Entities;
using Delta.Rendering.Enums;
using Soulcraft.UI.Widgets.GameWidgets;
using Soulcraft.I18n;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.Scenes
{
    /// <summary>
    /// the actual game, enter, exit levels with scene-manager
    /// </summary>
    public class GameScene : Scene
    {
        /// <summary>
        /// Seconds the scene keeps running after a win or loss before Close is called. At 60 frames
        /// per second this is about 300 frames.
        /// </summary>
        public static readonly float EndSceneDelayTime = 5.0f;
        public static readonly string MenuOpenSoundName = "general_pickup_sword";
        public static readonly string MenuCloseSoundName = "general_pickup_sword";
        public static readonly string PauseToggleSoundName = "general_pickup_sword";

        private SoulcraftLevel currentLevel;
        /// <summary>
        /// Limits the home-button hookup in Open to the first call, so later opens only hide the ad
        /// again.
        /// </summary>
        bool isAlreadyOpened = false;

        GameButton menuButton;
        /// <summary>
        /// Grows only while the level is won or failed, and is compared against EndSceneDelayTime
        /// at the start of the next pass.
        /// </summary>
        float showEndSceneDelayTime;
        /// <summary>
        /// Mirrors currentLevel.IsPaused. HandlePause uses the new value of this flag to decide
        /// whether to open or close the pause menu.
        /// </summary>
        bool pauseClicked;

        PauseMenu pauseMenu;

        Hud playerHud;

        #region Constructor
        public GameScene(SoulcraftLevel level, BasePlayer player)
            : base("<Game>", false)
        {
            currentLevel = level;
            BralaVan.Screen.BackgroundColor = Color.Black;

            player.IsIngame = true;
            currentLevel.Player = player;

            // Initialize player HUD
            playerHud = new Hud(player);
            playerHud.Position = BralaVan.Screen.Area.TopLeft;
            playerHud.Layer = RenderLayer.UI - 1;

            // initialize Buttons for Pausing
            Size buttonSize = new Size(0.07109375f, 0.07109375f);
            menuButton = new GameButton("IngamePause", BralaVan.Screen.Area.TopLeft + new Point(0.01f, 0.01f), buttonSize);
            menuButton.Layer = RenderLayer.UI - 1;
            menuButton.ClickAnimation = true;
            // The menu button, the continue button and the exit button all end in HandlePause, so
            // each one toggles the same pause state.
            menuButton.Released += MenuButtonReleased;

            //pauseMenu
            pauseMenu = new PauseMenu();
            pauseMenu.DrawLayer = RenderLayer.UI - 1;
            pauseMenu.OnContinueClicked += ContinueButtonReleased;
            pauseMenu.OnExitClicked += DefeatButtonReleased;
        }
        #endregion

        public override void Open()
        {
            base.Open();
            MasterScene.HideAd();
            if (isAlreadyOpened)
                return;

            isAlreadyOpened = true;
            // Cleared again in Close, so the activity's home-button callback points at this scene
            // only while it is open.
            MonoDroidActivity.OnHomeButtonPressed = OnHomeButtonPressed;
        }

        protected override void Update()
        {
            base.Update();

            #region every frame

            base.Update();

            currentLevel.Tick();
            #region Handle GUI
            // While the level has its own sub-scene open, input, HUD ticking and the menu button
            // are skipped, so Escape or Start cannot toggle pause underneath it.
            if (currentLevel.CurrentOpenedScene == null)
            {
                if (Input.GamePad.IsConnected && (Input.GamePad.StartReleased || Input.GamePad.BackReleased)
                || Input.Keyboard.EscapeReleased)
                {
                    MenuButtonReleased(menuButton);
                }
                if (currentLevel.IsPaused)
                    playerHud.Visible = false;
                else
                {
                    playerHud.Tick();
                    if (playerHud.Visible == false)
                        playerHud.Visible = true;
                }
                menuButton.Tick();
            }
            #endregion

            //scene will be closed with a delay after level is won or lost to show some graphical effect
            if (showEndSceneDelayTime > EndSceneDelayTime)
            {
                Close();
                return;
            }

            if (currentLevel.LevelWon || currentLevel.LevelFailed)
            {
                showEndSceneDelayTime += BralaVan.Time.Delta;

                if (playerHud.Visible == true)
                    playerHud.Visible = false;

            }
            #endregion
        }

        protected override void Draw()
        {
            base.Draw();

            currentLevel.Render();

            if (Setup.RenderUI)
            {
                menuButton.Render();
                playerHud.Render();
            }
        }

        public override void Close()
        {
            base.Close();
            // Marks the player as out of game, unloads the level and drops quests that are still
            // active before the home hook is removed.
            if (currentLevel != null)
            {
                currentLevel.Player.IsIngame = false;
                currentLevel.Unload();
                currentLevel.Player.QuestManager.CleanActiveQuests();
            }
            MonoDroidActivity.OnHomeButtonPressed = null;
        }

        void OnHomeButtonPressed()
        {
            if (currentLevel.IsPaused == false)
            {
                // This path only ever pauses: pressing home while already paused does nothing.
                // pauseClicked is flipped here as well, so a later HandlePause call closes the
                // menu and resumes. Unlike HandlePause, it plays no sound.
                currentLevel.IsPaused = !currentLevel.IsPaused;
                pauseClicked = !pauseClicked;
                if (pauseClicked)
                    pauseMenu.Open();
            }
        }

        void HandlePause()
        {
            if (PauseToggleSoundName != "")
                Sound.Play(PauseToggleSoundName);

            // Both flags flip first; the branch below then reads the new pauseClicked value to
            // open the menu, or to close it when resuming.
            currentLevel.IsPaused = !currentLevel.IsPaused;
            pauseClicked = !pauseClicked;
            if (playerHud != null)
                playerHud.Visible = !currentLevel.IsPaused;

            if (pauseClicked)
            {
                pauseMenu.Open();
                if (MenuOpenSoundName != "")
                    Sound.Play(MenuOpenSoundName);
            }
            else
            {
                // The menu is closed only if it is open, because this toggle can be reached from
                // the button while no menu is shown.
                if (pauseMenu.IsOpen)
                    pauseMenu.Close();
                if (MenuCloseSoundName != "")
                    Sound.Play(MenuCloseSoundName);
            }
        }


        #region UI Events

        void MenuButtonReleased(GameButton sender)
        {
            HandlePause();
        }

        private void ContinueButtonReleased(Delta.Scenes.UserInterfaces.Controls.Button sender)
        {
            HandlePause();
        }

        private void DefeatButtonReleased(Delta.Scenes.UserInterfaces.Controls.Button sender)
        {
            // Reached from the pause menu while the level is paused, so this call resumes the
            // level and closes the menu before the death is raised.
            HandlePause();
            // Set player to dead, so OnDeath() is fired and achievements can capture this event.
            // Achievements are only triggered on players' death.
            if (currentLevel.Player != null)
                currentLevel.Player.OnDeath(currentLevel.Player, new Damage());
        }
        #endregion
    }
}
