using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using System.Collections.Generic;
using Soulcraft.Helpers;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// This page displays a list of friends and friend-requests. It also has a button to disable/enable accepting friend requests.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class SocialFriendsPage : BaseSocialPage
    {
        /// <summary>
        /// Parameterless constructor builds the page in code; the chained constructor does the
        /// shared setup.
        /// </summary>
        public SocialFriendsPage() : this(constructFromContent: false) { }

        public SocialFriendsPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "CardPanel";

            TitleIdentifier = "tab_social2";

            BaseElement.HookManager.RegisterElement(UIElementIdentifier.SocialFriendsPage, this);
        }

        public override void Open()
        {
            // Unlike the challenge page, the base opens before the sync request, and the content
            // is then rebuilt at once from cached data.
            base.Open();

            if (rootScene.FriendsContainer.NeedSync && rootScene.Authenticator.AllowNetworkOperation())
            {
                rootScene.FriendsContainer.GenericCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
            }

            // The list is rebuilt here with the current data, without waiting for the sync to
            // finish.
            UpdatePageContent();
        }

        public override void RefreshPageContent()
        {
            base.RefreshPageContent();

            UpdatePageContent();
        }

        public override void UpdatePageContent()
        {
            // The base update runs first; the cards are then collected and rebuilt from the cache.
            base.UpdatePageContent();

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            // handle no internet connection
            if (!NetworkHelper.IsOnline())
            {
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.Title = Localization.Get("tilehead_league_fail_offline");
                hintTile.SarielsHintText = Localization.Get("tilecontent_friend_fail_offline");
                hintTile.ShowDetailsButton = false;
                cardPanel.AddContent(hintTile);
            }
            else
            {
                HintTile addFriendHintTile = tileCache.Get<HintTile>();
                addFriendHintTile.Title = Localization.Get("tilehead_social_friend_invite");
                addFriendHintTile.SarielsHintText = Localization.Get("tilecontent_social_friend_invite");
                addFriendHintTile.SarielsPopupHeaderText = Localization.Get("popuphead_social_friend_invite");
                addFriendHintTile.SarielsPopupLongText = Localization.Get("popuptext_social_friend_invite");
                cardPanel.AddContent(addFriendHintTile);

                // The player's own entry is always the first card after the invite hint.
                FriendTile ownTile = tileCache.Get<FriendTile>();
                ownTile.DisplayFriend = rootScene.FriendsContainer.OwnInfo;
                ownTile.Refresh();
                cardPanel.AddContent(ownTile);

                // Requests are inserted at the front and accepted friends appended at the end.
                // Requests therefore come first, in reverse list order, and friends follow in list
                // order.
                List<FriendTile> enqueuedFriendTiles = new List<FriendTile>();
                foreach (var friend in rootScene.FriendsContainer.Friends)
                {
                    // Blacklisted entries are never shown.
                    if (friend.State != FriendState.Blocked)
                    {
                        FriendTile friendTile = tileCache.Get<FriendTile>();
                        friendTile.DisplayFriend = friend;
                        friendTile.Refresh();

                        if (friend.State == FriendState.InvitePending)
                        {
                            enqueuedFriendTiles.Insert(0, friendTile);
                            // Pending requests always get the notification mark; accepted friends
                            // get it only when they have unread messages.
                            BaseElement.NotifiedElements.Add(friendTile);
                        }
                        else if (friend.State == FriendState.YouAreInvited)
                        {
                            enqueuedFriendTiles.Insert(0, friendTile);
                        }

                        if (friend.State == FriendState.Befriended)
                        {
                            enqueuedFriendTiles.Add(friendTile);

                            if (rootScene.FriendsContainer.UpdatedMessagesUserIds.Contains(friend.UserId))
                            {
                                BaseElement.NotifiedElements.Add(friendTile);
                            }
                        }
                    }
                }

                foreach (var tile in enqueuedFriendTiles)
                {
                    cardPanel.AddContent(tile);
                }

                // Resets the selection to the invite hint on every rebuild, so the Befriend button
                // is set up.
                SetActiveTile(addFriendHintTile);
            }
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // Buttons depend on the active tile, so they are rebuilt on every change of selection.
            SetupButtons();
        }

        protected override void SetupButtons()
        {
            // Every button is hidden first, so only the buttons set up below stay visible.
            HideAllButtons();

            if (playPageState == PlayPageState.PrePlayState)
            {
                base.SetupButtons();
            }
            else
            {
                FriendTile displayedFriend = activeTile as FriendTile;
                HintTile howToFriendTile = activeTile as HintTile;

                // The player's own tile gets no friend actions.
                if (displayedFriend != null && displayedFriend.DisplayFriend.UserId != rootScene.AccountData.UserId)
                {
                    switch (displayedFriend.DisplayFriend.State)
                    {
                        case FriendState.Befriended:
                            // chat
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Read, 0, false);
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_chat");

                            // show gears
                            rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail, 0, false);
                            buttonBar[1].ButtonLabel.Text = Localization.Get("tab_main2");

                            // remove from friends
                            rootScene.SetupButton(buttonBar[2], ActionButtonState.Unfriend, 0, false);
                            break;
                        case FriendState.YouAreInvited:
                            // chat
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Read, 0, false);
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_chat");
                            // Chat and details are shown for invites but disabled until the invite
                            // is accepted.
                            buttonBar[0].Enable = false;

                            // show gears
                            rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail, 0, false);
                            buttonBar[1].ButtonLabel.Text = Localization.Get("tab_main2");
                            buttonBar[1].Enable = false;

                            // cancel invite
                            rootScene.SetupButton(buttonBar[2], ActionButtonState.No, 0, false);
                            buttonBar[2].ButtonLabel.Text = Localization.Get("button_cancel");
                            break;
                        case FriendState.InvitePending:
                            // The Owned state doubles as the accept button; clicking it sends
                            // AddFriend.
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Owned, 0, false);
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_craft_accept");

                            // decline request
                            rootScene.SetupButton(buttonBar[1], ActionButtonState.No, 0, false);
                            break;
                    }
                }

                // The Befriend button needs a connection even while the hint tile is selected.
                if (howToFriendTile != null && NetworkHelper.IsOnline())
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Befriend, 0, true);
                }
            }
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    case ActionButtonState.Read:
                        FriendTile friendTile = activeTile as FriendTile;
                        if (friendTile != null)
                        {
                            friendTile.OpenDetails(this);

                            // Opening the chat clears the unread mark for that friend, both the id
                            // and the tile notification.
                            if (rootScene.FriendsContainer.UpdatedMessagesUserIds.Contains(friendTile.DisplayFriend.UserId))
                            {
                                rootScene.FriendsContainer.UpdatedMessagesUserIds.Remove(friendTile.DisplayFriend.UserId);
                                BaseElement.NotifiedElements.Remove(friendTile);
                            }
                        }
                        break;
                    case ActionButtonState.Befriend:
                        AddFriendPopup popup = rootScene.GetUIInstance<AddFriendPopup>();
                        popup.State = AddFriendPopup.AddFriendState.Default;

                        // close current popup if open
                        if (rootScene.IsAnyPopupOpen())
                        {
                            rootScene.ClosePopupScene();
                        }

                        rootScene.OpenPopupScene(popup);
                        break;
                    case ActionButtonState.Owned:
                        FriendTile pendingTile = activeTile as FriendTile;
                        if (pendingTile != null)
                        {
                            rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.AddFriend, pendingTile.DisplayFriend.UserId));
                        }
                        break;
                }
            }
        }

        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    case ActionButtonState.Detail:
                        FriendTile friendTile = activeTile as FriendTile;
                        if (friendTile != null)
                        {
                            // A sync is skipped when the friend's characters are already the
                            // current ones; otherwise they are fetched first and the overview
                            // opens on success.
                            if (friendTile.DisplayFriend.UserId != rootScene.FriendsContainer.CurrentFriendUserId)
                            {
                                SyncPopup overviewPopup = rootScene.GetUIInstance<SyncPopup>();

                                overviewPopup.GetFriendCharacters(friendTile.DisplayFriend.UserId);
                                overviewPopup.FailedSyncDelegate = null;
                                overviewPopup.SuccessSyncDelegate = delegate
                                {
                                    // The success handler clears itself before closing the sync
                                    // popup, so it cannot run a second time.
                                    overviewPopup.SuccessSyncDelegate = null;

                                    overviewPopup.OnBack(overviewPopup);

                                    OpenFriendOverviewPopup();
                                };

                                overviewPopup.CloseDelegate = null;

                                // close current popup if open
                                if (rootScene.IsAnyPopupOpen())
                                {
                                    rootScene.ClosePopupScene();
                                }

                                rootScene.OpenPopupScene(overviewPopup);
                            }
                            else
                            {
                                OpenFriendOverviewPopup();
                            }
                        }

                        break;
                    // On button 2 the No state declines a pending request; it sends the same
                    // RemoveFriend as cancel and unfriend.
                    case ActionButtonState.No:
                        FriendTile pendingTile = activeTile as FriendTile;
                        if (pendingTile != null)
                        {
                            rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.RemoveFriend, pendingTile.DisplayFriend.UserId));
                        }
                        break;
                }
            }
        }

        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    // On button 3 the No state cancels an outgoing invite.
                    case ActionButtonState.No:
                        FriendTile invitedTile = activeTile as FriendTile;
                        if (invitedTile != null)
                        {
                            rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.RemoveFriend, invitedTile.DisplayFriend.UserId));
                        }
                        break;
                    case ActionButtonState.Unfriend:
                        FriendTile acceptedFriendTile = activeTile as FriendTile;
                        if (acceptedFriendTile != null)
                        {
                            rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.RemoveFriend, acceptedFriendTile.DisplayFriend.UserId));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the character overview of the current friend, closing any popup that is open
        /// first.
        /// </summary>
        private void OpenFriendOverviewPopup()
        {
            FriendCharacterOverviewPopup popup = rootScene.GetUIInstance<FriendCharacterOverviewPopup>();

            // close current popup if open
            if (rootScene.IsAnyPopupOpen())
            {
                rootScene.ClosePopupScene();
            }

            rootScene.OpenPopupScene(popup);
        }
    }
}
