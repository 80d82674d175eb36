/*
 * Holds the client's friend list, its friend messages and the ladder characters of the selected
 * friend, and sends friend commands through a sync popup. Assigning Friends moves the player's own
 * entry out of the list into OwnInfo and raises RemoteInviteAvailable when any entry has a pending
 * invite. Assigning CurrentMessages records which senders have messages newer than the stored
 * account timestamp, then advances that timestamp and flags the account data for saving. The
 * lookup methods only read these lists. The command methods load the shared FriendSyncPopup with
 * commands, close any open popup and then open the sync popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Social.FriendSystem
{
    public class FriendContainer
    {
        public Friend OwnInfo { get; set; }

        private List<Friend> friends;
        private List<FriendMessage> currentMessages;
        private long currentFriendUserId;

        /// <summary>
        /// The getter replaces a null list with an empty one. The setter runs UpdateOwnFriendInfo,
        /// which removes the player's own entry from the assigned list object itself, not from a
        /// copy.
        /// </summary>
        public List<Friend> Friends
        {
            get
            {
                if (friends == null)
                {
                    friends = new List<Friend>();
                }
                return friends;
            }
            set
            {
                friends = value;
                UpdateOwnFriendInfo();
            }
        }

        /// <summary>
        /// The setter moves the stored timestamp forward, so assigning the same messages a second
        /// time records no new senders.
        /// </summary>
        public List<FriendMessage> CurrentMessages
        {
            get
            {
                return currentMessages;
            }
            set
            {
                currentMessages = value;
                UpdateMessageNotificationList();
            }
        }

        public List<LadderPlayer> CurrentFriendCharacters { get; set; }

        /// <summary>
        /// Recomputed on every read from the first ladder character, and -1 when that list is
        /// empty; the backing field only caches the last result.
        /// </summary>
        public long CurrentFriendUserId
        {
            get
            {
                if (CurrentFriendCharacters.Count > 0)
                {
                    currentFriendUserId = CurrentFriendCharacters[0].UserId;
                }
                else
                {
                    currentFriendUserId = -1;
                }
                return currentFriendUserId;
            }
        }

        public bool NeedSync { get; set; }

        /// <summary>
        /// True while any sender id is recorded; nothing in this class ever removes ids from
        /// UpdatedMessagesUserIds.
        /// </summary>
        public bool IsNotifierNecessary { get { return UpdatedMessagesUserIds.Count > 0; } }

        /// <summary>
        /// Only ever set to true; a later Friends assignment without pending invites leaves it
        /// true.
        /// </summary>
        public bool RemoteInviteAvailable { get; private set; }

        public List<long> UpdatedMessagesUserIds { get; private set; }

        public FriendContainer()
        {
            OwnInfo = new Friend();

            friends = new List<Friend>();
            currentMessages = new List<FriendMessage>();
            CurrentFriendCharacters = new List<LadderPlayer>();
            UpdatedMessagesUserIds = new List<long>();
            NeedSync = true;
        }

        private void UpdateMessageNotificationList()
        {
            // The time is taken before the scan, and it becomes the new threshold that the next
            // assignment compares against.
            DateTime timerStampTMP = DateTime.UtcNow;
            DateTime lastTimeStamp = Program.RootScene.AccountData.LastFriendMessageTimeStamp;
            foreach (FriendMessage message in CurrentMessages)
            {
                // The comparison is strict, so a message stamped exactly at the stored time is not
                // counted as new.
                if (message.Time > lastTimeStamp)
                {
                    if (!UpdatedMessagesUserIds.Contains(message.FromUserId))
                    {
                        UpdatedMessagesUserIds.Add(message.FromUserId);
                    }
                }
            }
            Program.RootScene.AccountData.LastFriendMessageTimeStamp = timerStampTMP;
            Program.RootScene.SaveAccountData = true;
        }

        /// <summary>
        /// Example: with [A, self, B(InvitePending)], OwnInfo becomes self, RemoteInviteAvailable
        /// turns true and the list ends as [A, B]. Removing after the loop keeps the indices valid
        /// during the scan, and if the own id appears twice only the last match is removed.
        /// </summary>
        private void UpdateOwnFriendInfo()
        {
            long ownUserId = Program.RootScene.AccountData.UserId;
            int ownFriendIndex = -1;
            for (int i = 0; i < Friends.Count; i++)
            {
                if (Friends[i].UserId == ownUserId)
                {
                    OwnInfo = Friends[i];
                    ownFriendIndex = i;
                }
                if (!RemoteInviteAvailable && Friends[i].State == FriendState.InvitePending)
                {
                    RemoteInviteAvailable = true;
                }
            }

            if (ownFriendIndex >= 0)
            {
                Friends.RemoveAt(ownFriendIndex);
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry with this id, or null when there is none.
        /// </summary>
        public Friend GetFriend(long friendUserId)
        {
            foreach (Friend friend in Friends)
            {
                if (friend.UserId == friendUserId)
                {
                    return friend;
                }
            }
            return null;
        }

        public bool IsFriendOfPlayer(long friendUserId)
        {
            Friend friend = GetFriend(friendUserId);
            return friend != null && friend.State == FriendState.Befriended;
        }

        /// <summary>
        /// Keeps messages in both directions between the player and this friend, in the order of
        /// CurrentMessages.
        /// </summary>
        public List<FriendMessage> GetMessagesFromFriend(long friendUserId)
        {
            List<FriendMessage> messages = new List<FriendMessage>();
            long ownUserId = Program.RootScene.AccountData.UserId;

            foreach (FriendMessage message in CurrentMessages)
            {
                if (message.FromUserId == ownUserId && message.ToUserId == friendUserId ||
                    message.FromUserId == friendUserId && message.ToUserId == ownUserId)
                {
                    messages.Add(message);
                }
            }

            return messages;
        }

        public List<long> GetFriendIds()
        {
            List<long> friendIds = new List<long>();
            foreach (Friend friend in Friends)
            {
                friendIds.Add(friend.UserId);
            }
            return friendIds;
        }

        /// <summary>
        /// An active popup is kept as the parent unless it is an AccountNamePopup, SyncPopup or
        /// FriendSyncPopup. Any active popup is closed before the sync popup opens.
        /// </summary>
        private void OpenSyncPopup(FriendSyncPopup syncPopup)
        {
            if (syncPopup != null)
            {
                syncPopup.ParentPopup = null;
                BasePopupScene popup = Program.RootScene.GetActivePopup();
                if (popup != null)
                {
                    if (!(popup is AccountNamePopup) && !(popup is SyncPopup) && !(popup is FriendSyncPopup))
                    {
                        syncPopup.ParentPopup = popup;
                    }
                    Program.RootScene.ClosePopupScene();
                }
                Program.RootScene.OpenPopupScene(syncPopup);
            }
        }

        public void GenericCommand(Command<FriendCommandType> command)
        {
            FriendSyncPopup syncPopup = Program.RootScene.GetUIInstance<FriendSyncPopup>();
            // Clearing first makes this command the only one the popup holds.
            syncPopup.ClearCommands();
            syncPopup.AddCommand(command);
            OpenSyncPopup(syncPopup);
        }

        public void CommandUpdateUserInfo(string accountName, ProfilePictureData pictureData)
        {
            FriendSyncPopup syncPopup = Program.RootScene.GetUIInstance<FriendSyncPopup>();
            // This call does not clear earlier commands, so this one is queued behind any still
            // pending, and ParentPopup is left as it was.
            syncPopup.AddCommand(new CommandTwo<FriendCommandType, string, ProfilePictureData>(FriendCommandType.SendUserInfo, accountName, pictureData));

            if (Program.RootScene.IsAnyPopupOpen())
            {
                Program.RootScene.ClosePopupScene();
            }
            Program.RootScene.OpenPopupScene(syncPopup);
        }

        public void CommandAddFriendByName(string friendName, BasePopupScene parentPopup)
        {
            FriendSyncPopup syncPopup = Program.RootScene.GetUIInstance<FriendSyncPopup>();
            syncPopup.ClearCommands();
            syncPopup.AddCommand(new CommandOne<FriendCommandType, string>(FriendCommandType.AddFriendByName, friendName));
            // The handler unhooks itself before calling OnBack, so it runs at most once. Only an
            // AddFriendPopup parent is marked as a success.
            syncPopup.SuccessSyncDelegate =
            delegate
            {
                syncPopup.SuccessSyncDelegate = null;
                syncPopup.OnBack(syncPopup);

                if (parentPopup is AddFriendPopup)
                {
                    (parentPopup as AddFriendPopup).State = AddFriendPopup.AddFriendState.Success;
                }
            };
            if (parentPopup is AddFriendPopup)
            {
                // A failure handler is only installed for an AddFriendPopup parent; any other
                // parent gets none here.
                syncPopup.FailureSyncDelegate =
                delegate
                {
                    syncPopup.FailureSyncDelegate = null;
                    (parentPopup as AddFriendPopup).State = AddFriendPopup.AddFriendState.Failure;
                };
            }

            if (parentPopup != null)
            {
                syncPopup.ParentPopup = parentPopup;
            }
            if (Program.RootScene.IsAnyPopupOpen())
            {
                Program.RootScene.ClosePopupScene();
            }
            Program.RootScene.OpenPopupScene(syncPopup);
        }
    }
}
