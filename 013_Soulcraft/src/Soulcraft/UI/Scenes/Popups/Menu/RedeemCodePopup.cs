/*
 * Lets the player type a redeem code and submit it through the left card. Open resets the text box
 * and verification state, binds the text box so a tap opens the keyboard, and Close unbinds it.
 * After each keyboard entry the text is validated and the buttons are rebuilt, so the redeem
 * button is enabled only for valid input. Redeeming passes the stored code to the tile, closes the
 * popup and switches to the gold packs shop.
 */
using System;
using System.Text.RegularExpressions;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    [HideFromEditor]
    public class RedeemCodePopup : BaseDetailPopup
    {
        private TextBox codeTextBox;
        private Label descriptionHintLabel;
        /// <summary>
        /// Set by VerifiyInput and read by SetupButtons and OnRedeem. It is reset on every open, so
        /// the redeem button starts disabled.
        /// </summary>
        private bool isInputVerified;
        /// <summary>
        /// The uppercased code saved at verification time; it is empty whenever the input is not
        /// valid.
        /// </summary>
        private string verifiedCode;

        public RedeemCodePopup() : this(false)
        {
        }

        public RedeemCodePopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Back)
        {
        }

        public RedeemCodePopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "RedeemCodePopup";
            CloseOnDoubleClick = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            codeTextBox = GetChild<TextBox>("ClanDescriptionTextbox", true);
            descriptionHintLabel = GetChild<Label>("ClanDescriptionHintLabel", true);

        }

        public override void Open()
        {
            base.Open();

            HeaderText = Localization.Get("popuphead_redeem_code");

            if (codeTextBox != null)
            {
                codeTextBox.Text = "";
                // Open subscribes and Close unsubscribes, so the two must stay paired or one tap
                // would open the keyboard several times.
                codeTextBox.Released += OnEnterCodeToTextBox;
            }

            isInputVerified = false;
            verifiedCode = "";

            descriptionHintLabel.Text = Localization.Get("popuptext_redeem_description");

            SetupButtons();
        }

        public override void Close()
        {
            base.Close();

            if (codeTextBox != null)
            {
                codeTextBox.Released -= OnEnterCodeToTextBox;
            }
        }

        #region private methods

        private void SetupButtons()
        {
            // Cleared before binding, because this runs again after every keyboard entry.
            buttonBar[0].RemoveAllEventHandlers();
            rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
            buttonBar[0].ButtonLabel.Text = Localization.Get("button_redeem");
            buttonBar[0].Released += OnRedeem;
            // The redeem button's enabled state follows the latest verification result.
            buttonBar[0].Enable = isInputVerified;

            rootScene.SetupButton(buttonBar[3], ActionButtonState.Back, 0, false);
        }

        private void OnEnterCodeToTextBox(BaseControl sender)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                // Once input finishes, the text is verified first and the buttons are rebuilt
                // afterwards, so Enable reflects the new text.
                rootScene.ShowKeyboard(textBox, () =>
                {
                    VerifiyInput();
                    SetupButtons();
                });
            }
        }

        /// <summary>
        /// Accepts only exactly 16 characters of digits or A–Z after uppercasing. For example,
        /// "ab12cd34ef56gh78" becomes "AB12CD34EF56GH78" and passes, while 15 characters, spaces or
        /// dashes fail. Empty text skips the check and stays unverified.
        /// </summary>
        private void VerifiyInput()
        {
            isInputVerified = false;
            verifiedCode = "";

            if (codeTextBox.Text.CompareTo("") != 0)
            {
                string usedInput = codeTextBox.Text.ToUpper();

                Regex regex = new Regex("^[0-9A-Z]{16}$");                
                isInputVerified = regex.Match(usedInput).Success;

                if (isInputVerified)
                {
                    verifiedCode = usedInput;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void OnRedeem(BaseControl sender)
        {
            // Checked again here because handlers can still run while the button state lags
            // behind.
            if (isInputVerified)
            {
                RedeemCodeTile RedeemCodeTile = LeftCard as RedeemCodeTile;
                if (RedeemCodeTile != null) 
                {
                    // Redeems the code saved at verification time, not the text box's current
                    // contents.
                    RedeemCodeTile.RedeemCode(verifiedCode);

                    // close popup and go to shop
                    if (rootScene.IsAnyPopupOpen())
                    {
                        rootScene.ClosePopupScene();
                    }

                    // switch to shop tab
                    rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
                }
            }
        }

        #endregion
    }
}
