using System;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Authentication;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Networking;
using Obledex.Utilities.Authentication;
using Obledex.Utilities.Authentication.Authentication;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using SoulcraftVersionInfo;
using AuthenticationMode = Delta.Utilities.Authentication.Authentication.AuthenticationMode;

namespace Soulcraft.Authentication
{
    /// <summary>
    /// Keeps the player's login (LoginData.xml) and signs in with it: to the game server, where a
    /// player without a login gets a new account made by the server, and through the login server
    /// to the friend server. The error of the last attempt stays in ErrorData.
    /// </summary>
    public class Authenticator
    {
        #region Properties
        public LoginData LoginData { get; private set; }

        public NetworkErrorData ErrorData { get; private set; }

        /// <summary>
        /// Localization id of the last error.
        /// </summary>
        public string ErrorText
        {
            get { return AuthHelper.GetError(this.ErrorData); }
        }

        /// <summary>
        /// True once the game server accepted the login in this run.
        /// </summary>
        public bool IsValidated
        {
            get { return this.LoginData.UserdataValidated; }
            set { this.LoginData.UserdataValidated = value; }
        }

        /// <summary>
        /// True for a login the player made, false for none or one the server made.
        /// </summary>
        public bool IsRegistered
        {
            get { return this.LoginData.Username != "" && !this.LoginData.AutoCreated; }
        }
        #endregion

        #region Construction
        public Authenticator()
        {
            this.LoginData = new LoginData();
            this.LoginData.Load();
            this.ErrorData = new NetworkErrorData();
        }
        #endregion

        #region Methods
        public void Save()
        {
            this.LoginData.Save();
        }

        /// <summary>
        /// Network operations need a connection and a login to sign in with.
        /// </summary>
        public bool AllowNetworkOperation()
        {
            return NetworkHelper.IsOnline() && this.LoginData.Username != "";
        }

        public string GetUserName(AuthenticationLoginMode mode)
        {
            return (mode & AuthenticationLoginMode.LoginTypeFilter) == AuthenticationLoginMode.Soulcraft
                ? this.LoginData.Username
                : "";
        }

        /// <summary>
        /// Logs in to the game server. Without a login the server makes an account, which is kept
        /// as an automatically created login.
        /// </summary>
        public AuthenticationResult SignIn()
        {
            AuthenticationResult result = new AuthenticationResult();
            if (!NetworkHelper.IsOnline())
            {
                this.ErrorData = new NetworkErrorData
                {
                    ClientType = ClientType.Soulcraft,
                    IsError = true,
                    StatusCode = (byte)StatusCode.Offline
                };
                result.StatusText = this.ErrorText;
                return result;
            }

            bool registerMode = this.LoginData.Username == "";
            SCClient client = new SCClient(NetworkHelper.SoulcraftServerAdress, NetworkHelper.SoulcraftServerPort,
                this.LoginData.Username, this.LoginData.HashedPassword, registerMode);
            this.ErrorData = client.ErrorData;
            if (client.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout))
            {
                if (registerMode)
                {
                    this.LoginData.Username = client.Username;
                    this.LoginData.HashedPassword = client.Password;
                    this.LoginData.AutoCreated = true;
                    this.Save();
                }
                this.IsValidated = true;
                this.CheckPaidGold(client);
                result.Client = client;
                result.SuccessedSignIn = true;
            }
            else
            {
                client.Dispose();
            }

            result.StatusText = client.StatusText;
            return result;
        }

        /// <summary>
        /// Forgets the login; the next sign in makes a new account.
        /// </summary>
        public void SignOut()
        {
            this.LoginData = new LoginData();
            this.ErrorData = new NetworkErrorData();
        }

        /// <summary>
        /// Signs in and hands the game server client to the callback, or null if the sign in
        /// failed; the client is disposed afterwards.
        /// </summary>
        public void ConnectToSoulcraft(SoulcraftClientDelegate callback)
        {
            AuthenticationResult result = this.SignIn();
            callback(result.Client);
            if (result.Client != null)
            {
                result.Client.Dispose();
            }
        }

        /// <summary>
        /// Gets a token from the login server and signs in to the friend server with it. The
        /// callback gets the friend client, also when the server first wants the user info, or null;
        /// the client is disposed afterwards.
        /// </summary>
        public void ConnectToFriends(FriendsClientDelegate callback)
        {
            int timeoutMs = NetworkHelper.DefaultTimeout * 1000;
            if (this.LoginData.HashedPassword.Length != 128)
            {
                this.ErrorData = new NetworkErrorData
                {
                    ClientType = ClientType.Friend,
                    IsError = true,
                    StatusCode = (byte)StatusCode.NotValidated
                };
                callback(null);
                return;
            }

            LoginClient loginClient = new LoginClient((byte)AuthenticationMode.Welvofen,
                new EncryptedUsernamePasswordData(this.LoginData.Username, Convert.FromHexString(this.LoginData.HashedPassword)),
                timeoutMs);
            this.ErrorData = loginClient.ErrorData;
            bool loggedIn = loginClient.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout) &&
                loginClient.GetAuthenticationResult() && loginClient.CurrentTokenData != null;
            loginClient.Dispose();
            if (!loggedIn)
            {
                callback(null);
                return;
            }

            // The login answers with the user id that the league, the friends and the clans know
            // the player by.
            Program.RootScene.AccountData.UserId = loginClient.CurrentTokenData.UserId;
            FriendClient friendClient = new FriendClient(
                new EncryptedUserIdTokenData(loginClient.CurrentTokenData.UserId, loginClient.CurrentTokenData.Token),
                timeoutMs);
            this.ErrorData = friendClient.ErrorData;
            bool connected = friendClient.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout) &&
                (friendClient.GetAuthenticationResult() || this.ErrorData.StatusCode == (byte)StatusCode.UserInfoRequired);
            callback(connected ? friendClient : null);
            friendClient.Dispose();
        }

        /// <summary>
        /// A paid version's licence may come with gold; the server tells whether it still holds
        /// some for the licence the store issued.
        /// </summary>
        private void CheckPaidGold(SCClient client)
        {
            if (!PlatformHelper.GetPlatform().IsPaid || string.IsNullOrEmpty(MonoDroidActivity.LicenseReceipt))
            {
                return;
            }

            client.SendCheckPaidGold(MonoDroidActivity.LicenseReceipt, MonoDroidActivity.LicenseSignature);
            if (client.BlockUntilPaidGoldChecked(NetworkHelper.DefaultTimeout) && client.GetPaidGoldAvailable())
            {
                this.LoginData.PaidGoldAvailable = true;
                this.LoginData.PaidGoldPackageId = client.PaidGoldPackageId;
                this.LoginData.PaidGoldReceipt = MonoDroidActivity.LicenseReceipt;
                this.LoginData.PaidGoldSignature = MonoDroidActivity.LicenseSignature;
            }
        }
        #endregion
    }
}
