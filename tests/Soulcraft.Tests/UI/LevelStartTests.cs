using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.Views;
using BralaVan;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;
using Delta.Utilities.Tracker;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Campaign;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.Tests.Engine;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.InGame;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Game;
using Soulcraft.UI.Tiles;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// A level is started as the menu starts it and played in the frames of the host, which run
	/// the program's own frame: the scene that overrides the menu, or the menu, then the page
	/// history. The test hands its menu steps to the frame, so they run on the game's thread, and
	/// plays with the host's touches.
	/// </summary>
	[Collection("Engine")]
	public class LevelStartTests
	{
		private readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();

		private void Frame()
		{
			if (Program.RootScene == null)
			{
				InputHelper.SetupGameButtons();
				MenuSteps.OpenStart();
			}
			while (steps.TryDequeue(out Action step))
			{
				step();
			}
			if (Program.OverrideScene == null)
			{
				Program.RootScene.Update();
				Program.RootScene.Draw();
			}
			else
			{
				Program.OverrideScene.Update();
				Program.OverrideScene?.Draw();
			}
			PageHistory.Update();
		}

		private void Run(Action step)
		{
			var done = new ManualResetEventSlim();
			steps.Enqueue(() => { step(); done.Set(); });
			Assert.True(done.Wait(10000));
		}

		private static void NewPlayer()
		{
			File.Delete(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), AccountData.DefaultFilePath));
			Program.RootScene = null;
			Program.OverrideScene = null;
		}

		private static void Touch(HostSteps host, MotionEventActions action, float x, float y)
		{
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 1 },
				new[] { x }, new[] { y }));
		}

		/// <summary>
		/// A new player starts the program, with no account or menu kept from other tests. The
		/// program makes its tracker before its frames; the level tracks its start and end.
		/// </summary>
		private HostSteps StartNewPlayer()
		{
			Tracker.Create(new Config { UserId = 1, Version = 1, Platform = 1 });
			NewPlayer();
			return StartAgain();
		}

		/// <summary>
		/// The program starts again, on the account its last start kept.
		/// </summary>
		private HostSteps StartAgain()
		{
			Program.RootScene = null;
			Program.OverrideScene = null;
			var host = new HostSteps();
			host.CreateSurface(Frame);
			return host;
		}

		private static RootScene WaitForMenu()
		{
			HostSteps.WaitFor(() => Program.OverrideScene == null && Program.RootScene != null &&
				Program.RootScene.GetActivePage() is MainPage, 60);
			return Program.RootScene;
		}

		private static void WaitForResultPage(RootScene root)
		{
			HostSteps.WaitFor(() => Program.OverrideScene == null &&
				(root.GetActivePage() as BaseMainPage)?.GetActiveSubPage() is RewardPage page && page.IsOpen, 60);
		}

		/// <summary>
		/// Switches to the sub page of the main page and waits until it is the active one.
		/// </summary>
		private T OpenSubPage<T>(RootScene root, Type mainPage) where T : BaseSubPage
		{
			Run(() => root.SwitchTab(mainPage, typeof(T)));
			HostSteps.WaitFor(() => (root.GetActivePage() as BaseMainPage)?.GetActiveSubPage() is T);
			return (T)((BaseMainPage)root.GetActivePage()).GetActiveSubPage();
		}

		[Fact]
		public void TheCampaignLevelPlayedFromThePlayPageIsWonAndTheResultPageBooksItsGoldAndExperience()
		{
			HostSteps host = StartNewPlayer();
			try
			{
				RootScene root = WaitForMenu();
				long experience = root.Player.Experience;
				long gold = root.AccountData.Gold;

				PlayCampaignPage campaign = OpenSubPage<PlayCampaignPage>(root, typeof(PlayPage));
				CampaignTile tile = null;
				Run(() => tile = campaign.GetActiveTile() as CampaignTile);
				Run(() => tile.Play());
				HostSteps.WaitFor(() => Program.OverrideScene is GameScene, 60);

				// The attack button is held once the first wave comes; the player's sweep meets it. The
				// hero takes no damage under the game's lasting invincibility, so the sweep always wins.
				HostSteps.WaitFor(() => root.Level.EnemyCount > 0, 30);
				Run(() => new InvincibleBuff(root.Level.Player, -1).Activate(root.Level.Player));
				var attack = Program.OverrideScene.GetChild("AttackButton", true);
				float x = attack.DrawArea.Center.X * HostSteps.Width;
				float y = (attack.DrawArea.Center.Y - Screen.Area.Top) * HostSteps.Width;
				Touch(host, MotionEventActions.Down, x, y);
				HostSteps.WaitFor(() => root.Level.LevelWon || root.Level.LevelFailed, 180);
				Touch(host, MotionEventActions.Up, x, y);
				Assert.True(root.Level.LevelWon);
				long earned = root.Player.LevelExperience;
				Assert.True(earned > 0);

				WaitForResultPage(root);
				// The kills' experience came during the level; the result page, once open, has added
				// half of it twice, as the victory's and the difficulty's bonus.
				// The campaign level's first victory brings its gold reward too.
				long booked = 0, bookedGold = 0;
				Run(() => { booked = root.Player.Experience; bookedGold = root.AccountData.Gold; });
				Assert.Equal(experience + earned + 2 * (earned / 2), booked);
				Assert.Equal(gold + (long)tile.CampaignLevel.LevelReward[0].GetReward<SecureLong>(), bookedGold);
			}
			finally
			{
				host.Stop();
				NewPlayer();
			}
		}

		[Fact]
		public void AReturningPlayersCampaignGoesOnAtTheLevelAfterTheFourthWhoseVictoryPaysItsReward()
		{
			HostSteps host = StartNewPlayer();
			try
			{
				WaitForMenu();
				host.Stop();
				host = StartAgain();
				RootScene root = WaitForMenu();
				long gold = root.AccountData.Gold;

				// The finished menu tutorial has raised the campaign to its fourth level on loading.
				PlayCampaignPage campaign = OpenSubPage<PlayCampaignPage>(root, typeof(PlayPage));
				CampaignTile tile = null;
				Run(() => tile = campaign.GetActiveTile() as CampaignTile);
				Assert.Equal(5, tile.CampaignLevel.LevelId);
				Run(() => tile.Play());
				HostSteps.WaitFor(() => Program.OverrideScene is GameScene, 60);
				HostSteps.WaitFor(() => { Run(() => root.Level.KillAllEnemies()); return root.Level.LevelWon; }, 120);

				WaitForResultPage(root);
				long bookedGold = 0;
				Run(() => bookedGold = root.AccountData.Gold);
				Assert.Equal(gold + (long)tile.CampaignLevel.LevelReward[0].GetReward<SecureLong>(), bookedGold);
				Assert.Equal(CampaignLevelState.Solved, tile.CampaignLevel.State);
			}
			finally
			{
				host.Stop();
				NewPlayer();
			}
		}

		[Fact]
		public void TheDailyChallengePlaysTheWavesOfItsMatchUntilThePlayerDiesAndTheResultPageRecordsTheWavesSurvived()
		{
			HostSteps host = StartNewPlayer();
			try
			{
				RootScene root = WaitForMenu();
				SurvivalMatchData match = SurvivalMatchData.CreateFromLatestSeed();
				Run(() => root.TryStartSurvivalChallenge(match, LevelType.SocialSurvival));
				HostSteps.WaitFor(() => Program.OverrideScene is GameScene, 60);
				SurvivalWaveContainer waves = null;
				Run(() => root.Level.ForEachEntity(entity => { waves = waves ?? entity as SurvivalWaveContainer; return true; }));

				// The waves come at the match's unit level and its steps; each killed wave brings the next.
				int level = match.InitialUnitLevel;
				for (int wave = 1; wave <= 3; wave++)
				{
					HostSteps.WaitFor(() => { Run(() => root.Level.KillAllEnemies()); return waves.UpcomingWave > wave; }, 60);
					level += match.GetLevelAdvance(wave);
					Assert.Equal(level, waves.CurrentWaveLevel);
				}

				// The player dies in the third wave and gives up on the death popup.
				Run(() => root.Level.Player.Health = 0);
				HostSteps.WaitFor(() => ((GameScene)Program.OverrideScene).GetActivePopup() is InGameDeathPopup, 30);
				Run(() => ((GameScene)Program.OverrideScene).OnBackButtonPressed());
				WaitForResultPage(root);
				// The two waves survived are the player's result, reported as the daily challenge's
				// and unlocking its first two gold rewards.
				DailyChallengeFriend result = null;
				Run(() => result = root.Player.SurvivalResult);
				Assert.Equal(2, result.Score);
				Assert.Same(result, root.ClanContainer.Commands.ReportDailyChallengeEvent);
				Assert.Equal(2, root.AccountData.GetUnlockedRewardLevel(RewardCategory.DailySurvival));
			}
			finally
			{
				host.Stop();
				NewPlayer();
			}
		}

		[Fact]
		public void TheClanWarFromTheClanPagePlaysAWaveForTheEnemyMemberAndTheResultPageReportsTheFightToTheClan()
		{
			HostSteps host = StartNewPlayer();
			try
			{
				RootScene root = WaitForMenu();
				// The enemy clan as the challenge's sync leaves it, with its member's level 1 character.
				var clan = new Clan { ClanId = 7 };
				clan.ClanMembers.Add(new ClanMember { PlayerName = "Bruna", PlayerLevel = 1, DefenseLevel = 1 });
				Run(() =>
				{
					root.SetEnemyClan(clan);
					root.CurrentEnemyClan.SetPlayerData(new List<BasePlayer> { Angel.Create(new SurvivalMatchData { PlayerCharacterLevel = 1 }) });
				});
				SocialClanPage page = OpenSubPage<SocialClanPage>(root, typeof(SocialPage));
				Run(() => typeof(BasePlayPage).GetMethod("DecideOnPrePlayState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null));
				HostSteps.WaitFor(() => MenuSteps.Buttons(page)[3].ActionState == ActionButtonState.Play);
				Run(() => MenuSteps.Release(MenuSteps.Buttons(page)[3]));
				HostSteps.WaitFor(() => Program.OverrideScene is GameScene, 60);

				// The member comes as the wave, named in the HUD; beaten, no member is left.
				HostSteps.WaitFor(() => Program.OverrideScene.GetChild<ViewStatPanel>("LevelDifficultyViewPanel", true).StatText == "Bruna (1/1)", 30);
				HostSteps.WaitFor(() => { Run(() => root.Level.KillAllEnemies()); return root.Level.LevelWon; }, 60);
				WaitForResultPage(root);
				ClanEvent fight = null;
				Run(() => fight = root.ClanContainer.Commands.ReportEvent);
				Assert.Equal(7, fight.AttackedClanId);
				Assert.Equal(1, (int)fight.Score);
				Assert.Equal(root.Player.PlayerId, fight.CharacterId);
			}
			finally
			{
				host.Stop();
				NewPlayer();
			}
		}
	}
}
