/*
 * Runs the account registration form with email, password, confirmation and a terms checkbox.
 * OnRegister validates the form on the UI side, then does sign-in and registration on a
 * thread-pool worker while input is blocked. The worker records the outcome in executeBack and
 * switchTabOnBack. Tick picks these up on the next update, closes the popup through OnBack and,
 * after a success, opens the main home page. A gamepad moves a selection index over the four
 * controls, and GetActiveElement and RegisterGamepadHandlers map the selected control.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Authentication;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using System;
using System.Threading;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class RegisterAccountPopup : BasePopupScene
    {
        private CheckBox acceptTermsCB;
        private TextBox emailTextbox;
        private TextBox passwordTextbox;
        private TextBox confirmPasswordTextbox;

        /// <summary>
        /// Set by the registration worker when it finishes and cleared by Tick. It carries the "go
        /// back now" signal from the worker thread to the update loop.
        /// </summary>
        private bool executeBack;
        /// <summary>
        /// Set only when the server confirms the registration. Tick then also switches to the main
        /// home page.
        /// </summary>
        private bool switchTabOnBack;

        /// <summary>
        /// Index of the control selected by gamepad: 0 email, 1 password, 2 confirmation, 3 terms
        /// checkbox. It starts on the checkbox.
        /// </summary>
        private int selectedGamepadLayer;

        public RegisterAccountPopup() : this(false) { }

        public RegisterAccountPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Left | ButtonFlags.Right)
        {
            contentName = "RegisterScreen";
            selectedGamepadLayer = 3;
        }

        public override void Open()
        {
            base.Open();

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released += OnBack;
            }
            if (buttonBar[1] != null)
            {
                buttonBar[1].Released += OnReadTerms;
            }
            if (buttonBar[3] != null)
            {
                // OnBack is detached from slot 3 before OnRegister is attached, so if both had
                // been subscribed, a press there only registers.
                buttonBar[3].Released -= OnBack;
                buttonBar[3].Released += OnRegister;
                // An auto-created account shows a Register button; an account that already has
                // credentials shows Rename.
                if (rootScene.Authenticator.LoginData.AutoCreated)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Register, 0, false);
                } else
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Rename, 0, true);
                }
            }

            // The form is cleared on every Open, so entries and old outcome flags never carry over
            // to the next showing.
            acceptTermsCB.SetChecked(false);
            emailTextbox.Text = "";
            passwordTextbox.Text = "";
            confirmPasswordTextbox.Text = "";

            executeBack = false;
            switchTabOnBack = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            emailTextbox = GetChild<TextBox>("EmailTextbox", true);
            // The email field accepts up to 32 characters. The two password fields below accept up
            // to 22.
            emailTextbox.LimitedVisibleCharacterCount = 32;
            emailTextbox.LimitedCharacterCount = 32;
            emailTextbox.FontSize = 32;
            emailTextbox.Released += OpenKeyboard;
            passwordTextbox = GetChild<TextBox>("PasswordTextbox", true);
            passwordTextbox.LimitedVisibleCharacterCount = 22;
            passwordTextbox.LimitVisibleCharacters = true;
            passwordTextbox.LimitedCharacterCount = 22;
            passwordTextbox.Released += OpenKeyboard;
            confirmPasswordTextbox = GetChild<TextBox>("ConfirmTextbox", true);
            confirmPasswordTextbox.LimitedVisibleCharacterCount = 22;
            confirmPasswordTextbox.LimitedCharacterCount = 22;
            confirmPasswordTextbox.LimitVisibleCharacters = true;
            confirmPasswordTextbox.Released += OpenKeyboard;
            acceptTermsCB = GetChild<CheckBox>("AcceptCheckbox", true);
        }

        /// <summary>
        /// Closes this popup before opening the terms popup, which is fetched from the UI cache and
        /// needs AssignReferences before it is shown.
        /// </summary>
        private void OnReadTerms(BaseElement sender)
        {
            rootScene.ClosePopupScene();

            TermsPopup termsPopup = Program.RootScene.GetUIInstance<TermsPopup>();
            termsPopup.AssignReferences();

            rootScene.OpenPopupScene(termsPopup);
        }

        /// <summary>
        /// Checks run in order: terms accepted, email format, non-empty password, matching
        /// confirmation. The first failure shows an info box and stops. A mismatch also clears both
        /// password fields.
        /// </summary>
        private void OnRegister(BaseElement sender)
        {
            if (!acceptTermsCB.IsChecked)
            {
                rootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_accept_terms"), MessageBoxPopup.MessageButton.OK);
                return;
            }
            string email = emailTextbox.Text.ToLower();
            string password = passwordTextbox.Text;

            RegexHelper regex = new RegexHelper();
            if (!regex.IsValidEmail(email))
            {
                rootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_invalid_email"), MessageBoxPopup.MessageButton.OK);
                return;
            }

            if (passwordTextbox.Text == "")
            {
                rootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_enter_password"), MessageBoxPopup.MessageButton.OK);
                return;
            }

            if (passwordTextbox.Text != confirmPasswordTextbox.Text)
            {
                rootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_passwords_donotmatch"), MessageBoxPopup.MessageButton.OK);
                passwordTextbox.Text = "";
                confirmPasswordTextbox.Text = "";
                return;
            }

            // Input is blocked and a wait notification shown until the worker finishes. The flags
            // are cleared so Tick cannot act before the worker's result exists.
            HandleInput = false;
            executeBack = false;
            switchTabOnBack = false;
            rootScene.ShowWaitNotification(true);

            ThreadPool.QueueUserWorkItem(delegate (object s)
            {
                bool hasCreatedAccount = false;

                // Signs in with the current stored login first. Registration is sent over the
                // client this sign-in returns.
                AuthenticationResult result = rootScene.Authenticator.SignIn();

                if (result.SuccessedSignIn)
                {
                    LoginData loginData = rootScene.Authenticator.LoginData;
                    // Only this SHA-512 value, computed from the email, the password and the
                    // client realm, is sent and stored. The plain password is not passed on.
                    string hashedEMail = Encryption.Sha512Hash(email, password, SCClient.Realm);
                    result.Client.SendRegisterAccount(email, hashedEMail, AuthenticationLoginMode.Soulcraft);
                    // Waits at most NetworkHelper.DefaultTimeout for the server. A timeout or a
                    // refusal goes to the error branch.
                    if (result.Client.BlockUntilRegisteringAccount(NetworkHelper.DefaultTimeout))
                    {
                        // Only converting an auto-created account grants 16 gold and logs the
                        // tracking event. RegisterConfirmedPopup later shows this same 16 as added
                        // gold.
                        if (loginData.AutoCreated)
                        {

                            rootScene.AccountData.Gold += 16;

                            Delta.Utilities.Tracker.Tracker.Instance.TrackEvent(10, rootScene.Player.Level, 0, Helpers.TrackingHelper.RegisterTypeToParam1(AuthenticationLoginMode.Soulcraft));
                            
                            hasCreatedAccount = true;
                        }
                        // The login switches to the new credentials on any confirmed registration,
                        // including renaming an existing account.
                        loginData.Username = email;
                        loginData.HashedPassword = hashedEMail;
                        loginData.AutoCreated = false;

                        rootScene.AccountData.Username = email;

                        this.switchTabOnBack = true;
                    }
                    else
                    {
                        // The client's status text is used as a localization key for the error
                        // message.
                        rootScene.ShowMessageBox(Localization.Get("messageheader_error"), Localization.Get(result.Client.StatusText), MessageBoxPopup.MessageButton.OK);
                    }
                }
                else
                {
                    rootScene.ShowMessageBox(Localization.Get("messageheader_error"), Localization.Get(rootScene.Authenticator.ErrorText), MessageBoxPopup.MessageButton.OK);
                }
                // The client is disposed on every path where sign-in produced one.
                if (result.Client != null)
                {
                    result.Client.Dispose();
                    result.Client = null;
                }
                rootScene.HideWaitNotification(true);

                // executeBack is set on success and failure alike, so Tick always closes the popup
                // afterwards. Input is re-enabled and both account and login data are marked for
                // saving.
                executeBack = true;
                HandleInput = true;
                rootScene.SaveAccountData = true;
                rootScene.SaveAuthenticator = true;
                
                // For a newly converted account the worker itself closes the popup, switches to
                // the home page and opens the confirmation popup.
                if(hasCreatedAccount)
                {
                    rootScene.ClosePopupScene();
                    rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));

                    RegisterConfirmedPopup registerConfirmedPopup = rootScene.GetUIInstance<RegisterConfirmedPopup>();
                    registerConfirmedPopup.AssignReferences();
                    rootScene.OpenPopupScene(registerConfirmedPopup);
                }
            });
        }

        /// <summary>
        /// Tick consumes executeBack once, clearing it first so the back action is not repeated on
        /// later ticks.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();
            if (executeBack)
            {
                executeBack = false;
                OnBack(this);
                if (switchTabOnBack)
                {
                    rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
                }
            }
        }

        private void OpenKeyboard(BaseControl sender)
        {
            if (sender != null)
            {
                rootScene.ShowKeyboard(sender as TextBox);
            }
        }

        /// <summary>
        /// A stick past 0.75 in the negative direction on either axis selects the next control;
        /// past +0.75 selects the previous. A diagonal such as (-0.8, 0.9) triggers both, next and
        /// then previous.
        /// </summary>
        public override void HandleGamepadMovement(Point stickValue)
        {
            if (stickValue.X <= -0.75f || stickValue.Y <= -0.75f)
            {
                SelectNextLayer();
            }
            if (stickValue.X >= 0.75f || stickValue.Y >= 0.75f)
            {
                SelectPrevLayer();
            }
        }
        public override void SelectNextCard()
        {
            SelectNextLayer();
        }
        public override void SelectPrevCard()
        {
            SelectPrevLayer();
        }

        private void SelectNextLayer()
        {
            // Next wraps around: from 3 it goes back to 0.
            selectedGamepadLayer = (selectedGamepadLayer + 1) % 4;
        }
        private void SelectPrevLayer()
        {
            // Previous stops at 0 instead of wrapping: from 0 it stays 0.
            selectedGamepadLayer = Math.Max(0, selectedGamepadLayer - 1);
        }

        /// <summary>
        /// Any index outside 0–3 yields null. The two selection methods keep the index inside that
        /// range.
        /// </summary>
        public override BaseControl GetActiveElement()
        {
            switch(selectedGamepadLayer)
            {
                case 0: return emailTextbox;
                case 1: return passwordTextbox;
                case 2: return confirmPasswordTextbox;
                case 3: return acceptTermsCB.CheckboxButton;
            }
            return null;
        }

        /// <summary>
        /// Left-stick press and Start both activate the selected control. For the checkbox, the
        /// input hint is placed on the checkbox itself rather than on the inner button that gets
        /// activated.
        /// </summary>
        public override void RegisterGamepadHandlers()
        {
            base.RegisterGamepadHandlers();
            BaseControl activeElement = GetActiveElement();

            CommandManager.Instance.GamePadControlMapping.Add(Delta.InputSystem.Buttons.GamePadButton.GamePadLeftStickPressed, activeElement);
            CommandManager.Instance.GamePadControlMapping.Add(Delta.InputSystem.Buttons.GamePadButton.GamePadStart, activeElement);

            if (selectedGamepadLayer == 3)
            {
                BaseElement.InputNotificationElements.Add(acceptTermsCB, UIGamepadHandler.ActionButtonMaterials[9]);
            } else
            {
                BaseElement.InputNotificationElements.Add(activeElement, UIGamepadHandler.ActionButtonMaterials[9]);
            }
        }
    }
}
