using System;
using System.Linq;
using System.Reflection;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Billing;
using Soulcraft.Campaign;
using Soulcraft.Booster;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Equipment;
using Soulcraft.Guardian;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.Progress;
using Soulcraft.Scenes;
using Soulcraft.Skills;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.Tests.Engine;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// Every page, popup and tile that the start caches for the menu opens as the menu opens it.
	/// </summary>
	[Collection("Engine")]
	public class CachedScreensTests
	{
		private readonly RootScene root;

		public CachedScreensTests()
		{
			var host = new HostSteps();
			host.CreateSurface(delegate
			{
				if (Program.RootScene == null)
				{
					Program.RootScene = new RootScene(true);
					Program.RootScene.Open();
					var startScene = new StartScene(true);
					startScene.Load();
					startScene.AssignReferences();
					startScene.Open();
				}
				Tick();
			});
			HostSteps.WaitFor(() => Program.OverrideScene == null && Program.RootScene != null &&
				Program.RootScene.GetActivePage() is MainPage && Time.Milliseconds > 2500, 60);
			host.Stop();
			root = Program.RootScene;
		}

		private static void Tick(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				if (Program.OverrideScene == null)
				{
					Program.RootScene.Update();
				}
				else
				{
					Program.OverrideScene.Update();
				}
				PageHistory.Update();
			}
		}

		[Fact]
		public void EveryCachedTilePageAndPopupOpensAsTheMenuOpensIt()
		{
			Tick(2);
			while (root.IsAnyMessageBoxOpen())
			{
				root.ClosePopupScene(true);
				Tick(2);
			}
			Type[] cached = typeof(RootScene).Assembly.GetTypes()
				.Where(type => !type.IsAbstract && typeof(BaseElement).IsAssignableFrom(type) && UICacheAttribute.IsUICacheType(type))
				.OrderBy(type => type.FullName).ToArray();
			MethodInfo getInstance = typeof(RootScene).GetMethod("GetUIInstance");
			MethodInfo getTile = typeof(RootScene).GetMethod("GetClonedTile");

			foreach (Type type in cached.Where(type => typeof(BaseTile).IsAssignableFrom(type)))
			{
				Open(type, delegate
				{
					// A page takes a clone of the cached tile, fills it, adds it to its cards and
					// refreshes it.
					var tile = (BaseTile)getTile.MakeGenericMethod(type).Invoke(root, null);
					GiveData(root, tile);
					ScrollablePanel cards = ActiveSubPage.GetChild<ScrollablePanel>("CardPanel");
					cards.AddContent(tile);
					tile.Refresh();
					Tick();
					cards.RemoveContent(tile);
				});
			}

			foreach (Type type in cached.Where(type => typeof(BasePage).IsAssignableFrom(type)))
			{
				Open(type, delegate
				{
					// A main page opens by its tab, a sub page by its main page's sub tab; the menu
					// opens no other page.
					BaseMainPage main = root.menuPages.OfType<BaseMainPage>().FirstOrDefault(page =>
						page.GetType() == type || page.GetSubPages().Any(sub => sub.GetType() == type));
					if (main == null)
					{
						return;
					}
					if (main.GetType() == type)
					{
						root.SwitchTab(type);
					}
					else
					{
						root.SwitchTab(main.GetType(), type);
					}
					Tick(3);
					Assert.Same(main, root.GetActivePage());
					if (main.GetType() != type)
					{
						Assert.IsType(type, ActiveSubPage);
					}
				});
			}
			root.SwitchTab(typeof(MainPage));
			Tick(3);

			foreach (Type type in cached.Where(type => typeof(BasePopupScene).IsAssignableFrom(type)))
			{
				Open(type, delegate
				{
					var popup = (BasePopupScene)getInstance.MakeGenericMethod(type).Invoke(root, null);
					root.OpenPopupScene(popup);
					Tick(3);
					Assert.Same(popup, root.GetActivePopup());
					root.ClosePopupScene();
					Tick(3);
				});
			}
		}

		private BaseSubPage ActiveSubPage
		{
			get { return ((BaseMainPage)root.GetActivePage()).GetActiveSubPage(); }
		}

		private static void Open(Type type, Action open)
		{
			try
			{
				open();
			}
			catch (Exception e)
			{
				throw new Xunit.Sdk.XunitException(type.Name + " fails to open: " + (e is TargetInvocationException ? e.InnerException : e));
			}
		}

		/// <summary>
		/// Gives a tile what the page or popup that shows it gives it before it is refreshed.
		/// </summary>
		public static void GiveData(RootScene root, BaseTile tile)
		{
			var player = root.Player;
			Item item = ItemHelper.CreateItem(player.Level + 1, player.Level, player.Race, true);
			switch (tile)
			{
				case BonusRewardItemTile bonusItem:
					bonusItem.BonusItem = item;
					break;
				case BoosterActiveTile boosterActive:
					boosterActive.Booster = new WinBooster(10, 250);
					break;
				case BoosterTile booster:
					booster.Booster = new WinBooster(10, 250);
					break;
				case BoosterRecommendationTile boosterRecommendation:
					boosterRecommendation.ResourceNeeded = RewardType.Essences;
					boosterRecommendation.CraftingCost = BoosterHelper.GetEssenceBoosterPrice(player);
					boosterRecommendation.Type = EssenceType.Fire;
					break;
				case CampaignTile campaign:
					campaign.CampaignLevel = CampaignManager.Instance.GetFollowUp(player.LastSolvedCampaignLevel);
					break;
				case CharacterOverviewTile characterOverview:
					characterOverview.DisplayCharacter = new LadderPlayer { PlayerName = player.Name, PlayerLevel = player.Level };
					break;
				case ClanInvitationTile clanInvitation:
					clanInvitation.DisplayClan = root.ClanContainer.PlayerClan;
					break;
				case ClanLeagueTile clanLeague:
					clanLeague.DisplayClan = root.ClanContainer.PlayerClan;
					clanLeague.ClanLeagueRank = 1;
					clanLeague.ShowRank = true;
					break;
				case ClanMemberTile clanMember:
					clanMember.Member = new ClanMember { PlayerName = player.Name, PlayerLevel = player.Level };
					break;
				case CraftItemTile craftItem:
					craftItem.ItemToCraft = item;
					craftItem.CraftingEssence = EssenceType.Fire;
					break;
				case CraftResultTile craftResult:
					craftResult.CraftedItem = item;
					craftResult.CraftedEssence = EssenceType.Fire;
					break;
				case EarnTile earn:
					earn.RewardingType = EarnTile.EarnedRewardType.Bonus;
					break;
				case EssenceTile essence:
					essence.Type = EssenceType.Fire;
					essence.RewardAmount = 5;
					essence.TileLayout = EssenceTile.LayoutType.Reward;
					break;
				case FriendTile friend:
					friend.DisplayFriend = root.FriendsContainer.OwnInfo ?? new Friend();
					break;
				case GoldTile gold:
					gold.GoldPackage = SoulcraftGoldPackageManager.ProductByIndex(SoulcraftGoldPackageManager.UsedNormalProductIndices[1]);
					break;
				case GuardianTile guardian:
					guardian.Spirit = new FireGuardian(player);
					break;
				case ItemTile itemTile:
					itemTile.Item = item;
					break;
				case PackageTile package:
					package.Package = new EquipmentPackage(player, SuggestionType.Premium);
					break;
				case SurvivalChallengeTile survival:
					survival.ShowLocation = true;
					survival.ChallengeData = SurvivalMatchData.CreateRandomForLevel(player.Level);
					break;
				case PlayTile play:
					play.LocationId = 1;
					play.LevelId = 1;
					play.DifficultyLevel = player.Level;
					break;
				case ReceiptTile receipt:
					receipt.Receipt = new RecommendationReceipt();
					receipt.Receipt.Add(RewardType.Gold, (SecureLong)100);
					break;
				case SkillTile skill:
					skill.ActiveSkill = (ActiveSkill)Activator.CreateInstance(ItemHelper.GetSkillTypes(player.Race)[(int)EquipmentType.Weapon][0]);
					break;
				case SkinTile skin:
					skin.Skin = (BasePetSkin)Activator.CreateInstance(typeof(BasePetSkin).Assembly.GetTypes().First(type => !type.IsAbstract && type.IsSubclassOf(typeof(BasePetSkin))));
					break;
				case UnlockTile unlock:
					unlock.ProgressData = ProgressManager.Instance.GetProgressData(0);
					break;
			}
		}
	}
}
