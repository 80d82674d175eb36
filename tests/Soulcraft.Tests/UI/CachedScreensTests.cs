using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.I18n;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Billing;
using Soulcraft.Campaign;
using Soulcraft.Booster;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Equipment;
using Soulcraft.Guardian;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.Progress;
using Soulcraft.Skills;
using Soulcraft.Social;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Xunit;
using static Soulcraft.Tests.UI.MenuSteps;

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
			// No login kept from other tests: with one, the league would send the player home to
			// sync first.
			System.IO.File.Delete(System.IO.Path.Combine(DirectoryHelper.GetBaseDataDirectory(), Soulcraft.Player.LoginData.DefaultFilePath));
			root = Reach();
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

			foreach (Type type in cached.Where(type => typeof(BaseTile).IsAssignableFrom(type)))
			{
				Open(type, delegate
				{
					// A page takes a clone of the cached tile, fills it, adds it to its cards and
					// refreshes it.
					BaseTile tile = ShowTile(type);
					Tick();
					ActiveSubPage.GetChild<ScrollablePanel>("CardPanel").RemoveContent(tile);
				});
			}

			foreach (Type type in cached.Where(type => typeof(BasePage).IsAssignableFrom(type)))
			{
				Open(type, delegate
				{
					// A main page opens by its tab, a sub page by its main page's sub tab; the menu
					// opens no other page, and the result page opens after a level with the level
					// played.
					BaseMainPage main = root.menuPages.OfType<BaseMainPage>().FirstOrDefault(page =>
						page.GetType() == type || page.GetSubPages().Any(sub => sub.GetType() == type));
					if (main == null || main is ResultPage)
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
					// The clan and friends pages open their sync at once; the player closes it
					// before the next tab.
					while (root.IsAnyPopupOpen())
					{
						root.ClosePopupScene();
						Tick(3);
					}
				});
			}
			root.SwitchTab(typeof(MainPage));
			Tick(3);

			// A popup that shows what a tile gives it opens by that tile's details button, each
			// through one of the tiles that open it. The menu opens only the popups it holds.
			FieldInfo detailsPopup = typeof(BaseTile).GetField("detailsPopup", BindingFlags.NonPublic | BindingFlags.Instance);
			var opened = new HashSet<Type>();
			foreach (Type type in cached.Where(type => typeof(BaseTile).IsAssignableFrom(type)).Reverse())
			{
				BaseTile tile = ShowTile(type);
				var popup = (BasePopupScene)detailsPopup.GetValue(tile);
				if (popup != null && popup.Parent == root && opened.Add(popup.GetType()))
				{
					Open(popup.GetType(), delegate
					{
						tile.OpenDetails(tile.GetChild<Button>("Details", true) ?? tile.GetChild<Button>("StoryDetails", true));
						Tick(3);
						// A tile whose data waits for a sync opens the sync first; its own popup
						// then opens below with what its opener gives it.
						if (root.GetActivePopup() != popup)
						{
							opened.Remove(popup.GetType());
							Assert.NotNull(root.GetActivePopup());
						}
						root.ClosePopupScene();
						Tick(3);
					});
				}
				ActiveSubPage.GetChild<ScrollablePanel>("CardPanel").RemoveContent(tile);
			}
			foreach (Type type in cached.Where(type => typeof(BasePopupScene).IsAssignableFrom(type) && !opened.Contains(type)))
			{
				var popup = (BasePopupScene)getInstance.MakeGenericMethod(type).Invoke(root, null);
				if (popup.Parent != root)
				{
					continue;
				}
				Open(type, delegate
				{
					GivePopupData(root, popup);
					root.OpenPopupScene(popup);
					Tick(3);
					Assert.Same(popup, root.GetActivePopup());
					root.ClosePopupScene();
					Tick(3);
				});
			}
		}

		private BaseTile ShowTile(Type type)
		{
			var tile = (BaseTile)root.GetType().GetMethod("GetClonedTile").MakeGenericMethod(type).Invoke(root, null);
			GiveData(root, tile);
			ActiveSubPage.GetChild<ScrollablePanel>("CardPanel").AddContent(tile);
			tile.Refresh();
			return tile;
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
		/// A clan as the server's clan list brings it: with its members, the first its leader.
		/// </summary>
		private static Clan ServerClan(BasePlayer player)
		{
			var clan = new Clan { ClanId = 7, Name = "Clan" };
			clan.ClanMembers.Add(new ClanMember { PlayerName = player.Name, PlayerLevel = player.Level });
			clan.UpdateCalculatedProperties();
			return clan;
		}

		/// <summary>
		/// Gives a popup that no tile's details button opens what its opener gives it.
		/// </summary>
		public static void GivePopupData(RootScene root, BasePopupScene popup)
		{
			var player = root.Player;
			Item weapon = ItemHelper.CreateItem(player.Level + 1, player.Level, player.Race, EquipmentType.Weapon);
			switch (popup)
			{
				case ClanManagementPopup clanManagement:
					// The clan's details open it on the leader's clan card.
					var clanTile = root.GetClonedTile<ClanInfoTile>();
					clanTile.DisplayClan = ServerClan(player);
					clanManagement.LeftCard = clanTile;
					break;
				case CleanInventoryPopup _:
					// It opens when the inventory holds more than it can keep.
					while (player.Inventory.Count < 33)
					{
						player.Inventory.AddItem(ItemHelper.CreateItem(player.Level, player.Level, player.Race, true));
					}
					break;
				case CraftPopup craft:
					craft.Type = EssenceType.Fire;
					craft.Item = weapon;
					craft.InitializeCrafting();
					break;
				case DefenseCraftingPopup defenseCrafting:
					// The defense page upgrades a unit of the player's defense, one the defence
					// replace popup sold.
					if (player.DefenseUnits.Count == 0)
					{
						player.DefenseUnits.Add(new DefenseEnemy(typeof(Grunt)));
					}
					defenseCrafting.WaveId = 0;
					break;
				case EssencePopup essence:
					essence.CraftingItem = weapon;
					break;
				case EtherealItemPreviewPopup ethereal:
					ethereal.HeaderText = weapon.Name;
					ethereal.PreviewSkin = new WeaponItemSkin(WeaponItemSkin.WeaponSkinType.MythicalWeapon, (weapon as WeaponItem).MeshName, weapon.MaterialName);
					break;
				case FriendDetailsPopup friendDetails:
					// A friend's tile opens it on the friend's card.
					var friend = new Friend { UserId = 2, Name = "Friend", State = FriendState.Befriended };
					var friendTile = root.GetClonedTile<FriendTile>();
					friendTile.DisplayFriend = friend;
					friendDetails.LeftCard = friendTile;
					friendDetails.DisplayFriend = friend;
					break;
				case HealthRecoveryPopup health:
					// A level started with less than full menu health.
					var healthTile = root.GetClonedTile<HealthTile>();
					healthTile.State = HealthState.HeavilyWounded;
					health.LeftCard = healthTile;
					break;
				case ItemDetailPopup itemDetail:
					var itemTile = root.GetClonedTile<ItemTile>();
					itemTile.Item = weapon;
					itemDetail.LeftCard = itemTile;
					itemDetail.LeftItem = weapon;
					itemDetail.FocusedItem = weapon;
					break;
				case ShapeDetailPopup shapeDetail:
					// A hero's tile on the skins page opens it on the hero's shape.
					shapeDetail.Shape = root.GetUIInstance<ShapesPage>().GetChild<ScrollablePanel>("CardPanel", true).GetContent<ShapeTile>()[0].Data;
					break;
				case SocialPlayerSkinPreviewPopup socialSkin:
					// A league player's tile opens it on that player's hero.
					socialSkin.PreviewSkin = new GoldPlayerSkin();
					socialSkin.SocialPlayer = new LadderPlayer { UserId = 2, PlayerName = "Opponent", PlayerLevel = player.Level };
					break;
				case PlayerSkinPopup playerSkin:
					playerSkin.PreviewSkin = new GoldPlayerSkin();
					break;
			}
		}

		/// <summary>
		/// Gives a tile what the page or popup that shows it gives it before it is refreshed.
		/// </summary>
		public static void GiveData(RootScene root, BaseTile tile)
		{
			var player = root.Player;
			// A weapon, the slot every hero fills, so the item tiles compare it with the one equipped.
			Item item = ItemHelper.CreateItem(player.Level + 1, player.Level, player.Race, EquipmentType.Weapon);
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
					clanInvitation.DisplayClan = ServerClan(player);
					break;
				case ClanLeagueTile clanLeague:
					clanLeague.DisplayClan = ServerClan(player);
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
				case BaseTile craftingHint when craftingHint.GetType().Name == "CraftingHintTile":
					// The essence popup fills its crafting hint (a type internal to the game).
					craftingHint.ParentPopup = root.GetUIInstance<EssencePopup>();
					foreach (var text in new[] { ("SarielsHintText", "tilecontent_sariel_crafting"), ("SarielsPopupHeaderText", "popuphead_sariel_crafting"), ("SarielsPopupLongText", "popuptext_sariel_crafting") })
					{
						craftingHint.GetType().GetProperty(text.Item1).SetValue(craftingHint, Localization.Get(text.Item2));
					}
					break;
			}
		}
	}
}
