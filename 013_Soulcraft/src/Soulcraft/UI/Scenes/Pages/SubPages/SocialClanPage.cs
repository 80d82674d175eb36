/*
 * Builds the clan tab of the social screen as a scrollable list of tiles and turns the selected
 * tile into action buttons and their clicks. Open may queue a friends-and-messages sync and then
 * calls UpdatePageContent. UpdatePageContent reuses the existing tiles through a TileCache and
 * picks what to add from the online state, the player's ladder, pending invites and whether the
 * player has a clan. SetupButtons gives each button an ActionState based on the active tile's type
 * and layout, and Button1Clicked acts on that same ActionState, so the two must be changed
 * together. Creating or joining a clan sets a command on ClanContainer.Commands and opens a
 * SyncPopup whose close rebuilds the page. Challenging a clan fetches the enemy fighters' data,
 * moves on to the pre-play stage, lists the enemy members there and starts a ClanWar survival
 * match.
 */
using System.Collections.Generic;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Achievements;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Scenes;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.Social.ClanSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;
using Soulcraft.Helpers; 
using Delta.Platforms.MonoDroid;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [HideFromEditor]
	[UICache]
    public class SocialClanPage : BaseSocialPage
    {
        /// <summary>
        /// The parameterless constructor passes false for constructFromContent.
        /// </summary>
        public SocialClanPage() : this(false) {}

        /// <summary>
        /// Names the panel that holds the tiles and the localization key for the page title, then
        /// registers this instance with HookManager under the SocialGuildsPage identifier.
        /// </summary>
        public SocialClanPage(bool constructFromContent) : base(constructFromContent)
        {
            this.contentName = "CardPanel";
            this.TitleIdentifier = "tab_social4"; //Clan

            HookManager.RegisterElement(UIElementIdentifier.SocialGuildsPage, this);
        }

        public override void Open()
        {
            base.Open();

            // The sync is queued only when the friends container flags itself as out of date and
            // the authenticator allows network use. The page is rebuilt right after, whether or
            // not a sync was queued.
            if (rootScene.FriendsContainer.NeedSync && rootScene.Authenticator.AllowNetworkOperation())
            {
                rootScene.FriendsContainer.GenericCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
            }

            this.UpdatePageContent();
        }

        /// <summary>
        /// Rebuilds the whole tile list from the containers on rootScene. Tiles appear in the order
        /// they are added, and one tile may be chosen for selection at the end.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            BaseTile tileToSelect = null;

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            // Moving the current tiles into the cache empties the panel before anything is added,
            // and lets each Get call hand back an already built tile of the requested type instead
            // of creating a new one.
            tileCache.MoveFromScrollablePanel(cardPanel);

            // When offline, the page holds only the offline hint tile. It returns before any tile
            // is selected, so the active tile is not changed here.
            if (!NetworkHelper.IsOnline())
            {
                HintTile hint = tileCache.Get<HintTile>();
                hint.Title = Localization.Get("tilehead_league_fail_offline");
                hint.SarielsHintText = Localization.Get("tilecontent_league_fail_offline");
                hint.ShowDetailsButton = false;
                cardPanel.AddContent(hint);

                return;
            }

            // Players on that ladder skip invites and clan content completely and see only the
            // explanation tile in its Cheater layout.
            if (rootScene.LadderContainer.OwnPlayer.LadderY != 8) // the public cheater ladder is not for clans
            {
                // Invitations are listed first, above the player's own clan or the ways to join one.
                if (rootScene.ClanContainer.Invites.Count > 0) // show invitations, if any
                {
                    foreach (Clan invite in rootScene.ClanContainer.Invites)
                    {
                        ClanInvitationTile inviteTile = tileCache.Get<ClanInvitationTile>();
                        inviteTile.DisplayClan = invite;
                        inviteTile.Refresh();
                        cardPanel.AddContent(inviteTile);
                    }
                }

                // A ClanId above zero counts as membership. Zero or a negative id, such as the -1
                // set on a clan being created, leads to the join and create tiles.
                bool playerHasClan = (rootScene.ClanContainer.OwnClan.ClanId > 0);
                if (playerHasClan)
                {
                    SetupClanContent(tileCache, ref tileToSelect);
                }
                else
                {
                    SetupNoClanContent(tileCache, ref tileToSelect);
                }
            }
            else
            { // the player is the cheater of the month
                ClanLeagueExplanationTile explanationTile = tileCache.Get<ClanLeagueExplanationTile>();
                explanationTile.Layout = ClanLeagueExplanationTile.LayoutType.Cheater;
                explanationTile.Refresh();
                cardPanel.AddContent(explanationTile);

                // Selecting the explanation tile makes SetupButtons offer only the Detail button.
                tileToSelect = explanationTile;
            }

            // The selection is applied only after every tile has been added to the panel.
            if (tileToSelect != null)
            {
                SetActiveTile(tileToSelect);
            }
        }

        /// <summary>
        /// Runs the base refresh first and then rebuilds the list with the same logic that Open
        /// uses.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            this.UpdatePageContent();
        }

        /// <summary>
        /// Adds a hint tile and then two ClanInfoTiles with no clan attached. Their AutoJoinClan
        /// and CreateClan layouts are what SetupButtons reads to show the join or create button.
        /// The auto-join tile is selected, so the join action is offered first.
        /// </summary>
        private void SetupNoClanContent(TileCache<BaseTile> tileCache, ref BaseTile tileToSelect)
        {
            HintTile supportACLanTile = tileCache.Get<HintTile>();
            supportACLanTile.Title = Localization.Get("tilehead_sariel_join_clan");
            supportACLanTile.SarielsHintText = Localization.Get("tilecontent_sariel_join_clan");
            supportACLanTile.ShowDetailsButton = false;
            cardPanel.AddContent(supportACLanTile);

            ClanInfoTile joinClanTile = tileCache.Get<ClanInfoTile>();
            joinClanTile.LayoutType = ClanTextTile.TileTextType.AutoJoinClan;
            joinClanTile.DisplayClan = null;
            joinClanTile.ShowDetailsButton = false;
            cardPanel.AddContent(joinClanTile);
            tileToSelect = joinClanTile;

            ClanInfoTile CreateClanTile = tileCache.Get<ClanInfoTile>();
            CreateClanTile.LayoutType = ClanTextTile.TileTextType.CreateClan;
            CreateClanTile.DisplayClan = null;
            CreateClanTile.ShowDetailsButton = false;
            cardPanel.AddContent(CreateClanTile);
        }

        /// <summary>
        /// Adds the player's clan, the chat teaser, the league explanation and then one league tile
        /// per clan. The own-clan tile uses the Undefined layout, which SetupButtons treats as the
        /// player's clan: Edit for the leader and Detail for everyone else. The chat teaser is the
        /// tile selected.
        /// </summary>
        private void SetupClanContent(TileCache<BaseTile> tileCache, ref BaseTile tileToSelect)
        {
            ClanInfoTile ownClanTile = tileCache.Get<ClanInfoTile>();
            ownClanTile.LayoutType = ClanTextTile.TileTextType.Undefined;
            ownClanTile.DisplayClan = rootScene.ClanContainer.PlayerClan;
            ownClanTile.ShowDetailsButton = false;
            cardPanel.AddContent(ownClanTile);

            ClanTextTile chatTile = tileCache.Get<ClanTextTile>();
            chatTile.LayoutType = ClanTextTile.TileTextType.ChatTeaser;
            chatTile.Refresh();
            cardPanel.AddContent(chatTile);
            tileToSelect = chatTile;

            ClanLeagueExplanationTile explanationTile = tileCache.Get<ClanLeagueExplanationTile>();
            explanationTile.Layout = ClanLeagueExplanationTile.LayoutType.Default;
            explanationTile.Refresh();
            cardPanel.AddContent(explanationTile);

            // Ranks follow the order of ClanContainer.Clans, starting at 1. For example, the third
            // clan in that list shows rank 3.
            int rank = 1;
            foreach (Clan clan in rootScene.ClanContainer.Clans)
            {
                ClanLeagueTile clanTile = tileCache.Get<ClanLeagueTile>();
                // The player's clan is found by ClanId, and its list entry is replaced by the
                // PlayerClan object for display.
                if (clan.ClanId == rootScene.ClanContainer.PlayerClan.ClanId)
                {
                    // for safety reasons, always use the latest info from your own clan
                    clanTile.DisplayClan = rootScene.ClanContainer.PlayerClan;
                }
                else
                {
                    clanTile.DisplayClan = clan;
                }
                clanTile.ClanLeagueRank = rank;
                clanTile.ShowRank = true;
                clanTile.Refresh();
                cardPanel.AddContent(clanTile);

                rank++;
            }
        }

        protected override void SetupButtons()
        {
            base.SetupButtons();

            // Buttons are only reworked when playPageState differs from the enum's default value.
            // Every button is hidden first, so any button not set up below stays hidden.
            if (playPageState != default(PlayPageState))
            {
                for (int i = 0; i < buttonBar.Count; i++)
                {
                    buttonBar[i].Visible = false;
                }

                // At most the matching cast is non-null. If a tile were to match more than one of
                // these types, the order of the else-if chain below decides which branch runs.
                ClanTextTile currentClanChatTile = activeTile as ClanTextTile;
                ClanInfoTile clanInfoTile = activeTile as ClanInfoTile;
                ClanLeagueTile targetClanInfoTile = activeTile as ClanLeagueTile;
                ClanInvitationTile clanInviteTile = activeTile as ClanInvitationTile;
                ClanLeagueExplanationTile explanationTile = activeTile as ClanLeagueExplanationTile;

                if (currentClanChatTile != null)
                {
                    // Only the ChatTeaser layout gets a button; any other text-tile layout leaves
                    // the bar empty.
                    switch (currentClanChatTile.LayoutType)
                    {
                        case ClanTextTile.TileTextType.ChatTeaser:
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Read, 0, false);
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_chat");
                            break;
                    }
                }
                else if (clanInfoTile != null)
                {
                    switch (clanInfoTile.LayoutType)
                    {
                        case ClanTextTile.TileTextType.AutoJoinClan:
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.ClanJoin, 0, false);
                            break;
                        case ClanTextTile.TileTextType.CreateClan:
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.ClanCreate, 0, false);
                            break;
                        case ClanTextTile.TileTextType.Undefined:
                            // Edit is offered only when both the account's user id and the current
                            // character id match the clan leader. Any other member of the same
                            // account, or another user, gets Detail instead.
                            if (rootScene.ClanContainer.PlayerClan.Leader.UserId == rootScene.AccountData.UserId && rootScene.ClanContainer.PlayerClan.Leader.CharacterId == rootScene.Player.PlayerId)
                            {
                                rootScene.SetupButton(buttonBar[0], ActionButtonState.Rename, 0, false);
                                buttonBar[0].ButtonLabel.Text = Localization.Get("button_edit");
                            }
                            else
                            {
                                rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0, false);
                            }
                            break;
                    }
                }
                else if (targetClanInfoTile != null)
                {
                    // Button index 3 is the one handled by Button4Clicked.
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0, false);

                    // The challenge button appears only for a clan that is not already challenged
                    // and is not the player's own, compared by OwnClan's id.
                    if (!targetClanInfoTile.AlreadyChallenged && targetClanInfoTile.DisplayClan.ClanId != rootScene.ClanContainer.OwnClan.ClanId)
                    {
                        rootScene.SetupButton(buttonBar[3], ActionButtonState.Challenge, 0, false);
                    }
                }
                else if (clanInviteTile != null)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0, false);
                }
                else if (explanationTile != null)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0, false);
                }
            }
        }

        /// <summary>
        /// Acts on the ActionState that SetupButtons gave the pressed button, and only in the
        /// Default play state. Each case checks the active tile's type again before acting. The
        /// base handler runs afterwards in every case.
        /// </summary>
        protected override void Button1Clicked(BaseControl sender)
        {
            ActionButton button = sender as ActionButton;
            if (button != null && this.playPageState == PlayPageState.Default)
            {
                switch(button.ActionState)
                {
                    case ActionButtonState.Read://Chat
                        ClanTextTile ownClanChatBoard = activeTile as ClanTextTile;
                        if (ownClanChatBoard != null)
                        {
                            // A cloned tile with the ClanInfo layout becomes the chat popup's left
                            // card, so it does not take the list's own tile out of the panel.
                            ClanTextTile chatBoardCard = rootScene.GetClonedTile<ClanTextTile>();
                            chatBoardCard.LayoutType = ClanTextTile.TileTextType.ClanInfo;
                            chatBoardCard.DisplayClan = rootScene.ClanContainer.PlayerClan;
                            chatBoardCard.Refresh();

                            ClanChatBoardPopup chatBoard = rootScene.GetUIInstance<ClanChatBoardPopup>();
                            chatBoard.DisplayClan = rootScene.ClanContainer.PlayerClan;
                            chatBoard.LeftCard = chatBoardCard;

                            // Only one popup is shown at a time, so any open popup is closed
                            // before the chat board opens.
                            if (rootScene.IsAnyPopupOpen())
                            {
                                rootScene.ClosePopupScene();
                            }
                            rootScene.OpenPopupScene(chatBoard);
                        }
                        break;

                    //Action Button
                    case ActionButtonState.ClanCreate:
                        ClanInfoTile createClanInfoTile = activeTile as ClanInfoTile;
                        if (createClanInfoTile != null && createClanInfoTile.LayoutType == ClanTextTile.TileTextType.CreateClan)
                        {
                            Clan createdClan = new Clan();
                            // The default name is the localized word for clan, a space and the
                            // player's name. The description starts empty and the picture index
                            // comes from RandomHelper.RandomInt(20).
                            createdClan.Name = Localization.Get("clan") + " " + rootScene.Player.Name;
                            createdClan.Description = "";
                            createdClan.PictureIndex = RandomHelper.RandomInt(20);
                            rootScene.ClanContainer.Commands.JoinClan = createdClan;
                            // The id is set to -1 on the object already stored as JoinClan, so the
                            // value sent with the command is -1 whatever Clan's constructor sets.
                            rootScene.ClanContainer.Commands.JoinClan.ClanId = -1;

                            // The command is only stored on the container here. The SyncPopup
                            // opened next runs the sync, and the page rebuilds when it closes.
                            SyncAndRefresh();
                        }
                        break;

                    case ActionButtonState.ClanJoin:
                        ClanInfoTile joinClanInfoTile = activeTile as ClanInfoTile;
                        if (joinClanInfoTile != null && joinClanInfoTile.LayoutType == ClanTextTile.TileTextType.AutoJoinClan)
                        {
                            // Sets the auto-join request, then syncs and rebuilds in the same way
                            // as the create case.
                            rootScene.ClanContainer.Commands.AutoJoinClan = true;
                            SyncAndRefresh();
                        }
                        break;

                    // Each tile type that offers Detail is checked in turn, and the one that
                    // matches opens its own details with this page as the owner.
                    case ActionButtonState.Detail://Details
                        ClanLeagueTile targetClanInfoTile = activeTile as ClanLeagueTile;
                        if (targetClanInfoTile != null)
                        {
                            targetClanInfoTile.OpenDetails(this);
                        }

                        ClanInvitationTile clanInviteTile = activeTile as ClanInvitationTile;
                        if (clanInviteTile != null)
                        {
                            clanInviteTile.OpenDetails(this);
                        }

                        ClanLeagueExplanationTile explanationTile = activeTile as ClanLeagueExplanationTile;
                        if (explanationTile != null)
                        {
                            explanationTile.OpenDetails(this);
                        }

                        ClanInfoTile clanInfoTile = activeTile as ClanInfoTile;
                        if (clanInfoTile != null)
                        {
							clanInfoTile.OpenDetails(this);
                        }
                        break;

                    case ActionButtonState.Rename://Edit
                        // The leader check from SetupButtons is repeated at click time, so Edit
                        // works only while the player is still the leader.
                        if (rootScene.ClanContainer.PlayerClan.Leader.UserId == rootScene.AccountData.UserId && rootScene.ClanContainer.PlayerClan.Leader.CharacterId == rootScene.Player.PlayerId)
                        {
                            // As with the chat board, a cloned tile showing the player's clan is
                            // handed to the management popup as its left card.
                            ClanInfoTile editClanInfoTile = rootScene.GetClonedTile<ClanInfoTile>();
                            editClanInfoTile.DisplayClan = rootScene.ClanContainer.PlayerClan;
                            editClanInfoTile.Refresh();

                            ClanManagementPopup clanManagement = rootScene.GetUIInstance<ClanManagementPopup>();
                            clanManagement.LeftCard = editClanInfoTile;

							if (this.rootScene.IsAnyPopupOpen())
							{
								this.rootScene.ClosePopupScene();
							}
							this.rootScene.OpenPopupScene(clanManagement);
                        }
                        break;
                }
            } 

            base.Button1Clicked(sender);
        }

        /// <summary>
        /// Handles the Challenge button set up on button index 3. The base handler runs first, and
        /// the challenge also needs the authenticator to allow network use.
        /// </summary>
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            ClanLeagueTile targetClanInfoTile = activeTile as ClanLeagueTile;
            if (targetClanInfoTile != null && rootScene.Authenticator.AllowNetworkOperation())
            {
                // The enemy clan is set before the members are read, because the loop reads them
                // back through CurrentEnemyClan.FightingClan.
                rootScene.SetEnemyClan(targetClanInfoTile.DisplayClan);

                // The map is keyed by user id, so Add throws if the member list holds the same
                // user id twice.
                var clanFighterIds = new Dictionary<long, int>(); //user id, char id
                foreach (ClanMember clanMember in rootScene.CurrentEnemyClan.FightingClan.ClanMembers)
                {
                    clanFighterIds.Add(clanMember.UserId, clanMember.CharacterId);
                }

                SyncPopup syncPopup = rootScene.GetUIInstance<SyncPopup>();
                // The fetch request is set up on the popup before the delegates are attached and
                // before the popup is opened.
                syncPopup.GetClanFightPlayerData(clanFighterIds);
                syncPopup.SuccessSyncDelegate = delegate
                                                                  {
                                                                      // Data is applied only once the fetched list holds
                                                                      // one entry per requested fighter. Otherwise nothing
                                                                      // happens and the delegate stays attached. On a
                                                                      // match the shared list is cleared and the delegate
                                                                      // removes itself before the page moves on to the
                                                                      // pre-play stage.
                                                                      if(rootScene.ClanFightersDataList.Count == clanFighterIds.Count)
                                                                      {
                                                                          rootScene.CurrentEnemyClan.SetPlayerData(rootScene.ClanFightersDataList);
                                                                          rootScene.ClanFightersDataList.Clear();
                                                                          syncPopup.SuccessSyncDelegate = null;
                                                                          this.DecideOnPrePlayState();
                                                                      }
                                                                  };
                // On failure an info message is shown, and the delegate removes itself so a later
                // use of the popup does not show it again.
                syncPopup.FailedSyncDelegate = delegate
                                                                 {
                                                                     rootScene.ShowMessageBox(Localization.Get("messageheader_info"),
                                                                                                              Localization.Get("messagetext_failed_to_get_player_data"),
                                                                                                              MessageBoxPopup.MessageButton.OK);
                                                                     syncPopup.FailedSyncDelegate = null;
                                                                 };
                if (this.rootScene.IsAnyPopupOpen())
                {
                    this.rootScene.ClosePopupScene();
                }
                this.rootScene.OpenPopupScene(syncPopup);
            }
        }

        /// <summary>
        /// Clears the popup's success and failure delegates, so handlers left from a challenge
        /// fetch do not run for this sync. It then opens the popup. Unlike the other popup openings
        /// on this page, it does not close an open popup first.
        /// </summary>
        private void SyncAndRefresh()
        {
            SyncPopup syncPopup = this.rootScene.GetUIInstance<SyncPopup>();
            syncPopup.FailedSyncDelegate = null;
            syncPopup.SuccessSyncDelegate = null;
            syncPopup.CloseDelegate = delegate
                                                       {
                                                          // The close delegate removes itself before
                                                          // rebuilding, so later uses of the shared popup do
                                                          // not refresh this page again. The page is then
                                                          // refreshed and rebuilt again through SwitchTiles.
                                                          syncPopup.CloseDelegate = null;
                                                          RefreshPageContent();
                                                          SwitchTiles(UpdatePageContent);
                                                       };

            rootScene.OpenPopupScene(syncPopup);
        }

        /// <summary>
        /// Starts only from the enum's default state. It builds a random survival match for the
        /// player's level as a ClanWar level, then sets the state to Default.
        /// </summary>
        protected override void StartPlaying()
        {
            if (playPageState == default(PlayPageState))
            {
                rootScene.TryStartSurvivalChallenge(SurvivalMatchData.CreateRandomForLevel(rootScene.Player.Level), Soulcraft.Level.LevelType.ClanWar);
                playPageState = PlayPageState.Default;
            }
        }

        /// <summary>
        /// Puts one member tile for each enemy fighter above the tiles added by the base method.
        /// This happens only when an enemy clan is set and has members. The base call receives only
        /// the cache, so its flags keep their default values.
        /// </summary>
        protected override void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
        {
            if (rootScene.CurrentEnemyClan != null && rootScene.CurrentEnemyClan.FightingClan.ClanMembers.Count > 0)
            {
                //Show Player...
                foreach (ClanMember clanMember in rootScene.CurrentEnemyClan.FightingClan.ClanMembers)
                {
                    ClanMemberTile clanMemberTile = tileCache.Get<ClanMemberTile>();
                    clanMemberTile.Member = clanMember;
                    clanMemberTile.Refresh();
                    cardPanel.AddContent(clanMemberTile);
                }
            }

            base.GeneratePrePlayTiles(tileCache);
        }
    }
}
