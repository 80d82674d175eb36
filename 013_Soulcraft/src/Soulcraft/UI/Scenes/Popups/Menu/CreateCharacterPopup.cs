/*
 * Asks for the character's name in a text box and stores the trimmed name on the Player, flagging
 * account data for saving. Open fills the box and hooks the Back and Continue buttons; releasing
 * the box opens the on-screen keyboard. Close drops the box's handler and clears
 * ForceCharacterNaming. ForceCharacterNaming blocks Back. IsTutorialNaming makes Back switch to
 * the shapes page, and makes a confirmed name also set the Initial tutorial state to 1 and enable
 * shapes.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Hooks;
    using Soulcraft.UI.Notifications.Tutorial;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;

    /// <summary>
    /// Names the played character, with its card beside the name box. In the tutorial the hero
    /// just chosen is named; ForceCharacterNaming leaves no way out but giving a name.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class CreateCharacterPopup : BaseDetailPopup
    {
        /// <summary>
        /// Found in AssignReferences. If the layout has no AccountNameTextbox it stays null: Open
        /// then skips it, and every confirm is refused as if the name were empty.
        /// </summary>
        private TextBox nameTextBox;

        /// <summary>
        /// The popup can only be left by naming the character.
        /// </summary>
        public bool ForceCharacterNaming { get; set; }

        /// <summary>
        /// The hero was just chosen in the tutorial; going back returns to the heroes.
        /// </summary>
        public bool IsTutorialNaming { get; set; }

        public CreateCharacterPopup()
            : this(false)
        {
        }

        public CreateCharacterPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Left | ButtonFlags.RightCenter)
        {
            this.contentName = "AccountNamePopup";
            this.CloseOnDoubleClick = false;
            HookManager.RegisterElement(UIElementIdentifier.MainPage_CharacterPopup, this);
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.nameTextBox = this.GetChild<TextBox>("AccountNameTextbox", true);
        }

        public override void Open()
        {
            base.Open();
            this.HeaderText = Localization.Get("popuphead_name_character");
            this.DetailText = Localization.Get("popuptext_name_character");

            if (this.nameTextBox != null)
            {
                // Starts from the current name, or empty when there is no Player, so a rename
                // edits the old name.
                this.nameTextBox.Text = this.Player != null ? this.Player.Name : "";
                this.nameTextBox.Released += this.OnInputToTextbox;
            }

            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Back, 0, false);
            this.buttonBar[0].Released += this.OnBack;
            this.rootScene.SetupButton(this.buttonBar[2], ActionButtonState.Continue, 0, true);
            this.buttonBar[2].Released += this.OnNameConfirmed;
        }

        public override void Close()
        {
            base.Close();
            if (this.nameTextBox != null)
            {
                this.nameTextBox.Released -= this.OnInputToTextbox;
            }
            // Cleared on every close, so a caller must set it again before each opening that must
            // not be left unnamed; IsTutorialNaming is not cleared here.
            this.ForceCharacterNaming = false;
        }

        public override void OnBack(BaseControl sender)
        {
            // Returning before base.OnBack keeps the popup open, so only a valid name leaves it.
            if (this.ForceCharacterNaming)
            {
                return;
            }

            base.OnBack(sender);

            if (this.IsTutorialNaming)
            {
                this.rootScene.SwitchTab(typeof(ShapesMainPage), typeof(ShapesPage));
            }
        }

        private void OnInputToTextbox(BaseControl sender)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                this.rootScene.ShowKeyboard(textBox);
            }
        }

        private void OnNameConfirmed(BaseControl sender)
        {
            // Whitespace-only names count as empty: "  " trims to "" and brings up the info
            // message, leaving the popup open.
            if (this.nameTextBox == null || this.nameTextBox.Text.Trim() == "")
            {
                this.rootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_name_character"), MessageBoxPopup.MessageButton.OK);
                return;
            }

            this.Player.Name = this.nameTextBox.Text.Trim();
            this.rootScene.SaveAccountData = true;
            if (this.IsTutorialNaming)
            {
                this.rootScene.AccountData.SetTutorialState(DynamicTutorialId.Initial, 1);
                // The shapes page is updated before ClosePopupScene, so it already shows the
                // enabled shapes when the popup is gone.
                ShapesPage shapesPage = this.rootScene.GetUIInstance<ShapesPage>();
                shapesPage.EnableShapesAfterTutorial();
                shapesPage.UpdatePageContent();
            }
            this.rootScene.ClosePopupScene();
        }
    }
}
