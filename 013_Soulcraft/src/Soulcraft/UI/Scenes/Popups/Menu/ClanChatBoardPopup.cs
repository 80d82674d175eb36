namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Soulcraft.Social.ClanSystem;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;

    /// <summary>
    /// The <c> ClanChatBoardPopup </c> is the view for popups that openes a multiline list with cachted panel items.
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class ClanChatBoardPopup : MessageBoardPopup
    {
        /// <summary>
        /// Gets or sets the clan.
        /// </summary>
        /// <value>
        /// The display clan.
        /// </value>
        public Clan DisplayClan { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClanChatBoardPopup"/> class.
        /// </summary>
        public ClanChatBoardPopup()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClanChatBoardPopup"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        public ClanChatBoardPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button2 | ButtonFlags.Button3 | ButtonFlags.Button4)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClanChatBoardPopup" /> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        /// <param name="setButtonFlags">
        /// The set button flags.
        /// </param>
        public ClanChatBoardPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
        }

        /// <summary>
        /// Openes the popup and shows all info and buttons.
        /// </summary>
        public override void Open()
        {
            base.Open();

            this.HeaderText = Localization.Get("popuphead_clan_chat");
            this.DetailText = this.CreateBoardMessages();
        }

        /// <summary>
        /// Inherited. Setup the buttons for this popup.
        /// </summary>
        protected override void SetupButtons()
        {
            base.SetupButtons();

            this.buttonBar[0].RemoveAllEventHandlers();
            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Read);
            this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_send");
            this.buttonBar[0].Released += this.OnSendMessage;
            // The send button shows only after input has passed the check.
            this.buttonBar[0].Visible = this.isMessageVerified;
        }

        /// <summary>
        /// Creates the string of all messages, where every of them ends with a \n.
        /// </summary>
        /// <returns>
        /// messages seperated by \n.
        /// </returns>
        private string CreateBoardMessages()
        {
            string chatMessages = string.Empty;

            foreach (ClanMessage note in this.rootScene.ClanContainer.OwnClan.Messages)
            {
                // This appends a literal backslash and n, not a newline, which the label
                // presumably turns into line breaks; messages are read from the own clan rather
                // than DisplayClan.
                chatMessages += note.FromName + ": " + note.Message + "\\n";
            }

            int lastMessageIndex = this.rootScene.ClanContainer.OwnClan.Messages.Count;
            if (lastMessageIndex > 0)
            {
                // Saving the newest message's time marks every shown message as read; an empty
                // list leaves the stored stamp unchanged.
                this.rootScene.Player.LastClanMessageTimeStamp = this.rootScene.ClanContainer.OwnClan.Messages[lastMessageIndex - 1].Time;
                this.rootScene.SaveAccountData = true;
            }

            if (chatMessages.CompareTo(string.Empty) == 0)
            {
                // An empty board shows a localized placeholder instead of blank text.
                chatMessages = Localization.Get("empty_chat");
            }

            return chatMessages;
        }

        /// <summary>
        /// Inherited method. Apply changing to visibility of send button if input is as desired.
        /// </summary>
        protected override void VerifiyInput()
        {
            base.VerifiyInput();
            // Checking the text again also updates the send button's visibility.
            this.buttonBar[0].Visible = this.isMessageVerified;
        }

        /// <summary>
        /// Inherited method. Called when sending message button is pressed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        protected override void OnSendMessage(BaseControl sender)
        {
            if (this.isMessageVerified
                && this.messageTextBox != null)
            {
                // The message carries both account and character ids, so a player's characters are
                // kept apart.
                var messageToSend = new ClanMessage(this.rootScene.Player.Name, this.messageTextBox.Text, this.rootScene.AccountData.UserId, this.rootScene.Player.PlayerId);
                // Setting the command queues it; the sync popup opened below is what sends it.
                this.rootScene.ClanContainer.Commands.WriteMessage = messageToSend;

                var syncPopup = this.rootScene.GetUIInstance<SyncPopup>();
                syncPopup.OpenDelegate = null;
                syncPopup.SuccessSyncDelegate = null;
                syncPopup.CloseDelegate = p =>
                    {
                        // The close callback clears itself because the sync popup is shared and
                        // must not reopen this board for other callers.
                        syncPopup.CloseDelegate = null;
                        this.messageTextBox.Text = string.Empty;
                        this.isMessageVerified = false;
                        if (this.rootScene.IsAnyPopupOpen())
                        {
                            this.rootScene.ClosePopupScene();
                        }

                        // Reopening runs Open again, which rebuilds the message list with the
                        // just-sent message.
                        this.rootScene.OpenPopupScene(this);
                    };

                // Only one popup is shown at a time, so this board closes before the sync popup
                // opens.
                if (this.rootScene.IsAnyPopupOpen())
                {
                    this.rootScene.ClosePopupScene();
                }

                this.rootScene.OpenPopupScene(syncPopup);
            }
        }
    }
}
