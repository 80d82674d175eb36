using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Xml;
using GameServer;
using Soulcraft.Network;
using Soulcraft.Player;
using Xunit;

namespace Soulcraft.Tests.Services
{
	[Collection("Library clients")]
	public class NetworkTests
	{
		private const int Timeout = 10;

		private static string XmlText(AccountData accountData)
		{
			XmlNode root = new XmlNode(AccountData.AccountDataFileKeyword, true);
			XmlInfo info = new XmlInfo(root, AccountData.XmlVersion, LoadSaveMode.InstanceMode);
			accountData.SaveToXml(root, info);
			info.LoadSaveFinished();
			return root.GetXmlText();
		}

		private static SCClient Guest(SoulcraftServer server)
		{
			Client.ServerAddressOverride = "127.0.0.1";
			return new SCClient("game-server.example", server.Port, "", "", true);
		}

		[Fact]
		public void SavegameStoredByOneLoginIsReadBackByTheNext()
		{
			using (SoulcraftServer server = new SoulcraftServer(0))
			{
				SCClient guest = Guest(server);
				Assert.True(guest.BlockUntilAuthenticated(Timeout));
				AccountData local = new AccountData { Gold = 42, Username = guest.Username };
				guest.SendStoreSavegame(XmlText(local), 7);
				Assert.True(guest.BlockUntilSavegameSent(Timeout));
				guest.Dispose();

				SCClient client = new SCClient("game-server.example", server.Port, guest.Username, guest.Password, false);
				Assert.True(client.BlockUntilAuthenticated(Timeout));
				client.SendLoadSavegame();
				Assert.True(client.BlockUntilSavegameAvailable(Timeout));
				AccountData stored = client.GetSaveGame();
				Assert.Equal(42L, (long)stored.Gold);
				Assert.Equal(guest.Username, stored.Username);
				client.Dispose();

				SCClient wrong = new SCClient("game-server.example", server.Port, guest.Username, "0", false);
				Assert.False(wrong.BlockUntilAuthenticated(Timeout));
				Assert.Equal((byte)StatusCode.UsernamePasswordWrong, wrong.ErrorData.StatusCode);
				wrong.Dispose();
			}
		}
	}
}
