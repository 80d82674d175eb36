/*
 * Lets a player who is already signed in, guest or not, attach an e-mail address and password to
 * that account. The create handler checks the form on the UI thread. A worker thread then
 * authenticates with the current LoginData, sends the registration and, on success, rewrites the
 * stored login and account data. BlockInput is raised while that thread runs, and Update draws the
 * animated "Saving" material in the bottom-right corner during that time. The scene leaves through
 * BackExecute once registration succeeds.
 */
using System;
using System.Threading;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Soulcraft.UI.Checkboxes;
using Soulcraft.UI.Textboxes;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Application = BralaVan.Application;
using Rectangle = Delta.Utilities.Datatypes.Rectangle;
using BralaVan;
using HoneyTracks;
using AccountData = Soulcraft.Player.AccountData;
namespace Soulcraft.Scenes
{
    /// <summary>
    /// Registers an e-mail account on top of the currently logged-in session, then clears the
    /// stored guest credentials when that session was the guest account.
    /// </summary>
    internal class AccountCreationScene : SoulcraftScene
    {
        /// <summary>
        /// Animated indicator for a registration request in flight; it is drawn by Update rather
        /// than being a child element of the scene.
        /// </summary>
        private Material2DColored ioEffect;
        private Rectangle ioEffectDrawArea;
        private Textbox emailTextbox;
        private Textbox passwordTextbox;
        private Textbox confirmPasswordTextbox;
        private Checkbox acceptQuaraLinTermsCheckbox, acceptZenlevelTermsCheckbox;

        public AccountCreationScene() : base(Scenes.AccountCreationScene)
        {
            // Load builds the child elements from the named layout; the GetChild lookups below
            // rely on it, and an "as" cast yields null for a missing or differently typed element,
            // so the event hookups would then throw.
            Load("CreateAccountScene");

            ioEffect = new Material2DColored("Saving") {DrawLayer = RenderLayer.Overlay};

            // Each side is 0.6 * 0.125 = 0.075 screen units; the top-left corner is moved 1.5
            // sizes (0.1125) in from the bottom-right, so the icon stops 0.0375 short of both
            // screen edges.
            Size size = new Size(0.6f * 0.125f, 0.6f * 0.125f);
            ioEffectDrawArea = new Rectangle(Screen.Area.BottomRight - (Point) (size * 1.5f), size);

            Button createButton = GetChild("createButton") as Button;
            createButton.Clicked += CreateButton_Clicked;

            emailTextbox = GetChild("emailTextbox") as Textbox;
            passwordTextbox = GetChild("passwordTextbox") as Textbox;
            confirmPasswordTextbox = GetChild("confirmPasswordTextbox") as Textbox;

            acceptQuaraLinTermsCheckbox = GetChild("acceptQuaraLinTermsCheckbox") as Checkbox;
            // Clicking the first checkbox's label opens the terms page in a browser; the second
            // checkbox gets no handler.
            acceptQuaraLinTermsCheckbox.LabelClicked += AcceptPolicyButton_Clicked;
            acceptZenlevelTermsCheckbox = GetChild("acceptZenlevelTermsCheckbox") as Checkbox;
        }

        public override void Preload()
        {
            base.Preload();

            if (ioEffect != null)
            {
                // The indicator material is preloaded so it is ready the first time input is
                // blocked.
                Preloader.PreloadMaterial(ioEffect.Name);
            }
        }

        public override void Open()
        {
            base.Open();
            // The form is reset every time the scene opens; the second terms checkbox is hidden
            // here, and only the first one is checked during validation.
            acceptQuaraLinTermsCheckbox.IsChecked = false;
            acceptZenlevelTermsCheckbox.IsChecked = false;
            acceptZenlevelTermsCheckbox.Visible = false;
            emailTextbox.Text = "";
            passwordTextbox.Text = "";
            confirmPasswordTextbox.Text = "";
        }

        protected override void Update()
        {
            base.Update();

            // The indicator is drawn only while the scene is active, a request holds BlockInput
            // and no overlay scene is open on top.
            if (IsActive && BlockInput && OverlayScenes.Length == 0)
            {
                if (ioEffect != null)
                {
                    ioEffect.Draw(ioEffectDrawArea);
                }
            }
        }

        private void CreateButton_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
            // Every check runs even after one fails, so a single click can raise several info
            // boxes; the flag only decides whether the request is sent.
            bool continueCreating = true;

            if (!acceptQuaraLinTermsCheckbox.IsChecked)
            {
                MessageBox.Show("Info", "Please be sure to accept the terms, conditions and privacy policy!",
                                                 MessageButton.OK);
                continueCreating = false;
            }

            // The address is lower-cased before validation, and this lower-cased form becomes both
            // the new username and the hash input, as LoginScene also lower-cases before hashing.
            string email = emailTextbox.Text.ToLower();
            if (!new RegexHelper().IsValidEmail(email))
            {
                MessageBox.Show("Info", "An invalid character was found in your e-mail adress.",
                                                 MessageButton.OK);
                continueCreating = false;
            }

            if (passwordTextbox.Text == "")
            {
                MessageBox.Show("Info", "Please enter a password!",
                                                 MessageButton.OK);
                continueCreating = false;
            }

            // A mismatch clears both password boxes so the user has to enter the pair again.
            if (passwordTextbox.PasswordText != confirmPasswordTextbox.PasswordText)
            {
                MessageBox.Show("Info",
                                                 "Your password does not confirm. Please reenter!",
                                                 MessageButton.OK);
                passwordTextbox.Text = "";
                confirmPasswordTextbox.Text = "";
                continueCreating = false;
            }


            if (continueCreating)
            {
                // BlockInput stays set until the worker thread's last statement, which resets it
                // after success and after either error.
                BlockInput = true;

                // Stopping before starting restarts the indicator animation from its beginning.
                ioEffect.StopAnimation();
                ioEffect.StartAnimation(true);

                Thread thread =
                    new Thread(
                        () =>
                        {
                           
                              
                            // The connection authenticates as the user who is logged in now, so
                            // the registration is sent within that existing session; the final
                            // false sits where LoginScene passes its createGuestAccount flag.
                            LoginData userData = MasterScene.LoginData;
                            SCClient serverClient = new SCClient(NetworkHelper.SoulcraftServerAdress,
                                                                 NetworkHelper.SoulcraftServerPort,
                                                                 userData.Username,
                                                                 userData.HashedPassword,
                                                                 false
                                );

                            if (serverClient.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout))
                            {
                                string hashedPassword;

                                 
                                     // The hash takes the lower-cased e-mail, the password and
                                     // SCClient.Realm, the same inputs LoginScene hashes at login,
                                     // so signing in with the new address produces this value.
                                     hashedPassword = Encryption.Sha512Hash(email, passwordTextbox.PasswordText,SCClient.Realm);
                     
                                serverClient.SendRegisterAccount(email, hashedPassword);
                                if (serverClient.BlockUntilRegisteringAccount(NetworkHelper.DefaultTimeout))
                                {
                                    // Computed before Username is overwritten below, because
                                    // afterwards the guest username could no longer match the
                                    // session's name.
                                    bool wasGuestSession = MasterScene.GuestLoginData != null &&
                                                           MasterScene.GuestLoginData.Username == userData.Username;
                                    userData.Username = email;
                                    userData.HashedPassword = hashedPassword;
                                    userData.AutoCreated = false;
                                    userData.UserdataValidated = true;
                                    MasterScene.LoginData = userData;

                                    MasterScene.AccountData.Username = email;
                                    AccountData localSavegame = MasterScene.AccountData;
                                    // A successful registration adds 32 gold through localSavegame
                                    // before the account data is saved and synced.
                                    localSavegame.Gold += 32;
                                    MasterScene.AccountData.Save();
                                    MasterScene.LoginData.Save();
                                    MasterScene.SyncAccountData();

                                   
                                    if (wasGuestSession)
                                    {
                                        // The guest record is replaced with empty credentials and
                                        // saved with true, so it no longer names the account that
                                        // now has an e-mail login.
                                        MasterScene.GuestLoginData = new LoginData()
                                                                     {
                                                                         Username = "",
                                                                         HashedPassword = ""
                                                                     };
                                        MasterScene.GuestLoginData.Save(true); // clear guest account 
                                    }
                                   

                                    Tracking.GetInstance().TrackSignup();
                                    // BackExecute runs here on the worker thread, not on the UI
                                    // thread.
                                    BackExecute();
                                }
                                else
                                {
                                    // Both failure branches show the client's StatusText and keep
                                    // the form contents, so the user can retry.
                                    MessageBox.Show("ERROR", serverClient.StatusText,
                                                                     MessageButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show("ERROR", serverClient.StatusText,
                                                                 MessageButton.OK);
                            }

                            // The client is disposed after the success path and after both failure
                            // paths.
                            if (serverClient != null)
                            {
                                serverClient.Dispose();
                                serverClient = null;
                            }
                            BlockInput = false;
                        });
                thread.Start();
            }
        }

        private void AcceptPolicyButton_Clicked(BaseUIElement sender, Command inputData)
        {
            string url = NetworkHelper.SoulcraftWebsiteAdress + "/terms.html";
            Application.Window.OpenWebsite(url);
            inputData.IsHandled = true;
        }

        #region Back/Next Logic

        /// <summary>
        /// Returns to the main scene: with Previous when it was the scene before this one,
        /// otherwise by moving forward to it with Next.
        /// </summary>
        protected override void BackExecute()
        {
            if (MasterScene.PreviousScene == Scenes.MainScene)
            {
                MasterScene.Previous();
                return;
            }
            else
            {
                MasterScene.Next(Scenes.MainScene);
            }
        }

        #endregion
    }
}
