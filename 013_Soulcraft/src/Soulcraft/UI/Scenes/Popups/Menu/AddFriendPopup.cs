/*
 * Lets the player type a friend's account name and send an add-friend request, using the same
 * layout as the account name popup. The caller sets State before opening. Default clears the text
 * box and shows the default hint, while Success and Failure keep the text and show the matching
 * result hint. Tapping the text box opens the on-screen keyboard. When it returns, VerifiyInput
 * copies any non-empty text into friendNameToAdd, and SetupButtons enables or disables the send
 * button. OnSend passes that name and the popup itself to the friends container.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;

    [HideFromEditor]
    [UICache]
    public class AddFriendPopup : BasePopupScene
    {
        /// <summary>
        /// Result shown by the hint label; set by the caller and read by UpdateLayout when the
        /// popup opens.
        /// </summary>
        public enum AddFriendState
        {
            Default,
            Success,
            Failure,
        }

        private Label hintLabel;
        private TextBox accountNameTextBox;
        private Label accountNameBoxDescriptionLabel;
        private bool isInputVerified;
        /// <summary>
        /// Name that OnSend submits; empty when no non-empty text has been entered since the popup
        /// opened or the keyboard last returned.
        /// </summary>
        private string friendNameToAdd;

        public AddFriendState State { get; set; }

        public AddFriendPopup()
            : this(false)
        {
        }

        public AddFriendPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.BackButton | ButtonFlags.Right)
        {
        }

        public AddFriendPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Same content as the account name popup; AssignReferences finds the same three
            // controls by the same names.
            this.contentName = "AccountNamePopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.accountNameBoxDescriptionLabel = base.GetChild<Label>("AccountNameLabel", true);
            this.accountNameTextBox = base.GetChild<TextBox>("AccountNameTextbox", true);
            this.hintLabel = base.GetChild<Label>("AccountNameHintLabel", true);
        }

        public override void Open()
        {
            base.Open();
            // Reset on every open, so even when Success or Failure leaves the old text in the box,
            // sending needs a fresh keyboard entry.
            this.friendNameToAdd = "";
            this.isInputVerified = false;
            if (this.accountNameTextBox != null)
            {
                // Clearing all text box handlers before subscribing keeps reopening from stacking
                // keyboard handlers.
                this.accountNameTextBox.RemoveAllEventHandlers();
                this.accountNameTextBox.Released += OnInputToTextBox;
            }
            this.UpdateLayout();
            this.SetupButtons();
        }

        public override void Close()
        {
            base.Close();
            if (this.accountNameTextBox != null)
            {
                // Close drops every handler on the text box and the send button, not just the ones
                // this popup added.
                this.accountNameTextBox.RemoveAllEventHandlers();
            }
            if (this.buttonBar[0] != null)
            {
                this.buttonBar[0].RemoveAllEventHandlers();
            }
        }

        private void UpdateLayout()
        {
            this.HeaderText = Localization.Get("popuphead_add_friend", new string[0]);
            this.accountNameBoxDescriptionLabel.Text = Localization.Get("popuptext_add_friend_description", new string[0]);
            switch (this.State)
            {
                case AddFriendState.Default:
                    // Only the Default state clears the text box; after Success or Failure the
                    // previous entry stays visible next to the result hint.
                    if (this.accountNameTextBox != null)
                    {
                        this.accountNameTextBox.Text = "";
                    }
                    this.hintLabel.Text = Localization.Get("popuptext_add_friend_hint_default", new string[0]);
                    break;
                case AddFriendState.Success:
                    this.hintLabel.Text = Localization.Get("popuptext_add_friend_hint_success", new string[0]);
                    break;
                case AddFriendState.Failure:
                    this.hintLabel.Text = Localization.Get("popuptext_add_friend_hint_failure", new string[0]);
                    break;
            }
        }

        private void SetupButtons()
        {
            this.buttonBar[0].RemoveAllEventHandlers();
            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Read, 0, false);
            this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_send", new string[0]);
            this.buttonBar[0].Released += OnSend;
            // Unlike the account name popup, the send button is always shown and is only enabled
            // or disabled by the verified flag.
            this.buttonBar[0].Enable = this.isInputVerified;
            this.buttonBar[1].Visible = false;
            this.buttonBar[2].Visible = false;
        }

        private void OnInputToTextBox(BaseControl sender)
        {
            TextBox textBox;

            textBox = sender as TextBox;
            if (textBox != null)
            {
                this.rootScene.ShowKeyboard(
                    textBox,
                    () =>
                    {
                        // The flag is cleared first; VerifiyInput then sets it from the text, and
                        // SetupButtons updates the send button's enabled state.
                        this.isInputVerified = false;
                        this.VerifiyInput();
                        this.SetupButtons();
                    });
            }
        }

        private void VerifiyInput()
        {
            // Reset first, so an emptied text box also empties the name OnSend would use.
            this.friendNameToAdd = "";
            if (this.accountNameTextBox != null)
            {
                this.isInputVerified = (this.accountNameTextBox.Text.CompareTo("") != 0);
                if (this.isInputVerified)
                {
                    this.friendNameToAdd = this.accountNameTextBox.Text;
                }
            }
        }

        private void OnSend(BaseControl sender)
        {
            // Pressing send with no verified name sends nothing.
            if (this.friendNameToAdd.CompareTo("") != 0)
            {
                this.rootScene.FriendsContainer.CommandAddFriendByName(this.friendNameToAdd, this);
            }
        }
    }
}
