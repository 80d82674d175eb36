/*
 * Shows a loading screen while a level and its assets are prepared. The constructor builds the
 * loading bar, the tip label and the background materials. Update waits a few frames, then calls
 * Initialize, which disposes the previous scene content and sounds, builds the SoulcraftLevel from
 * the MetaLevel and puts every mesh, sound and effect it needs into a Preloader. Later frames call
 * PreloadNext and move the bar. When preloading finishes, the level is started, ticked once and
 * rendered behind a blinking continue prompt. Any input then calls Close, which opens a GameScene
 * for the level. When that GameScene closes, account data is saved and a ReloadScene opens.
 */
using System;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Skills;
using Soulcraft.UI.Widgets;
using Soulcraft.Multiplayer;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Effects;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Scenes
{
    public class LoadingScene : UIScene
    {
        /// <summary>
        /// Created by Initialize, so it is null until the initFrames countdown runs out. Update
        /// calls Initialize again if it is still null.
        /// </summary>
        Preloader preloader;
        SoulcraftLevel level;
        MetaLevel metaLevel;
        LoadingWidget loadingBar;
        Label tipLabel;
        /// <summary>
        /// Becomes true once preloading has finished and the level has been started. It controls
        /// closing on input, the stone overlays and the continue prompt.
        /// </summary>
        bool canClose;
        Font continueFont;
        MasterScene masterScene;
        /// <summary>
        /// Frames to wait before Initialize. Open resets this to 5, so the first four Updates only
        /// count down and return, and the fifth runs Initialize.
        /// </summary>
        int initFrames = 5;

        Material2DColored background;
        Rectangle backgroundDrawArea;

        Material2DColored topBackgroundMaterial;
        Rectangle topBackgroundDrawArea;

        Material2DColored bottomBackgroundMaterial;
        Rectangle bottomBackgroundDrawArea;

        public LoadingScene(MasterScene masterScene, MetaLevel metaLevel)
            : base("<Loading>", false)
        {
            this.masterScene = masterScene;
            this.metaLevel = metaLevel;

            // The base scene background is cleared because Draw paints this scene's own materials.
            Background = null;

            background = new Material2DColored("BackgroundStart");

            // Stays on the Normal layer while loading. Update moves this material and the two
            // stone materials to the Background layer once the level renders behind them.
            background.DrawLayer = RenderLayer.Normal;

            Size loadingBarSize = new Size(0.37109375f, 0.026367188f);
            loadingBar = new LoadingWidget();
            loadingBar.Layer = RenderLayer.Normal;
            // Subtracting half the bar size from the target point centres the bar on it, so its
            // middle sits at x 0.5.
            loadingBar.Position = new Point(0.5f - loadingBarSize.WidthHalf, 0.6328125f - loadingBarSize.HeightHalf);
            loadingBar.Progress = 0.0f;
            Add(loadingBar);

            tipLabel = new Label();
            // The offsets from the screen centre are half the width and height (0.27773437 × 2 =
            // 0.55546874), so the label is centred on the screen.
            tipLabel.LocalArea = new Rectangle(
                BralaVan.Screen.Area.Center.X - 0.27773437f,
                BralaVan.Screen.Area.Center.Y - 0.18242188f,
                0.55546874f,
                0.36484376f);
            tipLabel.Design = new TextControlDesign()
            {
                Background = new Material2DColored("PopupSmall"),
                Hover = null,
                TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(30), RenderLayer.Text),
                TextColor = Color.Black,
                TextDrawLayer = RenderLayer.Text
            };
            ((TextControlDesign)tipLabel.Design).Background.DrawLayer = RenderLayer.Normal;

            tipLabel.TextAlignment = TextAlignmentType.Center;
            tipLabel.PaddingLeft = 0.1f * 0.5859375f;
            tipLabel.PaddingTop = 0.1f * 0.859375f;
            tipLabel.PaddingRight = 0.1f * 0.5859375f;
            tipLabel.PaddingBottom = 0.1f * 0.859375f;

            // Only level 1 of location 0 gets the fixed first-start tip; every other level shows a
            // random tip.
            if(metaLevel.LocationId == 0 && metaLevel.LevelId == 1)
            {
                tipLabel.Text = Language.Get("menu_tip_first_start");
            }
            else
            {
                tipLabel.Text = TipOfTheLevel.GetRandomTipText();
            }

            Add(tipLabel);

            continueFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(24), RenderLayer.OverlayText);

            // The main background covers the band from 0.25 to 0.75; the two stone strips below
            // sit above and below it.
            backgroundDrawArea = new Rectangle(0,0.25f,1,0.5f);

            topBackgroundMaterial = new Material2DColored("BackgroundStonetop");
            topBackgroundMaterial.DrawLayer = RenderLayer.Normal;
            topBackgroundDrawArea = new Rectangle(0, 0.0009765625f, 1, 0.249023438f);

            bottomBackgroundMaterial = new Material2DColored("BackgroundStonebottom");
            bottomBackgroundMaterial.DrawLayer = RenderLayer.Normal;
            bottomBackgroundDrawArea = new Rectangle(0, 0.75f, 1, 0.249023438f);
        }

        void Initialize() 
        {
            // The previous level's content and all sounds are released before the new level is
            // built.
            masterScene.DisposeAll();
            Sound.DisposeAll();

            level = new SoulcraftLevel(metaLevel.FileName);
            level.MetaLevel = metaLevel;
            level.Player = masterScene.Player;
            var player = level.Player;

            // For example, Tier 2 with BaseLevel 3 gives unit base level 5 and difficulty 2.
            level.UnitBaseLevel = metaLevel.Tier + metaLevel.BaseLevel;
            level.DifficultyLevel = metaLevel.Tier;

            masterScene.Level = level;

            PreloadData preloadData = new PreloadData();

            // Every entity, then the player, then each ground mesh of every level part add their
            // assets to the same PreloadData.
            level.ForEachEntity((entity) =>
            {
                entity.GetPreloadData(preloadData);
                return true;
            }, true);

            masterScene.Player.GetPreloadData(preloadData);

            foreach(LevelPart part in level.levelParts)
            {
                foreach(Mesh mesh in part.groundLevel.levelMeshes)
                {
                    preloadData.AddMesh(mesh.Name);
                }
            }

            preloadData.AddSound(level.AmbientSoundName);
            preloadData.AddSound("game_starts");
            preloadData.AddSound("resultscreen_succeed");
            preloadData.AddSound("resultscreen_died");
            preloadData.AddSound("menu_change");

            // A menu or pause sound is added only when GameScene has a name set for it.
            if(GameScene.MenuOpenSoundName != "")
                preloadData.AddSound(GameScene.MenuOpenSoundName);
            if(GameScene.MenuCloseSoundName != "")
                preloadData.AddSound(GameScene.MenuCloseSoundName);
            if(GameScene.PauseToggleSoundName != "")
                preloadData.AddSound(GameScene.PauseToggleSoundName);

            preloadData.AddEffect("Soul", 10);
            preloadData.AddEffect("BloodSplatter", 10);
            preloadData.AddEffect("BloodHit", 10);
            preloadData.AddEffect("Spawn", 10);

            ChargeMaterial.GetPreloadData(preloadData);

            preloader = new Preloader(preloadData);

            // Reset so a new load waits for preloading to finish before accepting input.
            canClose = false;
        }

        public override void Open()
        {
            // Resources are freed and the countdown is reset before the base Open, so each opening
            // runs Initialize again after five frames.
            MaterialManager.FreeResources(true);
            initFrames = 5;
            base.Open();
            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

        protected override void Update()
        {
            base.Update();

            if (initFrames > 0)
            {
                initFrames--;
                if (initFrames <= 0)
                {
                    Initialize();
                    initFrames = 0;
                }

                return;
            }

            // Input only closes the scene after preloading has finished and canClose has been set.
            if(canClose && InputHelper.AnyInput())
            {
                Close();
                level.StartLevel();
            }

            if(preloader == null)
            {
                Log.Info("LoadingScene: Preloader was NULL. Calling Initialize()");
                Initialize();
            }

            // Until the Preloader reports it is finished, each frame calls PreloadNext once.
            if(!preloader.PreloadFinished)
            {
                preloader.PreloadNext();
            }
            else
            {
                if(!canClose)
                {
                    // On the first finished frame, pending entities are applied and the level is
                    // started. It is unpaused for exactly one Tick and then paused again, so it
                    // stays frozen behind the prompt until Close unpauses it.
                    level.ProcessAddRemoveEntities();
                    canClose = true;

                    level.IsPaused = false;
                    level.StartLevel();
                    level.Tick();
                    level.IsPaused = true;
                    background.DrawLayer = RenderLayer.Background;
                    topBackgroundMaterial.DrawLayer = RenderLayer.Background;
                    bottomBackgroundMaterial.DrawLayer = RenderLayer.Background;
                }

                level.Render();
            }

            // For example, TotalIndex 30 of TotalCount 120 fills the bar to 0.25.
            loadingBar.Progress = (float)preloader.TotalIndex / (float)preloader.TotalCount;
        }

        protected override void Draw()
        {
            base.Draw();
            background.Draw(backgroundDrawArea);

            // The stone strips cover the top and bottom only while loading; once canClose is set,
            // the rendered level shows there.
            if (!canClose)
            {
                topBackgroundMaterial.Draw(topBackgroundDrawArea);
                bottomBackgroundMaterial.Draw(bottomBackgroundDrawArea);
            }

            if (canClose)
            {
                // The sine result is mapped from -1..1 to 0..1 and used as the third colour
                // component, so the prompt pulses.
                float fadeText = ((MathHelper.Sin(BralaVan.Time.Milliseconds % 3600 / 3) + 1.0f) / 2.0f);
                continueFont.Write(new Point(0.5f, 0.6328125f), Language.Get("loading_touch_to_continue"), new Color(1.0f, 1.0f, fadeText));
            }
        }

        public override void Close()
        {
            base.Close();

            level.IsPaused = false;

			GameScene newScene = new GameScene(level, masterScene.Player);

			// The tutorial flag is cleared and saved once a GameScene has been created.
			if (masterScene.AccountData.ShowTutorial) {
				masterScene.AccountData.ShowTutorial = false;
				masterScene.AccountData.Save ();
			}

            // When the game ends, account data is saved, the GameScene is disposed and a
            // ReloadScene takes over.
            newScene.Closed += () =>
            {
                if(masterScene.AccountData != null)
                    masterScene.AccountData.Save();

                newScene.Dispose();
                new ReloadScene(masterScene).Open();
            };

            newScene.Open();

            // This scene disposes itself only after the GameScene has been opened.
            Dispose();
        }
    }
}
