/*
 * Lets the player enter an account name and submit it with the picture already stored for their
 * own ladder entry. Open fills the localized texts, resets the verified flag and subscribes to the
 * text box, so a tap opens the on-screen keyboard. When the keyboard returns, the input is checked
 * again and the button bar is rebuilt. The send button appears only while the text box holds a
 * non-empty name. Close removes the text box handler that Open added, so each open has one
 * handler.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using System;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;

    [HideFromEditor]
    [UICache]
    public class AccountNamePopup : BasePopupScene
    {
        private Label accountHintLabel;
        private Label accountNameDescriptionLabel;
        private TextBox accountNameTextBox;
        /// <summary>
        /// True only if the text box held non-empty text at the last check; SetupButtons reads it
        /// to decide whether the send button is shown.
        /// </summary>
        private bool isInputVerified;

        public AccountNamePopup()
            : this(false)
        {
        }

        public AccountNamePopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.BackButton | ButtonFlags.Right)
        {
        }

        public AccountNamePopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Name of the content layout the popup is built from; AssignReferences looks up its
            // two labels and the text box by name inside it.
            this.contentName = "AccountNamePopup";
            this.CloseOnDoubleClick = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.accountHintLabel = base.GetChild<Label>("AccountNameHintLabel", true);
            this.accountNameTextBox = base.GetChild<TextBox>("AccountNameTextbox", true);
            this.accountNameDescriptionLabel = base.GetChild<Label>("AccountNameLabel", true);
        }

        public override void Open()
        {
            base.Open();
            this.HeaderText = Localization.Get("popuphead_accountname_info", new string[0]);
            this.accountHintLabel.Text = Localization.Get("popuptext_accountname_info", new string[0]);
            this.accountNameDescriptionLabel.Text = Localization.Get("popuptext_accountname_description", new string[0]);
            // Each open starts unverified, so the send button stays hidden until the player has
            // entered a name through the keyboard.
            this.isInputVerified = false;
            if (this.accountNameTextBox != null)
            {
                this.accountNameTextBox.Released += OnInputToTextbox;
            }
            this.SetupButtons();
        }

        public override void Close()
        {
            base.Close();
            if (this.accountNameTextBox != null)
            {
                this.accountNameTextBox.Released -= OnInputToTextbox;
            }
        }

        private void SetupButtons()
        {
            // SetupButtons runs again after every keyboard input, so the old handlers are cleared
            // first and the send handler does not stack.
            this.buttonBar[0].RemoveAllEventHandlers();

            this.buttonBar[0].Visible = false;
            this.buttonBar[1].Visible = false;
            this.buttonBar[2].Visible = false;

            // With unverified input, all three bar buttons stay hidden.
            if (this.isInputVerified)
            {
                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Read, 0, false);
                this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_send", new string[0]);
                this.buttonBar[0].Released += OnSendUpdateInfo;
            }
        }

        private void VerifiyInput()
        {
            if (this.accountNameTextBox != null)
            {
                // Any non-empty text counts as valid; an empty string gives false.
                this.isInputVerified = (this.accountNameTextBox.Text.CompareTo("") != 0);
                this.SetupButtons();
            }
        }

        private void OnInputToTextbox(BaseControl sender)
        {
            TextBox textBox;

            textBox = sender as TextBox;
            if (textBox != null)
            {
                // The callback runs when keyboard input ends. It clears the flag before checking
                // again, so a true from an earlier entry cannot outlive an emptied text box.
                this.rootScene.ShowKeyboard(textBox, () =>
                {
                    this.isInputVerified = false;
                    this.VerifiyInput();
                });
            }
        }

        private void OnSendUpdateInfo(BaseControl sender)
        {
            if (this.isInputVerified && this.accountNameTextBox != null)
            {
                // Sends the typed name with the player's existing ladder picture; the popup is not
                // closed here.
                this.rootScene.FriendsContainer.CommandUpdateUserInfo(this.accountNameTextBox.Text, this.rootScene.LadderContainer.OwnLadderPlayer.PictureData);
            }
        }

        public override void OnBack(BaseControl sender)
        {
            // Backing out closes the popup and then switches to the home sub page of the main
            // page.
            this.rootScene.ClosePopupScene();
            this.rootScene.SwitchTab(typeof(UI.Scenes.Pages.MainPages.MainPage), typeof(UI.Scenes.Pages.SubPages.MainHomePage));
        }
    }
}
