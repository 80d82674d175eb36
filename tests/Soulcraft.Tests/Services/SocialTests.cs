/*
 * Runs the game, login and friend servers and drives the social features against them end to end.
 * Two players sign in, name themselves, befriend each other by name and exchange a message. The
 * league lists the server's players, and an opponent's stored defence units load for a fight. Clan
 * commands sent with a savegame found, join, message and leave a clan. xUnit makes a new instance
 * per test, so each test gets fresh servers from the constructor. Dispose then closes them,
 * restores the root scene and shuts the activity down.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Authentication;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Xml;
using GameServer;
using Soulcraft.Authentication;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.Social;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.Tests.Engine;
using Soulcraft.UI.Scenes;
using Xunit;
using LoginClient = Obledex.Utilities.Authentication.LoginClient;

namespace Soulcraft.Tests.Services
{
	/// <summary>
	/// The social servers listen on the ports the game's clients have, as the game server does in
	/// the other tests, so these tests run when no others do.
	/// </summary>
	[CollectionDefinition("Social servers", DisableParallelization = true)]
	public class SocialServersCollection : ICollectionFixture<EngineFolder>
	{
	}

	[Collection("Social servers")]
	public class SocialTests : IDisposable
	{
		private const int Timeout = 10;

		/// <summary>
		/// Made with the instance, before the servers; Dispose pauses, stops and destroys its
		/// activity.
		/// </summary>
		private readonly HostSteps host = new HostSteps();
		/// <summary>
		/// Kept so Dispose can put back the root scene that tests replace.
		/// </summary>
		private readonly RootScene menuRoot = Program.RootScene;
		private readonly SoulcraftServer server;
		private readonly LoginServer loginServer;
		private readonly FriendServer friendServer;

		public SocialTests()
		{
			Client.ServerAddressOverride = "127.0.0.1";
			server = new SoulcraftServer(NetworkHelper.SoulcraftServerPort);
			loginServer = new LoginServer(server, LoginClient.LoginServerPort);
			friendServer = new FriendServer(server, FriendClient.FriendServerPort);
		}

		public void Dispose()
		{
			// Disposed in reverse order of creation, since the friend and login servers were built
			// on the game server.
			friendServer.Dispose();
			loginServer.Dispose();
			server.Dispose();
			Program.RootScene = menuRoot;
			host.Activity.PerformPause();
			host.Activity.PerformStop();
			host.Activity.PerformDestroy();
		}

		private static string XmlText(AccountData accountData)
		{
			XmlNode root = new XmlNode(AccountData.AccountDataFileKeyword, true);
			XmlInfo info = new XmlInfo(root, AccountData.XmlVersion, LoadSaveMode.InstanceMode);
			accountData.SaveToXml(root, info);
			info.LoadSaveFinished();
			return root.GetXmlText();
		}

		/// <summary>
		/// A new player whose game made an account on the game server and stored a character.
		/// </summary>
		private static SCClient Player(string name, long experience, params DefenseEnemy[] defense)
		{
			SCClient client = new SCClient("game-server.example", NetworkHelper.SoulcraftServerPort, "", "", true);
			Assert.True(client.BlockUntilAuthenticated(Timeout));
			// Defence level 2 is what the league test later expects to read for the opponent.
			Human character = new Human { Name = name, Experience = experience, DefenseLevel = 2 };
			character.DefenseUnits.AddRange(defense);
			AccountData account = new AccountData { Username = client.Username };
			account.CharacterList.Add(character);
			client.SendStoreSavegame(XmlText(account), 0);
			Assert.True(client.BlockUntilSavegameSent(Timeout));
			return client;
		}

		/// <summary>
		/// Sets commands on a fresh ClanContainer, loads the current savegame and stores it again
		/// with the container, then returns the clans the server answered with. Every clan action,
		/// even one that only reads messages, needs this store round trip.
		/// </summary>
		private static ClanContainer StoreWithClanCommands(SCClient client, Action<ClanCommands> commands)
		{
			ClanContainer clans = new ClanContainer();
			commands(clans.Commands);
			client.SendLoadSavegame();
			Assert.True(client.BlockUntilSavegameAvailable(Timeout));
			client.SendStoreSavegame(XmlText(client.GetSaveGame()), 0, clans);
			Assert.True(client.BlockUntilSavegameSent(Timeout));
			return client.Clans;
		}

		/// <summary>
		/// Runs the request on the friend client the player's login gives, as the friend popup does.
		/// </summary>
		private static T WithFriends<T>(Authenticator player, Func<FriendClient, T> request)
		{
			// ConnectToFriends passes the friend client to the callback, and the result is
			// captured from it. It stays at its default if the callback never runs.
			T result = default(T);
			player.ConnectToFriends(client => result = request(client));
			return result;
		}

		private static Authenticator SignedUp(string name)
		{
			Authenticator player = new Authenticator();
			// Signs out before signing in. The client the sign-in returns is disposed because only
			// the authenticator is used afterwards.
			player.SignOut();
			AuthenticationResult signIn = player.SignIn();
			Assert.True(signIn.SuccessedSignIn);
			signIn.Client.Dispose();

			// The friend server asks a newcomer for the name friends find it by.
			Assert.True(WithFriends(player, client => client != null &&
				player.ErrorData.StatusCode == (byte)StatusCode.UserInfoRequired));
			Assert.True(WithFriends(player, client =>
			{
				client.SendUpdateUserInfo(name, new ProfilePictureData());
				return client.BlockUntilUpdateUserInfoResult(Timeout) && client.GetUpdateUserInfoResult();
			}));
			return player;
		}

		/// <summary>
		/// True only if the add result arrives within Timeout and reports success.
		/// </summary>
		private static bool AddByName(Authenticator player, string friendName)
		{
			return WithFriends(player, client =>
			{
				client.SendAddFriendByName(friendName);
				return client.BlockUntilFriendAdded(Timeout) && client.GetAddFriendResult();
			});
		}

		private static List<Friend> Friends(Authenticator player)
		{
			return WithFriends(player, client =>
			{
				client.SendGetFriends();
				Assert.True(client.BlockUntilGetFriendsResult(Timeout));
				return client.GetFriendsResult();
			});
		}

		[Fact]
		public void TwoPlayersAddEachOtherByNameSeeEachOtherListedAndExchangeAMessage()
		{
			// A fresh root scene with empty account data; the user id the logins answer with is
			// read from it below.
			RootScene root = Program.RootScene = new RootScene(false);
			root.AccountData = new AccountData();
			Authenticator alice = SignedUp("Alice");
			Authenticator bob = SignedUp("Bob");

			// Bob is found by the lower-case name "bob".
			Assert.True(AddByName(alice, "bob"));
			// A one-sided add leaves Alice's entry for Bob as YouAreInvited; Bob's add back makes
			// both entries Befriended.
			Assert.Equal(FriendState.YouAreInvited, Friends(alice)[1].State);
			Assert.True(AddByName(bob, "Alice"));

			// The player's own entry comes first, known by the user id the login answered with.
			List<Friend> friendsOfAlice = Friends(alice);
			Assert.Equal(new[] { "Alice", "Bob" }, friendsOfAlice.ConvertAll(friend => friend.Name));
			Assert.Equal(root.AccountData.UserId, friendsOfAlice[0].UserId);
			Assert.Equal(FriendState.Befriended, friendsOfAlice[1].State);
			Assert.Equal(FriendState.Befriended, Friends(bob)[1].State);

			Assert.True(WithFriends(alice, client =>
			{
				// The message is addressed by the user id from Alice's list. Bob reads it with the
				// sender's name and id filled in.
				client.SendWriteMessage(new FriendMessage(friendsOfAlice[1].UserId, "Hello Bob"));
				return client.BlockUntilMessageWritten(Timeout) && client.GetMessageWrittenResult();
			}));
			FriendMessage received = Assert.Single(WithFriends(bob, client =>
			{
				client.SendGetMessages();
				Assert.True(client.BlockUntilGetMessages(Timeout));
				return client.GetMessagesResult();
			}));
			Assert.Equal("Alice", received.FromName);
			Assert.Equal(friendsOfAlice[0].UserId, received.FromUserId);
			Assert.Equal("Hello Bob", received.Message);
		}

		[Fact]
		public void TheLeagueRanksThePlayersOfTheServerAndAnOpponentDefendsWithTheUnitsItStored()
		{
			// The opponent is stored at the experience for level 3 with one Grunt defence unit at
			// level 4, and the newcomer at 0 experience. The third login never stores a savegame.
			SCClient opponent = Player("Opponent", UnitHelper.GetExperienceFromLevel(3), new DefenseEnemy(typeof(Grunt), 4));
			SCClient player = Player("Newcomer", 0);
			SCClient withoutSavegame = new SCClient("game-server.example", NetworkHelper.SoulcraftServerPort, "", "", true);
			Assert.True(withoutSavegame.BlockUntilAuthenticated(Timeout));

			player.SendLoadLeague();
			Assert.True(player.BlockUntilLeagueAvailable(Timeout));
			LadderContainer league = new LadderContainer();
			player.GetLeague(league);
			// Three accounts exist but two are listed; the one without a savegame is left out.
			Assert.Equal(2, league.LadderPlayers.Count);
			Assert.True(league.IsOwnPlayer(league.OwnLadderPlayer));
			LadderPlayer enemy = league.LadderPlayers.Find(candidate => !league.IsOwnPlayer(candidate));
			Assert.Equal("Opponent", enemy.PlayerName);
			Assert.Equal(3, enemy.PlayerLevel);
			Assert.Equal(2, enemy.DefenseLevel);

			// A fight loads the opponent's character from its savegame, as the league page does.
			player.SendLoadPlayerSavegame(enemy.UserId);
			Assert.True(player.BlockUntilSavegameAvailable(Timeout));
			// The CharacterId from the ladder entry indexes the character list of the loaded
			// savegame.
			BasePlayer defender = player.GetSaveGame().CharacterList[enemy.CharacterId];
			DefenseEnemy unit = Assert.Single(defender.DefenseUnits);
			Assert.Equal(typeof(Grunt), unit.EnemyType);
			Assert.Equal(4, unit.Level);
			opponent.Dispose();
			player.Dispose();
			withoutSavegame.Dispose();
		}

		[Fact]
		public void ClanCommandsGoWithTheStoredSavegameAndItsAnswerBringsTheClans()
		{
			SCClient founder = Player("Founder", UnitHelper.GetExperienceFromLevel(2));
			SCClient member = Player("Member", UnitHelper.GetExperienceFromLevel(5));

			// ClanId -1 with a name founds a new clan. The answer gives it a positive id and the
			// founder as leader.
			ClanContainer founded = StoreWithClanCommands(founder, commands => commands.JoinClan = new Clan { ClanId = -1, Name = "Knights" });
			Assert.True(founded.OwnClan.ClanId > 0);
			Assert.Equal("Founder", founded.PlayerClan.Leader.PlayerName);

			// AutoJoinClan puts the member into the one existing clan, which then has two members.
			ClanContainer joined = StoreWithClanCommands(member, commands => commands.AutoJoinClan = true);
			Assert.Equal(founded.OwnClan.ClanId, joined.OwnClan.ClanId);
			Assert.Equal("Knights", joined.PlayerClan.Name);
			Assert.Equal(2, joined.PlayerClan.ClanMembers.Count);

			// The founder's message shows up in the member's next store, which sends no commands.
			StoreWithClanCommands(founder, commands => commands.WriteMessage = new ClanMessage("Founder", "Welcome", 0, 0));
			ClanMessage message = Assert.Single(StoreWithClanCommands(member, commands => { }).OwnClan.Messages);
			Assert.Equal("Welcome", message.Message);

			// After leaving, the member's own clan id is 0, and the only clan lists a single
			// member.
			ClanContainer left = StoreWithClanCommands(member, commands => commands.LeaveClan = joined.PlayerClan);
			Assert.Equal(0, left.OwnClan.ClanId);
			Assert.Single(Assert.Single(left.Clans).ClanMembers);
			founder.Dispose();
			member.Dispose();
		}
	}
}
