/*
 * Checks how the root scene's account sync handles a server savegame that differs too much from
 * the local one. A guest stores an account with 500 gold on an in-process game server. A root
 * scene logged in with the guest's credentials then syncs a local account with 100 gold and is
 * waited on until the sync ends. Neither side is taken; both are kept for the player.
 */
using System;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Xml;
using GameServer;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.Tests.Engine;
using Soulcraft.UI.Scenes;
using Xunit;

namespace Soulcraft.Tests.Services
{
	[Collection("Engine")]
	public class SyncTests
	{
		private static AccountData Account(long gold)
		{
			// Both accounts share a sync time an hour back and one human character, so gold is the
			// only field the test varies.
			AccountData account = new AccountData { Gold = gold, SyncTimeStamp = DateTime.UtcNow.AddHours(-1) };
			account.CharacterList.Add(new Human());
			return account;
		}

		private static string XmlText(AccountData accountData)
		{
			XmlNode root = new XmlNode(AccountData.AccountDataFileKeyword, true);
			XmlInfo info = new XmlInfo(root, AccountData.XmlVersion, LoadSaveMode.InstanceMode);
			accountData.SaveToXml(root, info);
			info.LoadSaveFinished();
			return root.GetXmlText();
		}

		[Fact]
		public void AServerSavegameFarFromTheLocalOneIsLeftToThePlayerToChoose()
		{
			// Made first so the activity exists. Finally pauses, stops and destroys it, and
			// restores the root scene the test replaces.
			HostSteps host = new HostSteps();
			RootScene menuRoot = Program.RootScene;
			Client.ServerAddressOverride = "127.0.0.1";
			try
			{
				using (SoulcraftServer server = new SoulcraftServer(NetworkHelper.SoulcraftServerPort))
				{
					SCClient guest = new SCClient("game-server.example", server.Port, "", "", true);
					Assert.True(guest.BlockUntilAuthenticated(10));
					guest.SendStoreSavegame(XmlText(Account(500)), 7);
					Assert.True(guest.BlockUntilSavegameSent(10));
					guest.Dispose();

					RootScene root = Program.RootScene = new RootScene(false);
					root.Authenticator.LoginData.Username = guest.Username;
					root.Authenticator.LoginData.HashedPassword = guest.Password;
					AccountData local = Account(100);
					root.AccountData = local;
					root.SyncAccountData(false);
					HostSteps.WaitFor(() => !root.AccountDataSyncInProgress);

					// The gold differs by more than 16, so neither side is stored and the player
					// chooses between them.
					Assert.False(root.LastSyncSuccessful);
					Assert.True(root.DifferentAccountsAfterSync);
					// The local object stays current, and the server's account is kept separately.
					Assert.Same(local, root.AccountData);
					Assert.Equal(500L, (long)root.ServerAccountData.Gold);
				}
			}
			finally
			{
				Program.RootScene = menuRoot;
				host.Activity.PerformPause();
				host.Activity.PerformStop();
				host.Activity.PerformDestroy();
			}
		}
	}
}
