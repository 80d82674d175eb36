/*
 * Shows the challenge quest on the play tab and handles its buttons. Each rebuild reads the
 * player's Challenge state and places hint, reward, quest and result tiles on cardPanel in an
 * order that depends on that state. When a tile becomes active, ActiveTileChanged sets up the four
 * buttons in buttonBar. Each ButtonNClicked handler then reads the clicked button's ActionState to
 * claim a reward, show item details, bet or reroll for gold, start play, or jump to the potion
 * page. Claims and rerolls start a MoveOut card animation, and CardAnimationFinished rebuilds the
 * content when it ends, so the page picks up the changed challenge. The tile fields are reset and
 * reassigned on every rebuild, and the button handlers read them later.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Soulcraft.Campaign.Challenges;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Equipment.SpecialItems;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Page of the play tab for the challenge quest. Its tiles are recycled between rebuilds
    /// through a TileCache and laid out in the inherited cardPanel.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class PlayQuestsPage : BasePlayPage
    {
        /// <summary>
        /// Quest tile last made active. Only ActiveTileChanged sets it and only Close clears it;
        /// UpdatePageContent leaves it alone. Button3Clicked and the Play action of Button4Clicked
        /// read it.
        /// </summary>
        ChallengeQuestTile selectedTile;

        /// <summary>
        /// Null when the challenge has no current reward or AddRewardTile returns null for its
        /// type. ActiveTileChanged and the button handlers compare the active tile against this
        /// field by reference.
        /// </summary>
        BaseTile currentRewardTile;
        /// <summary>
        /// Set like currentRewardTile, but from Challenge.NextReward.
        /// </summary>
        BaseTile nextRewardTile;
        /// <summary>
        /// Always assigned by UpdatePageContent, even in layouts that do not add it to the panel. A
        /// successful bet in Button4Clicked un-greys it in place.
        /// </summary>
        ChallengeQuestTile questTile;
        /// <summary>
        /// Copy of Challenge.State taken at the start of each rebuild and used to choose the
        /// layout. Later changes to the challenge show only after the next rebuild.
        /// </summary>
        ChallengeQuestState currentShowState;

        /// <summary>
        /// Result of the last bet quest reward claim made from the claim popup.
        /// </summary>
        public bool RewardClaimSuccess { get; set; }

        public PlayQuestsPage() : this(false) { }

        public PlayQuestsPage(bool constructFromContent) : base(constructFromContent)
        {
            // Values stored for the base page; nothing in this class reads them again.
            contentName = "CardPanel";
            TitleIdentifier = "tab_play1";
            selectedTile = null;
        }

        /// <summary>
        /// Sync starts only when CheckForSync asks for it, but the content is rebuilt in both
        /// cases.
        /// </summary>
        public override void Open()
        {
            base.Open();

            if (CheckForSync())
            {
                StartSync();
            }
            UpdatePageContent();
        }

        /// <summary>
        /// Rebuilds the page. It resets the panel, creates a new challenge if one is allowed, and
        /// takes tiles from a cache built from the old panel content. It then fills the tiles from
        /// the Challenge, adds them in an order set by the state, and activates one of them.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            // The panel scrolls back to the top and starts the MoveIn animation before the old
            // content is removed. When MoveIn finishes, CardAnimationFinished unlocks scrolling.
            cardPanel.ScrollPosition = 0;
            cardPanel.UseOverscrolling = false;
            cardPanel.ForcePanelUpdate();
            cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
            cardPanel.RemoveAllContent();

            // When the Challenge allows a new challenge, one is created for the player.
            // ResetAvailable is cleared and account data is flagged for saving, and all of this
            // happens before the state is read below.
            if (rootScene.Player.Challenge.CanCreateNewChallenge)
            {
                rootScene.Player.Challenge.Create(rootScene.Player);
                rootScene.Player.Challenge.ResetAvailable = false;
                rootScene.SaveAccountData = true;
            }

            // The focus target starts as the hint and becomes the current reward tile if one is
            // built. Each layout case below then replaces it with the tile that should take focus.
            BaseTile activeContentTile = null;
            currentRewardTile = null;
            nextRewardTile = null;
            questTile = null;
            currentShowState = rootScene.Player.Challenge.State;

            // The panel's current tiles move into the cache, and the Get<T> calls below take tiles
            // of each type from it. Tiles that are not added again stay out of the panel.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            // hint
            ChallengeHintTile hint = tileCache.Get<ChallengeHintTile>();
            // The hint shows the quest timer and the current state, with no details button.
            hint.TimerType = TilesTimerType.Quest;
            hint.State = currentShowState;
            hint.ShowDetailsButton = false;
            hint.Refresh();
            activeContentTile = hint;

            ChallengeQuestReward reward = rootScene.Player.Challenge.CurrentReward;
            if (reward != null)
            {
                // current reward
                currentRewardTile = AddRewardTile(reward, tileCache);
                if (currentRewardTile != null)
                {
                    // The current reward is shown grey only in Defeat. Its ItemTile is marked
                    // claimable, and the next reward below is not.
                    currentRewardTile.GreyscaleOnly = currentShowState == ChallengeQuestState.Defeat;
                    if (currentRewardTile is EssenceTile)
                    {
                        (currentRewardTile as EssenceTile).TileLayout = EssenceTile.LayoutType.ChallengeCurrent;
                    }
                    if (currentRewardTile is ItemTile)
                    {
                        (currentRewardTile as ItemTile).NextChallengeReward = false;
                        (currentRewardTile as ItemTile).IsClaimable = true;
                    }
                    currentRewardTile.Refresh();

                    activeContentTile = currentRewardTile;
                }
            }

            // The same variable now holds the next reward, so the current reward must already have
            // been handled.
            reward = rootScene.Player.Challenge.NextReward;
            if (reward != null)
            {
                // next reward
                nextRewardTile = AddRewardTile(reward, tileCache);
                if (nextRewardTile != null)
                {
                    // The next reward is grey when the quest is lost or not yet paid for. Example:
                    // in Initial with IsCurrentChallengePaid false it stays grey until the Gold
                    // bet in Button4Clicked succeeds and clears GreyscaleOnly.
                    nextRewardTile.GreyscaleOnly = currentShowState == ChallengeQuestState.Defeat || (!rootScene.Player.Challenge.IsCurrentChallengePaid);
                    if (nextRewardTile is EssenceTile)
                    {
                        (nextRewardTile as EssenceTile).TileLayout = EssenceTile.LayoutType.ChallengeNext;
                    }
                    if (nextRewardTile is ItemTile)
                    {
                        (nextRewardTile as ItemTile).NextChallengeReward = true;
                        (nextRewardTile as ItemTile).IsClaimable = false;
                    }
                    nextRewardTile.Refresh();
                }
            }

            // quest
            questTile = tileCache.Get<ChallengeQuestTile>();
            // Lost or unpaid quests are greyed out and lose their details button.
            // ActiveTileChanged turns the same unpaid case into a gold bet button.
            bool questGreyout = currentShowState == ChallengeQuestState.Defeat || (!rootScene.Player.Challenge.IsCurrentChallengePaid);
            questTile.GreyscaleOnly = questGreyout;
            questTile.ShowDetailsButton = !questGreyout;
            questTile.LocationId = rootScene.Player.Challenge.Quest.LocationId;
            questTile.LevelId = rootScene.Player.Challenge.Quest.LevelId;
            // The difficulty type comes from comparing the player's level with the quest's
            // DifficultyLevel through UnitHelper.
            questTile.Difficulty = UnitHelper.DetermineDifficultyType(rootScene.Player.Level, rootScene.Player.Challenge.Quest.DifficultyLevel);
            questTile.DifficultyLevel = rootScene.Player.Challenge.Quest.DifficultyLevel;
            questTile.LevelType = LevelType.TargasQuest;
            questTile.State = currentShowState;
            questTile.Refresh();

            // AddContent order is the top-to-bottom order on the panel. States without a case add
            // no tiles, so the panel stays empty.
            switch (currentShowState)
            {
                case ChallengeQuestState.Initial:
                    {
                        // hint
                        // next reward
                        // quest state
                        cardPanel.AddContent(hint);
                        cardPanel.AddContent(nextRewardTile);
                        cardPanel.AddContent(questTile);

                        // Focus goes to the quest tile so that ActiveTileChanged offers Play or
                        // the bet on button 4.
                        activeContentTile = questTile;
                    }
                    break;
                case ChallengeQuestState.Won:
                    {
                        // hint
                        // current reward
                        // next reward
                        // quest state
                        cardPanel.AddContent(hint);
                        cardPanel.AddContent(currentRewardTile);
                        cardPanel.AddContent(nextRewardTile);
                        cardPanel.AddContent(questTile);

                        activeContentTile = questTile;
                    }
                    break;
                // Final adds no quest tile, so no play or bet button is offered. Focus goes to the
                // reward, where ActiveTileChanged can offer the claim.
                case ChallengeQuestState.Final:
                    {
                        // hint
                        // win panel
                        cardPanel.AddContent(hint);
                        cardPanel.AddContent(currentRewardTile);

                        // If there is no current reward tile, this is null and SetActiveTile below
                        // is skipped.
                        activeContentTile = currentRewardTile;
                    }
                    break;
                // Defeat shows the grey current reward and two result tiles, Failed and Again.
                // Both lead ActiveTileChanged to offer the gold reroll.
                case ChallengeQuestState.Defeat:
                    {
                        // hint
                        // lose panel playAgain
                        cardPanel.AddContent(hint);
                        cardPanel.AddContent(currentRewardTile);

                        ChallengeQuestResultTile resultLose = tileCache.Get<ChallengeQuestResultTile>();
                        resultLose.TileLayout = ChallengeQuestResultTile.QuestResultLayoutType.Failed;
                        resultLose.ShowDetailsButton = false;
                        // Online, the tile shows the quest timer; offline, it shows the go-online
                        // timer instead.
                        if (NetworkHelper.IsOnline())
                        {
                            resultLose.TimerType = TilesTimerType.Quest;
                        }
                        else
                        {
                            resultLose.TimerType = TilesTimerType.GoOnline;
                        }
                        resultLose.Refresh();
                        cardPanel.AddContent(resultLose);

                        ChallengeQuestResultTile resultPlayAgain = tileCache.Get<ChallengeQuestResultTile>();
                        resultPlayAgain.TileLayout = ChallengeQuestResultTile.QuestResultLayoutType.Again;
                        resultPlayAgain.ShowDetailsButton = false;
                        resultPlayAgain.Refresh();
                        cardPanel.AddContent(resultPlayAgain);

                        // Focus lands on the Again tile, so button 4 becomes the reroll priced by
                        // GetRefreshCost.
                        activeContentTile = resultPlayAgain;
                    }
                    break;
                case ChallengeQuestState.Claimed:
                    {
                        // hint
                        // win panel
                        cardPanel.AddContent(hint);

                        // After claiming, the item tile is no longer marked as a challenge reward
                        // and is refreshed to show that.
                        if (currentRewardTile is ItemTile)
                        {
                            (currentRewardTile as ItemTile).IsChallengeQuestReward = false;
                            currentRewardTile.Refresh();
                        }
                        cardPanel.AddContent(currentRewardTile);

                        ChallengeQuestResultTile resultSuccess = tileCache.Get<ChallengeQuestResultTile>();
                        resultSuccess.TileLayout = ChallengeQuestResultTile.QuestResultLayoutType.Success;
                        resultSuccess.ShowDetailsButton = false;
                        // Same connectivity choice as in the Defeat layout.
                        if (NetworkHelper.IsOnline())
                        {
                            resultSuccess.TimerType = TilesTimerType.Quest;
                        }
                        else
                        {
                            resultSuccess.TimerType = TilesTimerType.GoOnline;
                        }
                        resultSuccess.Refresh();
                        cardPanel.AddContent(resultSuccess);

                        activeContentTile = resultSuccess;
                    }
                    break;
                default:
                    break;
            }

            // The hint is always built first, so this is null only when a layout case assigned a
            // null reward tile.
            if (activeContentTile != null)
            {
                SetActiveTile(activeContentTile);
            }
        }

        /// <summary>
        /// Takes a tile of the right type from the cache and fills it from the reward. Essence
        /// rewards map to an EssenceType on an EssenceTile, and Item and EpicItem map to an
        /// ItemTile, with EpicItem also marked mythical. Other reward types return null. The tile
        /// is not added to the panel here.
        /// </summary>
        BaseTile AddRewardTile(ChallengeQuestReward reward, TileCache<BaseTile> tileCache)
        {
            EssenceType type;
            switch (reward.RewardType)
            {
                case ChallengeRewardType.EssenceLight:
                case ChallengeRewardType.EssenceFire:
                case ChallengeRewardType.EssenceEarth:
                case ChallengeRewardType.EssenceWater:
                case ChallengeRewardType.EssenceAir:
                    {
                        // Light is the default, so EssenceLight passes all the checks below
                        // unchanged.
                        type = EssenceType.Light;
                        if (reward.RewardType == ChallengeRewardType.EssenceAir)
                        {
                            type = EssenceType.Air;
                        }
                        else if (reward.RewardType == ChallengeRewardType.EssenceEarth)
                        {
                            type = EssenceType.Earth;
                        }
                        else if (reward.RewardType == ChallengeRewardType.EssenceFire)
                        {
                            type = EssenceType.Fire;
                        }
                        else if (reward.RewardType == ChallengeRewardType.EssenceWater)
                        {
                            type = EssenceType.Water;
                        }

                        EssenceTile essenceTile = tileCache.Get<EssenceTile>();
                        essenceTile.Type = type;
                        essenceTile.CraftingCost = 0;
                        // The reward is read as a SecureLong and cast to int for display and for
                        // the later essence claim.
                        essenceTile.RewardAmount = (int)reward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>();
                        essenceTile.ShowDetailsButton = false;
                        essenceTile.Refresh();
                        return essenceTile;
                    }
                case ChallengeRewardType.Item:
                    {
                        ItemTile itemTile = tileCache.Get<ItemTile>();
                        itemTile.IsChallengeQuestReward = true;
                        // Item tiles are not refreshed here; UpdatePageContent refreshes them
                        // after setting their layout flags.
                        itemTile.Item = (Item)reward.RewardValue;
                        return itemTile;
                    }
                case ChallengeRewardType.EpicItem:
                    {
                        ItemTile itemTile = tileCache.Get<ItemTile>();
                        itemTile.IsChallengeQuestReward = true;
                        itemTile.Item = (Item)reward.RewardValue;
                        // The same as the Item case, plus the mythical flag.
                        itemTile.IsMythical = true;
                        return itemTile;
                    }
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// On close, the remembered quest tile is cleared and the panel's selection is set to that
        /// null value.
        /// </summary>
        public override void Close()
        {
            base.Close();

            selectedTile = null;
            cardPanel.SetSelectedElement(selectedTile);
        }

        /// <summary>
        /// Rebuilds the button bar for the newly active tile. All four buttons are hidden first,
        /// and each matching block below then configures the buttons it needs through SetupButton.
        /// A later block can overwrite a button set by an earlier one.
        /// </summary>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;
            buttonBar[2].Visible = false;
            buttonBar[3].Visible = false;

            // -1 means no potion button was set; the blocks below set it to 1 or 0.
            lowPotionsButtonIndex = -1;

            ChallengeQuestTile questTile = active as ChallengeQuestTile;
            if (questTile != null)
            {
                // bottom
                selectedTile = questTile;

                // Play is offered when the bet is paid or ProgressCount is above 1. Otherwise
                // button 4 is a gold bet labelled with GetBetCost. Example: an unpaid challenge
                // with ProgressCount 1 shows the bet.
                if (rootScene.Player.Challenge.IsCurrentChallengePaid || rootScene.Player.Challenge.ProgressCount > 1)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0, true);
                }
                else
                {
                    Delta.Utilities.Datatypes.AntiHack.SecureLong challengeCost = GetBetCost();
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, challengeCost, true);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_bet", new string[] { challengeCost.ToString() });
                    buttonBar[3].SoundName = "upgrade";
                }
                // Button 4 is enabled only in Initial and Won, the states that add the quest tile
                // to the panel.
                buttonBar[3].Enable = (questTile.State == ChallengeQuestState.Initial || questTile.State == ChallengeQuestState.Won);

                // With a current reward present, button 1 claims it from the quest tile. The Free
                // case in Button1Clicked then falls back to currentRewardTile.
                if (currentRewardTile != null)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
                }

                // add potions
                if (buttonBar[3] != null && buttonBar[3].ActionState == ActionButtonState.Play && buttonBar[3].Visible && buttonBar[3].Enable && rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished)
                {
                    // The potion button appears only when button 4 is a visible, enabled Play and
                    // the tutorial is finished. With 2 or fewer potions it shows the count at
                    // index 1. From 3 up to MaxPotionCount - 1 it is relabelled in white as "get
                    // potions" at index 0. At the maximum there is no button.
                    if (rootScene.Player.Potions <= 2)
                    {
                        rootScene.SetupButton(buttonBar[1], ActionButtonState.Heart, rootScene.Player.Potions, true);
                        lowPotionsButtonIndex = 1;
                    }
                    else if (rootScene.Player.Potions < BasePlayer.MaxPotionCount)
                    {
                        rootScene.SetupButton(buttonBar[1], ActionButtonState.Heart, rootScene.Player.Potions, false);

                        buttonBar[1].ButtonLabel.FontColor = Color.White;
                        buttonBar[1].ButtonLabel.Text = Localization.Get("button_get_potions");
                        lowPotionsButtonIndex = 0;
                    }
                }
            }

            ChallengeQuestResultTile resultTile = active as ChallengeQuestResultTile;
            if (resultTile != null)
            {
                ChallengeQuestResultTile.QuestResultLayoutType layout = resultTile.TileLayout;
                // Both Defeat result tiles make button 4 a gold reroll. SetupButton gets cost 0,
                // but the label shows GetRefreshCost, which Button4Clicked actually charges.
                if (layout == ChallengeQuestResultTile.QuestResultLayoutType.Failed || layout == ChallengeQuestResultTile.QuestResultLayoutType.Again)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, 0, true);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_challenge_again", new string[] { GetRefreshCost().ToString() });
                    buttonBar[3].SoundName = "Upgrade_spend";
                }
            }

            // An item shown as the next reward can only be inspected, through the Detail action on
            // button 1.
            if (active == nextRewardTile && active is ItemTile)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0, false);
            }

            if (active == currentRewardTile)
            {
                if (active is ItemTile || active is EssenceTile)
                {
                    // The claim button appears only while the Challenge reports the reward as
                    // claimable. The Detail button on button 2 appears only for item rewards.
                    if (rootScene.Player.Challenge.RewardClaimable)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
                        if (activeTile is ItemTile)
                        {
                            rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail, 0, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last column i, among all but the final one, where the difficulty row for
        /// Level - 2 holds -1 and the row for Level - 1 does not; it returns -1 if there is none.
        /// Example: rows [0,-1,-1] and [0,0,-1] give 1.
        /// </summary>
        private int GetUnlockedDifficulty()
        {
            int unlockedDifficulty = -1;
            int diffCount = UnitHelper.LevelToDifficultyTable[rootScene.Player.Level].Length;
            for (int i = 0; i < diffCount - 1; i++)
            {
                if (UnitHelper.LevelToDifficultyTable[rootScene.Player.Level - 2][i] == -1 && UnitHelper.LevelToDifficultyTable[rootScene.Player.Level - 1][i] != -1)
                {
                    unlockedDifficulty = i;
                }
            }
            return unlockedDifficulty;
        }

        /// <summary>
        /// Free claims the active reward tile, or the current reward when the quest tile is active.
        /// Detail opens the item popup.
        /// </summary>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            ActionButton actionButton = sender as ActionButton;
            if (actionButton != null)
            {
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Free:
                        {
                            if (activeTile is ItemTile)
                            {
                                ClaimItemAndSave((activeTile as ItemTile).Item);
                            }
                            else if (activeTile is EssenceTile)
                            {
                                ClaimEssencesAndSave((activeTile as EssenceTile).Type, (activeTile as EssenceTile).RewardAmount);
                            }
                            else if ((activeTile is ChallengeQuestTile) && (currentRewardTile != null))
                            {
                                if (currentRewardTile is ItemTile)
                                {
                                    ClaimItemAndSave((currentRewardTile as ItemTile).Item);
                                }
                                else if (currentRewardTile is EssenceTile)
                                {
                                    ClaimEssencesAndSave((currentRewardTile as EssenceTile).Type, (currentRewardTile as EssenceTile).RewardAmount);
                                }
                            }
                            // MoveOut starts even when no claim branch matched. When it finishes,
                            // CardAnimationFinished rebuilds the page with the concluded
                            // challenge.
                            cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
                        }
                        break;
                    case ActionButtonState.Detail:
                        {
                            if (activeTile is ItemTile)
                            {
                                (activeTile as ItemTile).ForceDetailsPopup(this);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Button 2 either opens item details or, as the potion button, switches to the elixir
        /// potions page.
        /// </summary>
        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            ActionButton actionButton = sender as ActionButton;
            if (actionButton != null)
            {
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Detail:
                        {
                            if (activeTile is ItemTile)
                            {
                                (activeTile as ItemTile).ForceDetailsPopup(this);
                            }
                        }
                        break;
                    case ActionButtonState.Heart:
                        {
                            rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Button 3 starts the selected quest through the multiplayer play page, but only when the
        /// player has a guardian spirit.
        /// </summary>
        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);

            // open guardian popup
            if (rootScene.Player.GuardianSpirit == null)
            {
                // Any open popup is closed first, so the no-guardian popup is the one shown. The
                // return below stops the level from being selected.
                if (rootScene.IsAnyPopupOpen())
                {
                    rootScene.ClosePopupScene();
                }

                NoGuardianEquippedPopup noGuardianPopup = rootScene.GetUIInstance<NoGuardianEquippedPopup>();
                noGuardianPopup.SetupNoGuardianPopup();
                rootScene.OpenPopupScene(noGuardianPopup);
                return;
            }

            if (selectedTile != null)
            {
                // The selected quest's location, level and both difficulty values are copied to
                // the parent PlayPage. SelectedCampaignLevel is cleared so only the multiplayer
                // level is set, and LastSelectedGameMode remembers this page.
                PlayPage playPage = ParentPage as PlayPage;
                playPage.SelectedMultiplayerLevel = MetaLevelData.Get(selectedTile.LocationId, selectedTile.LevelId);
                playPage.SelectedMultiplayerLevel.Difficulty = selectedTile.Difficulty;
                playPage.SelectedMultiplayerLevel.DifficultyLevel = selectedTile.DifficultyLevel;
                playPage.SelectedCampaignLevel = null;
                playPage.LastSelectedGameMode = this;
                Program.RootScene.SwitchTab(typeof(PlayPage), typeof(PlayMultiplayerPage));
            }
        }

        /// <summary>
        /// Gold on the quest tile bets on the current challenge; Gold on a result tile rerolls it.
        /// Play starts the selected quest tile.
        /// </summary>
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // bet challenge cost
            ActionButton actionButton = sender as ActionButton;
            if (actionButton != null)
            {
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Gold:
                        {
                            if (activeTile != null)
                            {
                                if (activeTile is ChallengeQuestTile)
                                {
                                    Delta.Utilities.Datatypes.AntiHack.SecureLong challengeCost;
                                    challengeCost = GetBetCost();
                                    // BuyForGold reports whether the gold was spent. On success
                                    // the challenge is marked paid, the free flag read by
                                    // GetBetCost is cleared, and button 4 turns into Play. The
                                    // greyed tiles are updated in place, without a full rebuild.
                                    if (rootScene.BuyForGold(challengeCost, 27, rootScene.Player.ChallengeCreationCount))
                                    {
                                        rootScene.Player.Challenge.IsCurrentChallengePaid = true;
                                        if (rootScene.Player.ChallengeIsFree)
                                        {
                                            rootScene.Player.ChallengeIsFree = false;
                                        }
                                        rootScene.SaveAccountData = true;
                                        rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0, true);
                                        if (nextRewardTile != null)
                                        {
                                            nextRewardTile.GreyscaleOnly = false;
                                        }
                                        questTile.GreyscaleOnly = false;
                                        questTile.ShowDetailsButton = true;
                                        RefreshAllTiles();
                                    }
                                }
                                else if (activeTile is ChallengeQuestResultTile)
                                {
                                    Delta.Utilities.Datatypes.AntiHack.SecureLong challengeCost;
                                    challengeCost = GetRefreshCost();
                                    // The reroll creates a fresh challenge. The MoveOut animation
                                    // then rebuilds the page, and UpdatePageContent lays it out.
                                    if (rootScene.BuyForGold(challengeCost, 25, rootScene.Player.Challenge.ProgressCount))
                                    {
                                        rootScene.Player.Challenge.Create(rootScene.Player);
                                        rootScene.SaveAccountData = true;
                                        cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
                                    }
                                }
                            }
                        }
                        break;
                    case ActionButtonState.Play:
                        {
                            if (selectedTile != null)
                            {
                                selectedTile.Play();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gives the essence amount from the reward tile and concludes the challenge as won.
        /// Conclude runs before tracking, so ProgressCount and CurrentReward are read after it.
        /// </summary>
        private void ClaimEssencesAndSave(EssenceType type, int amount)
        {
            rootScene.Player.TakeEssence(type, amount);

            // conclude
            rootScene.Player.Challenge.Conclude(rootScene.Player, true);
            int number = rootScene.Player.Challenge.ProgressCount - 1;
            Tracker.Instance.TrackEvent(24, rootScene.Player.Level, 0, number, (int)rootScene.Player.Challenge.CurrentReward.RewardType, "");
            rootScene.SaveAccountData = true;
        }

        /// <summary>
        /// Puts the reward item into its type's slot in Player.Items. The item already there goes
        /// back to the inventory unless the slot is empty or holds an EtherealItem or SwordOfSouls.
        /// The reward is then removed from the inventory and given to Player.AddItem.
        /// </summary>
        private void ClaimItemAndSave(Item item)
        {
            Item i = rootScene.Player.Items[(int)item.Type];
            if (i != null && !(i is EtherealItem) && !(i is SwordOfSouls)) // dont put back sword of souls or ethereal weapon
            {
                rootScene.Player.Inventory.AddItem(rootScene.Player.Items[(int)item.Type]);
            }
            rootScene.Player.Inventory.RemoveItem(item);
            rootScene.Player.AddItem(item);

            // conclude
            rootScene.Player.Challenge.Conclude(rootScene.Player, true);
            // As in ClaimEssencesAndSave, the tracked values are read after Conclude.
            int number = rootScene.Player.Challenge.ProgressCount - 1;
            Tracker.Instance.TrackEvent(24, rootScene.Player.Level, 0, number, (int)rootScene.Player.Challenge.CurrentReward.RewardType, "");
            rootScene.SaveAccountData = true;
        }

        /// <summary>
        /// The bet price depends only on player level and whether the challenge is free. It is
        /// shown in the bet label and charged in Button4Clicked.
        /// </summary>
        Delta.Utilities.Datatypes.AntiHack.SecureLong GetBetCost()
        {
            return ChallengeQuestHelper.GetChallengeCost(rootScene.Player.Level, rootScene.Player.ChallengeIsFree);
        }

        Delta.Utilities.Datatypes.AntiHack.SecureLong GetRefreshCost()
        {
            // The reroll price doubles with each created challenge: factor =
            // 2^(ChallengeCreationCount - 1). Example: a count of 3 gives factor 4, so the price
            // is four times GetRerollCost at the player's level.
            long factor = (long)System.Math.Pow(2, rootScene.Player.ChallengeCreationCount - 1);
            return rootScene.GetRerollCost(rootScene.Player.Level) * factor;
        }

        public override void ResetActiveTile()
        {
            // Before the base reset, the first HintTile loses its timer and gets a random Sariel
            // line. The key suffix is RandomInt(4) + 1, so a roll of 2 reads
            // "tilecontent_sariel_play_random3".
            List<HintTile> hints = cardPanel.GetContent<HintTile>();
            if (hints.Count > 0)
            {
                hints[0].TimerType = TilesTimerType.None;
                // random sariel text
                int rand = RandomHelper.RandomInt(4) + 1;
                hints[0].SarielsHintText = Localization.Get("tilecontent_sariel_play_random" + rand);
                hints[0].Refresh();
            }

            base.ResetActiveTile();
        }

        protected override void CardAnimationFinished(CardAnimationState prevState)
        {
            // The end of MoveOut rebuilds the content, and that rebuild starts MoveIn. The end of
            // any other animation unlocks scrolling.
            if (prevState == CardAnimationState.MoveOut)
            {
                UpdatePageContent();
            }
            else
            {
                cardPanel.LockScrolling = false;
            }

            base.CardAnimationFinished(prevState);
        }
    }
}
