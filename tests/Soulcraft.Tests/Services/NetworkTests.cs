/*
 * Starts a game server in this process and drives the game's network client against it. A savegame
 * stored by a guest login is read back by a password login, and by another player via user id. The
 * league names the caller, and a wrong password is refused. A purchase through the billing client
 * grants gold only when paid, and only the first time it is sent. Every request is followed by a
 * blocking wait of up to Timeout.
 */
using System.Collections.Generic;
using Android.BillingClient.Api;
using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Tracker;
using Delta.Utilities.Xml;
using GameServer;
using Soulcraft.Billing;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.Social.LadderSystem;
using Xunit;

namespace Soulcraft.Tests.Services
{
	[Collection("Library clients")]
	public class NetworkTests
	{
		private const int Timeout = 10;

		/// <summary>
		/// Turns account data into the XML text that SendStoreSavegame takes. The data is saved
		/// into a fresh root node and LoadSaveFinished is called before the text is read.
		/// </summary>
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
			// Sets the static address override before the client is built. Empty credentials with
			// true as the last argument log in without an account; the username and password the
			// server assigns are read from the client afterwards.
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

				// Logging in again with the credentials the guest was given, and false as the last
				// argument, reaches the same account.
				SCClient client = new SCClient("game-server.example", server.Port, guest.Username, guest.Password, false);
				Assert.True(client.BlockUntilAuthenticated(Timeout));
				client.SendLoadSavegame();
				Assert.True(client.BlockUntilSavegameAvailable(Timeout));
				AccountData stored = client.GetSaveGame();
				Assert.Equal(42L, (long)stored.Gold);
				Assert.Equal(guest.Username, stored.Username);
				client.Dispose();

				// Another player reads it by the account's user id, the first the server gave.
				SCClient other = Guest(server);
				Assert.True(other.BlockUntilAuthenticated(Timeout));
				other.SendLoadPlayerSavegame(1);
				Assert.True(other.BlockUntilSavegameAvailable(Timeout));
				Assert.Equal(42L, (long)other.GetSaveGame().Gold);
				// User id 99 matches no account, so no savegame arrives and the wait returns
				// false.
				other.SendLoadPlayerSavegame(99);
				Assert.False(other.BlockUntilSavegameAvailable(Timeout));

				// The league names the player as its own.
				other.SendLoadLeague();
				Assert.True(other.BlockUntilLeagueAvailable(Timeout));
				LadderContainer league = new LadderContainer();
				other.GetLeague(league);
				// The other guest is the server's second account, so it has user id 2.
				Assert.Equal(2, league.OwnPlayer.UserId);
				other.Dispose();

				// Right username, wrong password: authentication fails, and the client keeps the
				// status code in ErrorData.
				SCClient wrong = new SCClient("game-server.example", server.Port, guest.Username, "0", false);
				Assert.False(wrong.BlockUntilAuthenticated(Timeout));
				Assert.Equal((byte)StatusCode.UsernamePasswordWrong, wrong.ErrorData.StatusCode);
				wrong.Dispose();
			}
		}

		/// <summary>
		/// Keeps the last result and purchase list the billing client reports.
		/// </summary>
		private class PurchaseListener : Java.Lang.Object, IPurchasesUpdatedListener
		{
			public BillingResult Result;
			public IList<Purchase> Purchases;

			public void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases)
			{
				Result = billingResult;
				Purchases = purchases;
			}
		}

		/// <summary>
		/// Stores an empty savegame and returns the extra gold that came with the server's answer.
		/// Calling it twice shows whether gold was granted once or repeatedly.
		/// </summary>
		private static long StoreAndGetExtraGold(SCClient client)
		{
			client.SendStoreSavegame(XmlText(new AccountData { Username = client.Username }), 7);
			Assert.True(client.BlockUntilSavegameSent(Timeout));
			return client.ExtraGold;
		}

		[Fact]
		public void OnlyAPaidPurchaseGrantsItsGoldAndOnlyOnce()
		{
			using (SoulcraftServer server = new SoulcraftServer(0))
			{
				PurchaseListener listener = new PurchaseListener();
				BillingClient store = BillingClient.NewBuilder(null).SetListener(listener).Build();
				SkuDetails gold3 = store.QuerySkuDetailsAsync(SkuDetailsParams.NewBuilder()
					.SetSkusList(new List<string> { "gold3" }).SetType(BillingClient.SkuType.Inapp).Build()).Result.SkuDetails[0];
				SCClient client = Guest(server);
				Assert.True(client.BlockUntilAuthenticated(Timeout));
				UserData userData = new UserData(7, 1, 2, 3, 4);

				store.LaunchBillingFlow(null, BillingFlowParams.NewBuilder().SetSkuDetails(gold3).Build());
				// Without PaidByTest the flow ends as canceled with no purchases, and the server
				// grants nothing.
				Assert.Equal(BillingResponseCode.UserCanceled, listener.Result.ResponseCode);
				Assert.Null(listener.Purchases);
				Assert.Equal(0, StoreAndGetExtraGold(client));

				// PaidByTest is static, so finally resets it whatever the flow does.
				BillingClient.PaidByTest = true;
				try
				{
					store.LaunchBillingFlow(null, BillingFlowParams.NewBuilder().SetSkuDetails(gold3).Build());
				}
				finally
				{
					BillingClient.PaidByTest = false;
				}
				Purchase purchase = Assert.Single(listener.Purchases);
				client.SendPurchases(purchase.OriginalJson, purchase.Signature, userData);
				Assert.True(client.BlockUntilPurchaseResponse(Timeout));
				// The first send is accepted: the package's amount arrives with the next store,
				// the account turns premium, and the store after that brings no more gold.
				Assert.True(client.GetProcessPurchaseResult());
				Assert.Equal((long)SoulcraftGoldPackageManager.ProductByPackageName("gold3").Amount, StoreAndGetExtraGold(client));
				Assert.True(client.PremiumAccount);
				Assert.Equal(0, StoreAndGetExtraGold(client));

				// The same purchase sent again is refused and grants nothing.
				client.SendPurchases(purchase.OriginalJson, purchase.Signature, userData);
				Assert.True(client.BlockUntilPurchaseResponse(Timeout));
				Assert.False(client.GetProcessPurchaseResult());
				Assert.Equal(0, StoreAndGetExtraGold(client));
				client.Dispose();
				// Used up, as the game does once its gold is granted, so the store holds no purchase
				// for the starts of the tests after this one.
				store.ConsumeAsync(ConsumeParams.NewBuilder().SetPurchaseToken(purchase.PurchaseToken).Build()).Wait();
			}
		}
	}
}
