namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Popups.Base;

    /// <summary>
    /// The <c> MessageBoardPopup </c> base view for popups that openes a text board with a messages list and a write box.
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class MessageBoardPopup : BaseDetailPopup
    {
        /// <summary>
        /// The message text box.
        /// </summary>
        protected TextBox messageTextBox;

        /// <summary>
        /// The is message verified.
        /// </summary>
        protected bool isMessageVerified;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoardPopup"/> class.
        /// </summary>
        public MessageBoardPopup()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoardPopup"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        public MessageBoardPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button2 | ButtonFlags.Button3 | ButtonFlags.Button4)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoardPopup"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        /// <param name="setButtonFlags">
        /// The set button flags.
        /// </param>
        public MessageBoardPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // The layout is shared with another popup's content, so a child named ChatTextbox must
            // exist in it for messageTextBox to be found.
            this.contentName = "PotionDetails";
            // Double-click closing is off so taps on the text box don't dismiss the board.
            this.CloseOnDoubleClick = false;
        }

        /// <summary>
        /// Assigns the references.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.messageTextBox = this.GetChild<TextBox>("ChatTextbox", true);
        }

        /// <summary>
        /// Openes the popup.
        /// </summary>
        public override void Open()
        {
            base.Open();
            // Every open starts unverified, so the send button stays hidden until text has been
            // entered.
            this.isMessageVerified = false;
            if (this.messageTextBox != null)
            {
                this.messageTextBox.Visible = true;
                // Close removes this subscription, so Open and Close must stay paired or each
                // reopen adds another keyboard handler.
                this.messageTextBox.Released += this.OnEnterMessageToTextBox;
            }

            this.SetupButtons();
        }

        /// <summary>
        /// Closes popup, reseting changes applied while openining.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (this.messageTextBox != null)
            {
                // Clearing happens on close so a cached popup never shows the previous draft.
                this.messageTextBox.Text = string.Empty;
                this.messageTextBox.Released -= this.OnEnterMessageToTextBox;
            }
        }

        /// <summary>
        /// Setup the buttons.
        /// </summary>
        protected virtual void SetupButtons()
        {
            // The base hides the first three buttons; subclasses turn on the ones they need.
            this.buttonBar[0].Visible = false;
            this.buttonBar[1].Visible = false;
            this.buttonBar[2].Visible = false;
        }

        /// <summary>
        /// Activate the send button if input is as desired.
        /// </summary>
        protected virtual void VerifiyInput()
        {
            if (this.messageTextBox != null)
            {
                // Any non-empty text counts as valid, and whitespace alone passes.
                this.isMessageVerified =
                    !(this.messageTextBox.Text.CompareTo(string.Empty) == 0);
            }
        }

        /// <summary>
        /// Checks what sender and eventually starts input.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        protected virtual void OnEnterMessageToTextBox(BaseControl sender)
        {
            TextBox entryTextFiled = sender as TextBox;

            if (entryTextFiled != null)
            {
                // When the keyboard finishes, the text is checked again and a send is tried at
                // once; OnSendMessage itself ignores empty text.
                this.rootScene.ShowKeyboard(entryTextFiled, () => { this.isMessageVerified = false; this.VerifiyInput(); this.OnSendMessage(null); });
            }
        }

        /// <summary>
        /// Called when sending message button is pressed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        protected virtual void OnSendMessage(BaseControl sender)
        {
        }
    }
}
