using System;
using System.IO;
using System.Threading;
using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Tracker;
using Delta.Utilities.Xml;
using Soulcraft.Authentication;
using Soulcraft.Billing;
using Soulcraft.Player;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using SoulcraftVersionInfo;

namespace Soulcraft.Network
{
    /// <summary>
    /// Client of the game server. It connects in the constructor and authenticates as soon as the
    /// server sends its salt; every request is answered by one server message, and the BlockUntil
    /// methods wait for that answer. Answers arrive on the network thread and are only stored here.
    /// </summary>
    public class SCClient : Client
    {
        #region Constants
        /// <summary>
        /// Realm mixed into the hash of e-mail and password, see Encryption.Sha512Hash.
        /// </summary>
        public static readonly string Realm = "Soulcraft";
        #endregion

        #region Members
        private readonly AuthenticationLoginMode loginMode;
        private string hashedPassword;
        private string savegameXml;
        private byte[] leagueData;
        private bool authenticationSuccess;
        private bool savegameSuccess;
        private bool storeSuccess;
        private bool registerSuccess;
        private bool purchaseVerified;
        private bool claimSuccess;
        private bool paidGoldAvailable;
        private volatile bool authenticationResultAvailable;
        private volatile bool savegameResultAvailable;
        private volatile bool storeResultAvailable;
        private volatile bool registerResultAvailable;
        private volatile bool purchaseResultAvailable;
        private volatile bool claimResultAvailable;
        private volatile bool paidGoldResultAvailable;
        private volatile bool leagueResultAvailable;
        #endregion

        #region Properties
        /// <summary>
        /// The account name; after an account was created by the server, the one it made.
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// The hashed password; after an account was created by the server, the one it made.
        /// </summary>
        public string Password { get { return this.hashedPassword; } }

        /// <summary>
        /// Localization id of the last error: the server's status text, or else its status code.
        /// </summary>
        public string StatusText { get { return AuthHelper.GetError(this.ErrorData); } }

        public bool PremiumAccount { get; private set; }

        public DateTime LastSyncTimeStamp { get; private set; }

        /// <summary>
        /// Set by the server when its savegame has to replace the local one.
        /// </summary>
        public bool ForceServerSavegame { get; private set; }

        public int DaysInRowPlayed { get; private set; }

        /// <summary>
        /// Gold the server granted with the last stored savegame, for example for a verified
        /// purchase; it is granted once.
        /// </summary>
        public long ExtraGold { get; private set; }

        /// <summary>
        /// True when the last stored savegame was the first of a new server day.
        /// </summary>
        public bool IsNewDay { get; private set; }

        /// <summary>
        /// The clans as the server sent them back with the last stored savegame, after it carried
        /// out the clan commands that went with it.
        /// </summary>
        public ClanContainer Clans { get; private set; }

        /// <summary>
        /// Package of the paid gold the server holds for this account, see SendCheckPaidGold.
        /// </summary>
        public string PaidGoldPackageId { get; private set; }
        #endregion

        #region Construction
        /// <summary>
        /// Logs in with a game account, or with registerMode creates a new account first; the
        /// server then sends back the name and password it made.
        /// </summary>
        public SCClient(string server, int port, string username, string hashedPassword, bool registerMode)
            : this(server, port, username, hashedPassword, registerMode
                ? AuthenticationLoginMode.Soulcraft | AuthenticationLoginMode.CreateAndLogin
                : AuthenticationLoginMode.Soulcraft)
        {
        }

        public SCClient(string server, int port, string username, string hashedPassword, AuthenticationLoginMode loginMode)
            : base(server, port, username ?? "", (byte)EnumHelper.GetCount<Messages>())
        {
            this.loginMode = loginMode;
            this.Username = username ?? "";
            this.hashedPassword = hashedPassword ?? "";
            this.PaidGoldPackageId = "";
            this.ErrorData.ClientType = ClientType.Soulcraft;
        }

        /// <summary>
        /// The answers are handled from the first message on, before the connection starts.
        /// </summary>
        protected override ClientData CreateClientData(string setOurClientUsername, byte setMaxMessageTypes)
        {
            ClientData data = base.CreateClientData(setOurClientUsername, setMaxMessageTypes);
            data.MessageReceived = this.OnMessageReceived;
            return data;
        }
        #endregion

        #region Sending
        public void SendLoadSavegame()
        {
            this.savegameResultAvailable = false;
            this.ErrorData.Command = (ushort)Messages.ClientLoadSavegame;
            this.Send((byte)Messages.ClientLoadSavegame);
        }

        /// <summary>
        /// Asks for the savegame of another player, for the league, clan and friend pages; it
        /// arrives like the own one, see GetSaveGame.
        /// </summary>
        public void SendLoadPlayerSavegame(long userId)
        {
            this.savegameResultAvailable = false;
            this.SendRequest(Messages.ClientLoadPlayerSavegame, writer => writer.Write(userId));
        }

        public void SendLoadLeague()
        {
            this.leagueResultAvailable = false;
            this.SendRequest(Messages.ClientLoadLeague, writer => { });
        }

        public void SendStoreSavegame(string accountXmlText)
        {
            this.SendStoreSavegame(accountXmlText, 0);
        }

        public void SendStoreSavegame(string accountXmlText, long trackerUserId)
        {
            this.SendStoreSavegame(accountXmlText, trackerUserId, new ClanContainer());
        }

        /// <summary>
        /// Stores the savegame; trackerUserId is the device's tracker id, 0 if unknown. The clans go
        /// along with their commands for the server, see Clans for the answer, and so does the
        /// league fight the server does not know yet, if any.
        /// </summary>
        public void SendStoreSavegame(string accountXmlText, long trackerUserId, ClanContainer clans, LadderEvent ladderEvent = null)
        {
            this.storeResultAvailable = false;
            this.SendRequest(Messages.ClientStoreSavegame, writer =>
            {
                writer.Write(accountXmlText);
                writer.Write(trackerUserId);
                clans.WriteToStream(writer);
                writer.Write(ladderEvent != null);
                if (ladderEvent != null)
                {
                    ladderEvent.WriteToStream(writer);
                }
            });
        }

        public void SendRegisterAccount(string username, string hashedPassword)
        {
            this.SendRegisterAccount(username, hashedPassword, AuthenticationLoginMode.Soulcraft);
        }

        /// <summary>
        /// Turns the account this client is logged in with into one with the given login.
        /// </summary>
        public void SendRegisterAccount(string username, string hashedPassword, AuthenticationLoginMode mode)
        {
            this.registerResultAvailable = false;
            this.SendRequest(Messages.ClientRegisterAccount, writer =>
            {
                writer.Write((byte)mode);
                writer.Write(username);
                writer.Write(hashedPassword);
            });
        }

        /// <summary>
        /// A Play Store purchase for the server to verify: the purchase data and its signature.
        /// </summary>
        public void SendPurchases(string purchaseInformation, string signature, UserData userData)
        {
            this.SendPurchase(Messages.ClientPurchases, userData, (byte)PurchaseServices.Default, purchaseInformation, signature);
        }

        public void SendPurchasesFortumo(string msisdn, string signature, string publicId, UserData userData)
        {
            this.SendPurchase(Messages.ClientPurchases, userData, (byte)PurchaseServices.Fortumo, msisdn, signature, publicId);
        }

        public void SendPurchaseIOS(string receipt, UserData userData)
        {
            this.SendPurchase(Messages.ClientPurchasesIOS, userData, null, receipt);
        }

        public void SendPurchaseMetro(string receiptXml, UserData userData)
        {
            this.SendPurchase(Messages.ClientPurchasesMetro, userData, null, receiptXml);
        }

        /// <summary>
        /// Asks whether the server holds paid gold for this licence.
        /// </summary>
        public void SendCheckPaidGold(string receipt, string signature)
        {
            this.paidGoldResultAvailable = false;
            this.SendRequest(Messages.ClientCheckPaidGold, writer =>
            {
                writer.Write(receipt);
                writer.Write(signature);
            });
        }

        public void SendClaimPaidGold(string receipt, string signature, UserData userData)
        {
            this.claimResultAvailable = false;
            this.SendRequest(Messages.ClientClaimPaidGold, writer =>
            {
                writer.Write(receipt);
                writer.Write(signature);
                WriteUserData(writer, userData);
            });
        }

        private void SendPurchase(Messages message, UserData userData, byte? purchaseService, params string[] values)
        {
            this.purchaseResultAvailable = false;
            this.SendRequest(message, writer =>
            {
                if (purchaseService.HasValue)
                {
                    writer.Write(purchaseService.Value);
                }
                foreach (string value in values)
                {
                    writer.Write(value ?? "");
                }
                WriteUserData(writer, userData);
            });
        }

        private static void WriteUserData(BinaryWriter writer, UserData userData)
        {
            writer.Write(userData.UserId);
            writer.Write(userData.Version);
            writer.Write(userData.Platform);
            writer.Write(userData.Playerlevel);
            writer.Write(userData.CurrentStoryLevel);
        }

        private void SendRequest(Messages message, Action<BinaryWriter> write)
        {
            this.ErrorData.Command = (ushort)message;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                write(writer);
                writer.Flush();
                this.Send((byte)message, stream);
            }
        }
        #endregion

        #region Waiting for answers
        /// <summary>
        /// True once the server accepted the login.
        /// </summary>
        public bool BlockUntilAuthenticated(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.authenticationResultAvailable, timeoutSeconds) && this.authenticationSuccess;
        }

        /// <summary>
        /// True once the savegame arrived; GetSaveGame then reads it.
        /// </summary>
        public bool BlockUntilSavegameAvailable(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.savegameResultAvailable, timeoutSeconds) && this.savegameSuccess;
        }

        /// <summary>
        /// True once the league arrived; GetLeague then reads it.
        /// </summary>
        public bool BlockUntilLeagueAvailable(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.leagueResultAvailable, timeoutSeconds) && this.leagueData != null;
        }

        public bool BlockUntilSavegameSent(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.storeResultAvailable, timeoutSeconds) && this.storeSuccess;
        }

        public bool BlockUntilRegisteringAccount(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.registerResultAvailable, timeoutSeconds) && this.registerSuccess;
        }

        /// <summary>
        /// True once the server answered; GetProcessPurchaseResult tells whether it verified it.
        /// </summary>
        public bool BlockUntilPurchaseResponse(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.purchaseResultAvailable, timeoutSeconds);
        }

        public bool BlockUntilClaimResponse(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.claimResultAvailable, timeoutSeconds);
        }

        public bool BlockUntilPaidGoldChecked(int timeoutSeconds)
        {
            return this.BlockUntil(() => this.paidGoldResultAvailable, timeoutSeconds);
        }

        /// <summary>
        /// Polls until the answer is there or the time is up; a timeout is kept as the error.
        /// </summary>
        private bool BlockUntil(Func<bool> available, int timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (!available() && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }

            if (!available())
            {
                this.ErrorData.IsError = true;
                this.ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
                this.ErrorData.StatusText = "";
            }
            return available();
        }
        #endregion

        #region Results
        /// <summary>
        /// The savegame the server sent, or null if there is none or it could not be read.
        /// </summary>
        public AccountData GetSaveGame()
        {
            if (string.IsNullOrEmpty(this.savegameXml))
            {
                return null;
            }

            try
            {
                XmlNode rootNode = XmlNode.LoadSnippet(this.savegameXml);
                XmlNode accountNode = rootNode != null ? rootNode.GetChild(AccountData.AccountDataKeyword, false) : null;
                if (accountNode == null)
                {
                    return null;
                }

                AccountData accountData = new AccountData();
                XmlInfo info = new XmlInfo(rootNode);
                accountData.LoadFromXml(accountNode, info);
                info.LoadSaveFinished();
                return accountData;
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read the savegame of the server: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the league the server sent into the given container.
        /// </summary>
        public void GetLeague(LadderContainer league)
        {
            league.ReadFromStream(new BinaryReader(new MemoryStream(this.leagueData)));
        }

        public bool GetProcessPurchaseResult()
        {
            return this.purchaseVerified;
        }

        public bool GetClaimPaidGoldResult()
        {
            return this.claimSuccess;
        }

        public bool GetPaidGoldAvailable()
        {
            return this.paidGoldAvailable;
        }
        #endregion

        #region Receiving
        /// <summary>
        /// Runs on the network thread. Each answer starts with a success flag, the status code and
        /// the status text, which go to ErrorData.
        /// </summary>
        private void OnMessageReceived(ClientData client, byte messageType, BinaryReader data)
        {
            Messages message = (Messages)messageType;
            if (message == Messages.ServerRandomSalt)
            {
                this.SendAuthenticate(data.ReadString());
                return;
            }
            if (message == Messages.TextMessage)
            {
                Log.Info("Game server: " + data.ReadString());
                return;
            }

            bool success = data.ReadBoolean();
            this.ErrorData.IsError = !success;
            this.ErrorData.StatusCode = data.ReadByte();
            this.ErrorData.StatusText = data.ReadString();
            switch (message)
            {
                case Messages.ServerAuthenticationStatus:
                    if (success)
                    {
                        this.Username = data.ReadString();
                        this.hashedPassword = data.ReadString();
                        this.ForceServerSavegame = data.ReadBoolean();
                        this.ReadAccountState(data);
                    }
                    this.authenticationSuccess = success;
                    this.authenticationResultAvailable = true;
                    break;
                case Messages.ServerSendSavegame:
                    this.savegameXml = success ? data.ReadString() : null;
                    this.savegameSuccess = success;
                    this.savegameResultAvailable = true;
                    break;
                case Messages.ServerSendLeague:
                    this.leagueData = success ? data.ReadBytes((int)(data.BaseStream.Length - data.BaseStream.Position)) : null;
                    this.leagueResultAvailable = true;
                    break;
                case Messages.ServerStoredSavegame:
                    if (success)
                    {
                        this.ReadAccountState(data);
                        this.ExtraGold = data.ReadInt64();
                        this.IsNewDay = data.ReadBoolean();
                        this.Clans = new ClanContainer();
                        this.Clans.ReadFromStream(data);
                    }
                    this.storeSuccess = success;
                    this.storeResultAvailable = true;
                    break;
                case Messages.ServerRegisteredAccount:
                    this.registerSuccess = success;
                    this.registerResultAvailable = true;
                    break;
                case Messages.ServerProcessPurchaseResult:
                    this.purchaseVerified = success;
                    this.purchaseResultAvailable = true;
                    break;
                case Messages.ServerCheckPaidGoldResponse:
                    this.paidGoldAvailable = success;
                    this.PaidGoldPackageId = success ? data.ReadString() : "";
                    this.paidGoldResultAvailable = true;
                    break;
                case Messages.ServerClaimPaidGoldResult:
                    this.claimSuccess = success;
                    this.claimResultAvailable = true;
                    break;
                default:
                    Log.Warning("Unknown message from the game server: " + messageType);
                    break;
            }
        }

        private void ReadAccountState(BinaryReader data)
        {
            this.PremiumAccount = data.ReadBoolean();
            this.LastSyncTimeStamp = new DateTime(data.ReadInt64(), DateTimeKind.Utc);
            this.DaysInRowPlayed = data.ReadInt32();
        }

        /// <summary>
        /// Answers the salt with the login. The password is sent hashed with the salt, except for
        /// the modes that send it as it is.
        /// </summary>
        private void SendAuthenticate(string salt)
        {
            AuthenticationLoginMode unencrypted = AuthenticationLoginMode.GoogleSendHashPasswordUnencrypted;
            string password = (this.loginMode & unencrypted) == unencrypted
                ? this.hashedPassword
                : Encryption.Sha512Hash(this.hashedPassword + salt);
            this.SendRequest(Messages.ClientAuthenticate, writer =>
            {
                writer.Write((byte)this.loginMode);
                writer.Write(this.Username);
                writer.Write(password);
                writer.Write(VersionHelper.ToShortInt(SoulcraftVersion.CurrentVersion));
            });
        }
        #endregion
    }
}
