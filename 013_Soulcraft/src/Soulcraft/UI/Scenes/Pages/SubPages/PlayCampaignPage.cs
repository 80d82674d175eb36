/*
 * Shows one chapter of a campaign as a column of level tiles behind a hint tile, and drives the
 * four-button bar from whichever tile is active. Open picks the campaign and chapter from the
 * player's follow-up or last solved level, then UpdatePageContent rebuilds the tiles and chooses
 * the active one, and ActiveTileChanged re-runs the button setup on every selection change. Before
 * a level starts, Button4Clicked derives a numeric difficulty for the tile from the player's
 * recent wins and random draws, clamps it, and maps it to a DifficultyType. The id setters keep
 * cached chapter and level counts in step with the selection.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Campaign;
using Soulcraft.Campaign.Challenges;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Tiles;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	/// <summary>
	/// Defines the campaign sub-page
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PlayCampaignPage : BasePlayPage
	{
		/// <summary>
		/// Id of the current selected campaign
		/// </summary>
		private int currentCampaignId = 0;

		/// <summary>
		/// Id of the current selected chapter
		/// </summary>
		private int currentChapterId = 0;

		/// <summary>
		/// The number of Sariels Hint
		/// </summary>
		private int sarielHintNumber;

		/// <summary>
		/// Count of all chapters
		/// </summary>
		private int chapterCount = 0;

		/// <summary>
		/// Count of all levels of a campaign
		/// </summary>
		private int campaignLevelCount = 0;

		/// <summary>
		/// Count of all levels of a chapter
		/// </summary>
		private int chapterLevelCount = 0;

		/// <summary>
		/// Probabilities used to adjust the difficulty depending on the win statistic
		/// </summary>
		private static float[] Probs = new float[8] { 0.6f, 0.75f, 0.9f, 1f, 0.5f, 0.6f, 0.8f, 1f };

		/// <summary>
		/// The Id of the current campaign
		/// </summary>
		private int CurrentCampaignId
		{
			get
			{
				return currentCampaignId;
			}
			set
			{
				// The counts are only recomputed when the campaign really changes, so re-assigning
				// the same id costs nothing.
				if (value != currentCampaignId)
				{
					currentCampaignId = value;
					chapterCount = CampaignManager.Instance.CountChapters(value);
					campaignLevelCount = CampaignManager.Instance.CountCampaignLevels(value);
				}
			}
		}

		/// <summary>
		/// The Id of the current chapter
		/// </summary>
		private int CurrentChapterId
		{
			get
			{
				return currentChapterId;
			}
			set
			{
				// The level count is refreshed only when the id changes away from a nonzero
				// chapter while a campaign is set; assigning from 0 stores the id without
				// recomputing it.
				if (value != currentChapterId && currentChapterId != 0 && CurrentCampaignId != 0)
				{
					chapterLevelCount = CampaignManager.Instance.CountChapterLevels(CurrentCampaignId, value);
				}

				currentChapterId = value;
			}
		}

		public PlayCampaignPage()
			: this(false)
		{
		}

		public PlayCampaignPage(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "CardPanel";
			TitleIdentifier = "tab_play4";

			// Registers the page under PlayPage_Campaign with HookManager as soon as it is
			// constructed.
			HookManager.RegisterElement(UIElementIdentifier.PlayPage_Campaign, this);
		}

		public override void Open()
		{
			base.Open();

			CampaignLevel nextLevel = CampaignManager.Instance.GetFollowUp(rootScene.Player.LastSolvedCampaignLevel);

			// An unfinished campaign with a follow-up level opens on that level's chapter;
			// otherwise the page falls back to the chapter of the last solved level. The campaign
			// is assigned before the chapter because the chapter setter reads CurrentCampaignId.
			if (!rootScene.Player.IsCampaignFinished && nextLevel != null)
			{
				CurrentCampaignId = nextLevel.MetaInfo.CampaignId;
				CurrentChapterId = nextLevel.MetaInfo.ChapterId;
			}
			else
			{
				CurrentCampaignId = rootScene.Player.LastSolvedCampaignLevel.CampaignId;
				CurrentChapterId = rootScene.Player.LastSolvedCampaignLevel.ChapterId;
			}

			// Drawn once per Open, so page refreshes keep showing the same numbered hint text.
			sarielHintNumber = RandomHelper.RandomInt(5) + 1;

			UpdatePageContent();

			Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		protected override void CardAnimationFinished(CardAnimationState prevState)
		{
			base.CardAnimationFinished(prevState);

			// Scrolling waits for the move-in animation to end, so the active tile is brought into
			// view in its final layout.
			if (prevState == CardAnimationState.MoveIn)
			{
				ScrollToActiveTile();
			}
		}

		public override void UpdatePageContent()
		{
			base.UpdatePageContent();

			BaseTile firstActiveTile = null;
			cardPanel.MinChildMargin = -0.001f;

			TileCache<BaseTile> tiles = new TileCache<BaseTile>();
			// Existing tiles move from cardPanel into the cache; each Get below supplies a tile of
			// the requested type, which is then re-added in order.
			tiles.MoveFromScrollablePanel(cardPanel);
			HintTile hintTile = tiles.Get<HintTile>();
			hintTile.SarielsHintText = Delta.UserInterface.I18n.Localization.Get("tilecontent_sariel_play_campaign" + sarielHintNumber.ToString());
			hintTile.ShowDetailsButton = false;
			cardPanel.AddContent(hintTile);

			List<CampaignLevel> levels = CampaignManager.Instance.GetChapterLevels(CurrentCampaignId, CurrentChapterId);

			// The first level tile is the fallback selection, and the first tile in Open state
			// replaces it; the hint tile is never selected while level tiles exist.
			bool foundFirstActive = false;
			bool foundOpen = false;

			for (int i = 0; i < levels.Count; i++)
			{
				CampaignTile tile = tiles.Get<CampaignTile>();
				tile.ShowDetailsButton = false;
				tile.CampaignLevel = levels[i];
				tile.Refresh();
				cardPanel.AddContent(tile);

				if (!foundFirstActive)
				{
					foundFirstActive = true;
					firstActiveTile = tile;
				}

				if (tile.LevelState == CampaignLevelState.Open && !foundOpen)
				{
					foundOpen = true;
					firstActiveTile = tile;
				}
			}

			if (firstActiveTile != null)
			{
				SetActiveTile(firstActiveTile);
			}
		}

		/// <summary>
		/// Called when the active tile changes. Setup the buttons with the proper actions.
		/// </summary>
		/// <param name="active">New active tile</param>
		/// <param name="wasActive">Old active tile</param>
		/// <param name="changedOnAdding">Indicates whether the method was called on adding a item or triggered by user input</param>
		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);

			// All four buttons are hidden and the potion index reset first, so each selection
			// starts from a blank bar and nothing from the previous tile lingers.
			CampaignTile tile = activeTile as CampaignTile;
			buttonBar[0].Visible = false;
			buttonBar[1].Visible = false;
			buttonBar[2].Visible = false;
			buttonBar[3].Visible = false;
			lowPotionsButtonIndex = -1;

			if (tile != null)
			{
				SetSpecialSubTitle(tile);
				rootScene.SetupButton(buttonBar[0], UI.Buttons.ActionButtonState.Chapter, 0, false);

				if (tile.CampaignLevel.State != CampaignLevelState.Locked)
				{
					rootScene.SetupButton(buttonBar[3], UI.Buttons.ActionButtonState.Play, 0, true);
				}

				// Together with the next check, Play stays visible only for levels that are not
				// Locked and either not Solved or Special; a solved tutorial or normal level hides
				// it.
				buttonBar[3].Visible = tile.CampaignLevel.State != CampaignLevelState.Locked &&
									   !(tile.CampaignLevel.State == CampaignLevelState.Solved &&
									   tile.CampaignLevel.Type == CampaignLevelType.Tutorial);

				if (tile.CampaignLevel.State == CampaignLevelState.Solved && tile.CampaignLevel.Type != CampaignLevelType.Special)
				{
					buttonBar[3].Visible = false;
				}

				// The potion button appears only next to a usable Play button, when button 2 is
				// not in Coop state and the menu tutorial is finished.
				if (buttonBar[3] != null &&
					buttonBar[3].ActionState == UI.Buttons.ActionButtonState.Play &&
					buttonBar[3].Visible &&
					buttonBar[3].Enable &&
					buttonBar[2].ActionState != UI.Buttons.ActionButtonState.Coop &&
					rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished)
				{
					// With two or fewer potions the heart shows the count with the last flag true;
					// from three up to one below MaxPotionCount it instead reads the localized
					// get-potions text in white. At the maximum no potion button is set up.
					if (rootScene.Player.Potions <= 2)
					{
						rootScene.SetupButton(buttonBar[1], UI.Buttons.ActionButtonState.Heart, rootScene.Player.Potions, true);
						lowPotionsButtonIndex = 1;
					}
					else if (rootScene.Player.Potions < BasePlayer.MaxPotionCount)
					{
						rootScene.SetupButton(buttonBar[1], UI.Buttons.ActionButtonState.Heart, rootScene.Player.Potions, false);
						buttonBar[1].ButtonLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
						buttonBar[1].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_get_potions");
						lowPotionsButtonIndex = 1;
					}
				}
			}
		}

		public override void RefreshAllTiles()
		{
			base.RefreshAllTiles();

			bool activeTileSetOpen = false;
			List<CampaignTile> tiles = cardPanel.GetContent<CampaignTile>();

			// Every Open tile is made active in turn, so the last Open tile in panel order ends up
			// selected.
			foreach (CampaignTile tile in tiles)
			{
				if (tile.LevelState == CampaignLevelState.Open)
				{
					SetActiveTile(tile);
					activeTileSetOpen = true;
				}
			}

			// Without an Open tile the current selection is applied again so the button bar
			// matches the refreshed tiles.
			if (!activeTileSetOpen && activeTile != null)
			{
				SetActiveTile(activeTile);
			}
		}

		#region Button delegates

		/// <summary>
		/// Executed if the first button was clicked. Switches to the next chapter.
		/// </summary>
		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);

			// Chapters cycle 1..count: with 3 chapters, chapter 3 gives (3 % 3) + 1 = 1 and
			// chapter 1 gives 2. With a single chapter the result equals the current id and
			// nothing switches.
			int nextChapter = (CurrentChapterId % CampaignManager.Instance.CountChapters(CurrentCampaignId)) + 1;

			if (nextChapter != currentChapterId)
			{
				// The id change and rebuild run inside SwitchTiles' callback, so the new chapter's
				// tiles are built only when that callback is invoked.
				SwitchTiles(() => { CurrentChapterId = nextChapter; UpdatePageContent(); });
			}
		}

		/// <summary>
		/// Executed if the second button was clicked. Invoke the corresponding action.
		/// </summary>
		protected override void Button2Clicked(BaseControl sender)
		{
			base.Button2Clicked(sender);
			ActionButton button = sender as ActionButton;

			if (button != null)
			{
				switch (button.ActionState)
				{
					case ActionButtonState.Heart:
						rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));
						break;
				}
			}
		}

		/// <summary>
		/// Executed if the third button was clicked. Invoke the corresponding popup if necessary.
		/// </summary>
		protected override void Button3Clicked(BaseControl sender)
		{
			base.Button3Clicked(sender);
			ActionButton button = sender as ActionButton;

			if (button != null)
			{
				switch (button.ActionState)
				{
					case ActionButtonState.Coop:
						CampaignTile rightTile = activeTile as CampaignTile;

						// Without a guardian spirit only Special levels may go on to coop; all
						// others get the no-guardian popup, after closing any popup already open.
						if (rootScene.Player.GuardianSpirit == null && (rightTile == null || rightTile.CampaignLevel.Type != CampaignLevelType.Special))
						{
							if (rootScene.IsAnyPopupOpen())
							{
								rootScene.ClosePopupScene();
							}

							NoGuardianEquippedPopup popup = rootScene.GetUIInstance<NoGuardianEquippedPopup>();
							popup.SetupNoGuardianPopup();
							rootScene.OpenPopupScene(popup);
						}
						else
						{
							// The chosen level is handed to the parent PlayPage, with the
							// multiplayer selection cleared, before switching to the multiplayer
							// sub-page.
							if (rightTile != null)
							{
								PlayPage parent = ParentPage as PlayPage;
								parent.SelectedMultiplayerLevel = null;
								parent.SelectedCampaignLevel = rightTile.CampaignLevel;
								parent.LastSelectedGameMode = this;
							}

							rootScene.SwitchTab(typeof(PlayPage), typeof(PlayMultiplayerPage));
						}

						break;

					case ActionButtonState.Heart:
						rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));
						break;
				}
			}
		}

		/// <summary>
		/// Executed if the fourth button was clicked. Invoke the corresponding popup if neccessary.
		/// </summary>
		protected override void Button4Clicked(BaseControl sender)
		{
			if (activeTile != null && activeTile as CampaignTile != null)
			{
				CampaignTile tile = activeTile as CampaignTile;
				// Difficulty is only adjusted after the menu tutorial, for levels with LevelId
				// above 5 that are not Special.
				if (rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished && (activeTile as CampaignTile).CampaignLevel.LevelId > 5)
				{
					if ((activeTile as CampaignTile).CampaignLevel.Type != CampaignLevelType.Special)
					{
						// A highest difficulty of 0 marks an uninitialized player, so both values
						// are seeded from the last solved level, or from the level one id below it
						// when that level is Special.
						if (rootScene.Player.HighestCampaignDifficulty == 0)
						{
							CampaignLevel campaignLevel = CampaignManager.Instance.GetLevelByMetaInfo(rootScene.Player.LastSolvedCampaignLevel);
							if (campaignLevel.Type == CampaignLevelType.Special)
							{
								campaignLevel = CampaignManager.Instance.GetLevelDataById(campaignLevel.LevelId - 1);
							}
							rootScene.Player.HighestCampaignDifficulty = campaignLevel.MetaLevel.DifficultyLevel;
							rootScene.Player.CurrentCampaignDifficulty = campaignLevel.MetaLevel.DifficultyLevel;
						}
						var winStatistic = rootScene.Player.WinStatistic;
						var rnd = RandomHelper.RandomFloat();
						// The tile's difficulty before adjustment, kept as a lower bound further
						// down.
						var wasCompleted = tile.DifficultyLevel;
						if (winStatistic[0])
						{
							// After a win the chance to raise comes from Probs[0..3], indexed by
							// the two earlier results: e.g. won, lost, won gives index 0 + 1 = 1,
							// chance 0.75. A raise is current + 1, with a further draw for +1
							// more: 0.5 if both earlier games were won, 0.1 if only the first was.
							if (rnd < Probs[(winStatistic[1] ? 2 : 0) + (winStatistic[2] ? 1 : 0)])
							{
								tile.DifficultyLevel = rootScene.Player.CurrentCampaignDifficulty + 1;
								if (winStatistic[1])
								{
									rnd = RandomHelper.RandomFloat();
									if (winStatistic[2])
									{
										if (rnd < 0.5f)
										{
											tile.DifficultyLevel += 1;
										}
									}
									else
									{
										if (rnd < 0.1f)
										{
											tile.DifficultyLevel += 1;
										}
									}
								}
							}
							else
							{
								tile.DifficultyLevel = rootScene.Player.CurrentCampaignDifficulty;
							}
						}
						else
						{
							// After a loss the chance comes from Probs[4..7]: e.g. lost, lost, won
							// gives index 6 + 0 = 6, chance 0.8. A successful draw lowers to
							// current - 1 only while current is above the highest; otherwise the
							// tile keeps its previous value.
							if (rnd < Probs[(winStatistic[1] ? 4 : 6) + (!winStatistic[2] ? 1 : 0)])
							{
								if (rootScene.Player.CurrentCampaignDifficulty > rootScene.Player.HighestCampaignDifficulty)
								{
									tile.DifficultyLevel = rootScene.Player.CurrentCampaignDifficulty - 1;
								}
							}
							else
							{
								tile.DifficultyLevel = rootScene.Player.CurrentCampaignDifficulty;
							}
						}

						// For game mode 5 the level is pushed to at least one above the highest
						// difficulty.
						if ((activeTile as CampaignTile).CampaignLevel.GameMode == 5 && tile.DifficultyLevel <= rootScene.Player.HighestCampaignDifficulty)
						{
							tile.DifficultyLevel = rootScene.Player.HighestCampaignDifficulty + 1;
						}

						// The clamps run in this order: cap at highest + 2, raise to the larger of
						// the level-based challenge base and the tile's previous value, then raise
						// to the highest. Example: highest 7, computed 10, challenge base 4,
						// previous 6 gives 9, then max(4, 6) = 6 changes nothing, and 9 stays.
						if (tile.DifficultyLevel > rootScene.Player.HighestCampaignDifficulty + 2)
						{
							tile.DifficultyLevel = rootScene.Player.HighestCampaignDifficulty + 2;
						}

						// Indexed by player level minus one, so Level must be at least 1 and
						// within the table.
						var challengeMinDiff = ChallengeQuestHelper.ChallengeBaseLevel[rootScene.Player.Level - 1];
						var compareVal = challengeMinDiff < wasCompleted ? wasCompleted : challengeMinDiff;
						if (tile.DifficultyLevel < compareVal)
						{
							tile.DifficultyLevel = compareVal;
						}

						if (tile.DifficultyLevel < rootScene.Player.HighestCampaignDifficulty)
						{
							tile.DifficultyLevel = rootScene.Player.HighestCampaignDifficulty;
						}

						// Level id 6 overrides all clamps above and resets the player's highest
						// and current difficulty to 6 after a win, or 5 otherwise.
						if ((activeTile as CampaignTile).CampaignLevel.LevelId == 6) {
							if (winStatistic[0])
							{
								rootScene.Player.HighestCampaignDifficulty = 6;
								rootScene.Player.CurrentCampaignDifficulty = 6;
								tile.DifficultyLevel = 6;
							}
							else
							{
								rootScene.Player.HighestCampaignDifficulty = 5;
								rootScene.Player.CurrentCampaignDifficulty = 5;
								tile.DifficultyLevel = 5;
							}
						}
						
						// Each non -1 entry is a threshold; the last one the difficulty level
						// reaches sets Difficulty to that index. Example: thresholds {3, 5, -1}
						// and level 9 give index 1 at i = 1, then at i = 2 the difference 9 - 5 =
						// 4 gives VeryHard. A level below the first threshold leaves Difficulty
						// unchanged.
						var difficultyTable = UnitHelper.LevelToDifficultyTable[rootScene.Player.Level - 1];
						for (var i = 0; i < difficultyTable.Length; ++i)
						{
							if (difficultyTable[i] != -1)
							{
								if (tile.DifficultyLevel >= difficultyTable[i])
								{
									tile.Difficulty = (DifficultyType)i;
								}
							}
							else
							{
								// The first -1 ends the scan. At index 0 nothing more changes; at
								// 1, 2 or 3 the distance above the previous threshold picks a harder
								// type.
								if (i == 0)
								{
									break;
								}

								switch (i)
								{
									case 1:
										{
											var difference = tile.DifficultyLevel -
															 difficultyTable[i - 1];
											if (difference == 1)
											{
												tile.Difficulty = DifficultyType.Medium;
											}
											else if (difference > 1 && difference <= 3)
											{
												tile.Difficulty = DifficultyType.Hard;
											}
											else if (difference > 3 && difference <= 5)
											{
												tile.Difficulty = DifficultyType.VeryHard;
											}
											else if (difference > 5)
											{
												tile.Difficulty = DifficultyType.Insane;
											}
										}
										break;
									case 2:
										{
											var difference = tile.DifficultyLevel -
															 difficultyTable[i - 1];
											if (difference == 2)
											{
												tile.Difficulty = DifficultyType.Hard;
											}
											else if (difference > 2 && difference <= 4)
											{
												tile.Difficulty = DifficultyType.VeryHard;
											}
											else if (difference > 4)
											{
												tile.Difficulty = DifficultyType.Insane;
											}
										}
										break;
									case 3:
										{
											var difference = tile.DifficultyLevel -
															 difficultyTable[i - 1];
											if (difference == 2)
											{
												tile.Difficulty = DifficultyType.VeryHard;
											}
											else if (difference > 2)
											{
												tile.Difficulty = DifficultyType.Insane;
											}
										}
										break;
								}

								break;
							}
						}
					}
				}

				ActionButton button = sender as ActionButton;

				if (button != null)
				{
					switch (button.ActionState)
					{
						case ActionButtonState.Play:

							// A level in a chapter above UnlockedChapters opens the unlock popup
							// instead of starting.
							if (rootScene.Player.UnlockedChapters < (activeTile as CampaignTile).CampaignLevel.ChapterId)
							{
								OpenUnlockPopup(activeTile as CampaignTile);
							}
							else 
							{
								(activeTile as CampaignTile).Play();
							}

							break;
					}
				}
			}

			// The base handler runs last, after the difficulty has been set and the level started
			// or the popup opened.
			base.Button4Clicked(sender);
		}

		#endregion

		/// <summary>
		/// Sets the special level subtitle using the ChapterId and the position in the scrollable panel
		/// </summary>
		/// <param name="tile">Tile which is taken for the offset</param>
		private void SetSpecialSubTitle(CampaignTile tile)
		{
			List<CampaignTile> tiles = cardPanel.GetContent<CampaignTile>();
			int pos = 0;

			// The position is the 1-based index of the tile with the same LevelId among the
			// panel's level tiles, or 0 when none matches; the third tile of chapter 2 gives
			// "2.3".
			for (int i = 0; i < tiles.Count; i++)
			{
				if (tile.CampaignLevel.LevelId == tiles[i].CampaignLevel.LevelId)
				{
					pos = i + 1;
					break;
				}
			}

			string specialLevelSubTitle = tile.CampaignLevel.ChapterId.ToString() + "." + pos.ToString();
			ParentPage.SetCustomCampaignTitle(specialLevelSubTitle);
		}

		/// <summary>
		/// Opens unlock popup
		/// </summary>
		/// <param name="playTile">The playTile</param>
		private void OpenUnlockPopup(PlayTile playTile)
		{
			UnlockChapterPopup popup = rootScene.GetUIInstance<UnlockChapterPopup>();
			popup.TileToPlay = playTile;
			// The chapter to unlock is read from the tile's campaign level, so the tile passed in
			// must be a CampaignTile.
			popup.UnlockChapterId = (playTile as CampaignTile).CampaignLevel.ChapterId;
			rootScene.OpenPopupScene(popup);
		}
	}
}
