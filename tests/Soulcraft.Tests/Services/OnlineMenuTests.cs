using System;
using System.Collections.Concurrent;
using System.Threading;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Helpers.Threading;
using GameServer;
using Soulcraft.Billing;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Tests.Engine;
using Soulcraft.Tests.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Xunit;

namespace Soulcraft.Tests.Services
{
	/// <summary>
	/// The menu signed in to the game server stand-in on the game's own port (so these run where
	/// nothing else listens there). The host keeps its frames going, as the popups wait on the
	/// server and on each other; the tests hand their steps to the frame.
	/// </summary>
	[Collection("Engine")]
	public class OnlineMenuTests : IDisposable
	{
		private readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();
		private readonly SoulcraftServer server = new SoulcraftServer(NetworkHelper.SoulcraftServerPort);
		private readonly HostSteps host;
		private readonly RootScene root;
		private readonly MessageBoxPopup box;

		public OnlineMenuTests()
		{
			Client.ServerAddressOverride = "127.0.0.1";
			// A constructor that fails is not disposed: the server it made is, so that its port is
			// free for the tests after it.
			try
			{
				host = MenuSteps.Start(delegate
				{
					while (steps.TryDequeue(out Action step))
						step();
				});
				root = Program.RootScene;
				box = root.GetUIInstance<MessageBoxPopup>();

				// A login made on another server is not known to this one and tells it once the menu
				// is there: the device goes on with none, so the next sync makes a new account.
				OnFrame(() => root.Authenticator.SignOut());
				for (int frame = 0; frame < 5; frame++)
					OnFrame(delegate
					{
						if (root.IsAnyMessageBoxOpen())
							box.OnBack(null);
					});
			}
			catch
			{
				server.Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			host.Stop();
			server.Dispose();
		}

		private void OnFrame(Action step)
		{
			var done = new ManualResetEventSlim();
			steps.Enqueue(delegate
			{
				step();
				done.Set();
			});
			Assert.True(done.Wait(10000));
		}

		[Fact]
		public void AWrongPasswordShowsTheStatusOfTheLogin()
		{
			var login = root.GetUIInstance<LoginPopup>();
			OnFrame(() => root.OpenPopupScene(login));
			HostSteps.WaitFor(() => root.GetActivePopup() == login);
			OnFrame(delegate
			{
				login.GetChild<TextBox>("EmailTextbox", true).Text = "player@example.com";
				login.GetChild<TextBox>("PasswordTextbox", true).Text = "wrong";
				login.GetChild<ActionButton>("ButtonRight", true).InjectCommand(
					new InputCommand(InputState.Released, InputDevice.Touch, 0, Point.Zero, Point.Zero), ControlState.Released);
			});

			// The sync runs first, then the login, which the server refuses.
			HostSteps.WaitFor(() => root.IsAnyMessageBoxOpen(), 60);
			Assert.Equal(Localization.Get("status_code_username_password_wrong") + "\\n" +
				Localization.Get("tilecontent_sariel_login_tryagain"), box.DetailLabel.Text);
			OnFrame(() => box.OnBack(null));
		}

		[Fact]
		public void ALoginWhoseSavegameDoesNotComeStaysOnTheAccountItWasOn()
		{
			// An account of the server with no savegame stored yet: it signs in, its savegame does
			// not come.
			const string email = "nosavegame@example.com";
			var guest = new SCClient("game-server.example", server.Port, "", "", true);
			Assert.True(guest.BlockUntilAuthenticated(10));
			guest.SendRegisterAccount(email, Encryption.Sha512Hash(email, "secret", SCClient.Realm));
			Assert.True(guest.BlockUntilRegisteringAccount(10));
			guest.Dispose();

			var login = root.GetUIInstance<LoginPopup>();
			OnFrame(() => root.OpenPopupScene(login));
			HostSteps.WaitFor(() => root.GetActivePopup() == login);
			OnFrame(delegate
			{
				login.GetChild<TextBox>("EmailTextbox", true).Text = email;
				login.GetChild<TextBox>("PasswordTextbox", true).Text = "secret";
				login.GetChild<ActionButton>("ButtonRight", true).InjectCommand(
					new InputCommand(InputState.Released, InputDevice.Touch, 0, Point.Zero, Point.Zero), ControlState.Released);
			});

			HostSteps.WaitFor(() => root.IsAnyMessageBoxOpen() || root.Authenticator.LoginData.Username == email, 60);
			Assert.NotEqual(email, root.Authenticator.LoginData.Username);
			Assert.Equal(Localization.Get("tilecontent_sariel_login_tryagain"), box.DetailLabel.Text);
			OnFrame(() => box.OnBack(null));
		}

		[Fact]
		public void TheSavegameOfASyncIsReadBackWithTheStampOfThatSync()
		{
			OnFrame(() => root.SyncAccountData(false));
			HostSteps.WaitFor(() => !root.AccountDataSyncInProgress, 60);
			Assert.True(root.LastSyncSuccessful);

			// As the next start reads it, which compares the stamps.
			var client = new SCClient("game-server.example", server.Port, root.Authenticator.LoginData.Username, root.Authenticator.LoginData.HashedPassword, false);
			Assert.True(client.BlockUntilAuthenticated(10));
			client.SendLoadSavegame();
			Assert.True(client.BlockUntilSavegameAvailable(10));
			Assert.Equal(root.AccountData.SyncTimeStamp, client.GetSaveGame().SyncTimeStamp);
			client.Dispose();
		}

		[Fact]
		public void AGiftCodeIsRedeemedOnceAndItsGoldBookedWithTheSync()
		{
			server.HoldPaidGold("AB12CD34EF56GH78", "gold3");
			long amount = SoulcraftGoldPackageManager.ProductByPackageName("gold3").Amount;
			long gold = root.AccountData.Gold;
			var buyGold = root.GetUIInstance<BuyGoldPopup>();
			Label description = buyGold.GetChild<Label>("Label0", true);
			try
			{
				// What the redeem popup hands on for a verified code, on the page it switches to.
				OnFrame(() => root.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage)));
				OnFrame(() => root.GetUIInstance<GoldPacksPage>().AddCommand(
					new CommandOne<GoldPacksMessage, string>(GoldPacksMessage.RedeemCode, "AB12CD34EF56GH78")));
				HostSteps.WaitFor(() => root.GetActivePopup() == buyGold && description.Text == Localization.Get("popuphead_boughtGold"), 60);
				Assert.Equal(gold + amount, (long)root.AccountData.Gold);

				OnFrame(() => buyGold.OnBack(null));
				OnFrame(() => root.GetUIInstance<GoldPacksPage>().AddCommand(
					new CommandOne<GoldPacksMessage, string>(GoldPacksMessage.RedeemCode, "AB12CD34EF56GH78")));
				HostSteps.WaitFor(() => root.GetActivePopup() == buyGold &&
					description.Text == Localization.Get("popuptext_purchase_may_success", " email support@helpdesk.example if you have problems"), 60);
				Assert.Equal(gold + amount, (long)root.AccountData.Gold);
			}
			finally
			{
				OnFrame(delegate
				{
					buyGold.OnBack(null);
					root.AccountData.Gold = gold;
					root.SwitchTab(typeof(MainPage), typeof(MainHomePage));
				});
			}
		}
	}
}
