/*
 * Runs a push server client that authenticates with a user id and token, registers or unregisters
 * a device id per game and service, and reports each server reply through flags. Replies arrive in
 * MessageReceivedDelegate, which stores the success bit and status byte and then sets the matching
 * Available flag. Callers send a request, wait with the matching BlockUntil method, which polls
 * that flag, and then read the outcome with the matching Get method, which clears the flag.
 * ErrorData is shared by all paths, so it holds the status of the last reply or timeout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using Delta.Utilities.Authentication;
using Obledex.Utilities.Authentication;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

namespace Delta.Utilities.PushMessaging
{
    /// <summary>
    /// The Send calls and the cast in MessageReceivedDelegate use the numeric values, so Connect is
    /// 0 and ServerUnRegisterResult is 5. Reordering the values changes the bytes on the wire.
    /// </summary>
    public enum PushMessages
    {
        Connect,
        ServerAuthenticationResult,
        ClientRegister,
        ServerRegisterResult,
        ClientUnRegister,
        ServerUnRegisterResult,
    }

    public class PushClient : Helpers.Networking.Client
    {
        #region Constants

        public const string PushServerAdress = "pushserver.example";
        public const int PushServerPort = 5046;
        public const int PushProtocolVersion = 1;

        #endregion Constants

        #region Properties

        /// <summary>
        /// The receive handler sets this flag when a reply arrives, and only
        /// GetAuthenticationResult clears it. The Register and UnRegister flags work the same way.
        /// </summary>
        public bool AuthenticationResultAvailable { get; private set; }

        public bool RegisterResultAvailable { get; private set; }

        public bool UnRegisterResultAvailable { get; private set; }

        #endregion Properties

        #region Members

        /// <summary>
        /// These hold the last success bit read from each reply. Each one only means something
        /// while its matching Available flag is set.
        /// </summary>
        private bool authenticationSuccess = false;
        private bool registerSuccess = false;
        private bool unRegisterSuccess = false;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Hands the encrypted user id and token data to the base, along with the token
        /// authentication mode and the count of PushMessages values, which is six.
        /// </summary>
        public PushClient(Obledex.Utilities.Authentication.Authentication.EncryptedUserIdTokenData authenticationData)
            : base(PushServerAdress, PushServerPort, PushProtocolVersion, (byte)Authentication.Authentication.AuthenticationMode.WelvofenToken, authenticationData, (byte)EnumHelper.GetCount<PushMessages>(), 15000)
        {
            ErrorData.ClientType = ClientType.Push;

            // Set results to false
            AuthenticationResultAvailable = false;
            authenticationSuccess = false;
            RegisterResultAvailable = false;
            registerSuccess = false;
            UnRegisterResultAvailable = false;
            unRegisterSuccess = false;

            // Routes every incoming message to MessageReceivedDelegate, the only place where the
            // Available flags become true.
            Connection.MessageReceived = MessageReceivedDelegate;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Polls every millisecond until the authentication reply arrives or timeoutSeconds pass.
        /// On timeout it marks ErrorData with OperationTimeout and returns false. The other two
        /// BlockUntil methods follow the same pattern.
        /// </summary>
        public bool BlockUntilAuthenticated(float timeoutSeconds)
        {
            DateTime start = DateTime.UtcNow;

            while ((!AuthenticationResultAvailable) && ((DateTime.UtcNow - start).TotalSeconds < timeoutSeconds))
            {
                Thread.Sleep(1);
            }

            if (!AuthenticationResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)Authentication.StatusCode.OperationTimeout;
            }
            return AuthenticationResultAvailable;
        }

        /// <summary>
        /// If an earlier register reply was never read with GetRegisterResult, the flag is still
        /// set and this method returns at once without waiting for a new reply.
        /// </summary>
        public bool BlockUntilRegistered(float timeoutSeconds)
        {
            DateTime start = DateTime.UtcNow;

            while ((!RegisterResultAvailable) && ((DateTime.UtcNow - start).TotalSeconds < timeoutSeconds))
            {
                Thread.Sleep(1);
            }

            if (!RegisterResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)Authentication.StatusCode.OperationTimeout;
            }
            return RegisterResultAvailable;
        }

        public bool BlockUntilUnRegistered(float timeoutSeconds)
        {
            DateTime start = DateTime.UtcNow;

            while ((!UnRegisterResultAvailable) && ((DateTime.UtcNow - start).TotalSeconds < timeoutSeconds))
            {
                Thread.Sleep(1);
            }

            if (!UnRegisterResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)Authentication.StatusCode.OperationTimeout;
            }
            return UnRegisterResultAvailable;
        }

        /// <summary>
        /// Each result reply is a Boolean success followed by a status byte, read in that order.
        /// The Available flag is set last, so a waiting caller finds the success value and the
        /// status already stored.
        /// </summary>
        private void MessageReceivedDelegate(ClientData client, byte messageType, BinaryReader data)
        {
            // Type bytes other than the three result values, client message types included, fall
            // to the default branch and are only logged.
            PushMessages message = (PushMessages)messageType;

            switch (message)
            {
                case PushMessages.ServerAuthenticationResult:
                    authenticationSuccess = data.ReadBoolean();
                    ErrorData.IsError = !authenticationSuccess;
                    ErrorData.StatusCode = data.ReadByte();

                    AuthenticationResultAvailable = true;
                    break;

                case PushMessages.ServerRegisterResult:
                    registerSuccess = data.ReadBoolean();
                    ErrorData.IsError = !registerSuccess;
                    ErrorData.StatusCode = data.ReadByte();

                    RegisterResultAvailable = true;
                    break;
                
                case PushMessages.ServerUnRegisterResult:
                    unRegisterSuccess = data.ReadBoolean();
                    ErrorData.IsError = !unRegisterSuccess;
                    ErrorData.StatusCode = data.ReadByte();

                    UnRegisterResultAvailable = true;
                    break;

                default:
                    Log.Warning("Invalid Message received: " + messageType);
                    break;
            }
        }

        /// <summary>
        /// Writes the game id byte, the mode byte, then registrationId as a BinaryWriter
        /// length-prefixed string. SendUnRegister uses the same layout under its own message type,
        /// and both set ErrorData.Command before sending.
        /// </summary>
        public void SendRegister(byte gameId, PushServiceMode mode, string registrationId)
        {
            ErrorData.Command = (ushort)PushMessages.ClientRegister;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(gameId);
                writer.Write((byte)mode);
                writer.Write(registrationId);
                // Flush moves any buffered bytes into the stream before Send uses it.
                writer.Flush();
                Send((byte)PushMessages.ClientRegister, stream);
            }
        }

        public void SendUnRegister(byte gameId, PushServiceMode mode, string registrationId)
        {
            ErrorData.Command = (ushort)PushMessages.ClientUnRegister;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(gameId);
                writer.Write((byte)mode);
                writer.Write(registrationId);
                writer.Flush();
                Send((byte)PushMessages.ClientUnRegister, stream);
            }
        }

        /// <summary>
        /// Returns the stored success once and clears the flag, so a second call returns false
        /// until the next reply arrives. It also returns false when no reply has come.
        /// GetRegisterResult and GetUnRegisteredResult behave the same way.
        /// </summary>
        public bool GetAuthenticationResult()
        {
            if (AuthenticationResultAvailable)
            {
                AuthenticationResultAvailable = false;
                return authenticationSuccess;
            }

            return false;
        }

        public bool GetRegisterResult()
        {
            if (RegisterResultAvailable)
            {
                RegisterResultAvailable = false;
                return registerSuccess;
            }

            return false;
        }

        public bool GetUnRegisteredResult()
        {
            if (UnRegisterResultAvailable)
            {
                UnRegisterResultAvailable = false;
                return unRegisterSuccess;
            }

            return false;
        }

        #endregion Methods

        #region Tests

        public static class Tests
        {
            /// <summary>
            /// Logs in with the login client first, then reuses its user id and token to
            /// authenticate the push client, and finally registers a sample device for game 1 on
            /// WindowsDev.
            /// </summary>
            public static void TestConnect()
            {
                string email = "tester@mail.example";
                byte[] password = Encryption.Sha512Hash("tester@mail.example", "PASSWORD_PLACEHOLDER", LoginClient.Realm);
                LoginClient loginClient = new LoginClient((byte)1, new Obledex.Utilities.Authentication.Authentication.EncryptedUsernamePasswordData(email, password), 15000);

                loginClient.BlockUntilAuthenticated(15);
                loginClient.Dispose();

                if (!loginClient.GetAuthenticationResult())
                {
                    Log.Info("Login to WelvofenServer failed: " + ((Authentication.StatusCode)loginClient.ErrorData.StatusCode).ToString());
                    return;
                }
                PushClient pushClient = new PushClient(new Obledex.Utilities.Authentication.Authentication.EncryptedUserIdTokenData(loginClient.CurrentTokenData.UserId, loginClient.CurrentTokenData.Token));

                if (!pushClient.BlockUntilAuthenticated(15))
                {
                    Log.Info("Login to PushServer failed: " + ((Authentication.StatusCode)pushClient.ErrorData.StatusCode).ToString());
                    pushClient.Dispose();
                    return;
                }
                Log.Info("Login to PushServer succeeded: " + ((Authentication.StatusCode)pushClient.ErrorData.StatusCode).ToString());

                pushClient.SendRegister(1, PushServiceMode.WindowsDev, "12345");
                if (!pushClient.BlockUntilRegistered(15))
                {
                    Log.Info("Registration failed: " + ((Authentication.StatusCode) pushClient.ErrorData.StatusCode).ToString());
                    pushClient.Dispose();
                    return;
                }
                Log.Info("Registration succeeded: " + ((Authentication.StatusCode)pushClient.ErrorData.StatusCode).ToString());

            }
        }

        #endregion Tests
    }
}
