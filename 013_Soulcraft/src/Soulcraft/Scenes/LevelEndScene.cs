/*
 * Shows the results screen after a level. Open works out the XP and soul rewards from the outcome,
 * from whether this is the first clear, from the challenge streak and from the active booster.
 * Update then counts each reward up in a fixed order of phases, each over about two seconds,
 * adding it to the player and refreshing labels and the XP bar. Close pays out whatever was not
 * counted yet, sends tracking events and saves the account. The state field and the per-phase
 * remaining counters are shared by Open, Update and Close, so Open must run before Update.
 */
using System;
using System.Linq;
using BralaVan;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Cameras;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.Booster;
using Soulcraft.Engine.Animation;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Widgets.ProgressDataWidgets;
using Soulcraft.Engine;
using Soulcraft.Scenes;
using Soulcraft.Effects;
namespace Soulcraft.Scenes
{
	/// <summary>
	/// The end scene, showing the rewards of the finished level.
	/// </summary>
	public class LevelEndScene : SoulcraftScene
	{
		/// <summary>
		/// This is the numerator of every phase's secondsPerValue, so a phase lasts about this long
		/// whether it counts 10 or 10000 units.
		/// </summary>
		const int IncreasingValue = 2; // Number of seconds, that takes to count up a counter from 0 to its max value.

		/// <summary>
		/// Update advances with state++, so phases run in declaration order. No branch handles
		/// Idle, so once reached, counting stops for good.
		/// </summary>
		enum State
		{
			EarnedXP = 0,
			BonusXP,
			BoosterXP,
			EarnedSouls,
			BonusSouls,
			BoosterSouls,
			Idle,
		}

		/// <summary>
		/// A transparent button covering the whole screen. Its click handler marks input as handled
		/// and collapses the large progress widget.
		/// </summary>
		private Button screenControl;
		
		private SoulcraftLevel level;
		private BasePlayer player;
		private LookAtCamera playerCamera;

		private Label levelNameLabel;
		private string defaultBackgroundName;
		private string defaultTitleI18nIdentifier;

		// XPLabel, BonusXPLabel, BoostedXPLabel, SoulsLabel, BoostedSouldsLabel, KilledEnemiesLabel, PlaytimeLabel
		private Label[] statValueLables;
		private Label[] statNameLables;

		private Button okButton;

		/// <summary>
		/// earnedXP, bonusXP and currentBoosterXP count down to zero in Update. boosterXP and
		/// levelBonusXP keep the totals, used to build the "+n" label texts.
		/// </summary>
		private long earnedXP, bonusXP, boosterXP, currentBoosterXP, levelBonusXP;
		/// <summary>
		/// bonusSouls is the total and currentBonusSouls the part still to be paid. The booster
		/// pair works the same way.
		/// </summary>
		private long earnedSouls, bonusSouls, currentBonusSouls, boosterSouls, currentBoosterSouls;

		private ExperienceWidget xpBar;

		Animation2DEffect levelUpFontEffect;
		/// <summary>
		/// These three set the XP bar range. playerCurrentXp is measured from the start of the
		/// current level and playerXpToNextLevel is the width of that level. Example: a level
		/// starts at 1000, the next at 1500, and the player has 1200, so the bar shows 200/500 =
		/// 0.4.
		/// </summary>
		private long playerXpFromLastLevel = 0;
		private long playerXpToNextLevel = 0;
		private long playerCurrentXp = 0;

		/// <summary>
		/// Accumulates frame time within the running phase. Each counted unit uses up
		/// secondsPerValue of it.
		/// </summary>
		private float timer;
		private float secondsPerValue;
		private State state;

		private string levelUpSoundName;
		private string xpCompleteSoundName;
		private string xpCountingSoundName;
		/// <summary>
		/// Handle of the looping counting sound. Null means it is not playing, which
		/// PlayCountingSound and StopCountingSound rely on.
		/// </summary>
		private Delta.Multimedia.Sound xpCountingSound;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public LevelEndScene() : base(Scenes.LevelEndScene)
		{
			// Added before the layout is loaded. It spans Screen.Area and has no visuals or click
			// sound.
			screenControl = new Button()
			{
				Design = new UIElementDesign() { Background = null, Hover = null, DisabledBackground = null },
				LocalArea = Screen.Area,
				ClickSoundName = "",
			};
			screenControl.Clicked += ScreenControlClicked;
			Add(screenControl);

			// The layout's background and title are captured right after loading. A lost level
			// overwrites them, and the next win restores them from these copies.
			Load("ResultScene");
			defaultBackgroundName = BackgroundName;
			defaultTitleI18nIdentifier = TitleI18nIdentifier;

			levelNameLabel = GetChild("LocationNameLabel") as Label;
			// Index 3 is left null. This is why Update null-checks value labels but not name
			// labels, and why Open skips index 3 when resetting texts.
			statValueLables = new Label[8];
			statValueLables[0] = GetChild("XPLabel") as Label;
			statValueLables[1] = GetChild("BonusXPLabel") as Label;
			statValueLables[2] = GetChild("BoostedXPLabel") as Label;
			statValueLables[4] = GetChild("SoulsLabel") as Label;
			statValueLables[5] = GetChild("BoostedSoulsLabel") as Label;
			statValueLables[6] = GetChild("KilledEnemiesLabel") as Label;
			statValueLables[7] = GetChild("PlaytimeLabel") as Label;
			statNameLables = new Label[8];
			statNameLables[0] = GetChild("Label1") as Label;
			statNameLables[1] = GetChild("Label2") as Label;
			statNameLables[2] = GetChild("Label3") as Label;
			statNameLables[3] = GetChild("Label4") as Label;
			statNameLables[4] = GetChild("Label5") as Label;
			statNameLables[5] = GetChild("Label6") as Label;
			statNameLables[6] = GetChild("Label7") as Label;
			statNameLables[7] = GetChild("Label8") as Label;

			xpBar = GetChild("ExperienceWidget") as ExperienceWidget;
			okButton = GetChild("Button") as Button;
			okButton.Clicked += OKButton_Clicked;

			earnedXP = 0;
			bonusXP = 0;
			boosterXP = 0;
			earnedSouls = 0;
			currentBoosterXP = 0;
			currentBonusSouls = 0;

			// Open sets this again, so each opening starts counting from the first phase.
			state = State.EarnedXP;

			levelUpSoundName = "general_level_up_player_angel";
			xpCompleteSoundName = "result_xpcountcomplete";
			xpCountingSoundName = "result_xpcountup";
			xpCountingSound = null;

			levelUpFontEffect = Soulcraft.Effects.StandardEffects.MenuLevelUpEffect();

			// Added after the loaded layout. Its last-visibility flag starts false, so Update
			// detects the first time it is shown large.
			progressWidget = new ProgressDataSideWidget()
			{
				Position = new Point(0.025390625f, 0.34179688f),
				UseBackground = true,
				Layer = RenderLayer.NormalWithDepth
			};
			Add(progressWidget);
			progressWidgetLastVisibility = false;

		}

		/// <summary>
		/// Load all needed resources.
		/// </summary>
		public override void Preload()
		{
			base.Preload();

			// Each sound is registered and loaded only when its name is non-empty.
			if (levelUpSoundName != "")
			{
				Sound.Add(levelUpSoundName);
				Sound.Load(levelUpSoundName);
			}

			if (xpCompleteSoundName != "")
			{
				Sound.Add(xpCompleteSoundName);
				Sound.Load(xpCompleteSoundName);
			}

			if (xpCountingSoundName != "")
			{
				Sound.Add(xpCountingSoundName);
				Sound.Load(xpCountingSoundName);
			}

			if (progressWidget != null) progressWidget.Preload();
		}

		/// <summary>
		/// On open, show the correct rewarding, load the correct model to look at.
		/// </summary>
		public override void Open()
		{
			// Level and player come from the master scene each time the screen opens.
			level = MasterScene.Level;
			player = MasterScene.Player;

			state = State.EarnedXP;

			// Runs before base.Open so that items gained by leveling are equipped before the scene
			// shows the model.
			ItemAutoEquip(player);

			base.Open();

			// Camera with a fixed position and target. FOV is halved to zoom in and the camera is
			// locked.
			playerCamera = new LookAtCamera(new Vector(-1.3f, -8f, 0.35f), new Vector(1.6f, 0, 1.35f));
			playerCamera.FOV *= 0.5f;
			playerCamera.IsLocked = true;
			Light.Direction = Vector.Normalize(new Vector(-1f, -1f, 0));

			if (level != null)
			{
				levelNameLabel.Text = Language.Get(level.MetaLevel.Name);

				if (player != null)
				{
					// The player's in-level amount plus the externally set reward. Only this sum
					// is counted in the first phase.
					earnedXP = player.LevelExperience + RewardExperience;
					bonusXP = 0;
					boosterXP = 0;
					earnedSouls = player.LevelSouls + RewardSouls;
					bonusSouls = 0;
					boosterSouls = 0;

					bool withLostConsequence = true;

					// A win requires both LevelWon and a living player. Anything else takes the
					// lost branch.
					if (level.LevelWon && player.IsDead == false)
					{
						BackgroundName = defaultBackgroundName;
						TitleI18nIdentifier = defaultTitleI18nIdentifier;
						// A repeat clear gives 50% bonus XP and a first clear gives 100%. Example:
						// 400 earned XP gives a 200 or 400 bonus.
						bonusXP = earnedXP / 2;

						statNameLables[1].Text = Language.Get(statNameLables[1].I18nIdentifier) + " (50%)";

						// if unlocked level will be done the first time
						if (player.LevelProgressManager != null && !player.LevelProgressManager.Done(level.MetaLevel.LocationId, level.MetaLevel.LevelId, level.MetaLevel.Tier))
						{
							bonusXP = earnedXP;

							statNameLables[1].Text = Language.Get(statNameLables[1].I18nIdentifier) + " (100%)";

							// Only the pending challenge, at the highest tier unlocked for it,
							// counts for the streak. The streak is incremented first, and the
							// scaler is read with streak-1. Example: if the scaler gave 0.25 on
							// 200 earned souls, the bonus would be 50 and the label would read
							// "(25%)".
							if (level.MetaLevel.LocationId == player.ChallengeLocation &&
							    level.MetaLevel.LevelId == player.ChallengeLevel &&
							    level.MetaLevel.Tier == player.LevelProgressManager.GetMaxUnlockedTier(player.Level, player.ChallengeLocation, player.ChallengeLevel))
							{
								withLostConsequence = false;
								player.WinningStreakCount += 1;

								double value = ValueHelper.GetWinningStreakScalerValue((int)player.WinningStreakCount - 1);

								bonusSouls += (long) (earnedSouls * value);
								currentBonusSouls = bonusSouls;
								statNameLables[5].Text = Language.Get(statNameLables[5].I18nIdentifier) + " (" + (long)(value * 100) + "%)";
							}
							// Marks this location, level and tier as done, so the next clear only
							// earns the 50% bonus.
							player.LevelProgressManager.Add(level.MetaLevel.LocationId, level.MetaLevel.LevelId, level.MetaLevel.Tier);
							// Location 0 is the tutorial. Any other first clear flags new shop
							// items and sets the shop's refresh notification when the shop is
							// unlocked.
							if (level.MetaLevel.LocationId != 0)
							{
								player.GenerateShopItems = true;
								if (MasterScene.Unlocked(Scenes.ShopScene))
								{
									ShopScene shopScene = MasterScene.Get(Scenes.ShopScene) as ShopScene;
									if (shopScene != null)
									{
										shopScene.RefreshButton.SetNotification(true);
									}
								}
							}
						}

						if (MasterScene.PlayerModel != null && MasterScene.PlayerModel.Animation != null)
						{
							Animation winningAnimation = player.GetAnimation("WinningPoseIdle");
							if (winningAnimation != null)
							{
								MasterScene.PlayerModel.Animation.BlendAnimation(winningAnimation.Name, winningAnimation.StartFrame, winningAnimation.EndFrame, winningAnimation.FrameRate, true);
							}
						}

						// Any win clears the pending challenge, whether or not it matched this
						// level.
						player.ChallengeLocation = -1;
						player.ChallengeLevel = -1;
					}
					else
					{
						// if unlocked level was unlocked and player loose - reset challenge level - no progress from these levels
						if (level.MetaLevel.LocationId == player.ChallengeLocation &&
						    level.MetaLevel.LevelId == player.ChallengeLevel &&
						    level.MetaLevel.Tier == player.LevelProgressManager.GetMaxUnlockedTier(player.Level, player.ChallengeLocation, player.ChallengeLevel))
						{
							player.ChallengeLocation = -1;
							player.ChallengeLevel = -1;
						}

						// The lost look replaces the background and title, and the player model
						// blends into the stun animation.
						BackgroundName = "BackgroundResultLost";
						TitleI18nIdentifier = "menu_lost";
						if (MasterScene.PlayerModel != null && MasterScene.PlayerModel.Animation != null)
						{
							Animation deathAnimation = player.GetAnimation("Stun");
							if (deathAnimation != null)
							{
								MasterScene.PlayerModel.Animation.BlendAnimation(deathAnimation.Name, deathAnimation.StartFrame, deathAnimation.EndFrame, deathAnimation.FrameRate, true);
							}
						}
					}
					// Tutorial overwrites
					if (level.MetaLevel.LocationId == 0)
					{
						// Runs after the bonus and streak logic, so the tutorial pays nothing even
						// though its first clear was still recorded as done.
						earnedXP = 0;
						bonusXP = 0;
						boosterXP = 0;
						earnedSouls = 0;
						bonusSouls = 0;
						boosterSouls = 0;
					}

					// The streak survives only a matching challenge win. Every other outcome sets
					// it back to 0.
					if (withLostConsequence)
					{
						player.WinningStreakCount = 0;
					}
				}
			}
			
			levelUpFontEffect.LoadResources();

			// Index 3 is skipped because it holds no label. Index 7 gets the playtime below.
			statValueLables[0].Text = "0";
			statValueLables[1].Text = "0";
			statValueLables[2].Text = "0";
			statValueLables[4].Text = "0";
			statValueLables[5].Text = "0";
			statValueLables[6].Text = "0";

			// Playtime in seconds is split into mm:ss. Example: 125 gives 2 and 5, shown as
			// "02:05".
			long minutes = level.Playtime / 60;
			long seconds = level.Playtime - minutes * 60;
			statValueLables[7].Text = minutes.ToString("00") + ":" + seconds.ToString("00");
			if (level.MetaLevel.LocationId == 0)
			{
				statValueLables[7].Text = "00:00";
			}

			// The bar range comes from the experience thresholds of the current and next level.
			// Max keeps the bar from going below 0.
			playerXpFromLastLevel = UnitHelper.GetExperienceFromLevel(player.Level);
			playerXpToNextLevel = UnitHelper.GetExperienceFromLevel(player.Level + 1);
			playerXpToNextLevel -= playerXpFromLastLevel;
			playerCurrentXp = Math.Max(0, (long)player.Experience - playerXpFromLastLevel);
			xpBar.Progress = (float)playerCurrentXp / (float)playerXpToNextLevel;

			// Keeps the bonus total for the "+n" label while bonusXP itself counts down.
			levelBonusXP = bonusXP;
			timer = 0;
			secondsPerValue = 0;

			BaseBooster booster = MasterScene.AccountData.ActiveBooster;

			// Boosters apply only outside the tutorial. Their rewards are computed from earned
			// plus bonus, so they grow with the first-clear bonus and the streak bonus.
			if (booster != null && booster.IsActive && level != null && level.MetaLevel != null && level.MetaLevel.LocationId > 0)
			{
				// calculate booster reward
				boosterXP = currentBoosterXP = booster.GetXpReward(bonusXP + earnedXP);
				boosterSouls = currentBoosterSouls = booster.GetSoulReward(bonusSouls + earnedSouls);

				// win boosters only rewards on level winn and when player is alive
				if (booster is WinBooster && (level == null || level.LevelWon == false || player == null || player.Health <= 0))
				{
					boosterXP = currentBoosterXP = 0;
					boosterSouls = currentBoosterSouls = 0;
				}
			}
			else
			{
				// Without an active booster, labels 2 and 6 show the not-boosted text, and the
				// booster phases see nothing to count.
				statValueLables[2].Text = Language.Get("menu_not_boosted");
				statValueLables[6].Text = Language.Get("menu_not_boosted");
			}

			progressWidget.SetPlayerLevel(MasterScene.Player, false, false);

			// The play event is sent only when the file name splits into exactly two parts on '_'.
			string[] levelNameParts = level.MetaLevel.FileName.Split('_');
			if (levelNameParts.Length == 2)
			{
				HoneyTracks.Tracking.GetInstance().TrackFeatureUsage("Play", levelNameParts[0], levelNameParts[1], 1);
			}

			bool levelNameNotificationShown = false;
			// After the first tutorial level, an account with exactly one character gets a prompt.
			// Answering yes opens character creation with naming forced.
			if (player != null && level != null && level.MetaLevel.LocationId == 0 && level.MetaLevel.LevelId == 1 &&
			    MasterScene != null && MasterScene.AccountData != null && MasterScene.AccountData.CharacterList.Count == 1)
			{
				string title = Language.Get("notification_heroname");
				string text = Language.Get("notification_heroname_desc");
				MessageButton messageButton = MessageButton.YesNo;

				MessageResultDelegate del = result =>
				{
					if (result == MessageResult.Yes)
					{
						CharacterCreationScene characterCreationScene = MasterScene.Get(Scenes.CharacterCreationScene) as CharacterCreationScene;
						if (characterCreationScene != null)
						{
							characterCreationScene.ForceCharacterNaming = true;
							MasterScene.Next(Scenes.CharacterCreationScene);
						}
					}
				};
				MessageBox.Show(title, text, messageButton, del);
				levelNameNotificationShown = true;
			}


			// Other tutorial levels skip the screen at once through the OK handler. The null input
			// is guarded inside it.
			if (level != null && level.MetaLevel != null && level.MetaLevel.LocationId == 0 && levelNameNotificationShown == false)
			{
				OKButton_Clicked(okButton, null);
			}

		}

		ProgressDataSideWidget progressWidget;
		bool progressWidgetLastVisibility;
		bool progressWidgetLastSizeState;

		/// <summary>
		/// Hide or show elements according to the ProgressDataSideWidget and count up the rewards.
		/// </summary>
		protected override void Update()
		{

			// Reacts only when visibility or the width class changes, with widths above 0.5
			// counting as large. Visible but narrow changes nothing, and hidden re-enables all
			// result controls.
			if (progressWidget.LargeVisible != progressWidgetLastVisibility || progressWidgetLastSizeState != (progressWidget.LargeSize.Width > 0.5f))
			{
				progressWidgetLastVisibility = progressWidget.LargeVisible;
				progressWidgetLastSizeState = progressWidget.LargeSize.Width > 0.5f;

				if (progressWidget.LargeVisible)
				{
					// expand
					if (progressWidgetLastSizeState)
					{
						levelNameLabel.State = ControlState.Invisible;
						xpBar.State = ControlState.Invisible;
						okButton.State = ControlState.Invisible;
						for (int i = 0; i < statValueLables.Length; i++)
						{
							if (statValueLables[i] != null) statValueLables[i].State = ControlState.Invisible;
							statNameLables[i].State = ControlState.Invisible;
						}
					}
				}
				else
				{
					// contract
					levelNameLabel.State = ControlState.Enabled;
					xpBar.State = ControlState.Enabled;
					okButton.State = ControlState.Enabled;
					for (int i = 0; i < statValueLables.Length; i++)
					{
						if (statValueLables[i] != null) statValueLables[i].State = ControlState.Enabled;
						statNameLables[i].State = ControlState.Enabled;
					}
				}
			}

			// The phases below are separate ifs, not else-ifs. A phase that finishes with state++
			// lets the next phase start in the same frame.
			base.Update();

			if (state == State.EarnedXP)
			{
				// This phase only moves the label. The earned XP is not added to the player here.
				if (earnedXP > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						// This holds seconds per unit, so the whole amount
						// counts up in about IncreasingValue seconds. Example: 400 XP gives 2/400
						// = 0.005 s per point. It is computed once per phase and reset to 0 when
						// the phase ends, so the next phase computes its own rate.
						secondsPerValue = (float)(IncreasingValue / (double)earnedXP);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						// Catch-up for frame hitches: several ticks may be owed at once. Example:
						// secondsPerValue 0.01 and timer 0.035 give val 3, leaving timer at 0.005.
						// The Min keeps the count from going below zero.
						long val = Math.Min((long)(timer / secondsPerValue), earnedXP);
						timer -= secondsPerValue * val;
						earnedXP -= val;

						// The label shows the counted part: total earned minus what remains.
						statValueLables[0].Text = ((long)player.LevelExperience + RewardExperience - earnedXP).ToString();

						if (earnedXP <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#region BonusXP
			// Each tick adds experience to the player. The level is captured before the call, so
			// UpdatePlayerLevel can detect a level-up and reset the bar range.
			if (state == State.BonusXP)
			{
				if (bonusXP > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						secondsPerValue = (float)(IncreasingValue / (double)bonusXP);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						long val = Math.Min((long)(timer / secondsPerValue), bonusXP);
						timer -= secondsPerValue * val;
						bonusXP -= val;
						statValueLables[1].Text = "+" + (levelBonusXP - bonusXP);
						// Can exceed playerXpToNextLevel for one step. UpdatePlayerLevel then
						// recomputes it from the player's real experience.
						playerCurrentXp += val;
						int playerLevel = player.Level;
						player.TakeExperience(val);
						UpdatePlayerLevel(playerLevel);

						if (bonusXP <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}

					// Refreshed every frame of the phase, even on frames where no unit was
					// counted.
					xpBar.Progress = (float)playerCurrentXp / (float)playerXpToNextLevel;
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#endregion

#region BoosterXP
			// Same counting as the bonus phase, working on the remaining booster XP against the
			// fixed total boosterXP.
			if (state == State.BoosterXP)
			{
				if (currentBoosterXP > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						secondsPerValue = (float)(IncreasingValue / (double)currentBoosterXP);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						long val = Math.Min((long)(timer / secondsPerValue), currentBoosterXP);
						timer -= secondsPerValue * val;
						currentBoosterXP -= val;
						statValueLables[2].Text = "+" + (boosterXP - currentBoosterXP);
						playerCurrentXp += val;
						int playerLevel = player.Level;
						player.TakeExperience(val);
						UpdatePlayerLevel(playerLevel);

						if (currentBoosterXP <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}

					xpBar.Progress = (float)playerCurrentXp / (float)playerXpToNextLevel;
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#endregion

#region EarnedSouls
			// Souls are paid to the player per tick. Stats are refreshed after each payment so the
			// displayed totals follow.
			if (state == State.EarnedSouls)
			{
				if (earnedSouls > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						secondsPerValue = (float)(IncreasingValue / (double)earnedSouls);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						long val = Math.Min((long)(timer / secondsPerValue), earnedSouls);
						timer -= secondsPerValue * val;
						earnedSouls -= val;
						statValueLables[4].Text = ((long)player.LevelSouls + RewardSouls - earnedSouls).ToString();
						player.TakeSouls(val);
						UpdatePlayerStats();

						if (earnedSouls <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#endregion
			
#region BonusSouls
			// Remaining bonus souls go to label index 5. This phase is skipped when no challenge
			// bonus was set.
			if (state == State.BonusSouls)
			{
				if (currentBonusSouls > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						secondsPerValue = (float)(IncreasingValue / (double)currentBonusSouls);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						long val = Math.Min((long)(timer / secondsPerValue), currentBonusSouls);
						timer -= secondsPerValue * val;
						currentBonusSouls -= val;
						statValueLables[5].Text = "+" + (bonusSouls - currentBonusSouls);
						player.TakeSouls(val);
						UpdatePlayerStats();

						if (currentBonusSouls <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#endregion

#region BoosterSouls
			// Remaining booster souls go to label index 6.
			if (state == State.BoosterSouls)
			{
				if (currentBoosterSouls > 0)
				{
					PlayCountingSound();

					if (secondsPerValue <= 0)
					{
						secondsPerValue = (float) (IncreasingValue / (double) currentBoosterSouls);
					}

					timer += Time.Delta;

					if (timer >= secondsPerValue)
					{
						long val = Math.Min((long)(timer / secondsPerValue), currentBoosterSouls);
						timer -= secondsPerValue * val;
						currentBoosterSouls -= val;
						statValueLables[6].Text = "+" + (boosterSouls - currentBoosterSouls);
						player.TakeSouls(val);
						UpdatePlayerStats();

						if (currentBoosterSouls <= 0)
						{
							timer = 0;
							secondsPerValue = 0;
						}
					}
				}
				else
				{
					StopCountingSound();
					state++;
				}
			}
#endregion
			
			// Runs every frame, so a level-up effect activated during counting keeps animating
			// after the phases end.
			levelUpFontEffect.Update();
		}

		/// <summary>
		/// Draw the scene and the player model with its weapon.
		/// </summary>
		protected override void Draw()
		{
			base.Draw();

			// The weapon is drawn separately with the master scene's weapon matrix. It is drawn
			// only when the player, the item list, the weapon slot and its model all exist.
			if (MasterScene.PlayerModel != null)
			{
				MasterScene.PlayerModel.Draw();
				if (this.MasterScene.Player != null && this.MasterScene.Player.Items != null && this.MasterScene.Player.Items[(int)EquipmentType.Weapon] != null && this.MasterScene.Player.Items[(int)EquipmentType.Weapon].Model != null )
				{
					Matrix matrix = this.MasterScene.PlayerWeaponDrawMatrix;
					this.MasterScene.Player.Items[(int)EquipmentType.Weapon].Model.Draw(ref matrix);
				}
			}

		}

		/// <summary>
		///  Make shure, that the rest get added to the player. 
		/// </summary>
		public override void Close()
		{
			// Leaving early still pays the full reward: each remaining counter is added and
			// zeroed. Earned XP is not paid here, matching its phase.
			base.Close();

			if (bonusXP > 0)
			{
				player.TakeExperience(bonusXP);
				bonusXP = 0;
			}

			if (currentBoosterXP > 0)
			{
				player.TakeExperience(currentBoosterXP);
				currentBoosterXP = 0;
			}

			if (earnedSouls > 0)
			{
				player.TakeSouls(earnedSouls);
				earnedSouls = 0;
				UpdatePlayerStats();
			}

			if (currentBonusSouls > 0)
			{
				player.TakeSouls(currentBonusSouls);
				currentBonusSouls = 0;
				UpdatePlayerStats();
			}

			if (currentBoosterSouls > 0)
			{
				player.TakeSouls(currentBoosterSouls);
				currentBoosterSouls = 0;
				UpdatePlayerStats();
			}

			// Two tracking events, the outcome and the playtime, are keyed by location, level and
			// tier.
			string LevelWon = level.LevelWon ? "Won" : "Lost";
			HoneyTracks.Tracking.GetInstance().TrackFeatureUsage(LevelWon, "Location" + level.MetaLevel.LocationId + "Level" + level.MetaLevel.LevelId + "Tier" + level.MetaLevel.Tier, player.Race.ToString() + player.Level, 1);
			HoneyTracks.Tracking.GetInstance().TrackFeatureUsage("Playtime", "Location" + level.MetaLevel.LocationId + "Level" + level.MetaLevel.LevelId + "Tier" + level.MetaLevel.Tier, level.Playtime.ToString(), 1);

			// Clearing the level and the rewards means the next Open depends on fresh values set
			// by other code.
			MasterScene.Level = null;
			level = null;

			RewardSouls = 0;
			RewardExperience = 0;

			// Stops the loop if the screen closes mid-count, without the completion sound.
			if (xpCountingSound != null)
			{
				Sound.Stop(xpCountingSound);
				xpCountingSound = null;
			}

			// Runs again because rewards paid above may have raised the level.
			ItemAutoEquip(player);

			if (MasterScene.AccountData != null && MasterScene.AccountData.ActiveBooster != null)
			{
				MasterScene.AccountData.ActiveBooster.Update();
			}
			if (MasterScene.AccountData != null)
			{
				MasterScene.AccountData.Save();
			}

			player = null;

			if (playerCamera != null)
			{
				playerCamera.Dispose();
			}

			MasterScene.ActivateNfc();

			MasterScene.SyncAccountData();
		}
#region RewardProperty
		/// <summary>
		/// To set the soul and xp rewards.
		/// </summary>
		public long RewardSouls
		{
			// Added to the player's in-level souls in Open and in the souls label. Close sets it
			// back to 0.
			get;
			set;
		}
		/// <summary>
		/// To set the soul and xp rewards.
		/// </summary>
		public long RewardExperience
		{
			// Added to the player's in-level experience in Open and in the XP label. Close sets it
			// back to 0.
			get;
			set;
		}
#endregion

		private void PlayCountingSound()
		{
			// Starts the looping sound once per phase. Later calls do nothing while the handle is
			// set.
			if (xpCountingSound == null)
			{
				xpCountingSound = Sound.Play(xpCountingSoundName, 1, true);
			}
		}

		private void StopCountingSound()
		{
			// The completion sound plays only if the counting loop was running, so a phase with
			// nothing to count stays silent.
			if (xpCountingSound != null)
			{
				Sound.Stop(xpCountingSound);
				xpCountingSound = null;
				Sound.Play(xpCompleteSoundName);
			}
		}

		private void UpdatePlayerLevel(int playerLevel)
		{
			// The bar range is rebuilt only on an actual level-up, and playerCurrentXp is re-based
			// on the new level start.
			if (player.Level > playerLevel)
			{
				playerXpFromLastLevel = UnitHelper.GetExperienceFromLevel(player.Level);
				playerXpToNextLevel = UnitHelper.GetExperienceFromLevel(player.Level + 1);
				playerXpToNextLevel -= playerXpFromLastLevel;
				playerCurrentXp = Math.Max(0, (long)player.Experience - playerXpFromLastLevel);

				ItemAutoEquip(player);
				// An expanded widget refreshes its unlock list. A collapsed one only updates the
				// level display.
				if (progressWidget.LargeVisible == true)
				{
					progressWidget.UpdateUnlocks(MasterScene.Player);
				}
				else
				{
					progressWidget.SetPlayerLevel(MasterScene.Player, false, false);
				}
				levelUpFontEffect.Activate();
			}
		}

		private void ItemAutoEquip(BasePlayer player)
		{
		    if (player == null)
		    {
		        return;
		    }

			// Acts only if the player leveled up during the level. Each empty slot takes an
			// inventory item with level above LevelStartLevel and at most the current level.
			// Example: start 3, now 5 means items of level 4 or 5 are equipped, but not 3.
			if (player.LevelUps.Count > 0)
			{
				if (player.Items[(int)EquipmentType.Weapon] == null)
				{
					Item item = player.Inventory.GetItem(EquipmentType.Weapon);
					if (item != null && item.Level > player.LevelStartLevel && item.Level <= player.Level)
					{
						player.AddItem(item);
						player.Inventory.RemoveItem(item);
					}
				}
				if (player.Items[(int)EquipmentType.Amulet] == null)
				{
					Item item = player.Inventory.GetItem(EquipmentType.Amulet);
					if (item != null && item.Level > player.LevelStartLevel && item.Level <= player.Level)
					{
						player.AddItem(item);
						player.Inventory.RemoveItem(item);
					}
				}
				if (player.Items[(int)EquipmentType.Armor] == null)
				{
					Item item = player.Inventory.GetItem(EquipmentType.Armor);
					if (item != null && item.Level > player.LevelStartLevel && item.Level <= player.Level)
					{
						player.AddItem(item);
						player.Inventory.RemoveItem(item);
					}
				}
				if (player.Items[(int)EquipmentType.Boots] == null)
				{
					Item item = player.Inventory.GetItem(EquipmentType.Boots);
					if (item != null && item.Level > player.LevelStartLevel && item.Level <= player.Level)
					{
						player.AddItem(item);
						player.Inventory.RemoveItem(item);
					}
				}

				// Saves only when something may have been equipped, that is, when level-ups exist.
				if (MasterScene.AccountData != null)
				{
					MasterScene.AccountData.Save();
				}
			}
		}

		/// <summary>
		/// Empty.
		/// </summary>
		/// <param name="endSceneId"></param>
		/// <param name="notify"></param>
		public override void SetButtonNotifications(Scenes endSceneId, bool notify) { }

		private void OKButton_Clicked(BaseUIElement sender, Command inputData)
		{
			// Destination priority is shop, then inventory, then the world scene for the tutorial,
			// then the main scene.
			if (MasterScene.Unlocked(Scenes.ShopScene))
			{
				MasterScene.Next(Scenes.ShopScene);
			}
			else if (MasterScene.Unlocked(Scenes.InventoryScene))
			{
				MasterScene.Next(Scenes.InventoryScene);
			}
			else if (level.MetaLevel.LocationId == 0)
			{
				//first level
				MasterScene.Next(Scenes.WorldScene);
			}
			else
			{
				MasterScene.Next(Scenes.MainScene);
			}
			// Null when called directly from Open for the tutorial.
			if (inputData != null)
			{
				inputData.IsHandled = true;
			}
		}

		/// <summary>
		/// Go back to the correct scene.
		/// </summary>
		protected override void BackExecute()
		{
			// Navigates only when the location scene exists. Location ids of 0 or below go to the
			// world scene, others open that location.
			LocationScene levelSelectScene = MasterScene.Get(Scenes.LocationScene) as LocationScene;
			if (levelSelectScene != null)
			{
				if (level.MetaLevel.LocationId <= 0)
				{
					MasterScene.Next(Scenes.WorldScene);
				}
				else
				{
					levelSelectScene.Location = level.MetaLevel.LocationId;
					MasterScene.Next(Scenes.LocationScene);
				}
			}
		}

		/// <summary>
		/// Prevent clicking anywhere on the screen for performing some buttons.
		/// </summary>
		/// <param name="sender">The button click event through the screen.</param>
		/// <param name="inputData">Not needed here.</param>
		private void ScreenControlClicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
		{
			// Marks the click handled so it does not reach controls beneath. Collapsing the widget
			// lets Update re-enable the result controls on its next change check.
			inputData.IsHandled = true;
			
			progressWidget.LargeVisible = false;
		}
	}
}
