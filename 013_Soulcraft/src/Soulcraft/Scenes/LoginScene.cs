/*
 * Handles signing in with an e-mail and password or as a guest, and sends the user on to
 * registration or to password reset. Open prepares the form from the last-login and guest records
 * held by MasterScene. Login does the network work on a worker thread: it authenticates, stores
 * the login and guest records, downloads the savegame, repairs and saves it, and picks the current
 * player before leaving through BackExecute. While that thread runs, BlockInput is set and Update
 * draws the animated "Saving" indicator.
 */
using System;
using System.Threading;
using System.Web;
using BralaVan;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using HoneyTracks;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using AccountData = Soulcraft.Player.AccountData;
using Application = BralaVan.Application;
using Object = System.Object;
using Rectangle = Delta.Utilities.Datatypes.Rectangle;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Textboxes;
using Soulcraft.UI.Widgets;
using Thread = System.Threading.Thread;

namespace Soulcraft.Scenes
{
    /// <summary>
    ///     Scene where to enter username and password
    /// </summary>
    public class LoginScene : SoulcraftScene
    {
        private Button registerAccountButton, useGuestAccountButton, resetPasswordButton, loginButton;
        private Textbox emailTextBox, passwordTextBox;
        private Material2DColored ioEffect;
        private Rectangle ioEffectDrawArea;
        private bool onlineInOpen;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LoginScene" /> class.
        /// </summary>
        public LoginScene() : base(Scenes.LoginScene)
        {
            Load("LoginScene");

            emailTextBox = GetChild("emailTextbox") as Textbox;
            emailTextBox.TextChanged += EmailTextChanged;
            passwordTextBox = GetChild("passwordTextbox") as Textbox;

            loginButton = GetChild("loginButton") as Button;
            loginButton.Clicked += LoginButton_Clicked;

            registerAccountButton = GetChild("registerAccountButton") as Button;
            registerAccountButton.Clicked += RegisterButton_Clicked;

            useGuestAccountButton = GetChild("useGuestAccountButton") as Button;
            useGuestAccountButton.Clicked += UseGuestAccountButton_Clicked;

            resetPasswordButton = GetChild("resetPasswordButton") as Button;
            resetPasswordButton.Clicked += ResetPassword_Clicked;

            ioEffect = new Material2DColored("Saving") {DrawLayer = RenderLayer.Overlay};

            // Same placement as in AccountCreationScene: a 0.075 square whose corner sits 0.1125
            // in from the bottom-right.
            Size size = new Size(0.6f * 0.125f, 0.6f * 0.125f);
            ioEffectDrawArea = new Rectangle(Screen.Area.BottomRight - (Point) (size * 1.5f), size);
        }

        /// <summary>
        ///     Preloads this instance.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (ioEffect != null)
            {
                Preloader.PreloadMaterial(ioEffect.Name);
            }
        }

        /// <summary>
        ///     Opens this instance.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // The form is cleared each time the scene opens; the branches below may then fill it
            // in again.
            emailTextBox.Text = "";
            passwordTextBox.Text = "";
            registerAccountButton.State = ControlState.Enabled;
            useGuestAccountButton.State = ControlState.Enabled;

            registerAccountButton.State = ControlState.Hovered;
            // Three cases on the stored records: the current login is the guest (equal, non-empty
            // names), the last login was a real account, or an auto-created login has not yet been
            // recorded as the guest.
            if (MasterScene != null && MasterScene.GuestLoginData != null && MasterScene.LoginData != null)
            {
                if (MasterScene.GuestLoginData.Username == MasterScene.LoginData.Username &&
                    MasterScene.GuestLoginData.Username != "")
                {
                    registerAccountButton.State = ControlState.Hovered;
                }
                else if (!MasterScene.LoginData.AutoCreated)
                {
                    // guestLoginData is different from lastLoginData
                    emailTextBox.Text = MasterScene.LoginData.Username;
                    // If setting Text raises TextChanged, EmailTextChanged clears the password
                    // box, which is why this placeholder is written after the e-mail. Login's
                    // early return restores the session without using it while the e-mail is
                    // unchanged.
                    passwordTextBox.Text = "******";
                    useGuestAccountButton.State = ControlState.Hovered;
                }
                else if (MasterScene.GuestLoginData.Username == "")
                {
                    // user was autoLoggedIn on first start. register it as a guest
                    MasterScene.GuestLoginData.Username = MasterScene.LoginData.Username;
                    MasterScene.GuestLoginData.HashedPassword = MasterScene.LoginData.HashedPassword;
                    MasterScene.GuestLoginData.AutoCreated = true;
                    MasterScene.GuestLoginData.Save(true);

                    registerAccountButton.State = ControlState.Hovered;
                    useGuestAccountButton.State = ControlState.Enabled;
                }
            }

            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

        /// <summary>
        ///     Update UI
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (IsActive && BlockInput && OverlayScenes.Length == 0)
            {
                if (ioEffect != null)
                {
                    ioEffect.Draw(ioEffectDrawArea);
                }
            }
        }

        #region Password Logic

        private void Login(string username, string hashedPassword, bool createGuestAccount)
        {
            // If the typed e-mail equals the last validated login and no guest is being created,
            // the earlier session is restored without contacting the server.
            if (username == emailTextBox.Text.ToLower() && username == MasterScene.LoginData.Username &&
                MasterScene.LoginData.UserdataValidated && !createGuestAccount)
            {
                /* Input fields were not changed since last successfull login.
                   Last login state ist restored instead of logging in again
                   in order to prevent accidently deleting account due to 
                   slow login-response from server */
                BackExecute();
                return;
            }
            // This thread spins until OnAccountDataSync clears, so the sync started here ends
            // before the login thread replaces MasterScene.AccountData.
            MasterScene.SyncAccountData();
            while (MasterScene.OnAccountDataSync)
            {
            }
            
            BlockInput = true;

            ioEffect.StopAnimation();
            ioEffect.StartAnimation(true);

            Thread thread =
                new Thread(
                    () =>
                    {
                        // The guest flag is passed on to the client; everything after
                        // authentication uses serverClient.Username and Password rather than these
                        // arguments, which are empty for a new guest.
                        SCClient serverClient = new SCClient(NetworkHelper.SoulcraftServerAdress,
                                                             NetworkHelper.SoulcraftServerPort,
                                                             username,
                                                             hashedPassword,
                                                             createGuestAccount);


                        if (serverClient.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout))
                        {
                            if (createGuestAccount)
                            {
                                // A new guest is stored as the guest record before the last-login
                                // record is built, because that record reads GuestLoginData.
                                LoginData guestLoginData = new LoginData
                                                           {
                                                                   Username = serverClient.Username, 
                                                                   HashedPassword = serverClient.Password, 
                                                                   AutoCreated = true
                                                           };
                                MasterScene.GuestLoginData = guestLoginData;
                                MasterScene.GuestLoginData.Save(true);
                            }

                            LoginData lastLoginData = new LoginData
                                                      {
                                                              Username = serverClient.Username, 
                                                              HashedPassword = serverClient.Password, 
                                                              UserdataValidated = true,
                                                              AutoCreated =
                                                                      createGuestAccount ||
                                                                      MasterScene.GuestLoginData.Username == username
                                                      };
                            MasterScene.LoginData = lastLoginData;
                            MasterScene.LoginData.Save();

                            serverClient.SendLoadSavegame();
                            // If the savegame does not arrive within the long timeout, the scene
                            // stays open and only disposal and tracking follow.
                            if (serverClient.BlockUntilSavegameAvailable(NetworkHelper.DefaultLongTimeout))
                            {
                                AccountData serverSavegame = serverClient.GetSaveGame();
                                if (createGuestAccount)
                                {
                                    // A new guest ignores any savegame the server sent and starts
                                    // from an empty AccountData.
                                    serverSavegame = new AccountData();
                                }
                                if (serverSavegame != null)
                                {
                                    bool isNewAccount = false;
                                    if (serverSavegame.CharacterList.Count == 0)
                                    {
                                        // An account with no characters is replaced by
                                        // DefaultAngelAccount and marked as new, which triggers
                                        // the upload below.
                                        serverSavegame = AccountData.DefaultAngelAccount;
                                        isNewAccount = true;
                                    }
                                    serverSavegame.Username = lastLoginData.Username;
                                    serverSavegame.Premium = serverClient.PremiumAccount;

                                    // The server copy and the working account data are both set
                                    // from this savegame.
                                    MasterScene.ServerAccountData = serverSavegame;
                                    MasterScene.AccountData = serverSavegame;

                                    // fix luckless new users:
                                    foreach (var player in MasterScene.AccountData.CharacterList)
                                    {
                                        // Characters that have completed levels but lack the 0, 1,
                                        // 1 entry get it, plus 0, 2, 1 from level 2 up;
                                        // CharacterSelectionScene makes the same repair when a
                                        // character is chosen.
                                        if (player != null && player.LevelProgressManager != null && player.LevelProgressManager.CompletedLevels() > 0)
                                        {
                                            if (!player.LevelProgressManager.Done(0,1,1))
                                            {
                                                player.LevelProgressManager.Add(0,1,1);
                                            }
                                            if (player.Level >= 2 && !player.LevelProgressManager.Done(0,2,1))
                                            {
                                                player.LevelProgressManager.Add(0,2,1);
                                            }
                                        }
                                    }
                                    
                                    
                                    MasterScene.AccountData.Save();

                                    if (isNewAccount)
                                    {
                                        // account has been synced with server: now upload it to prevent data loss
                                        // due to authentication fail
                                        string accountXmLText = MasterScene.GetAccountXmlText();
                                        serverClient.SendStoreSavegame(accountXmLText);
                                        serverClient.BlockUntilSavegameSent(NetworkHelper.DefaultLongTimeout);
                                    }

                                    // LastPlayedCharakterId indexes CharacterList directly;
                                    // CharacterSelectionScene writes this value whenever a
                                    // character is selected.
                                    MasterScene.Player = MasterScene.AccountData.CharacterList[MasterScene.AccountData.LastPlayedCharakterId];
                                    MasterScene.Player.LoadResources();
                                    MasterScene.PlayerModel = new Model(MasterScene.Player.MeshName);

                                    BackExecute();
                                }
                            }
                        }
                        else
                        {
                            // Failed authentication shows the client's StatusText and clears only
                            // the password.
                            MessageBox.Show("ERROR", serverClient.StatusText,
                                            MessageButton.OK);
                            passwordTextBox.Text = "";
                        }

                        if (serverClient != null)
                        {
                            serverClient.Dispose();
                            serverClient = null;
                        }

                        // This check follows both the success and failure branches, so it tracks
                        // an attempt whenever no guest was created and the username still equals
                        // the lower-cased e-mail box.
                        if (!createGuestAccount && emailTextBox.Text.ToLower() == username)
                        {
                            // login -> track
                            Tracking.GetInstance().TrackLogin();
                        }
                        // BlockInput is cleared last, on every path through the thread.
                        BlockInput = false;
                    });
            thread.Start();
        }
        private void RefreshOnlineState()
        {
            onlineInOpen = NetworkHelper.IsOnline();

            // When offline, the register and login buttons are relabelled as play offline and
            // refresh.
            registerAccountButton.I18nIdentifier = onlineInOpen ? "menu_create" : "menu_play_offline";
            loginButton.I18nIdentifier = onlineInOpen ? "menu_login" : "menu_refresh";

            bool accountFileExists = Delta.Utilities.Helpers.FileHelper.Exists(Delta.Utilities.Helpers.DirectoryHelper.GetBaseDirectory() + "/AccountData.xml");
        }

        private void LoginButton_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
            bool continueLogin = true;

            // Both checks run before the decision, so an empty form raises two info boxes.
            if (emailTextBox.Text == "")
            {
                MessageBox.Show("Info", "Enter your email!",
                                                 MessageButton.OK);
                continueLogin = false;
            }

            if (passwordTextBox.PasswordText == "")
            {
                MessageBox.Show("Info", "Enter a password.",
                                                 MessageButton.OK);
                continueLogin = false;
            }


            if (continueLogin)
            {
                // The e-mail is lower-cased and hashed with the password and SCClient.Realm, the
                // same inputs AccountCreationScene uses, so both produce the same hash for the
                // same address and password.
                string email = emailTextBox.Text.ToLower();
                Login(email, Encryption.Sha512Hash(email, passwordTextBox.PasswordText, SCClient.Realm), false);
            }
        }

        private void RegisterButton_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            MasterScene.Next(Scenes.AccountCreationScene);
        }

        private void UseGuestAccountButton_Clicked(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;
            // A stored guest record logs in as that account; only when none is stored is Login
            // called with empty credentials and the guest-creation flag.
            if (MasterScene.GuestLoginData != null && MasterScene.GuestLoginData.IsStored)
            {
                Login(MasterScene.GuestLoginData.Username, MasterScene.GuestLoginData.HashedPassword, false);
                return;
            }
            Login("", "", true);
        }

        private void ResetPassword_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
            // The typed e-mail is URL-encoded into the reset page's username query parameter.
            string url = "http://www.game-portal.example/game/resetpassword.aspx?username=" +
                         HttpUtility.UrlEncode(emailTextBox.Text);
            Application.Window.OpenWebsite(url);
        }

        #endregion

        #region Back/Next Logic

        /// <summary>
        /// Same navigation as AccountCreationScene: Previous when the main scene came before this
        /// one, otherwise Next to it.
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
        /// <summary>
        /// Any edit to the e-mail clears the password box, so a prefilled placeholder or an earlier
        /// password is never hashed together with a different address.
        /// </summary>
        private void EmailTextChanged()
        {
            if (passwordTextBox != null)
            {
                passwordTextBox.Text = "";
            }
        }
    }
}
