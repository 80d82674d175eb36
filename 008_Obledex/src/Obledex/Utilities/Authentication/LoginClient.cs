/*
 * Client for the login server. The constructor passes the fixed server endpoint, protocol version,
 * authentication mode and credential to the base Client, then routes all replies to
 * OnMessageReceived. The handler records success and status in fields and ErrorData, then raises a
 * result flag. Callers poll that flag with BlockUntilAuthenticated or BlockUntilRegistered, then
 * read and clear it with GetAuthenticationResult or GetRegisterResult. On a successful password or
 * token-creation login, the handler decrypts the returned token into CurrentTokenData using the
 * key and IV from the sent credential; TestTokenLogin then reuses that token for a token login.
 */
using System;
using Delta.Utilities.Helpers.Networking;
using System.IO;
using Delta.Utilities.Helpers;
using Obledex.Utilities.Authentication.Authentication;
using Delta.Utilities.Authentication;
using Delta.Utilities.Authentication.Authentication;
using System.Threading;
using System.Collections.Generic;

namespace Obledex.Utilities.Authentication
{
	public class LoginClient : Client
	{
		public static readonly string Realm = "WelvoFen";
		public static readonly string LoginServerAddress = "welvofenlogin.example";
		public const int LoginServerPort = 5045;
		public const int LoginProtocolVersion = 1;

		public LoginClient (byte authenticationMode, BaseAuthenticationData authenticationData, int timeoutMs)
			: base(
				LoginServerAddress,
				LoginServerPort,
				LoginProtocolVersion,
				authenticationMode,
				authenticationData,
				(byte)(EnumHelper.GetCount<LoginMessages> ()),
				timeoutMs)
		{
			ErrorData.ClientType = ClientType.Login;

			Connection.MessageReceived = new ClientData.MessageReceivedDelegate (OnMessageReceived);

			CurrentTokenData = null;
		}

		/// <summary>
		/// Busy-waits in 1 ms sleeps until the handler flags a result or the timeout passes, and
		/// records OperationTimeout in ErrorData on timeout. It returns whether a reply arrived,
		/// not whether it succeeded.
		/// </summary>
		public bool BlockUntilAuthenticated(float timeoutSeconds)
		{
			DateTime start = DateTime.UtcNow;
			while (!AuthenticationResultAvailable && (DateTime.UtcNow - start).TotalSeconds < timeoutSeconds)
				Thread.Sleep (1);
			
			if (!AuthenticationResultAvailable) {
				ErrorData.IsError = true;
				ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
			}

			return AuthenticationResultAvailable;
		}

		public bool BlockUntilRegistered(float timeoutSeconds)
		{
			DateTime start = DateTime.UtcNow;
			while (!RegisterResultAvailable && (DateTime.UtcNow - start).TotalSeconds < timeoutSeconds)
				Thread.Sleep (1);
			
			if (!RegisterResultAvailable) {
				ErrorData.IsError = true;
				ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
			}

			return RegisterResultAvailable;
		}

		/// <summary>
		/// Set by OnMessageReceived and cleared by GetAuthenticationResult or GetRegisterResult, so
		/// each flag reports one unread reply.
		/// </summary>
		public bool AuthenticationResultAvailable { get; private set; }
		public bool RegisterResultAvailable { get; private set; }
		private bool authenticationSuccess;
		private bool registerSuccess;

		public SymmetricEncryptedUserIdTokenData CurrentTokenData;

		/// <summary>
		/// Fields are read in the order the server writes them: success bool, status byte, and for
		/// authentication also the mode byte and, when present, the encrypted token.
		/// </summary>
		public void OnMessageReceived (ClientData client, byte messageType, BinaryReader data)
		{
			LoginMessages message = (LoginMessages)messageType;
			switch (message) {
			case LoginMessages.ServerAuthenticationResult:
				Log.Info ("ServerAuthenticationResult received");
				authenticationSuccess = data.ReadBoolean ();
				ErrorData.Command = (byte)LoginMessages.ServerAuthenticationResult;
				ErrorData.IsError = !authenticationSuccess;
				ErrorData.StatusCode = data.ReadByte ();

				byte authenticationMode = data.ReadByte ();

				//We receive the Authentication data since we need the key/IV to decrypt.
				if (authenticationSuccess && (
						authenticationMode == (byte)AuthenticationMode.Welvofen ||
						authenticationMode == (byte)AuthenticationMode.CreateToken ||
						authenticationMode == (byte)AuthenticationMode.UpgradeToken)) {
					byte[] key = null;
					byte[] iv = null;

					if (authenticationMode == (byte)AuthenticationMode.Welvofen) {
						// The cast relies on AuthenticationData being the type LoginClientData
						// creates for this mode: username/password for Welvofen, token data for
						// CreateToken and UpgradeToken.
						EncryptedUsernamePasswordData usernamePasswordData = client.AuthenticationData as EncryptedUsernamePasswordData;
						key = usernamePasswordData.Key;
						iv = usernamePasswordData.InitializationVector;
					} else {
						EncryptedTokenData tokenData = client.AuthenticationData as EncryptedTokenData;
						key = tokenData.Key;
						iv = tokenData.InitializationVector;
					}

					CurrentTokenData = new SymmetricEncryptedUserIdTokenData ();
					// Consumes the length-prefixed TripleDES block that follows in the reply,
					// using the key and IV generated when the credential was constructed.
					CurrentTokenData.Load (data, new SymmetricKey (key, iv));
				}

				// The flag is raised after CurrentTokenData is filled, so a poller that sees it
				// can read the token.
				AuthenticationResultAvailable = true;
				break;
			case LoginMessages.ServerRegisterResult:
				registerSuccess = data.ReadBoolean ();
				ErrorData.IsError = !registerSuccess;
				ErrorData.StatusCode = data.ReadByte ();

				RegisterResultAvailable = true;
				break;
			default:
				Log.Warning("Invalid Message received: " + messageType);
				break;
			}
		}

		/// <summary>
		/// Sets ErrorData.Command first so any later error is attributed to registration. The
		/// payload is the mode byte followed by the credential's own Save output.
		/// </summary>
		public void SendRegister(byte authenticationMode, BaseAuthenticationData authenticationData)
		{
			ErrorData.Command = (byte)LoginMessages.ClientRegister;

			using (MemoryStream ms = new MemoryStream ()) {
				BinaryWriter writer = new BinaryWriter (ms);
				writer.Write (authenticationMode);
				authenticationData.Save (writer);
				writer.Flush ();

				Send ((byte)LoginMessages.ClientRegister, ms);
			}
		}

		/// <summary>
		/// Each reply is reported once: the first call after a result clears the flag, and later
		/// calls return false until a new reply arrives.
		/// </summary>
		public bool GetAuthenticationResult()
		{
			if (AuthenticationResultAvailable) {
				AuthenticationResultAvailable = false;
				return authenticationSuccess;
			} else
				return false;
		}

		public bool GetRegisterResult()
		{
			if (RegisterResultAvailable) {
				RegisterResultAvailable = false;
				return registerSuccess;
			} else
				return false;
		}

		/// <summary>
		/// Manual scenarios against the login server; most end with Sleep(-1), which blocks the
		/// calling thread forever.
		/// </summary>
		public static class Tests
		{
			public static void TestCreateAccount()
			{
				BaseAuthenticationData baseAuthenticationData = new BaseAuthenticationData ();

				LoginClient client = new LoginClient (
					(byte)AuthenticationMode.Anonymous,
					baseAuthenticationData,
					15000);

				client.SendRegister(
					(byte)AuthenticationMode.Welvofen,
					new EncryptedUsernamePasswordData ("user2@mail.example", Encryption.Sha512Hash ("user2@mail.example", "abc123", LoginClient.Realm)));
				client.BlockUntilRegistered(15);
				client.Dispose ();

				Log.Info ("Token authentication result: " + client.GetRegisterResult() + "  Status: " + client.ErrorData.StatusCode);

				System.Threading.Thread.Sleep (-1);
			}

			public static void TestLogin()
			{
				LoginClient client = new LoginClient (
					(byte)AuthenticationMode.Welvofen,
					new EncryptedUsernamePasswordData ("user@mail.example", Encryption.Sha512Hash ("user@mail.example", "abc123", LoginClient.Realm)),
					15000);

				System.Threading.Thread.Sleep (-1);
			}

			public static void TestTokenLogin()
			{
				List<DateTime> timeList = new List<DateTime> ();
				timeList.Add (DateTime.UtcNow);

				LoginClient client1 = new LoginClient (
					(byte)AuthenticationMode.Welvofen,
					new EncryptedUsernamePasswordData ("user@mail.example", Encryption.Sha512Hash ("user@mail.example", "abc", LoginClient.Realm)),
					15000);
				timeList.Add (DateTime.UtcNow);
				client1.BlockUntilAuthenticated (15);
				timeList.Add (DateTime.UtcNow);
				client1.Dispose ();
				timeList.Add (DateTime.UtcNow);
				// Reuses the token from the first login for a WelvofenToken login, which needs
				// client1 to have received a token so CurrentTokenData is set.
				LoginClient client2 = new LoginClient (
					(byte)AuthenticationMode.WelvofenToken,
					new EncryptedUserIdTokenData (client1.CurrentTokenData.UserId, client1.CurrentTokenData.Token),
					15000);
				timeList.Add (DateTime.UtcNow);
				client2.BlockUntilAuthenticated (15);
				timeList.Add (DateTime.UtcNow);
				Log.Info ("Token authentication result: " + client2.GetAuthenticationResult() + "  Status: " + client2.ErrorData.StatusCode);
				timeList.Add (DateTime.UtcNow);
				client2.Dispose ();
				timeList.Add (DateTime.UtcNow);

				DateTime time = timeList [0];
				// Logs the gap between each timestamp and the previous one, then the span from
				// first to last.
				for(int i = 0; i < timeList.Count; i++) {
					Log.Info("Time(" + i + "): " + (long)(timeList[i] - time).TotalMilliseconds);
					time = timeList[i];
				}
				Log.Info ("TotalTime: " + (long)(time - timeList [0]).TotalMilliseconds);

				System.Threading.Thread.Sleep (-1);
			}

			public static void TestEncryption()
			{
				// 912 bytes give 912/245+1 = 4 RSA blocks, or 1024 ciphertext bytes; only the
				// first and last bytes are compared after decryption.
				byte[] data = new byte[912];
				data [0] = 128;
				data [911] = 64;

				byte[] encrypted = null;

				encrypted = Encryption.Encrypt (0, data);

				byte[] decrypted = Encryption.Decrypt (0, encrypted);

				bool equal = decrypted [0] == data [0] && decrypted [911] == data [911];

				Log.Info ("Passed? -> " + equal);
			}
		}
	}
}
