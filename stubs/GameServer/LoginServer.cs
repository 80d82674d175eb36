// Stands in for the login server: it signs the game server's accounts in with their hashed password and hands out the token the friend server takes.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers;
using Obledex.Utilities.Authentication;
using Obledex.Utilities.Authentication.Authentication;
using AuthenticationMode = Delta.Utilities.Authentication.Authentication.AuthenticationMode;
using LoginMessages = Obledex.Utilities.Authentication.LoginMessages;

namespace GameServer
{
	/// <summary>
	/// Answers a LoginClient's connect message: the account's name and hashed password, encrypted
	/// for the login server's key, give a new token for the user id, sent back encrypted with the
	/// key the client sent along.
	/// </summary>
	public sealed class LoginServer : MessageServer
	{
		/// <summary>
		/// How long a token is good for.
		/// </summary>
		private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

		public LoginServer(SoulcraftServer accounts, int port)
			: base(accounts, port)
		{
		}

		protected override void Handle(Connection connection, byte messageType, BinaryReader data)
		{
			if (messageType != (byte)LoginMessages.ClientConnect)
			{
				return;
			}

			data.ReadString();
			data.ReadInt32();
			byte mode = data.ReadByte();
			if (mode != (byte)AuthenticationMode.Welvofen)
			{
				Answer(connection, false, StatusCode.InvalidAuthenticationMode, mode, null);
				return;
			}

			EncryptedUsernamePasswordData login = new EncryptedUsernamePasswordData();
			login.Load(data);
			SoulcraftServer.Account account;
			if (!Accounts.accounts.TryGetValue(login.Username, out account) || account.HashedPassword.Length != 128 ||
				!Convert.FromHexString(account.HashedPassword).SequenceEqual(login.HashedPassword))
			{
				Answer(connection, false, StatusCode.UsernamePasswordWrong, mode, null);
				return;
			}

			byte[] token = RandomNumberGenerator.GetBytes(32);
			Accounts.LoginTokens[account.UserId] = token;
			SymmetricEncryptedUserIdTokenData tokenData = new SymmetricEncryptedUserIdTokenData(account.UserId, token, DateTime.UtcNow + TokenLifetime);
			Answer(connection, true, StatusCode.Ok, mode,
				writer => tokenData.Save(writer, new SymmetricKey(login.Key, login.InitializationVector)));
		}

		private static void Answer(Connection connection, bool success, StatusCode statusCode, byte mode, Action<BinaryWriter> write)
		{
			Send(connection, (byte)LoginMessages.ServerAuthenticationResult, writer =>
			{
				writer.Write(success);
				writer.Write((byte)statusCode);
				writer.Write(mode);
				write?.Invoke(writer);
			});
		}
	}
}
