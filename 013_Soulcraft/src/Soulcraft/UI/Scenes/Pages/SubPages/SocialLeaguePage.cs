/*
 * Builds the league tab of the social screen. It lays out ladder players, reward previews and
 * empty slots as tiles in cardPanel, and maps whichever tile is active to the four bottom buttons.
 * When the player challenges someone, it fetches that opponent's data before entering the pre-play
 * state. Open resyncs and sorts the ladder, then rebuilds the tiles through DoPageUpdate, which
 * reuses old tiles through a TileCache. The ongoingPageUpdate flag mutes ActiveTileChanged during
 * a rebuild, and notifiedPlayerTiles records which tiles this page added to NotifiedElements so
 * later rebuilds and Close can remove them.
 */
using System.Collections.Generic;
using System.Linq;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Progress;
using Soulcraft.Social;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;

namespace Soulcraft.UI.Scenes.Pages.SubPages {

    [HideFromEditor]
    [UICache]
    public class SocialLeaguePage : BaseSocialPage {
        /// <summary>
        /// When true and the tutorial is off, DoPageUpdate shows only the result tile and the
        /// fourth button becomes Continue. Pressing it runs ClaimResults, which clears the flag
        /// again.
        /// </summary>
        private bool hasLastDayResults;
        /// <summary>
        /// Amount credited to the account by ClaimResults, cast to long at that point.
        /// </summary>
        private SecureLong goldWon;
        /// <summary>
        /// Set when Detail is pressed on an enemy tile, so the next rebuild can make the tile with
        /// the same UserId active again instead of jumping back to the own tile.
        /// </summary>
        private LadderPlayer selectedPlayer;
        /// <summary>
        /// Tile for the local player. It is reassigned by every league rebuild that gets past the
        /// offline check, and tutorial steps 0 and 1 make it the active tile.
        /// </summary>
        private SocialPlayerTile ownPlayerTile;
        /// <summary>
        /// Together with loadedEnemyCharacterId, -1 means no opponent data has been fetched. Open
        /// resets both, and the challenge fetch in Button4Clicked runs only while both are -1. Its
        /// success callback stores the opponent's ids, so later Challenge presses skip the fetch
        /// until the page is opened again.
        /// </summary>
        private long loadedEnemyUserId;
        private int loadedEnemyCharacterId;

        /// <summary>
        /// Enemy tiles this page has added to NotifiedElements. They are removed at the start of
        /// each league rebuild and on Close, because cached tiles may later show other players.
        /// </summary>
        private List<BaseTile> notifiedPlayerTiles;
        /// <summary>
        /// True while SetUpCurrentLeagueDisplay adds tiles, so ActiveTileChanged skips its refresh
        /// work for selections caused by adding content.
        /// </summary>
        private bool ongoingPageUpdate;

        public SocialLeaguePage()
            : this( false ) {
        }

        /// <summary>
        /// Registers this instance with HookManager under the SocialLeaguePage identifier, so other
        /// code can look the page up.
        /// </summary>
        public SocialLeaguePage( bool constructFromContent )
            : base( constructFromContent ) {
            contentName = "CardPanel";
            TitleIdentifier = "tab_social1";
            HookManager.RegisterElement( UIElementIdentifier.SocialLeaguePage, this );

            notifiedPlayerTiles = new List<BaseTile>();
        }

        public override void Open() {
            base.Open();
            // The tutorial runs only when tutorials are enabled and the stored social step is
            // still below PurchaseDefenseCard.
            TutorialMode = rootScene.AccountData.EnableTutorials && rootScene.AccountData.GetTutorialState( DynamicTutorialId.Social ) < (int)SocialTutorialState.PurchaseDefenseCard;
            // With a stale ladder, the page first moves to the home tab and opens a sync popup. It
            // returns to this page only after a successful sync. The rest of Open still runs on
            // the current, unsynced ladder.
            if ( rootScene.LadderContainer.NeedSync ) {
                if ( rootScene.Authenticator.AllowNetworkOperation() ) {
                    rootScene.SwitchTab( typeof( MainPage ), typeof( MainHomePage ) ); // erst mall übersicht holen
                    SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
                    popup.ShowErrorOnFail = true;
                    popup.SuccessSyncDelegate = () => {
                                                    rootScene.SwitchTab( typeof( SocialPage ), typeof( SocialLeaguePage ) );
                                                    // The delegate clears itself so that later,
                                                    // unrelated syncs on the shared popup do not switch
                                                    // back to this tab.
                                                    popup.SuccessSyncDelegate = null;
                                                    // After a sync, a stored step of 3 or more ends
                                                    // tutorial mode. A lower step is reset to 0, so the
                                                    // tutorial starts again from its first hint.
                                                    if ( TutorialMode ) {
                                                        if (rootScene.AccountData.GetTutorialState( DynamicTutorialId.Social ) >= 3) {
                                                            TutorialMode = false;
                                                        } else {
                                                            rootScene.AccountData.SetTutorialState( DynamicTutorialId.Social, 0 );
                                                        }                                                    
                                                    }
                                                };
                    rootScene.OpenPopupScene( popup );
                }
            }
            // Resetting both ids makes the next Challenge press fetch fresh opponent data.
            loadedEnemyCharacterId = -1;
            loadedEnemyUserId = -1L;

            // Sorting must come before the rebuild, because SetUpCurrentLeagueDisplay assigns
            // ranks in the order of LadderPlayers.
            rootScene.LadderContainer.UpdateAndSortPlayers();
            GoldRewardManager.Instance.CheckRewards( RewardCategory.Social );

            UpdatePageContent();
            // Resumed after the tiles exist, so tutorial steps can target them.
            DynamicTutorialManager.Instance.ResumeTutorial( DynamicTutorialId.Social );
        }

        /// <summary>
        /// Unlike UpdatePageContent, this rebuilds the tiles without re-running the tutorial step
        /// setup.
        /// </summary>
        public override void RefreshPageContent() {
            base.RefreshPageContent();
            DoPageUpdate();
        }

        private void DoPageUpdate() {
            // Moves the panel's current tiles into the cache, so each Get call can reuse one of
            // them while the layout is appended again from an empty panel.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel( cardPanel );
            if (hasLastDayResults && !TutorialMode) {
                SetUpLastLeagueDisplay( tileCache );
            } else {
                SetUpCurrentLeagueDisplay( tileCache );
            }
        }

        public override void UpdatePageContent() {
            base.UpdatePageContent();
            DoPageUpdate();
            if (TutorialMode) {
                SetupPageTutorial();
            }
        }

        /// <summary>
        /// Result view for a finished league day: one SocialLeagueResultTile, refreshed before it
        /// is added.
        /// </summary>
        private void SetUpLastLeagueDisplay( TileCache<BaseTile> tileCache ) {
            SocialLeagueResultTile lastResultTile = tileCache.Get<SocialLeagueResultTile>();
            lastResultTile.Refresh();
            cardPanel.AddContent( lastResultTile );
        }

        private void SetUpCurrentLeagueDisplay( TileCache<BaseTile> tileCache ) {
            // Set before any tile is added. It is cleared near the end, before the final
            // SetActiveTile, so that last selection does run the ActiveTileChanged handling.
            ongoingPageUpdate = true;
            BaseTile previousEnemyTile = null;

            // Offline, the page shows a single hint tile and returns before any ladder, reward or
            // notification work.
            if ( !NetworkHelper.IsOnline() ) {
                HintTile offlineTile = tileCache.Get<HintTile>();
                offlineTile.Title = Localization.Get( "tilehead_league_fail_offline" );
                offlineTile.SarielsHintText = Localization.Get( "tilecontent_league_fail_offline" );
                offlineTile.ShowDetailsButton = false;
                cardPanel.AddContent( offlineTile );
                return;
            }

            // Old notifications are cleared before the tiles are rebuilt. Otherwise a recycled
            // tile could keep a highlight that belonged to a different player.
            foreach ( BaseTile tile in notifiedPlayerTiles ) {
                NotifiedElements.Remove( tile );
            }
            notifiedPlayerTiles.Clear();
            
            SocialLeagueExplanationTile explainTile = tileCache.Get<SocialLeagueExplanationTile>();
            explainTile.Refresh();
            cardPanel.AddContent( explainTile );
            // Example: claimed 2 and unlocked 3 gives an Unlocked tile for level 3, which can be
            // claimed, followed by a Locked preview for level 4 (claimable = unlocked + 1).
            int claimedRewardLevel = rootScene.AccountData.GetClaimedRewardLevel( RewardCategory.Social );
            int unclaimedRewardLevel = rootScene.AccountData.GetUnlockedRewardLevel( RewardCategory.Social );
            int claimableRewardLevel = unclaimedRewardLevel + 1;

            // The Unlocked tile appears only while an unlocked level has not been claimed yet, and
            // only if GoldRewardManager has a reward for that level.
            if ( claimedRewardLevel < unclaimedRewardLevel ) {
                SocialGoldReward reward = GoldRewardManager.Instance.GetSocialReward( unclaimedRewardLevel );
                if ( reward != null ) {
                    GoldRewardTile rewardTile = tileCache.Get<GoldRewardTile>();
                    rewardTile.Reward = reward;
                    rewardTile.LockState = GoldRewardTile.ClaimState.Unlocked;
                    cardPanel.AddContent( rewardTile );
                }
            }

            // The Locked preview of the next reward level is skipped when the own player's LadderY
            // equals Diamond.
            if ( rootScene.LadderContainer.OwnPlayer.LadderY != (int)Ladder.Diamond ) {
                SocialGoldReward reward = GoldRewardManager.Instance.GetSocialReward( claimableRewardLevel );
                if ( reward != null ) {
                    GoldRewardTile rewardTile = tileCache.Get<GoldRewardTile>();
                    rewardTile.Reward = reward;
                    rewardTile.LockState = GoldRewardTile.ClaimState.Locked;
                    cardPanel.AddContent( rewardTile );
                }
            }

            // Enemy-Tiles
            ownPlayerTile = null;
            // With at most one entry in the ladder, the else branch shows an empty-league notice
            // instead.
            if ( rootScene.LadderContainer.LadderPlayers.Count > 1 ) {
                // Ranks follow list order, and the own tile also takes a rank. For example,
                // players A, self and B get ranks 1, 2 and 3.
                int counter = 1;
                foreach ( LadderPlayer p in rootScene.LadderContainer.LadderPlayers ) {
                    if ( !rootScene.LadderContainer.IsOwnPlayer( p ) ) {
                        SocialLeagueEnemyTile playerTile = tileCache.Get<SocialLeagueEnemyTile>();
                        playerTile.ShowHealthBuffsForFame = false;
                        playerTile.ShowPlayerLevel = false;
                        playerTile.Rank = counter++;
                        playerTile.SocialPlayer = p;
                        cardPanel.AddContent( playerTile );
                        // Restores the enemy the user last opened Detail on, matched by UserId, so
                        // returning to the page keeps that card active.
                        if ( selectedPlayer != null && playerTile.SocialPlayer.UserId == selectedPlayer.UserId ) {
                            previousEnemyTile = playerTile;
                        }
                        bool hasNotification = false;
                        // Each entry is compared as [0] = UserId and [1] = CharacterId. A player
                        // is flagged only when both match, and a match anywhere in the list is
                        // enough.
                        foreach ( long[] updatedPlayer in LeagueNotificationManager.Instance.LatestUpdates ) {
                            if ( updatedPlayer[ 0 ] == p.UserId && updatedPlayer[ 1 ] == p.CharacterId ) {
                                hasNotification = true;
                            }
                        }
                        if ( hasNotification ) {
                            notifiedPlayerTiles.Add( playerTile );
                            NotifiedElements.Add( playerTile );
                        }
                    }
                    else {
                        ownPlayerTile = tileCache.Get<SocialPlayerTile>();
                        ownPlayerTile.ShowPlayerLevel = false;
                        ownPlayerTile.Rank = counter++;
                        ownPlayerTile.Refresh();
                        cardPanel.AddContent( ownPlayerTile );
                    }
                }

                // Pads the ladder up to the size of the own league with empty enemy tiles. For
                // example, a size of 10 with 7 players adds 3 tiles ranked 8 to 10. A size at or
                // below the player count adds none.
                int remainingCards = SocialHelper.LeagueSizes[rootScene.LadderContainer.OwnPlayer.LadderY] - rootScene.LadderContainer.LadderPlayers.Count;
                for ( int i = 0; i < remainingCards; i++ ) {
                    SocialLeagueEnemyTile playerTile = tileCache.Get<SocialLeagueEnemyTile>();
                    playerTile.ShowHealthBuffsForFame = false;
                    playerTile.ShowPlayerLevel = false;
                    // A null SocialPlayer marks an empty slot. SetupButtons gives such tiles no
                    // buttons, and Button4Clicked starts no fetch for them.
                    playerTile.SocialPlayer = null;
                    playerTile.Rank = counter++;
                    cardPanel.AddContent( playerTile );
                }
            }
            else {
                // Here LadderPlayers holds at most one entry, so the notice is followed by the own
                // tile at rank 1.
                GenericInfoTile infoTile = tileCache.Get<GenericInfoTile>();
                infoTile.InfoLayout = GenericInfoTile.InfoType.EmptyLeague;
                infoTile.ShowDetailsButton = false;
                cardPanel.AddContent( infoTile );
                
                ownPlayerTile = tileCache.Get<SocialPlayerTile>();
                ownPlayerTile.ShowPlayerLevel = false;
                ownPlayerTile.Rank = 1;
                ownPlayerTile.Refresh();
                cardPanel.AddContent( ownPlayerTile );
            }

            // Cleared before SetActiveTile, so the selection below runs the full ActiveTileChanged
            // handling.
            ongoingPageUpdate = false;
            if ( previousEnemyTile != null ) {
                SetActiveTile( previousEnemyTile );
            }
            else if ( ownPlayerTile != null ) {
                SetActiveTile( ownPlayerTile );
                // If the own tile ranks at or below the number of ladder players (5 players, own
                // rank 5, for example), the selection steps to the previous card; otherwise it
                // steps to the next one.
                if ( ownPlayerTile.Rank >= rootScene.LadderContainer.LadderPlayers.Count ) {
                    SelectPrevCard();
                }
                else {
                    SelectNextCard();
                }

            }
        }

        protected override void SetupButtons() {
            // In pre-play state the base class sets up the buttons. This override only handles
            // browsing the league.
            if ( playPageState == PlayPageState.PrePlayState ) {
                base.SetupButtons();
                return;
            }

            SocialLeagueEnemyTile enemyTile = activeTile as SocialLeagueEnemyTile;
            // All buttons are hidden first, and only those matching the active tile are set up
            // again below.
            for ( int i = 0; i < buttonBar.Count; i++ ) {
                buttonBar[ i ].Visible = false;
            }

            // Button 4 shows Continue whenever results are pending. Otherwise it shows Challenge,
            // but only for a real enemy that has not been attacked yet.
            if ( hasLastDayResults ) {
                rootScene.SetupButton( buttonBar[ 3 ], ActionButtonState.Continue, 0 );
            }
            else if ( enemyTile != null && enemyTile.SocialPlayer != null && !enemyTile.HasBeenAttacked ) {
                rootScene.SetupButton( buttonBar[ 3 ], ActionButtonState.Challenge, 0 );
            }

            // Detail and Befriend appear only for real enemies, not for empty slots.
            if ( enemyTile != null && enemyTile.SocialPlayer != null ) {
                rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Detail, 0 );
                rootScene.SetupButton( buttonBar[ 1 ], ActionButtonState.Befriend, 0 );
            }

            // The own tile reuses the Detail and DefensePoints actions with its own labels.
            // Button2Clicked routes DefensePoints to the defense page.
            if ( activeTile is SocialPlayerTile ) {
                rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Detail, 0 );
                buttonBar[ 0 ].ButtonLabel.Text = Localization.Get( "button_own_hero" );
                rootScene.SetupButton( buttonBar[ 1 ], ActionButtonState.DefensePoints, 0 );
                buttonBar[ 1 ].ButtonLabel.Text = Localization.Get( "tab_social3" );
            }

            GoldRewardTile rewardTile = activeTile as GoldRewardTile;
            if ( rewardTile != null ) {
                // Only a claimable reward gets the Free action, which Button1Clicked turns into a
                // jump to the gold rewards page. Locked previews get no buttons.
                if ( rewardTile.LockState == GoldRewardTile.ClaimState.Unlocked ) {
                    rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Free, 0 );
                }
            }
        }

        /// <summary>
        /// The base handling always runs. The enemy-specific refresh and fame estimate are skipped
        /// during a rebuild, because tiles are still being added.
        /// </summary>
        protected override void ActiveTileChanged( BaseControl active, BaseControl wasActive, bool changedOnAdding ) {
            base.ActiveTileChanged( active, wasActive, changedOnAdding );
            if ( ongoingPageUpdate ) {
                return;
            }
            // The tile that loses focus is refreshed, and the one gaining focus shows its
            // estimated fame gain.
            if ( wasActive is SocialLeagueEnemyTile ) {
                (wasActive as SocialLeagueEnemyTile).Refresh();
            }
            SocialLeagueEnemyTile newEnemyTile = active as SocialLeagueEnemyTile;
            if ( newEnemyTile != null ) {
                newEnemyTile.ShowEstimateFameGain();
            }
        }

        protected override void Button1Clicked( BaseControl sender ) {
            if ( playPageState != PlayPageState.PrePlayState ) {
                ActionButton button = sender as ActionButton;
                // Storing selectedPlayer before OpenDetails lets the next rebuild reselect this
                // enemy.
                if ( button.ActionState == ActionButtonState.Detail ) {
                    SocialLeagueEnemyTile enemyTile = activeTile as SocialLeagueEnemyTile;
                    if ( enemyTile != null ) {
                        selectedPlayer = enemyTile.SocialPlayer;
                    }
                    activeTile.OpenDetails( sender );
                    return;
                }
                if ( button.ActionState == ActionButtonState.Free ) {
                    if ( activeTile is GoldRewardTile ) {
                        rootScene.SwitchTab( typeof( GoldPage ), typeof( GoldRewardsPage ) );
                        return;
                    }
                }
                // Back is set on the first button by tutorial steps 0 and 1, and it leaves the
                // social page for PlayPage.
                if ( button.ActionState == ActionButtonState.Back ) {
                    rootScene.SwitchTab( typeof( PlayPage ) );
                    return;
                }
            }
            else {
                base.Button1Clicked( sender );
            }
        }

        protected override void Button2Clicked( BaseControl sender ) {
            if ( playPageState != PlayPageState.PrePlayState ) {
                ActionButton button = sender as ActionButton;
                if ( button != null ) {
                    switch ( button.ActionState ) {
                        case ActionButtonState.DefensePoints:
                            if ( activeTile is SocialPlayerTile ) {
                                rootScene.SwitchTab( typeof( SocialPage ), typeof( SocialDefensePage ) );
                                return;
                            }
                            break;
                        case ActionButtonState.Befriend:
                            SocialLeagueEnemyTile enemyTile = activeTile as SocialLeagueEnemyTile;
                            // A friend request is sent only when the enemy's UserId differs from
                            // the own account's UserId.
                            if ( enemyTile != null && enemyTile.SocialPlayer.UserId != rootScene.AccountData.UserId ) {
                                rootScene.FriendsContainer.GenericCommand( new CommandOne<FriendCommandType, long>( FriendCommandType.AddFriend, enemyTile.SocialPlayer.UserId ) );
                            }
                            break;
                    }
                }
            }
            else {
                base.Button2Clicked( sender );
            }
        }

        protected override void Button4Clicked( BaseControl sender ) {
            ActionButton button = sender as ActionButton;
            SocialLeagueEnemyTile enemyTile = activeTile as SocialLeagueEnemyTile;
            if ( button != null ) {
                // In the tutorial, any fourth-button press clears the highlight and input limits.
                // A Continue press also advances the stored step by one and rebuilds the page,
                // returning before the base handling runs.
                if ( TutorialMode ) {
                    HighlightElements = null;
                    ActiveInputElements = null;
                    if ( button.ActionState == ActionButtonState.Continue ) {
                        rootScene.AccountData.SetTutorialState( DynamicTutorialId.Social, rootScene.AccountData.GetTutorialState( DynamicTutorialId.Social ) + 1 );
                        DynamicTutorialManager.Instance.ResumeTutorial( DynamicTutorialId.Social );
                        UpdatePageContent();
                        return;
                    }
                }

                base.Button4Clicked( sender );

                // With pending results, the fourth button acts as Continue and credits the gold.
                if ( hasLastDayResults ) {
                    ClaimResults();
                }

                //get data about enemy player
                if ( enemyTile != null && loadedEnemyCharacterId == -1 && loadedEnemyUserId == -1L && rootScene.Authenticator.AllowNetworkOperation() ) {
                    SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
                    popup.GetSocialEnemyPlayerData( enemyTile.SocialPlayer.UserId, enemyTile.SocialPlayer.CharacterId );
                    // On success, the tile's player becomes the current opponent. Outside the Wood
                    // league, the opponent's defense level is replaced by its rank-modified value.
                    // The ids are then stored so no second fetch happens, and DecideOnPrePlayState
                    // moves the page on.
                    popup.SuccessSyncDelegate = () => {
                                                    rootScene.LadderContainer.CurrentOpponent = enemyTile.SocialPlayer;
                                                    if ( rootScene.SocialEnemyPlayer != null && rootScene.LadderContainer.OwnPlayer.LadderY != (int)Ladder.Wood ) {
                                                        rootScene.SocialEnemyPlayer.DefenseLevel = rootScene.LadderContainer.CurrentOpponent.ModifiedDefenseLevelByRank;
                                                    }
                                                    currentEnemyTile = enemyTile;
                                                    loadedEnemyUserId = enemyTile.SocialPlayer.UserId;
                                                    loadedEnemyCharacterId = enemyTile.SocialPlayer.CharacterId;
                                                    DecideOnPrePlayState();
                                                    popup.SuccessSyncDelegate = null;
                                                };
                    // On failure, an info message is shown, the loaded ids stay at -1, and another
                    // press tries the fetch again.
                    popup.FailedSyncDelegate = () => {
                                                   rootScene.ShowMessageBox( Localization.Get( "messageheader_info" ), Localization.Get( "messagetext_failed_to_get_player_data" ), MessageBoxPopup.MessageButton.OK );
                                                   popup.FailedSyncDelegate = null;
                                               };
                    rootScene.OpenPopupScene( popup );
                }
            }
        }

        /// <summary>
        /// Credits goldWon and marks the account data for saving. Clearing hasLastDayResults makes
        /// the following rebuild show the current league.
        /// </summary>
        private void ClaimResults() {
            rootScene.AccountData.Gold += (long)goldWon;
            rootScene.SaveAccountData = true;
            hasLastDayResults = false;


            // The rebuild waits for SwitchTiles to finish removing the cards.
            SwitchTiles( delegate { // Update Page once all cards are removed
                                     UpdatePageContent();
                                 } );
        }

        /// <summary>
        /// Only from pre-play state, this starts a random social level and then returns the page to
        /// its default state.
        /// </summary>
        protected override void StartPlaying() {
            if ( playPageState == PlayPageState.PrePlayState ) {
                rootScene.TryStartRandomSocialLevel( true, LevelType.Social );

                playPageState = PlayPageState.Default;
            }
        }

        /// <summary>
        /// Each call first clears the hint, the finger, and both element lists, so a step starts
        /// without leftovers from the previous one.
        /// </summary>
        private void SetupPageTutorial() {
            rootScene.TutorialHint.Close();
            rootScene.TutorialFinger.Stop();
            HighlightElements = null;
            ActiveInputElements = null;
            switch ( rootScene.AccountData.GetTutorialState( DynamicTutorialId.Social ) ) {
                // Steps 0 and 1 differ only in hint text. The own tile is made active, all four
                // buttons are hidden, and then Back and Continue are set up on the first and
                // fourth buttons. Input is limited to those two buttons, and the tile, hint and
                // both buttons are highlighted.
                case 0:
                    HighlightElements = new List<BaseElement>();
                    ActiveInputElements = new List<BaseElement>();

                    SetActiveTile( ownPlayerTile );
                    buttonBar[ 0 ].Visible = false;
                    buttonBar[ 1 ].Visible = false;
                    buttonBar[ 2 ].Visible = false;
                    buttonBar[ 3 ].Visible = false;
                    rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Back, 0 );
                    rootScene.SetupButton( buttonBar[ 3 ], ActionButtonState.Continue, 0 );

                    rootScene.TutorialHint.Show( Localization.Get( "tutorial_social_start" ) );
                    HighlightElements.Add( activeTile );
                    HighlightElements.Add( rootScene.TutorialHint );
                    HighlightElements.Add( buttonBar[ 0 ] );
                    HighlightElements.Add( buttonBar[ 3 ] );

                    ActiveInputElements.Add( buttonBar[ 0 ] );
                    ActiveInputElements.Add( buttonBar[ 3 ] );
                    break;
                case 1:
                    HighlightElements = new List<BaseElement>();
                    ActiveInputElements = new List<BaseElement>();

                    SetActiveTile( ownPlayerTile );
                    buttonBar[ 0 ].Visible = false;
                    buttonBar[ 1 ].Visible = false;
                    buttonBar[ 2 ].Visible = false;
                    buttonBar[ 3 ].Visible = false;
                    rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Back, 0 );
                    rootScene.SetupButton( buttonBar[ 3 ], ActionButtonState.Continue, 0 );

                    rootScene.TutorialHint.Show( Localization.Get( "tutorial_social_onwards" ) );
                    HighlightElements.Add( activeTile );
                    HighlightElements.Add( rootScene.TutorialHint );
                    HighlightElements.Add( buttonBar[ 0 ] );
                    HighlightElements.Add( buttonBar[ 3 ] );

                    ActiveInputElements.Add( buttonBar[ 0 ] );
                    ActiveInputElements.Add( buttonBar[ 3 ] );
                    break;
                case 2:
                    // Step 2 only shows a hint. The element lists stay null, so no highlight or
                    // input limit is set here.
                    rootScene.TutorialHint.Show( Localization.Get( "tutorial_social_challenge" ) );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tutorial cleanup runs only in tutorial mode. Notified tiles are removed in every case,
        /// so NotificationElements do not outlive the page.
        /// </summary>
        public override void Close() {
            base.Close();
            if ( TutorialMode ) {
                HighlightElements = null;
                ActiveInputElements = null;
                rootScene.TutorialFinger.Stop();
                rootScene.TutorialHint.Close();
            }
            foreach ( BaseTile tile in notifiedPlayerTiles ) {
                NotifiedElements.Remove( tile );
            }
            notifiedPlayerTiles.Clear();   
        }

        /// <summary>
        /// Always requests potions, boosters and items from the base class, whatever flags are
        /// passed. If enemy data is loaded, it then shows the enemy's potion count on the chosen
        /// enemy tile and adds one non-selectable tile per defense unit, indexed by its position in
        /// DefenseUnits.
        /// </summary>
        protected override void GeneratePrePlayTiles( TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true ) {
            base.GeneratePrePlayTiles( tileCache, true, true, true );
            if ( rootScene.SocialEnemyPlayer != null ) {
                if (currentEnemyTile != null) {
                    currentEnemyTile.HealthBuffCount = rootScene.SocialEnemyPlayer.SocialModePotions;
                    currentEnemyTile.ShowHealthBuffsForFame = true;
                    currentEnemyTile.Refresh();
                }
                for ( int i = 0; i < rootScene.SocialEnemyPlayer.DefenseUnits.Count; i++ ) {
                    System.Type unitType = rootScene.SocialEnemyPlayer.DefenseUnits[ i ].EnemyType;
                    ProgressData levelData = ProgressManager.Instance.GetProgressData( unitType );
                    DefenseEnemyTile t = tileCache.Get<DefenseEnemyTile>();
                    t.EnemyIndex = i;
                    t.Title = Localization.Get( "tilehead_elite" ) + "\\n" + Localization.Get( levelData.TitleI18nIdentifier );
                    t.ShowBareInfo( levelData.IconName, rootScene.SocialEnemyPlayer.DefenseUnits[ i ].Level );
                    t.Selectable = false;
                    cardPanel.AddContent( t );
                }
            }
        }
    }
}
