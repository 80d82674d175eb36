using System;
using System.Collections.Generic;
using System.IO;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Soulcraft.Player;
using Soulcraft.Social.ClanSystem;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using Xunit;
using static Soulcraft.Tests.UI.MenuSteps;
using MessageResult = Soulcraft.UI.Scenes.Popups.Menu.MessageBoxPopup.MessageResult;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The menu is reached as the program reaches it: the root scene and the start scene run in the
	/// frames of the host until the home page shows. Then the host stops and each test drives the
	/// ticks itself, as the program's frame does: the root scene's update, then the page history.
	/// </summary>
	[Collection("Engine")]
	public class MenuTests
	{
		private readonly RootScene root;

		public MenuTests()
		{
			root = MenuSteps.Reach();
		}

		private BaseMainPage ActivePage
		{
			get { return root.GetActivePage() as BaseMainPage; }
		}

		[Fact]
		public void TabSwitchesThePageAndBackGoesToThePageBeforeAndThenHome()
		{
			MainTabControl tabs = root.GetChild<MainTabControl>("MainTabControl", true);
			List<MainTabButton> tabButtons = tabs.GetChildren<MainTabButton>();
			int playIndex = root.menuPages.FindIndex(page => page is PlayPage);

			// A release on the tab selects it, as a tap does.
			tabs.SetSelectedElement(tabButtons[playIndex]);
			Tick(3);
			Assert.IsType<PlayPage>(ActivePage);
			Assert.IsType<PlayCampaignPage>(ActivePage.GetActiveSubPage());
			Assert.Same(tabButtons[playIndex], root.GetActiveTabButton());

			root.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
			Tick(3);
			Assert.IsType<PlayDailyQuestPage>(ActivePage.GetActiveSubPage());

			MonoDroidActivity.OnBackButtonPressed();
			Tick(3);
			Assert.IsType<PlayPage>(ActivePage);
			Assert.IsType<PlayCampaignPage>(ActivePage.GetActiveSubPage());

			MonoDroidActivity.OnBackButtonPressed();
			Tick(3);
			Assert.IsType<MainPage>(ActivePage);
			Assert.IsType<MainHomePage>(ActivePage.GetActiveSubPage());
		}

		[Fact]
		public void BackClosesThePopupFirstThenThePageAndShowsTheExitHintOnTheHomePage()
		{
			root.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));
			Tick(3);
			root.OpenPopupScene(root.GetUIInstance<NewsPopup>());
			Tick();
			Assert.True(root.IsAnyPopupOpen());

			MonoDroidActivity.OnBackButtonPressed();
			Tick(2);
			Assert.False(root.IsAnyPopupOpen());
			Assert.IsType<PlayPage>(ActivePage);

			MonoDroidActivity.OnBackButtonPressed();
			Tick(3);
			Assert.IsType<MainHomePage>(ActivePage.GetActiveSubPage());
			Assert.True(PageHistory.CanExit);

			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				MonoDroidActivity.OnBackButtonPressed();
				Tick(3);
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("I/Toast: " + Localization.Get("messagetext_exitgame"), log.ToString());
			Assert.IsType<MainHomePage>(ActivePage.GetActiveSubPage());
		}

		[Fact]
		public void TheStartWithNoServerOpensTheMenuWithTheDefaultAccount()
		{
			var box = root.GetUIInstance<MessageBoxPopup>();
			Assert.True(root.AccountData.IsLoaded);
			Assert.Single(root.AccountData.CharacterList);
			Assert.Same(root.AccountData.CharacterList[0], root.Player);
			Assert.Equal(1, root.Player.Level);
			Assert.Equal((long)AccountData.DefaultAngelAccount.Gold, (long)root.AccountData.Gold);
			Assert.True(File.Exists(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "AccountData.xml")));

			// A start that could not sign in tells it in a message box once the menu is there.
			CloseMessageBoxes(box);
			Assert.False(root.IsAnyMessageBoxOpen());
		}

		private void CloseMessageBoxes(MessageBoxPopup box)
		{
			Tick(2);
			while (root.IsAnyMessageBoxOpen())
			{
				box.OnBack(null);
				Tick(2);
			}
		}

		[Fact]
		public void TodaysGoldIsStillClaimedAfterThePaidGoldOfferIsDeclined()
		{
			CloseMessageBoxes(root.GetUIInstance<MessageBoxPopup>());
			long gold = root.AccountData.Gold;
			bool claimed = root.AccountData.IsFreeDailyGoldClaimed;
			var daily = root.GetUIInstance<DailyClaimPopup>();
			try
			{
				root.Authenticator.LoginData.PaidGoldAvailable = true;
				root.Authenticator.LoginData.PaidGoldPackageId = "gold3";
				root.AccountData.IsFreeDailyGoldClaimed = false;
				root.OpenPopupScene(daily);
				Tick();
				Assert.Same(daily, root.GetActivePopup());

				// The paid offer comes first; "no thanks" goes on to today's gold, which the same
				// button then claims.
				Release(daily.buttonBar[3]);
				Tick();
				Release(daily.buttonBar[3]);
				Tick();
				Assert.True(root.AccountData.IsFreeDailyGoldClaimed);
				Assert.True(root.AccountData.Gold > gold);
			}
			finally
			{
				if (root.GetActivePopup() == daily)
				{
					root.ClosePopupScene();
				}
				root.Authenticator.LoginData.PaidGoldAvailable = false;
				root.Authenticator.LoginData.PaidGoldPackageId = "";
				root.AccountData.Gold = gold;
				root.AccountData.IsFreeDailyGoldClaimed = claimed;
				root.SaveAccountData = true;
				Tick(2);
			}
		}

		[Fact]
		public void TheHeroLotteryCanStartWhenItIsAllowedAfterAnOpeningWhileItWasNot()
		{
			CloseMessageBoxes(root.GetUIInstance<MessageBoxPopup>());
			var lottery = root.GetUIInstance<ShapeRotationPopup>();
			try
			{
				root.AccountData.AllowHeroRandomization = false;
				root.OpenPopupScene(lottery);
				Tick();
				Assert.False(lottery.buttonBar[0].Visible);
				root.ClosePopupScene();
				Tick();

				root.AccountData.AllowHeroRandomization = true;
				root.OpenPopupScene(lottery);
				Tick();
				Assert.Same(lottery, root.GetActivePopup());
				Assert.True(lottery.buttonBar[0].Visible);
				Assert.Equal(ActionButtonState.Refresh, lottery.buttonBar[0].ActionState);
			}
			finally
			{
				if (root.GetActivePopup() == lottery)
				{
					root.ClosePopupScene();
				}
				root.AccountData.AllowHeroRandomization = true;
				Tick(2);
			}
		}

		[Fact]
		public void QueuedMessageBoxesOpenOneAfterTheOtherEachOnATickOfItsOwn()
		{
			CloseMessageBoxes(root.GetUIInstance<MessageBoxPopup>());
			var answers = new List<string>();
			root.ShowMessageBox("First", "1", MessageBoxPopup.MessageButton.OK, result => answers.Add("First " + result));
			root.ShowMessageBox("Second", "2", MessageBoxPopup.MessageButton.OK, result => answers.Add("Second " + result));
			var box = root.GetUIInstance<MessageBoxPopup>();

			// The first tick takes the first message from the queue, the next one opens its box.
			Tick();
			Assert.False(root.IsAnyMessageBoxOpen());
			Tick();
			Assert.True(root.IsAnyMessageBoxOpen());

			// The second message waits while the first box is open.
			Tick(3);
			box.OnBack(null);
			Assert.Equal(new[] { "First " + MessageResult.OK }, answers);

			// One tick closes the first box and takes the second message, the next opens it.
			Tick();
			Assert.False(root.IsAnyMessageBoxOpen());
			Tick();
			Assert.True(root.IsAnyMessageBoxOpen());
			box.OnBack(null);
			Assert.Equal(new[] { "First " + MessageResult.OK, "Second " + MessageResult.OK }, answers);
		}

		[Fact]
		public void TheClaimedMarkOfARewardTileThatShowedTheHeroLotteryBeforeSitsOnTheTileWhereAFreshTilesDoes()
		{
			GoldRewardTile fresh = root.GetClonedTile<GoldRewardTile>();
			fresh.Reward = GoldRewardManager.Instance.GetReward(RewardCategory.Social, 1);
			fresh.LockState = GoldRewardTile.ClaimState.Claimed;
			// A page reuses its reward tiles when it fills its cards again.
			GoldRewardTile reused = root.GetClonedTile<GoldRewardTile>();
			reused.Reward = GoldRewardManager.Instance.GetReward(RewardCategory.HeroLottery, 1);
			reused.Reward = GoldRewardManager.Instance.GetReward(RewardCategory.Social, 1);
			reused.LockState = GoldRewardTile.ClaimState.Claimed;
			fresh.Update();
			reused.Update();

			Panel mark = reused.GetChild<Panel>("ClaimedPicture", true);
			Assert.Equal(fresh.GetChild<Panel>("ClaimedPicture", true).DrawArea, mark.DrawArea);
			Assert.True(reused.DrawArea.Intersects(mark.DrawArea.Center));
		}

		[Fact]
		public void AClanLeagueTileShowsTheAveragePlayerLevelUnderItsLabel()
		{
			var clan = new Clan { Name = "Clan" };
			clan.ClanMembers.Add(new ClanMember { PlayerLevel = 20, DefenseLevel = 2 });
			clan.UpdateCalculatedProperties();
			ClanLeagueTile tile = root.GetClonedTile<ClanLeagueTile>();
			tile.DisplayClan = clan;
			tile.Refresh();

			Assert.Equal("20", tile.GetChild<Label>("PlayerLevel2", true).Text);
		}
	}
}
