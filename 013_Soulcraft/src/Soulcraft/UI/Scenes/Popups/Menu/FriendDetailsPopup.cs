/*
 * Shows the chat history with one friend and offers buttons to send a message and to remove the
 * friend. Open resets message verification, builds the history text and sets up the buttons. The
 * send button's visibility follows isMessageVerified, which VerifiyInput refreshes. Sending and
 * removing both go through FriendsContainer.GenericCommand as typed commands carrying the friend's
 * UserId.
 */
using System;

using Delta;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;

using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Tracker;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor()]
    [UICache()]
    public class FriendDetailsPopup : MessageBoardPopup
    {
        public Friend DisplayFriend { get; set; }
        public FriendDetailsPopup() : this(false) {}
        public FriendDetailsPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Message | ButtonFlags.Close) {}
        public FriendDetailsPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags) { }

        #region Open Popup
        public override void Open()
        {
            base.Open();
            // Verification is reset on each Open, so text from an earlier opening cannot be sent
            // until it is verified again.
            isMessageVerified = false;

            HeaderText = Localization.Get("popuphead_friend_chat");
            DetailText = CreateBoardMessages();
            SetupButtons();
        }

        protected override void SetupButtons()
        {
            base.SetupButtons();

            // DisplayFriend must be set before Open, because it is read here without a null check.
            // The buttons are set up only for a befriended user other than the account owner.
            if (DisplayFriend.UserId != rootScene.AccountData.UserId && DisplayFriend.State == FriendState.Befriended)
            {
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Read, (SecureLong)0, false);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_send");
                buttonBar[0].Released += OnSendMessage;
                buttonBar[0].Visible = isMessageVerified;

                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Unfriend, (SecureLong)0, false);
                buttonBar[1].Released += OnRemoveFriend;
            }
        }

        /// <summary>
        /// Each message adds "FromName: Message" followed by the literal two-character sequence
        /// backslash n. For example, two messages give "A: hi\nB: ok\n".
        /// </summary>
        private string CreateBoardMessages()
        {
            string detailText = "";
            if (DisplayFriend != null)
            {
                foreach (FriendMessage message in rootScene.FriendsContainer.GetMessagesFromFriend(DisplayFriend.UserId))
                {
                    detailText += message.FromName + ": " + message.Message + "\\n";
                }
            }

            // With no messages, or no DisplayFriend, the localized empty-chat text is shown
            // instead.
            if (detailText.CompareTo("") == 0)
            {
                detailText = Localization.Get("empty_chat");
            }
            return detailText;
        }
        #endregion

        #region Button Logic
        private void OnRemoveFriend(BaseControl sender)
        {
            rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.RemoveFriend, DisplayFriend.UserId));
        }
        #endregion

        #region Text Actions
        protected override void VerifiyInput()
        {
            base.VerifiyInput();
            // This keeps the send button's visibility in step with the result of the base
            // verification.
            buttonBar[0].Visible = isMessageVerified;
        }

        private void OnChat(BaseControl sender)
        {
            TextBox box = sender as TextBox;

            if (box != null)
            {
                // When the keyboard callback runs, the message is marked unverified and verified
                // again, which also updates the send button.
                rootScene.ShowKeyboard(box, delegate()
                {
                    isMessageVerified = false;
                    VerifiyInput();
                });
            }
        }
        protected override void OnSendMessage(BaseControl sender)
        {
            // Nothing is sent unless the text is verified, the text box exists and a friend is
            // set. The message carries the friend's UserId and the text box contents.
            if (isMessageVerified && messageTextBox != null)
            {
                if (DisplayFriend != null)
                {
                    FriendMessage message = new FriendMessage(DisplayFriend.UserId, messageTextBox.Text);
                    rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, FriendMessage>(FriendCommandType.WriteMessage, message));
                }  
            }
        }

        #endregion
    }
}
