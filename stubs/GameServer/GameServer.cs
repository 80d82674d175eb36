// Stands in for the game server: accounts, savegames (also other players' ones), the league and clans of its accounts, purchase verification and paid gold (gift codes), kept in memory and served on this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Delta.Utilities.Authentication;
using Delta.Utilities.Friends;
using LoginClient = Obledex.Utilities.Authentication.LoginClient;
using Soulcraft.Billing;
using Soulcraft.Network;
using Soulcraft.Social.ClanSystem;

namespace GameServer
{
	/// <summary>
	/// Speaks the game server's messages to any number of clients on 127.0.0.1: it sends each
	/// client a salt, logs it in or makes a guest account for it, keeps one savegame per account,
	/// and verifies Play Store purchases once per purchase token, granting the package's gold
	/// with the next stored savegame. Gold paid elsewhere (a gift code or a licence receipt) is
	/// held for its receipt and granted the same way to the first account that claims it.
	/// </summary>
	public sealed partial class SoulcraftServer : IDisposable
	{
		public const int DefaultPort = 5041;

		internal class Account
		{
			public long UserId;
			public string Username;
			public string HashedPassword;
			public string SavegameXml;
			public bool Premium;
			public DateTime LastSync = DateTime.MinValue;
			public int DaysInRowPlayed;
			public long ExtraGold;
		}

		private readonly TcpListener listener;
		internal readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		private readonly HashSet<string> verifiedPurchaseTokens = new HashSet<string>();
		private readonly Dictionary<string, string> paidGold = new Dictionary<string, string>();
		private int guestCount;

		public int Port { get; }

		public SoulcraftServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Dispose()
		{
			listener.Stop();
		}

		/// <summary>
		/// Holds the gold package of the given name for the receipt until an account claims it.
		/// </summary>
		public void HoldPaidGold(string receipt, string packageName)
		{
			lock (accounts)
				paidGold[receipt] = packageName;
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					Socket socket = listener.AcceptSocket();
					new Thread(() => Serve(socket)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(Socket socket)
		{
			using (NetworkStream stream = new NetworkStream(socket, true))
			{
				BinaryReader reader = new BinaryReader(stream);
				BinaryWriter writer = new BinaryWriter(stream);
				string salt = Guid.NewGuid().ToString("N");
				Account account = null;
				try
				{
					while (true)
					{
						Messages message = (Messages)reader.ReadByte();
						BinaryReader data = new BinaryReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32())));
						lock (accounts)
						{
							if (message == Messages.ClientConnect)
								Send(writer, Messages.ServerRandomSalt, w => w.Write(salt));
							else if (message == Messages.ClientAuthenticate)
								account = Authenticate(writer, data, salt);
							else if (account == null)
								Answer(writer, ReplyTo(message), false, StatusCode.NotValidated, null);
							else
								Handle(writer, message, data, account);
						}
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private Account Authenticate(BinaryWriter writer, BinaryReader data, string salt)
		{
			AuthenticationLoginMode mode = (AuthenticationLoginMode)data.ReadByte();
			string username = data.ReadString();
			string password = data.ReadString();
			Account account;
			if (username == "" && (mode & AuthenticationLoginMode.CreateAndLogin) != 0)
			{
				account = new Account { UserId = ++guestCount, Username = "guest" + guestCount, HashedPassword = Encryption.Sha512Hash(Guid.NewGuid().ToString("N")) };
				accounts[account.Username] = account;
			}
			else if ((mode & AuthenticationLoginMode.LoginTypeFilter) != AuthenticationLoginMode.Soulcraft)
			{
				Answer(writer, Messages.ServerAuthenticationStatus, false, StatusCode.InvalidAuthenticationMode, null);
				return null;
			}
			else if (!accounts.TryGetValue(username, out account) || Encryption.Sha512Hash(account.HashedPassword + salt) != password)
			{
				Answer(writer, Messages.ServerAuthenticationStatus, false, StatusCode.UsernamePasswordWrong, null);
				return null;
			}

			Answer(writer, Messages.ServerAuthenticationStatus, true, StatusCode.Ok, w =>
			{
				w.Write(account.Username);
				w.Write(account.HashedPassword);
				w.Write(false);
				WriteAccountState(w, account);
			});
			return account;
		}

		private void Handle(BinaryWriter writer, Messages message, BinaryReader data, Account account)
		{
			switch (message)
			{
				case Messages.ClientLoadSavegame:
					Answer(writer, Messages.ServerSendSavegame, account.SavegameXml != null, StatusCode.Ok,
						w => w.Write(account.SavegameXml ?? ""));
					break;
				case Messages.ClientLoadPlayerSavegame:
					long userId = data.ReadInt64();
					Account player = null;
					foreach (Account other in accounts.Values)
						if (other.UserId == userId)
							player = other;
					Answer(writer, Messages.ServerSendSavegame, player != null && player.SavegameXml != null, StatusCode.Ok,
						w => w.Write(player.SavegameXml));
					break;
				case Messages.ClientLoadLeague:
					Answer(writer, Messages.ServerSendLeague, true, StatusCode.Ok, League(account).WriteToStream);
					break;
				case Messages.ClientStoreSavegame:
					account.SavegameXml = data.ReadString();
					data.ReadInt64();
					ClanContainer clans = Clans(account, data);
					KeepLadderEvent(account, data);
					bool isNewDay = account.LastSync.Date < DateTime.UtcNow.Date;
					if (isNewDay)
						account.DaysInRowPlayed = account.LastSync.Date == DateTime.UtcNow.Date.AddDays(-1) ? account.DaysInRowPlayed + 1 : 1;
					account.LastSync = DateTime.UtcNow;
					account.SavegameXml = Regex.Replace(account.SavegameXml, "\\bSyncTimeStamp=\"\\d*\"", "SyncTimeStamp=\"" + account.LastSync.Ticks + "\"");
					long extraGold = account.ExtraGold;
					account.ExtraGold = 0;
					Answer(writer, Messages.ServerStoredSavegame, true, StatusCode.Ok, w =>
					{
						WriteAccountState(w, account);
						w.Write(extraGold);
						w.Write(isNewDay);
						clans.WriteToStream(w);
					});
					break;
				case Messages.ClientRegisterAccount:
					data.ReadByte();
					string username = data.ReadString();
					if (accounts.ContainsKey(username))
					{
						Answer(writer, Messages.ServerRegisteredAccount, false, StatusCode.UsernameAlreadyExists, null);
						break;
					}
					accounts.Remove(account.Username);
					account.Username = username;
					account.HashedPassword = data.ReadString();
					accounts[username] = account;
					Answer(writer, Messages.ServerRegisteredAccount, true, StatusCode.Ok, null);
					break;
				case Messages.ClientPurchases:
					Answer(writer, Messages.ServerProcessPurchaseResult, VerifyPurchase(data, account), StatusCode.Ok, null);
					break;
				case Messages.ClientPurchasesIOS:
				case Messages.ClientPurchasesMetro:
				case Messages.ClientPurchasesAmazon:
					Answer(writer, ReplyTo(message), false, StatusCode.Ok, null);
					break;
				case Messages.ClientCheckPaidGold:
					bool held = paidGold.TryGetValue(data.ReadString(), out string heldPackage);
					Answer(writer, Messages.ServerCheckPaidGoldResponse, held, StatusCode.Ok, w => w.Write(heldPackage));
					break;
				case Messages.ClientClaimPaidGold:
					Answer(writer, Messages.ServerClaimPaidGoldResult, ClaimPaidGold(data.ReadString(), account), StatusCode.Ok, null);
					break;
			}
		}

		/// <summary>
		/// A Play Store purchase counts once: its token must be new and name a gold package.
		/// </summary>
		private bool VerifyPurchase(BinaryReader data, Account account)
		{
			if (data.ReadByte() != (byte)PurchaseServices.Default)
				return false;
			string purchaseInformation = data.ReadString();
			Match productId = Regex.Match(purchaseInformation, "\"productId\":\"([^\"]*)\"");
			Match token = Regex.Match(purchaseInformation, "\"purchaseToken\":\"([^\"]*)\"");
			SoulcraftGoldPackage package = productId.Success ? SoulcraftGoldPackageManager.ProductByPackageName(productId.Groups[1].Value) : null;
			if (package == null || !token.Success || !verifiedPurchaseTokens.Add(token.Groups[1].Value))
				return false;
			account.ExtraGold += package.Amount;
			account.Premium |= package.GivesGoldmembership;
			return true;
		}

		/// <summary>
		/// Paid gold is granted once: the receipt is no longer held after that.
		/// </summary>
		private bool ClaimPaidGold(string receipt, Account account)
		{
			SoulcraftGoldPackage package = paidGold.TryGetValue(receipt, out string packageName) ?
				SoulcraftGoldPackageManager.ProductByPackageName(packageName) : null;
			if (package == null)
				return false;
			paidGold.Remove(receipt);
			account.ExtraGold += package.Amount;
			account.Premium |= package.GivesGoldmembership;
			return true;
		}

		private static Messages ReplyTo(Messages request)
		{
			switch (request)
			{
				case Messages.ClientLoadSavegame:
				case Messages.ClientLoadPlayerSavegame: return Messages.ServerSendSavegame;
				case Messages.ClientLoadLeague: return Messages.ServerSendLeague;
				case Messages.ClientStoreSavegame: return Messages.ServerStoredSavegame;
				case Messages.ClientRegisterAccount: return Messages.ServerRegisteredAccount;
				case Messages.ClientCheckPaidGold: return Messages.ServerCheckPaidGoldResponse;
				case Messages.ClientClaimPaidGold: return Messages.ServerClaimPaidGoldResult;
				default: return Messages.ServerProcessPurchaseResult;
			}
		}

		private static void WriteAccountState(BinaryWriter writer, Account account)
		{
			writer.Write(account.Premium);
			writer.Write(account.LastSync.Ticks);
			writer.Write(account.DaysInRowPlayed);
		}

		private static void Answer(BinaryWriter writer, Messages message, bool success, StatusCode statusCode, Action<BinaryWriter> write)
		{
			Send(writer, message, w =>
			{
				w.Write(success);
				w.Write((byte)statusCode);
				w.Write("");
				if (success && write != null)
					write(w);
			});
		}

		private static void Send(BinaryWriter writer, Messages message, Action<BinaryWriter> write)
		{
			MemoryStream payload = new MemoryStream();
			BinaryWriter payloadWriter = new BinaryWriter(payload);
			write(payloadWriter);
			payloadWriter.Flush();
			writer.Write((byte)message);
			writer.Write((int)payload.Length);
			writer.Write(payload.ToArray());
			writer.Flush();
		}
	}

	internal static class Program
	{
		private static void Main(string[] args)
		{
			int port = args.Length > 0 && !args[0].Contains('=') ? int.Parse(args[0]) : SoulcraftServer.DefaultPort;
			// The login data reaches the login and friend servers encrypted for the key that lies
			// beside the program, private.key.
			Environment.CurrentDirectory = AppContext.BaseDirectory;
			using (SoulcraftServer server = new SoulcraftServer(port))
			using (new LoginServer(server, LoginClient.LoginServerPort))
			using (new FriendServer(server, FriendClient.FriendServerPort))
			{
				// Each CODE=PACKAGE argument holds a gift code worth that gold package, e.g. AB12CD34EF56GH78=gold3.
				foreach (string arg in args)
				{
					string[] code = arg.Split('=');
					if (code.Length == 2)
						server.HoldPaidGold(code[0], code[1]);
				}
				Console.WriteLine("Game server stand-in on 127.0.0.1:" + port + ", its login and friend servers on " + LoginClient.LoginServerPort + " and " + FriendClient.FriendServerPort + ", Enter ends it.");
				// Started in the background its input is empty: it then runs until it is ended.
				if (Console.ReadLine() == null)
					Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
