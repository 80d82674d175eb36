/*
 * Turns a MetaLevel, or a CampaignLevel when one is given, into a running game. After a few
 * skipped frames, Tick calls Initialize, which builds the SoulcraftLevel, attaches dialogs, fills
 * in a default end dialog and derives the difficulty and elite share. On a non-client, Initialize
 * then gathers mesh, sound, effect and popup resources into a Preloader; a client instead requests
 * level entities and waits until ContinuePreloading is called. Each later Tick loads one preload
 * batch and updates the progress bar; when loading ends it starts the level and opens a GameScene
 * with the popups built during gathering. AssignReferences must run before the first Tick, since
 * Tick uses the bar, its panel and the continue label.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Level.Dialogs;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Player;
using Soulcraft.Skills;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Game;
using Point = Delta.Utilities.Datatypes.Point;
using Color = Delta.Utilities.Datatypes.Color;

using Soulcraft.Campaign;
using Delta.UserInterface.I18n;

using RandomHelper = Soulcraft.Helpers.RandomHelper;
using SoulcraftVersionInfo;
namespace Soulcraft.UI.Scenes
{
	/// <summary>
	/// Scene for preloading all relevant ressources for a game scene.
	/// </summary>
	[HideFromEditor]
	public class LoadingScene : BaseScene
	{
		const int FramesToSkip = 5;

		public bool BackWasPressed = false;
		Preloader preloader = null;
		private ProgressBar loadingBar = null;
		private Panel loadingBarPanel = null;
		private Label tapToContinueLabel;

		/// <summary>
		/// Once true, the tick after preloading finishes closes this scene and opens the game.
		/// </summary>
		private bool wasTapped = false;
		/// <summary>
		/// Set only by ContinuePreloading; a client's Tick returns early until then.
		/// </summary>
		private bool clientStartPreloading = false;
		/// <summary>
		/// Set by Initialize and cleared by Open; together with a null preloader it tells Tick
		/// whether Initialize still has to run.
		/// </summary>
		private bool clientInitialized = false;

		private MetaLevel metaLevel = null;
		private CampaignLevel campaignLevel = null;

		private SoulcraftLevel loadedlevel;
		/// <summary>
		/// Setting the level also stores it in Program.RootScene.Level, so the root scene sees the
		/// level being loaded, including the null set by the constructor.
		/// </summary>
		private SoulcraftLevel level { 
			get { return loadedlevel; }
			set { 
				loadedlevel = value; 
				Program.RootScene.Level = loadedlevel;
			}
		}
		private Soulcraft.Entities.Units.Player.BasePlayer player = null;
		private AccountData accountData = null;

		/// <summary>
		/// Current skipped Frames, before rendering only once. Used for error Prevention.
		/// </summary>
		private int skippedFrames;
		private InGamePausePopup pausePopup;
		private InGameDeathPopup deathPopup;
		private InGameGiveUpPopup giveUpPopup;
		private InGameControlerHelpPopup helpPopup;
		private InGameWaitingForPlayersPopup waitPopup;
		private Label goldMemberLabel;
		private Label hintLabel;

		public LoadingScene(MetaLevel metalevel, Soulcraft.Entities.Units.Player.BasePlayer player, AccountData accountData, CampaignLevel campaignlevel)
			: base(true)
		{
			Background = null;

			metaLevel = metalevel;
			campaignLevel = campaignlevel;

			level = null;

			this.player = player;
			this.accountData = accountData;
			

			skippedFrames = 0;
			BackWasPressed = false;
			contentName = "LoadingScene";
		}

		/// <summary>
		/// Builds the level and, on non-clients, the preloader; Tick calls it after the skipped
		/// frames.
		/// </summary>
		private void Initialize()
		{
            Preloader.Clear();

			clientStartPreloading = false;
			clientInitialized = true;

			if (campaignLevel != null)
			{
				// Campaign levels load from their own file name and may replace the level's
				// initial and end dialog steps; a dialog name that is empty or unknown to
				// DialogManager keeps the level's own steps.
				level = new SoulcraftLevel(campaignLevel.LevelFileName);

				if (!campaignLevel.InitialDialogName.Equals(""))
				{
					IList<DialogStep> steps = DialogManager.Instance.GetDialog(campaignLevel.InitialDialogName);
					
					if (steps != null)
					{
						level.InitialDialog.DialogSteps = steps;
                        if (!campaignLevel.IsCustomLevel)
                        {
                            // Source and target are the same dialog here, so the copied fields
                            // keep their values and only the forced ones change: no auto-continue
                            // time, looping, and a camera speed scaler of 0.2.
                            CopyNonCustomLevelCamera(level.InitialDialog, level.InitialDialog, false);
                        }
					}
				}
				if (!campaignLevel.EndDialogName.Equals(""))
				{
					IList<DialogStep> steps = DialogManager.Instance.GetDialog(campaignLevel.EndDialogName);
					
					if (steps != null)
					{
						level.EndDialog.DialogSteps = steps;
					}
				}
			}
			else
			{
				level = new SoulcraftLevel(metaLevel.FileName);
			}

            // enable end dialog with default settings if not enabled
            if (!level.EndDialog.Enabled)
            {
                level.EndDialog.Enabled = true;
                level.EndDialog.CameraPathName = "EndCamera2";
                level.EndDialog.SpeedScaler = 1.0f;
                // The offset is raised by 2 on Z on top of whatever the level had, and the camera
                // turns 45 from the level's camera rotation.
                level.EndDialog.Offset += new Delta.Utilities.Datatypes.Vector(0, 0, 2f);
                level.EndDialog.ZRotation = level.CameraRotation + 45;
                level.EndDialog.Loop = false;
                level.EndDialog.FadeInTime = 0;
                level.EndDialog.FadeFromBlack = false;
                level.EndDialog.FirstDialogDelay = 2.0f;
                level.EndDialog.StartTime = 0f;
                level.EndDialog.EndTime = 0f;
                level.EndDialog.EnablePause = false;
                level.EndDialog.EnableFreeze = true;
                level.EndDialog.RenderAllEffects = false;
                level.EndDialog.CenterEnemy = null;
                level.EndDialog.CenterPlayer = true;

                // With dialog steps the end dialog uses an auto-continue time of 0; without any it
                // uses 4.
                if (level.EndDialog.DialogSteps.Count > 0)
                {
                    level.EndDialog.AutoContinueTime = 0f;
                }
                else
                {
                    level.EndDialog.AutoContinueTime = 4f;
                }
            }
            

			level.MetaLevel = metaLevel;

			level.Player = player;
			if (metaLevel.LevelType == LevelType.DailyQuest)
			{
				// Daily quests take the table row for the player's level, so player.Level must be
				// at least 1 and within the table. The loop keeps the last column whose value is
				// not -1 and at most DifficultyLevel, cast to DifficultyType; if none match, the
				// result is Easy. Example: row {1, 5, -1, 10} with DifficultyLevel 7 matches
				// columns 0 and 1, skips column 2, rejects 10 at column 3, and gives
				// (DifficultyType)1.
				int[] tableCurrentLevel = UnitHelper.LevelToDifficultyTable[player.Level - 1];
				DifficultyType newDifficulty = DifficultyType.Easy;

				for (int i = 0; i < tableCurrentLevel.Length; i++)
				{
					if (tableCurrentLevel[i] != -1 && metaLevel.DifficultyLevel >= tableCurrentLevel[i]) newDifficulty = (DifficultyType)i;
					metaLevel.Difficulty = newDifficulty;
					level.MetaLevel.Difficulty = metaLevel.Difficulty;
				}
			}

			// Both the unit base level and the difficulty level come from the same
			// DifficultyLevel, which the editor scene sets from its tier.
			level.UnitBaseLevel = metaLevel.DifficultyLevel;
			level.DifficultyLevel = metaLevel.DifficultyLevel;
            // Share of elite units per difficulty, for example 0.15 on Hard; any other value falls
            // back to 0.
            switch (metaLevel.Difficulty)
            {
                case DifficultyType.Easy:
                    level.ElitePercentage = 0f;
                    break;
                case DifficultyType.Medium:
                    level.ElitePercentage = 0.1f;
                    break;
                case DifficultyType.Hard:
                    level.ElitePercentage = 0.15f;
                    break;
                case DifficultyType.VeryHard:
                    level.ElitePercentage = 0.2f;
                    break;
                case DifficultyType.Insane:
                    level.ElitePercentage = 0.3f;
                    break;
                default:
                    level.ElitePercentage = 0f;
                    break;
            }

			// Clients only send a request for level entities here; their preload data is gathered
			// later in Tick, after ContinuePreloading.
			if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
			{

                PreloadData preloadData = new PreloadData();
				// Gather preload data
				GatherPreloadData(preloadData);

				// create the real preloader
				preloader = new Preloader(preloadData);
			}
			else
				MultiplayerSystem.Instance.EventManager.AddSendEvent(new GetLevelEntities());


            Delta.Platforms.MonoDroid.MonoDroidActivity.Current.TrySilentSignIn();
        }

		/// <summary>
		/// Collects the required preload data by traversing through the ingame scene
		/// </summary>
        private void GatherPreloadData(PreloadData preloadData)
		{
			// Each entity, and then the player, adds its own resources; the delegate returns true
			// for every entity.
			level.ForEachEntity(delegate(BaseEntity entity)
			{
				entity.GetPreloadData(preloadData);
				return true;
			}, true);

			player.GetPreloadData(preloadData);

			// Ground meshes of each level part are added by name.
			foreach (var levelPart in level.levelParts)
			{
                foreach (var mesh in levelPart.groundLevel.levelMeshes)
				{
					preloadData.AddMesh(mesh.Name);
				}
			}


			// adding sounds manually
			preloadData.AddSound(level.AmbientSoundName);
			preloadData.AddSound("game_starts");
			preloadData.AddSound("ingame_won");
			preloadData.AddSound("ingame_lost");
			preloadData.AddSound("menu_change");
			preloadData.AddSound("NoMana");
			preloadData.AddSound("soul_spawn");
			preloadData.AddSound("Blast");
			preloadData.AddSound("Combo");
			preloadData.AddSound("ComboBreaker");
			preloadData.AddSound("Rage");
			preloadData.AddSound("RageOn");
			preloadData.AddSound("drum1");
			preloadData.AddSound("menu_tile_combines");
			preloadData.AddSound("result_XPcountup");
			// The menu sounds are optional: an empty name adds nothing.
			if (GameScene.MenuOpenSoundName != "")
			{
				preloadData.AddSound(GameScene.MenuOpenSoundName);
			}
			if (GameScene.MenuCloseSoundName != "")
			{
				preloadData.AddSound(GameScene.MenuCloseSoundName);
			}
			if (GameScene.PauseToggleSoundName != "")
			{
				preloadData.AddSound(GameScene.PauseToggleSoundName);
			}

			// adding effects manually
			preloadData.AddEffect("SoulCollectible", 10);
            preloadData.AddEffect("BloodSplatter", 10);
			preloadData.AddEffect("BloodHit", 10);
			preloadData.AddEffect("Spawn", 10);
			preloadData.AddEffect("Stun", 10);
			preloadData.AddEffect("HolyLightDebuff", 10);
			preloadData.AddEffect("Bleed", 10);
			preloadData.AddEffect("EssenceLightCollectible", 10);
			preloadData.AddEffect("EssenceFireCollectible", 10);
			preloadData.AddEffect("EssenceEarthCollectible", 10);
			preloadData.AddEffect("EssenceWaterCollectible", 10);
			preloadData.AddEffect("EssenceAirCollectible", 10);
			preloadData.AddEffect("RageMode", 1);


			ChargeMaterial.GetPreloadData(preloadData);


            //load popups (also clears preload data!)
            pausePopup = new InGamePausePopup(true);
            pausePopup.Load();
            pausePopup.GetPreloadData(preloadData);
            giveUpPopup = new InGameGiveUpPopup(true);
            giveUpPopup.Load();
            giveUpPopup.GetPreloadData(preloadData);
            deathPopup = new InGameDeathPopup(true);
            deathPopup.Load();
            deathPopup.GetPreloadData(preloadData);
            helpPopup = new InGameControlerHelpPopup(true);
            helpPopup.Load();
            helpPopup.GetPreloadData(preloadData);
            waitPopup = new InGameWaitingForPlayersPopup(true);
            waitPopup.Load();
            waitPopup.GetPreloadData(preloadData);
            // The level's message and tutorial effects add their resources last.
            level.IngameMessageEffect.GetPreloadData(preloadData);
            level.IngameTutorialEffect.GetPreloadData(preloadData);


        }

		public override void Open()
		{
			// Reopening clears the init flag and the skipped frames, so Tick waits FramesToSkip
			// frames again and reruns Initialize if no preloader exists yet.
			clientInitialized = false;
			BackWasPressed = false;

            // set gold member text
			if (goldMemberLabel != null)
			{
                // Ad-free builds show no text; others show the localized ads notice.
                if (SoulcraftVersion.IsAdFree) {
                    goldMemberLabel.Text = "";
                } else {
                    goldMemberLabel.Text = Localization.Get("popuptext_loading_ads");
                }
			}

            // set loading hint
			if (hintLabel != null)
			{
				// The drawn number plus one selects a hint key; for example, 4 selects
				// hint_loading5.
				var random = RandomHelper.RandomInt(30);
				hintLabel.Text = Localization.Get("hint_loading" + (random + 1));
			}

			base.Open();

			Program.OverrideScene = this;

			skippedFrames = 0;
		}

        /// <summary>
        /// Copies camera and timing settings from one dialog to another, forcing auto-continue to 0
        /// and looping on. With disableFade, the fade-in becomes 0 and the first dialog delay
        /// becomes 2 instead of the source values.
        /// </summary>
        private void CopyNonCustomLevelCamera(DialogTriggerAction sourceDialog, DialogTriggerAction targetDialog, bool disableFade)
        {
            targetDialog.AutoContinueTime = 0f;
            targetDialog.CameraPathName = sourceDialog.CameraPathName;
            targetDialog.Enabled = sourceDialog.Enabled;
            targetDialog.EnableFreeze = sourceDialog.EnableFreeze;
            targetDialog.EnablePause = sourceDialog.EnablePause;
            targetDialog.EndTime = sourceDialog.EndTime;
            targetDialog.FadeFromBlack = sourceDialog.FadeFromBlack;
            if (disableFade)
            {
                targetDialog.FadeInTime = 0f;
                targetDialog.FirstDialogDelay = 2.0f;
            }
            else
            {
                targetDialog.FadeInTime = sourceDialog.FadeInTime;
                targetDialog.FirstDialogDelay = sourceDialog.FirstDialogDelay;
            }
            targetDialog.Loop = true;
            targetDialog.Offset = sourceDialog.Offset;
            targetDialog.SpeedScaler = 0.2f; //const slow cam
            targetDialog.StartTime = sourceDialog.StartTime;
        }




		protected override void Tick()
		{
			base.Tick();

			// The multiplayer system ticks before the frame skip, so network events are handled
			// during the skipped frames and while a client waits.
			MultiplayerSystem.Instance.Tick();

			///////////////////////////////////
			// Error Prevention: Wait a few frames.
			if (skippedFrames < FramesToSkip)
			{
				skippedFrames++;
				return;
			}

			///////////////////
			// Init Loading
			if (preloader == null && !clientInitialized)
			{
				// After this call either the preloader is set or clientInitialized is true, so it
				// does not run again until the next Open.
				Initialize();
				wasTapped = true; // skip tap to continue
			}

			///////////////
			// Init Client
			if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && clientInitialized)
			{
				// A client stops here each tick until ContinuePreloading is called, so the
				// progress bar is not updated meanwhile.
				if (!clientStartPreloading)
				{
					return;
				}

				// if we still do not have a preloader, create it now
				if (preloader == null)
				{
					var preloadData = new PreloadData();

					// Gather preload data
					GatherPreloadData(preloadData);

					// create the real preloader
					preloader = new Preloader(preloadData);
				}
			}

			////////////////////////
			// Preload next batch.
			if (!preloader.PreloadFinished)
			{
				preloader.PreloadNext();
			}
			/////////////////////////
			// Wait for player, then end scene.
			else if (!wasTapped)
			{
                loadingBarPanel.Visible = false;
                tapToContinueLabel.Visible = true;
                // Maps the sine from -1..1 to 0..1 and uses it as the alpha of an orange label, so
                // the text pulses while waiting for input or Back.
                float sinColor = (MathHelper.Sin(Time.Milliseconds / 3) + 1) / 2f;
                tapToContinueLabel.FontColor = new Color(1f, 0.7f, 0f, sinColor);
                if (InputHelper.AnyInput() || BackWasPressed)
                {
                    wasTapped = true;
                }
            }
			////////////////////////////
			// Player tabbed, end scene
			else
			{
                // Closing first clears Program.OverrideScene before the game scene is opened.
                Close();

                if(campaignLevel != null)
				{
					level.CampaignType = campaignLevel.Type;
					level.CampaignLevelMetaInfo = campaignLevel.MetaInfo;
				}

				// Pending entity additions and removals are applied, then the level is started and
				// ticked once while paused, and unpaused before the game scene exists; StartLevel
				// runs a second time after the game scene opens.
				level.ProcessAddRemoveEntities();
				level.IsPaused = true;
				level.StartLevel();
                level.Tick();
				level.IsPaused = false;

				GameScene gameScene = new GameScene(level, player, accountData);
				gameScene.InitializeCustomElements();

				// The popups loaded in GatherPreloadData are added before the game scene's
				// AssignReferences and Open.
				gameScene.Add(pausePopup);
				gameScene.Add(giveUpPopup);
				gameScene.Add(deathPopup);
                gameScene.Add(helpPopup);
                gameScene.Add(waitPopup);
                
				gameScene.AssignReferences();

				Program.RootScene.RefreshQuests = true;
				gameScene.Open();
				
				level.StartLevel();
			}

			////////////////////
			// Update progress.
            loadingBar.Progress = (float)preloader.TotalIndex / (float)preloader.TotalCount;
        }

		public override void Close()
		{
			base.Close();

            Program.OverrideScene = null;
			BackWasPressed = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // Controls are found by name below this scene; the optional ones are shown only when
            // present.
            loadingBar = GetChild<ProgressBar>("LoadingBar", true);
            if (loadingBar != null)
            {
                loadingBar.Visible = true;
            }
            loadingBarPanel = GetChild<Panel>("PanelLoadingBar", true);
            if (loadingBarPanel != null)
            {
                loadingBarPanel.Visible = true;
            }
            tapToContinueLabel = GetChild<Label>("ContinueLabel", true);
            goldMemberLabel = GetChild<Label>("GoldMemberLabel", true);
            if (goldMemberLabel != null)
            {
                goldMemberLabel.Visible = true;
            }

            // make sure this is hidden
            Panel errorBox = GetChild<Panel>("ButtonPannel", true);
            if (errorBox != null)
            {
                errorBox.Visible = false;
            }


            hintLabel = GetChild<Label>("HintLabel", true);

            // Outside the editor the progress bar and continue label must exist, since they are
            // used here without a null check.
            if (!IsInEditor)
            {
                loadingBar.Progress = 0;
                tapToContinueLabel.Visible = false;
            }
            Background = new Material(Color.Black);
        }

        /// <summary>
        /// Called for a client to release the wait in Tick; the next tick gathers preload data and
        /// builds the preloader.
        /// </summary>
        public void ContinuePreloading()
		{
			clientStartPreloading = true;
		}
	}
}
