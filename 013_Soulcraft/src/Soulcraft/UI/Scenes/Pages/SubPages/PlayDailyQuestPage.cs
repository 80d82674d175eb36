/*
 * Drives the daily-quest play page, which shows the day's quests, their reward and a bonus chest
 * as tiles in a scrollable card panel. Open creates the quests when needed, then calls
 * UpdatePageContent, which reuses the panel's existing tiles through a tile cache and picks a tile
 * to make active. ActiveTileChanged then sets up the four-slot button bar for the kind of tile
 * that is active, and the button handlers start play, buy or claim the chest, or roll new quests.
 * Opening and closing the chest morphs between the two chest tile fields, and OnMorphDownCompleted
 * swaps them in the panel according to chestOpen.
 */
using BralaVan;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Campaign.DailyQuests;
using Soulcraft.Analytics;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using System;
using System.Linq;
using Soulcraft.UI.Scenes.Popups.Game;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Page where the player plays through the daily quests.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class PlayDailyQuestPage : BasePlayPage
    {
        /// <summary>
        /// Panel index where a chest tile is inserted, capped by the current tile count. With only
        /// the hint tile present (count 1), the chest goes to index 1, right after the hint.
        /// </summary>
        private const int ChestPosition = 1;

        /// <summary>
        /// Created anew on each Open. Gold packages from the reward tiles are added to it while the
        /// page is built, and it is ticked every frame in UpdateControl.
        /// </summary>
        private PlayerStatPackageManager statPackageManager = null;
        /// <summary>
        /// Set by OpenChest and cleared by CloseChest. UpdatePageContent reads it to decide whether
        /// to reuse the opened tile, and OnMorphDownCompleted reads it to decide which chest tile
        /// stays in the panel.
        /// </summary>
        private bool chestOpen = false;
        /// <summary>
        /// Closed chest tile currently in the panel. It is taken from the tile cache in
        /// UpdatePageContent and cloned anew in CloseChest.
        /// </summary>
        private BonusTile closedChestTile = null;
        /// <summary>
        /// Opened chest tile. It is filled by ShopHelper.CreateBonusCard and kept across page
        /// rebuilds until ResetChest sets it to null.
        /// </summary>
        private BaseTile openedChestTile = null;
        /// <summary>
        /// Sampled only in Open; it decides the hint tile's timer type.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// Creates a new instance of the <see cref="PlayDailyQuestPage"/>.
        /// </summary>
        public PlayDailyQuestPage() : this(false)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PlayDailyQuestPage"/>.
        /// </summary>
        /// <param name="constructFromContent">If true, constructed from content, some redundancy code can be avoided.</param>
        public PlayDailyQuestPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_play7";
        }

        /// <summary>
        /// On open event.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // The sync, if one is needed, starts before the quests are checked or created below.
            if (CheckForSync())
            {
                StartSync();
            }

            // Quests are created with refresh index 0 when a refresh is pending or none exist yet.
            // The refresh counter and flag are reset only if creation succeeds, but account data
            // is flagged for saving either way.
            if (rootScene.Player.DailyQuests.RefreshAvailable || !rootScene.Player.DailyQuests.IsInitialized)
            {
                if (rootScene.Player.DailyQuests.CreateDailyQuest(rootScene.Player, 0, rootScene.AccountData.Premium))
                {
                    rootScene.Player.DailyQuestRefreshCount = 0;
                    rootScene.Player.DailyQuests.RefreshAvailable = false;
                }
                rootScene.SaveAccountData = true;
            }

            // Read before UpdatePageContent because the hint tile's timer depends on it.
            isOnline = NetworkHelper.IsOnline();
            // A fresh manager, cleared here, keeps gold packages from earlier openings from piling
            // up.
            statPackageManager = new PlayerStatPackageManager();
            statPackageManager.ClearStatPackages();
            UpdatePageContent();
        }

        /// <summary>
        /// Updates all contents of the page.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            cardPanel.MinChildMargin = -0f;

            BaseTile activeTile = null;

            // Moves the panel's current tiles into the cache so that each cache.Get reuses a tile
            // of that type. The panel is then refilled in order: hint, chest, next-day gold, quest
            // reward, then the quests.
            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            cache.MoveFromScrollablePanel(cardPanel);

            HintTile hintTile = cache.Get<HintTile>();
            hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_play_daily");
            hintTile.ShowDetailsButton = false;
            if (isOnline)
            {
                hintTile.TimerType = TilesTimerType.Daily;
            }
            else
            {
                hintTile.TimerType = TilesTimerType.GoOnline;
            }

            hintTile.Refresh();
            cardPanel.AddContent(hintTile);

            // All tiles other than the hint are added only while time remains before the reset.
            // Once the reset passes, only the hint tile is shown.
            if (rootScene.GetTimeSpanUntilReset() > TimeSpan.Zero)
            {                
                // A finished quest set adds a chest tile and a gold tile for the next day ahead of
                // the normal reward.
                if (rootScene.Player.DailyQuests.IsFinished)
                {
                    // The insertion index is the number of tiles added so far, capped at
                    // ChestPosition. Here only the hint has been added, so this gives 1.
                    int chestCount = cardPanel.GetContent<BaseTile>().Count;
                    if(chestCount > ChestPosition)
                    {
                        chestCount = ChestPosition;
                    }

                    // Reusing the opened tile keeps a bought or claimed chest shown open through
                    // later rebuilds, until ResetChest drops it.
                    if (chestOpen && openedChestTile != null)
                    {
                        cardPanel.AddContentAtPosition(openedChestTile, chestCount);
                        activeTile = openedChestTile;
                    }
                    else
                    {
                        closedChestTile = cache.Get<BonusTile>();
                        closedChestTile.IsSarielChest = true;
                        closedChestTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
                        closedChestTile.Title = Localization.Get("tilehead_chest");
                        // A price of 0 makes ActiveTileChanged offer the Free button instead of
                        // the Gold button.
                        if (rootScene.Player.DailyQuests.HasFreeChest)
                        {
                            closedChestTile.TileGoldPrice = (SecureLong)0L;
                        }
                        else
                        {
                            closedChestTile.TileGoldPrice = ShopHelper.GetChestGoldPrice(rootScene.Player.Level);
                        }
                        closedChestTile.SetPicture("MiniGold");
                        closedChestTile.InitializeCustomElements();
                        closedChestTile.Refresh();
                        cardPanel.AddContentAtPosition(closedChestTile, chestCount);
                        activeTile = closedChestTile;
                    }

                    // Preview of the next day's gold. Its amount comes from the player level, and
                    // it is never marked claimed.
                    BonusGoldTile goldTile = cache.Get<BonusGoldTile>();
                    goldTile.IsDailyQuestReward = true;
                    goldTile.IsNextDayReward = true;
                    PlayerStatPackage goldPackage = new PlayerStatPackage(PlayerStatPackageType.Gold, (long)DailyQuestHelper.GetGoldReward(rootScene.Player.Level));
                    goldTile.StatPackageGold = goldPackage;
                    goldTile.IsNoRewardingTile = true;

                    goldTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
                    goldTile.ActiveMaterial.BlendColor = BaseTile.TileColor_Gold;
                    goldTile.HasBeenClaimed = false;

                    goldTile.Refresh();
                    cardPanel.AddContent(goldTile);
                    statPackageManager.AddPlayerStatPackage(goldPackage);
                }

                // The quest reward tile is marked claimed once the quests are finished. It becomes
                // the active tile only when no chest tile was chosen above.
                DailyQuestRewardType questRewardType = rootScene.Player.DailyQuests.RewardType;
                switch (questRewardType)
                {
                    case DailyQuestRewardType.Gold:
                        BonusGoldTile rewardGoldTile = cache.Get<BonusGoldTile>();
                        rewardGoldTile.IsDailyQuestReward = true;
                        rewardGoldTile.IsNextDayReward = false;
                        PlayerStatPackage goldPackage = new PlayerStatPackage(PlayerStatPackageType.Gold, (long)rootScene.Player.DailyQuests.GoldReward);
                        rewardGoldTile.StatPackageGold = goldPackage;
                        rewardGoldTile.IsNoRewardingTile = true;

                        rewardGoldTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
                        rewardGoldTile.ActiveMaterial.BlendColor = BaseTile.TileColor_Gold;
                        rewardGoldTile.HasBeenClaimed = rootScene.Player.DailyQuests.IsFinished;

                        rewardGoldTile.Refresh();
                        cardPanel.AddContent(rewardGoldTile);
                        statPackageManager.AddPlayerStatPackage(goldPackage);

                        if(activeTile == null)
                        {
                            activeTile = rewardGoldTile;
                        }

                        break;

                    // Both item kinds share one tile type; IsMythical tells an epic item apart
                    // from a plain one.
                    case DailyQuestRewardType.Item:
                    case DailyQuestRewardType.EpicItem:
                        ItemTile itemRewardTile = cache.Get<ItemTile>();
                        itemRewardTile.IsDailyQuestReward = true;
                        itemRewardTile.IsMythical = rootScene.Player.DailyQuests.RewardType == DailyQuestRewardType.EpicItem;
                        itemRewardTile.HasBeenClaimed = rootScene.Player.DailyQuests.IsFinished;
                        itemRewardTile.Item = rootScene.Player.DailyQuests.ItemReward;
                        itemRewardTile.ShowDetailsButton = true;
                        cardPanel.AddContent(itemRewardTile);

                        if (activeTile == null)
                        {
                            activeTile = itemRewardTile;
                        }
                        break;
                }

                // pos is the 1-based quest index compared with Progress. With Progress 2 and three
                // quests, quest 1 is Solved, quest 2 is Open and made active, and quest 3 is
                // Locked.
                int pos = 0;
                int questCount = rootScene.Player.DailyQuests.DailyQuestList.Count;
                foreach (DailyQuestData data in rootScene.Player.DailyQuests.DailyQuestList)
                {
                    pos++;

                    DailyQuestTile dailyTile = cache.Get<DailyQuestTile>();

                    dailyTile.LocationId = data.LevelInfo.LocationId;
                    dailyTile.LevelId = data.LevelInfo.LevelId;
                    dailyTile.Difficulty = data.LevelInfo.Difficulty;
                    dailyTile.DifficultyLevel = data.DifficultyLevel;
                    dailyTile.QuestPosition = pos;
                    dailyTile.QuestCount = questCount;
                    dailyTile.ShowReward = false;
                    // Only the last quest tile shows the reward, with the gold amount or item that
                    // matches the reward type.
                    if (pos == questCount)
                    {
                        dailyTile.ShowReward = true;
                        dailyTile.TypeOfReward = rootScene.Player.DailyQuests.RewardType;
                        switch (dailyTile.TypeOfReward)
                        {
                            case DailyQuestRewardType.Gold: dailyTile.GoldReward = rootScene.Player.DailyQuests.GoldReward; break;
                            case DailyQuestRewardType.Item:
                            case DailyQuestRewardType.EpicItem: dailyTile.ItemReward = rootScene.Player.DailyQuests.ItemReward; break;
                        }
                    }
                    dailyTile.BackgroundName = data.BackgroundMaterialName;

                    if (rootScene.Player.DailyQuests.Progress > pos)
                    {
                        dailyTile.State = DailyQuestLevelState.Solved;
                    }
                    else if (rootScene.Player.DailyQuests.Progress == pos)
                    {
                        dailyTile.State = DailyQuestLevelState.Open;


                        // An open quest replaces any chest or reward tile chosen earlier as the
                        // active tile.
                        activeTile = dailyTile;
                    }
                    else
                    {
                        dailyTile.State = DailyQuestLevelState.Locked;
                    }

                    dailyTile.Refresh();
                    cardPanel.AddContent(dailyTile);

                    // The current choice is applied and scrolled to after each quest tile is
                    // added, so the panel ends up on the last choice made.
                    if (activeTile != null)
                    {
                        SetActiveTile(activeTile);
                        ScrollToActiveTile();
                    }
                }
            }
        }

        /// <summary>
        /// Active tile changed event.
        /// </summary>
        /// <param name="active">Active tile.</param>
        /// <param name="wasActive">Was active tile.</param>
        /// <param name="changedOnAdding">True if changed during adding the tile.</param>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // All four slots are hidden first; each tile-type branch below shows only the buttons
            // it needs.
            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;
            buttonBar[2].Visible = false;
            buttonBar[3].Visible = false;

            // -1 means no slot currently holds the potion button.
            lowPotionsButtonIndex = -1;

            // Set for chest, opened-chest, hint and non-open quest tiles once the quests are
            // finished and the free chest is used up. For premium accounts it turns slot 3 into a
            // "new quests" refresh button.
            bool allDailyTilesFinished = false;

            if (activeTile is DailyQuestTile)
            {
                DailyQuestTile activeDailyQuestTile = activeTile as DailyQuestTile;
                // An open quest gets the Play button in slot 3; solved or locked quests get no
                // Play button.
                if (activeDailyQuestTile.State == DailyQuestLevelState.Open)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0);                    
                }
                else if ((rootScene.Player.DailyQuests.IsFinished) && !rootScene.Player.DailyQuests.HasFreeChest)
                {
                    allDailyTilesFinished = true;
                }

                // The potion button appears only next to a visible, enabled Play button after the
                // menu tutorial. With 2 or fewer potions it is set up with the true flag; from 3
                // up to one below the maximum it gets a white "get potions" label; at the maximum
                // it is not shown.
                if ((buttonBar[3] != null) &&
                    (buttonBar[3].ActionState == ActionButtonState.Play) &&
                     buttonBar[3].Visible && buttonBar[3].Enable && (rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished))
                {
                    if (rootScene.Player.Potions <= 2)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Heart, rootScene.Player.Potions, true);
                        lowPotionsButtonIndex = 0;
                    }
                    else if (rootScene.Player.Potions < BasePlayer.MaxPotionCount)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Heart, rootScene.Player.Potions, false);
                        buttonBar[0].ButtonLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
                        buttonBar[0].ButtonLabel.Text = Localization.Get("button_get_potions");
                        lowPotionsButtonIndex = 0;
                    }
                }
            }

            if (activeTile is BonusTile)
            {
                // A free chest (price 0) gets the Free button. Otherwise the Gold button shows a
                // price recomputed from the player level.
                if ((activeTile as BonusTile).TileGoldPrice == 0)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0);
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShopHelper.GetChestGoldPrice(rootScene.Player.Level));
                }
                if((rootScene.Player.DailyQuests.IsFinished) && !rootScene.Player.DailyQuests.HasFreeChest)
                {
                    allDailyTilesFinished = true;
                }
            }

            // Tiles showing opened chest contents get a refresh action in slot 0, which closes the
            // chest again. It stays hidden while a morph is running.
            if ((activeTile is BonusRewardTile) || (activeTile is BonusRewardItemTile) || (activeTile is EssenceEarnTile))
            {
                buttonBar[0].Visible = !CurrentlyMorphing;
                buttonBar[0].ActionState = ActionButtonState.Refresh;
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_chest_refresh");

                if((rootScene.Player.DailyQuests.IsFinished) && !rootScene.Player.DailyQuests.HasFreeChest)
                {
                    allDailyTilesFinished = true;
                }
            }

            if(activeTile is HintTile)
            {
                if (rootScene.Player.DailyQuests.IsFinished && !rootScene.Player.DailyQuests.HasFreeChest && rootScene.Player.DailyQuests.IsFinished)
                {
                    allDailyTilesFinished = true;
                }
            }

            // Rolling new quests is offered only to premium accounts, through the refresh action
            // in slot 3 that Button4Clicked handles.
            if (allDailyTilesFinished && rootScene.AccountData.Premium)
            {             
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Refresh, 0, false);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_new_quests");
            }
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            if (Visible)
            {
                if (statPackageManager != null)
                {
                    statPackageManager.Tick();
                }

                // Once the reset time has passed, slot 3 is disabled so the play or refresh action
                // cannot run on outdated quests.
                if(rootScene.GetTimeSpanUntilReset() < TimeSpan.Zero)
                {
                    buttonBar[3].Enable = false;
                }
            }
        }

        /// <summary>
        /// Button 1 clicked event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);            

            if (sender is ActionButton)
            {
                ActionButton actionButton = sender as ActionButton;
                // These are the slot 0 actions set up in ActiveTileChanged.
                switch(actionButton.ActionState)
                {
                    case ActionButtonState.Refresh: 
                        CloseChest();
                        break;
                    case ActionButtonState.Heart:
                        rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));
                        break;
                    case ActionButtonState.Free:
                        // The free chest is claimed before the chest opens, so later rebuilds
                        // price the chest in gold.
                        rootScene.Player.DailyQuests.ClaimFreeChest();
                        OpenChest();
                        rootScene.SaveAccountData = true;
                        break;
                    case ActionButtonState.Gold:                        
                        // The chest opens only if the gold purchase succeeds; otherwise nothing
                        // changes.
                        if (rootScene.BuyForGold(ShopHelper.GetChestGoldPrice(rootScene.Player.Level), (int)Soulcraft.Tracking.TrackingMainCategory.DailyQuests))
                        {
                            OpenChest();
                            rootScene.SaveAccountData = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Button 3 event.
        /// </summary>
        /// <param name="sender">Sender of the event sender.</param>
        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);

            // Without a guardian spirit, any open popup is closed, the no-guardian popup is shown
            // in its place, and nothing else happens.
            if(rootScene.Player.GuardianSpirit == null)
            {
                if(rootScene.IsAnyPopupOpen())
                {
                    rootScene.ClosePopupScene();
                }
                NoGuardianEquippedPopup popup = rootScene.GetUIInstance<NoGuardianEquippedPopup>();
                popup.SetupNoGuardianPopup();
                rootScene.OpenPopupScene(popup);
                return;
            }

            if (activeTile != null)
            {
                if (activeTile is DailyQuestTile)
                {
                    DailyQuestTile dailyQuestTile = activeTile as DailyQuestTile;

                    // Hands the quest's level, difficulty and difficulty level to the parent
                    // PlayPage as a multiplayer level. It clears the campaign selection and
                    // records this page as the last game mode before switching to the multiplayer
                    // page.
                    PlayPage parentPage = ParentPage as PlayPage;
                    parentPage.SelectedMultiplayerLevel = MetaLevelData.Get(dailyQuestTile.LocationId, dailyQuestTile.LevelId);
                    parentPage.SelectedMultiplayerLevel.Difficulty = dailyQuestTile.Difficulty;
                    parentPage.SelectedMultiplayerLevel.DifficultyLevel = dailyQuestTile.DifficultyLevel;
                    parentPage.SelectedCampaignLevel = null;
                    parentPage.LastSelectedGameMode = this;

                    Program.RootScene.SwitchTab(typeof(PlayPage), typeof(PlayMultiplayerPage));
                }
            }
        }

        /// <summary>
        /// Button 4 clicked event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // These are the slot 3 actions set up in ActiveTileChanged.
            ActionButton actionButton = sender as ActionButton;
            if (buttonBar != null)
            {
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Refresh:
                        // The page is rebuilt through a tile switch only when new quests were
                        // actually created.
                        if(CreateNextDailyQuest())
                        {
                            SwitchTiles(() => { UpdatePageContent(); });
                        }
                        break;
                    case ActionButtonState.Play:
                        if ((activeTile != null) && (activeTile is DailyQuestTile))
                        {
                            (activeTile as DailyQuestTile).Play();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Card animation finished event.
        /// </summary>
        /// <param name="prevState">Previous animation state.</param>
        protected override void CardAnimationFinished(CardAnimationState prevState)
        {
            base.CardAnimationFinished(prevState);

            // After the cards finish moving in, the view scrolls to the active tile chosen while
            // the page was built.
            if(prevState == CardAnimationState.MoveIn)
            {
                ScrollToActiveTile();
            }
        }

        /// <summary>
        /// Open chest.
        /// </summary>
        private void OpenChest()
        {
            // Set before the morph so that OnMorphDownCompleted keeps the opened tile in the
            // panel.
            chestOpen = true;

            Sound.Play("status_loot_treasure_menu");
            // Fills openedChestTile through the ref argument.
            ShopHelper.CreateBonusCard(ref openedChestTile);
            openedChestTile.Refresh();

            // The morph swaps the two tiles with 0.33 as its timing argument; the panel itself is
            // rearranged in OnMorphDownCompleted.
            MorphTile(closedChestTile, openedChestTile, 0.33f);
        }

        /// <summary>
        /// Close chest.
        /// </summary>
        private void CloseChest()
        {
            chestOpen = false;
            // A new closed chest is cloned here and set up only when the clone is not null. It is
            // priced the same way as in UpdatePageContent.
            closedChestTile = rootScene.GetClonedTile<BonusTile>();
            if (closedChestTile != null)
            {
                closedChestTile.IsSarielChest = true;
                closedChestTile.Title = Localization.Get("tilehead_chest");
                if (rootScene.Player.DailyQuests.HasFreeChest)
                {
                    closedChestTile.TileGoldPrice = (SecureLong)0L;
                }
                else
                {
                    closedChestTile.TileGoldPrice = ShopHelper.GetChestGoldPrice(rootScene.Player.Level);
                }
                closedChestTile.SetPicture("MiniGold");
                closedChestTile.InitializeCustomElements();
            }

            Sound.Play("status_loot_treasure_menu");
            MorphTile(openedChestTile, closedChestTile, 0.33f);
        }

        /// <summary>
        /// Morph down completed event.
        /// </summary>
        /// <param name="source">Source in morphing process.</param>
        /// <param name="dest">Dest in morphing process.</param>
        protected override void OnMorphDownCompleted(BaseTile source, BaseTile dest)
        {
            // Removes whichever chest tile is being replaced and inserts the other at the chest
            // position. After the removal, the count already exceeds 1 when other tiles remain, so
            // the index becomes 1.
            BaseTile newActiveTile = null;
            if (chestOpen)
            {
                cardPanel.RemoveContent(closedChestTile);
                newActiveTile = openedChestTile;
            }
            else
            {
                cardPanel.RemoveContent(openedChestTile);
                newActiveTile = closedChestTile;
            }

            int chestPosition = cardPanel.GetContent<BaseTile>().Count;
            if(chestPosition > ChestPosition)
            {
                chestPosition = ChestPosition;
            }

            cardPanel.AddContentAtPosition(newActiveTile, chestPosition);
            // The panel layout is forced and updated before ActiveTileChanged sets up the buttons
            // for the new chest tile.
            cardPanel.ForcePanelUpdate();
            cardPanel.Update();

            ActiveTileChanged(newActiveTile, null, false);
        }

        /// <summary>
        /// Morph up completed event.
        /// </summary>
        protected override void OnMorphUpCompleted()
        {
            base.OnMorphUpCompleted();

            // The buttons are set up again once the morph is over, since the refresh button stays
            // hidden while CurrentlyMorphing is true.
            ActiveTileChanged(activeTile, null, false);
        }

        /// <summary>
        /// Creates next daily quest.
        /// </summary>
        /// <returns>True, if created.</returns>
        private bool CreateNextDailyQuest()
        {
            // The next refresh index is the current count plus one; the count is incremented and
            // saved only if the quests were created.
            if(rootScene.Player.DailyQuests.CreateDailyQuest(rootScene.Player, rootScene.Player.DailyQuestRefreshCount + 1, rootScene.AccountData.Premium))
            {
                rootScene.Player.DailyQuestRefreshCount++;
                rootScene.SaveAccountData = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the chest for when the player reaches a new level.
        /// </summary>
        public void ResetChest()
        {
            // With no opened tile left, the next UpdatePageContent builds a closed chest even if
            // chestOpen is still true.
            openedChestTile = null;
        }
    }
}
