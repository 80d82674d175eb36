using System;
using System.IO;
using System.Reflection;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using GameServer;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.Tests.Engine;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Game;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using Xunit;
using static Soulcraft.Tests.UI.MenuSteps;
using LoginClient = Obledex.Utilities.Authentication.LoginClient;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The menu reached with the social servers running, as in SocialTests; each test then drives
	/// the ticks itself, as MenuTests do.
	/// </summary>
	[Collection("Social servers")]
	public class SocialPageTests : IDisposable
	{
		private readonly SoulcraftServer server;
		private readonly LoginServer loginServer;
		private readonly FriendServer friendServer;
		private readonly RootScene root;

		public SocialPageTests()
		{
			Client.ServerAddressOverride = "127.0.0.1";
			server = new SoulcraftServer(NetworkHelper.SoulcraftServerPort);
			loginServer = new LoginServer(server, LoginClient.LoginServerPort);
			friendServer = new FriendServer(server, FriendClient.FriendServerPort);
			// A new player: no login or account kept from other tests.
			File.Delete(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), LoginData.DefaultFilePath));
			File.Delete(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), AccountData.DefaultFilePath));
			Program.RootScene = null;
			root = MenuSteps.Reach();
		}

		public void Dispose()
		{
			// No level a test started stays over the next test's menu.
			Program.OverrideScene = null;
			friendServer.Dispose();
			loginServer.Dispose();
			server.Dispose();
		}

		/// <summary>
		/// Ticks until the condition holds, within 20 s, giving the network time in between.
		/// </summary>
		private static void TickUntil(Func<bool> condition)
		{
			MenuSteps.TickUntil(condition, 20);
		}

		private BaseSubPage ActiveSubPage
		{
			get
			{
				BaseMainPage page = root.GetActivePage() as BaseMainPage;
				return page != null ? page.GetActiveSubPage() : null;
			}
		}

		[Fact]
		public void TheGoldRewardsSocialRewardTakesANewPlayerToTheLeagueWhereTheSocialTutorialStarts()
		{
			root.SwitchTab(typeof(GoldPage), typeof(GoldRewardsPage));
			TickUntil(() => ActiveSubPage is GoldRewardsPage);
			GoldRewardsPage rewards = (GoldRewardsPage)ActiveSubPage;
			GoldRewardTile socialReward = null;
			rewards.GetChild<ScrollablePanel>("CardPanel", true).ForEachContentElement(element =>
			{
				GoldRewardTile tile = element as GoldRewardTile;
				if (tile != null && tile.Reward.Category == RewardCategory.Social)
				{
					socialReward = tile;
				}
				return true;
			});
			Assert.Equal(GoldRewardTile.ClaimState.Locked, socialReward.LockState);

			rewards.GetChild<ScrollablePanel>("CardPanel", true).SetSelectedElement(socialReward);
			Tick();
			Assert.Equal(ActionButtonState.Continue, Buttons(rewards)[0].ActionState);
			Release(Buttons(rewards)[0]);

			// The league is loaded from the game server first, then the page shows it.
			TickUntil(() => ActiveSubPage is SocialLeaguePage && !root.LadderContainer.NeedSync && !root.IsAnyPopupOpen());
			SocialLeaguePage league = (SocialLeaguePage)ActiveSubPage;
			Assert.True(root.LadderContainer.IsOwnPlayer(Assert.Single(root.LadderContainer.LadderPlayers)));
			Assert.True(league.TutorialMode);

			// Once the league is there, the page shows the tutorial's first hint.
			root.SwitchTab(typeof(SocialPage), typeof(SocialDefensePage));
			TickUntil(() => ActiveSubPage is SocialDefensePage);
			root.SwitchTab(typeof(SocialPage), typeof(SocialLeaguePage));
			TickUntil(() => ActiveSubPage is SocialLeaguePage);
			Assert.True(root.TutorialHint.Visible);
		}

		[Fact]
		public void ADefenceSlotBoughtForGoldIsFilledAndTestingTheDefenceStartsALeagueLevelAgainstIt()
		{
			root.AccountData.Gold = 10;
			root.SwitchTab(typeof(SocialPage), typeof(SocialDefensePage));
			TickUntil(() => ActiveSubPage is SocialDefensePage && !root.IsAnyPopupOpen());
			SocialDefensePage page = (SocialDefensePage)ActiveSubPage;
			DefenseEnemyTile slot = null;
			page.GetChild<ScrollablePanel>("CardPanel", true).ForEachContentElement(element =>
			{
				slot = slot ?? element as DefenseEnemyTile;
				return true;
			});
			page.GetChild<ScrollablePanel>("CardPanel", true).SetSelectedElement(slot);
			Tick();
			Assert.Equal(ActionButtonState.Replace, Buttons(page)[0].ActionState);
			Release(Buttons(page)[0]);
			TickUntil(() => root.GetActivePopup() is DefenseReplacePopup);

			DefenseReplacePopup popup = (DefenseReplacePopup)root.GetActivePopup();
			DefenseEnemyTile offer = (DefenseEnemyTile)typeof(BaseCardPanelPopup).GetField("activeTile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
			Assert.Equal(ActionButtonState.Gold, popup.buttonBar[0].ActionState);
			Release(popup.buttonBar[0]);
			Tick();
			Assert.False(root.IsAnyPopupOpen());
			Assert.Same(offer.DefenseEnemy, Assert.Single(root.Player.DefenseUnits));
			Assert.Equal(10 - (long)offer.GoldPrice, (long)root.AccountData.Gold);

			Release(Buttons(page)[3]);
			TickUntil(() => Program.OverrideScene != null);
			Assert.Same(root.Player, root.SocialEnemyPlayer);
			Assert.True(root.LastGameWasSocialMode);
		}

		[Fact]
		public void AGivenUpLeagueFightCountsAsALossOnceTheSavegameIsStoredAndTheSocialTutorialGoesOnToTheDefence()
		{
			// Another player stored its savegame, so it is in the league.
			SCClient other = new SCClient("127.0.0.1", NetworkHelper.SoulcraftServerPort, "", "", true);
			Assert.True(other.BlockUntilAuthenticated(10));
			other.SendStoreSavegame(root.GetAccountXmlText(), 0);
			Assert.True(other.BlockUntilSavegameSent(10));
			other.Dispose();
			root.SwitchTab(typeof(SocialPage), typeof(SocialLeaguePage));
			TickUntil(() => ActiveSubPage is SocialLeaguePage && !root.LadderContainer.NeedSync && !root.IsAnyPopupOpen());
			root.SwitchTab(typeof(SocialPage), typeof(SocialDefensePage));
			TickUntil(() => ActiveSubPage is SocialDefensePage);
			root.SwitchTab(typeof(SocialPage), typeof(SocialLeaguePage));
			TickUntil(() => ActiveSubPage is SocialLeaguePage);
			SocialLeaguePage league = (SocialLeaguePage)ActiveSubPage;
			// The tutorial's two CONTINUE lead to its hint that asks for a fight.
			Release(Buttons(league)[3]);
			Release(Buttons(league)[3]);
			Assert.Equal(2, root.AccountData.GetTutorialState(DynamicTutorialId.Social));
			SocialLeagueEnemyTile opponent = null;
			league.GetChild<ScrollablePanel>("CardPanel", true).ForEachContentElement(element =>
			{
				SocialLeagueEnemyTile tile = element as SocialLeagueEnemyTile;
				opponent = opponent ?? (tile != null && tile.SocialPlayer != null ? tile : null);
				return true;
			});
			league.GetChild<ScrollablePanel>("CardPanel", true).SetSelectedElement(opponent);
			Tick();
			Release(Buttons(league)[3]);
			TickUntil(() => !root.IsAnyPopupOpen() && Buttons(league)[3].ActionState == ActionButtonState.Play);
			Release(Buttons(league)[3]);
			TickUntil(() => Program.OverrideScene is GameScene);

			// Given up from the pause menu, the fight ends on the result page, whose sync stores it.
			GameScene fight = (GameScene)Program.OverrideScene;
			fight.OnBackButtonPressed();
			Tick();
			Release(fight.GetChild<InGamePausePopup>("InGamePausePopup0").buttonBar[0]);
			Release(fight.GetChild<InGameGiveUpPopup>("InGameGiveUpPopup0").buttonBar[0]);
			TickUntil(() => Program.OverrideScene == null && ActiveSubPage is RewardPage);
			Release(Buttons(ActiveSubPage)[3]);
			Tick();
			Release(Buttons(ActiveSubPage)[3]);
			TickUntil(() => !(ActiveSubPage is RewardPage) && !root.IsAnyPopupOpen());

			// Back in the league, the loss is counted and the tutorial goes on on the defence page.
			root.SwitchTab(typeof(SocialPage), typeof(SocialLeaguePage));
			TickUntil(() => ActiveSubPage is SocialDefensePage && !root.IsAnyPopupOpen());
			Assert.True(((SocialDefensePage)ActiveSubPage).TutorialMode);
			Assert.Equal((int)SocialTutorialState.PurchaseDefenseCard, root.AccountData.GetTutorialState(DynamicTutorialId.Social));
			Assert.Equal(1, root.LadderContainer.OwnPlayer.LeagueLosses);
			Assert.Equal(ChallengeResult.AttackLost, root.LadderContainer.GetPlayer(opponent.SocialPlayer.UserId, opponent.SocialPlayer.CharacterId).LastKnownResult);
		}

		[Fact]
		public void AnAttackTheServerReportedWhileItsLocalEventIsStillHeldCountsOnceOnTheOpponentsTile()
		{
			// The opponent beat the player's defence and the player won its attack, which the server
			// already reports while the savegame that carries it has not been confirmed.
			LadderContainer league = root.LadderContainer;
			league.OwnPlayer.UserId = 1;
			league.OwnLadderPlayer = new LadderPlayer { UserId = 1, PlayerName = "Own" };
			LadderPlayer opponent = new LadderPlayer { UserId = 2, PlayerName = "Opponent" };
			league.LadderPlayers.Add(opponent);
			league.LadderEvents.Add(new LadderEvent { UserId1 = 2, UserId2 = 1, User1MpPoints = 5 });
			league.LadderEvents.Add(new LadderEvent { UserId1 = 1, UserId2 = 2, User1MpPoints = 10 });
			league.CurrentOpponent = opponent;
			Assert.True(league.CreateAttackEvent(10));

			SocialLeagueEnemyTile tile = root.GetClonedTile<SocialLeagueEnemyTile>();
			tile.SocialPlayer = opponent;
			Assert.Equal(ChallengeResult.Draw, tile.ResultSoFar);
		}

		[Fact]
		public void TheClanLeaderKicksAnotherAccountsMemberWhoseCharacterHasTheLeadersIndex()
		{
			// The friend server's login gives the player the user id the clans know it by, as the
			// clan page's friend sync does; the player founds a clan with a sync, then another
			// account's first character joins it.
			root.Authenticator.ConnectToFriends(client => { });
			root.ClanContainer.Commands.JoinClan = new Clan { ClanId = -1, Name = "Knights" };
			root.OpenPopupScene(root.GetUIInstance<SyncPopup>());
			Tick();
			TickUntil(() => !root.IsAnyPopupOpen());
			SCClient other = new SCClient("127.0.0.1", NetworkHelper.SoulcraftServerPort, "", "", true);
			Assert.True(other.BlockUntilAuthenticated(10));
			ClanContainer joining = new ClanContainer();
			joining.Commands.AutoJoinClan = true;
			other.SendStoreSavegame(root.GetAccountXmlText(), 0, joining);
			Assert.True(other.BlockUntilSavegameSent(10));
			root.OpenPopupScene(root.GetUIInstance<SyncPopup>());
			Tick();
			TickUntil(() => !root.IsAnyPopupOpen());

			ClanDetailsPopup details = root.GetUIInstance<ClanDetailsPopup>();
			details.DisplayClan = root.ClanContainer.PlayerClan;
			root.OpenPopupScene(details);
			Tick();
			ScrollablePanel tiles = details.GetChild<ScrollablePanel>("ScrollablePanel");
			var members = tiles.GetContent<ClanMemberTile>();
			ClanMemberTile own = members.Find(tile => tile.Member.UserId == root.AccountData.UserId);
			ClanMemberTile member = members.Find(tile => tile != own);
			Assert.Equal(own.Member.CharacterId, member.Member.CharacterId);

			// The other account's member can be kicked, the player's own character cannot.
			tiles.SetSelectedElement(member);
			Tick();
			Assert.True(details.buttonBar[2].Visible);
			Assert.Equal(ActionButtonState.Delete, details.buttonBar[2].ActionState);
			tiles.SetSelectedElement(own);
			Tick();
			Assert.False(details.buttonBar[2].Visible);
			tiles.SetSelectedElement(member);
			Tick();
			Release(details.buttonBar[2]);
			Tick();
			Release(((ClanMemberKickPopup)root.GetActivePopup()).GetChild<ActionButton>("ButtonRight0"));
			Tick();
			TickUntil(() => !root.IsAnyPopupOpen());
			Assert.Same(root.ClanContainer.PlayerClan.Leader, Assert.Single(root.ClanContainer.PlayerClan.ClanMembers));

			// The kicked account's next sync finds it without a clan.
			other.SendStoreSavegame(root.GetAccountXmlText(), 0, new ClanContainer());
			Assert.True(other.BlockUntilSavegameSent(10));
			Assert.Equal(0, other.Clans.OwnClan.ClanId);
			other.Dispose();
		}

		[Fact]
		public void WithoutTheFriendServerTheFriendSyncEndsOnAPageThePlayerCanLeave()
		{
			friendServer.Dispose();
			loginServer.Dispose();
			root.SwitchTab(typeof(SocialPage), typeof(SocialFriendsPage));
			TickUntil(() => root.GetActivePopup() is FriendSyncPopup);
			FriendSyncPopup popup = (FriendSyncPopup)root.GetActivePopup();
			popup.OnBack(null);
			Tick(2);
			Assert.Same(popup, root.GetActivePopup());

			// The login gives up after its timeout, and the popup tells of the failure.
			TickUntil(() => popup.GetChild<ActionButton>("ButtonRight", true).Visible);
			popup.OnBack(null);
			Tick(2);
			Assert.False(root.IsAnyPopupOpen());
		}
	}
}
