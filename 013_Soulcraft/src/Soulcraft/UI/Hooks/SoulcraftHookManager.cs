/*
 * Runs a step-by-step menu tutorial and the menu's notification badges on top of the base hook
 * manager. Tutorial hooks are stored per MenuTutorialState, and SetTutorialState swaps the active
 * hooks for the list stored under the new state, so RegisterAllTutorialHooks has to run before any
 * state is set. Two permanent hooks call ResumeTutorial, which maps a saved state back onto a step
 * that can be replayed and applies the matching tab locks. Once the tutorial state is Finished,
 * CheckForNotifications rebuilds BaseElement.NotifiedElements and adds short-lived hooks that
 * badge single tiles when their pages update. Both halves share the same active-hook set through
 * ClearActiveHooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Campaign;
using Soulcraft.Engine.Achievements;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Level;
using Soulcraft.Progress;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills;
using Soulcraft.Tutorial;
using Soulcraft.Tutorial.Hooks;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks.Notifications;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Hooks
{
	/// <summary>
	/// Holds the tutorial hooks, grouped by state, and the few flags that decide whether one-off
	/// notifications are still shown.
	/// </summary>
	public class SoulcraftHookManager : BaseHookManager
	{
		/// <summary>
		/// Maps each tutorial state to the hooks registered for it, in registration order. A state
		/// can own several hooks; for example, Menu1_RenameCharacter gets three, one for each way
		/// of leaving or handling the rename step.
		/// </summary>
		private Dictionary<MenuTutorialState, List<BaseHook>> menuTutorialHooks;

		/// <summary>
		/// Starts false and is only set to true by the Button1 hooks that CheckForNotifications
		/// adds. After that, the free-gold tab badges are no longer added.
		/// </summary>
		private bool shownFreeGoldNotification;
		/// <summary>
		/// Set to true when the quest page opens after the quest badge was shown, so the
		/// win-level-4 quest badge appears only until the player visits that page.
		/// </summary>
		private bool shownQuestNotification;

		/// <summary>
		/// Stays false until the first Button4 press while the home sub-page is active. Until then,
		/// SetTutorialState does not touch tab enable flags and leaves that to ResumeTutorial.
		/// </summary>
		private bool menuLoaded;

		public SoulcraftHookManager() : base()
		{
			menuTutorialHooks = new Dictionary<MenuTutorialState, List<BaseHook>>();
			menuLoaded = false;

			shownFreeGoldNotification = false;
			shownQuestNotification = false;
		}

		/// <summary>
		/// Replaces the active hooks with the ones registered for newState. A state with no entry
		/// in the dictionary, such as Finished, leaves no tutorial hooks active.
		/// </summary>
		public void SetTutorialState(MenuTutorialState newState)
		{
			// Clearing first stops hooks from the previous step from firing on the new step's
			// events.
			ClearActiveHooks();

			if (menuTutorialHooks.TryGetValue(newState, out List<BaseHook> state))
			{
				foreach (BaseHook hook in state)
				{
					// Each hook is filed under its own EventType. The state only picks which hooks
					// become active; the event type picks when they fire.
					AddHook(hook.EventType, hook);
				}
			}

			// Before the menu has loaded, tab locking waits; ResumeTutorial calls
			// UpdateMenuVisibility itself when it runs.
			if (menuLoaded)
			{
				UpdateMenuVisibility(newState);
			}
		}

		/// <summary>
		/// Enables or disables menu tabs according to how far the tutorial has progressed, based on
		/// the enum's ordering. The bands are: exactly Finished, at or below InGame1, above InGame1
		/// up to InGame2, above InGame2 up to InGame3, and above InGame3 up to InGame4. Any other
		/// state changes nothing. Inside a band, elements that are not listed keep whatever Enable
		/// value they already had.
		/// </summary>
		public void UpdateMenuVisibility(MenuTutorialState tutorialState)
		{
			// Finished unlocks every element this method ever locks, including the three play-page
			// entries that every earlier band keeps disabled.
			if (tutorialState == MenuTutorialState.Finished)
			{
				GetElementFromId(UIElementIdentifier.MainTabButtonSariel).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonGold).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkin).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonItems).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonElixir).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkills).Enable = true;

				GetElementFromId(UIElementIdentifier.TabButtonSarielOffer).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonSarielPack).Enable = true;
				GetElementFromId(UIElementIdentifier.SarielPage_Unlocks).Enable = true;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonAmuletItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonBootsItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonArmorItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonHelmetItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonGemItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonItemStats).Enable = true;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonMagicSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonMoveSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonArmorSkill).Enable = true;

				GetElementFromId(UIElementIdentifier.PlayPage_Quest).Enable = true;
				GetElementFromId(UIElementIdentifier.PlayPage_Custom).Enable = true;
				GetElementFromId(UIElementIdentifier.PlayPage_Daily).Enable = true;
			}
			else if (tutorialState <= MenuTutorialState.InGame1)
			{
				// Earliest band: all main tabs, the Sariel unlocks page and the quest, custom and
				// daily entries are locked. Item and skill sub-tabs are left untouched.
				GetElementFromId(UIElementIdentifier.SarielPage_Unlocks).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSariel).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonGold).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkin).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonItems).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonElixir).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkills).Enable = false;

				GetElementFromId(UIElementIdentifier.PlayPage_Quest).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Custom).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Daily).Enable = false;
			}
			else if (tutorialState <= MenuTutorialState.InGame2)
			{
				// Second band: of the main tabs, only the items tab opens, and inside it only the
				// weapon tab.
				GetElementFromId(UIElementIdentifier.SarielPage_Unlocks).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSariel).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonGold).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkin).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonItems).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonElixir).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkills).Enable = false;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonAmuletItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonBootsItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonArmorItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonHelmetItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonGemItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonItemStats).Enable = false;

				GetElementFromId(UIElementIdentifier.PlayPage_Quest).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Custom).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Daily).Enable = false;
			}
			else if (tutorialState <= MenuTutorialState.InGame3)
			{
				// Third band: adds the Sariel, gold and skin tabs, the Sariel offer and the amulet
				// item tab. The Sariel pack and the unlocks page stay locked.
				GetElementFromId(UIElementIdentifier.MainTabButtonSariel).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonGold).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkin).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonItems).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonElixir).Enable = false;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkills).Enable = false;

				GetElementFromId(UIElementIdentifier.TabButtonSarielOffer).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonSarielPack).Enable = false;
				GetElementFromId(UIElementIdentifier.SarielPage_Unlocks).Enable = false;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonAmuletItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonBootsItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonArmorItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonHelmetItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonGemItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonItemStats).Enable = false;

				GetElementFromId(UIElementIdentifier.PlayPage_Quest).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Custom).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Daily).Enable = false;
			}
			else if (tutorialState <= MenuTutorialState.InGame4)
			{
				// Last tutorial band: opens the elixir and skills tabs, every Sariel entry, the
				// boots item tab and all four skill tabs. Armor, helmet, gem and stats item tabs
				// stay locked until Finished.
				GetElementFromId(UIElementIdentifier.MainTabButtonSariel).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonGold).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkin).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonItems).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonElixir).Enable = true;
				GetElementFromId(UIElementIdentifier.MainTabButtonSkills).Enable = true;

				GetElementFromId(UIElementIdentifier.TabButtonSarielOffer).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonSarielPack).Enable = true;
				GetElementFromId(UIElementIdentifier.SarielPage_Unlocks).Enable = true;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonAmuletItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonBootsItem).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonArmorItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonHelmetItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonGemItem).Enable = false;
				GetElementFromId(UIElementIdentifier.TabButtonItemStats).Enable = false;

				GetElementFromId(UIElementIdentifier.TabButtonWeaponSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonMagicSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonMoveSkill).Enable = true;
				GetElementFromId(UIElementIdentifier.TabButtonArmorSkill).Enable = true;

				GetElementFromId(UIElementIdentifier.PlayPage_Quest).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Custom).Enable = false;
				GetElementFromId(UIElementIdentifier.PlayPage_Daily).Enable = false;
			}
		}

		/// <summary>
		/// Appends hook to the list for eventState, creating the list the first time. Duplicates
		/// are not checked, so registering the same hook twice lists it twice and activates it
		/// twice.
		/// </summary>
		public void RegisterTutorialHook(MenuTutorialState eventState, BaseHook hook)
		{
			List<BaseHook> state = null;
			if (!menuTutorialHooks.TryGetValue(eventState, out state))
			{
				state = new List<BaseHook>();
			}
			else
			{
				// The existing entry is removed and then added back with the same list object,
				// because Dictionary.Add throws ArgumentException when the key already exists.
				menuTutorialHooks.Remove(eventState);
			}

			state.Add(hook);
			menuTutorialHooks.Add(eventState, state);
		}

		/// <summary>
		/// Builds the whole tutorial chain. A step moves on either through a TutorialProgressHook's
		/// first argument (its target state) or through an explicit
		/// Program.RootScene.SetTutorialState call inside a delegate. Reward-page hooks use the
		/// campaign level id to decide which menu lesson comes after each in-game level.
		/// </summary>
		public void RegisterAllTutorialHooks()
		{
			// Permanent hook: the first Button4 press while the active main page shows
			// MainHomePage marks the menu as loaded and resumes the tutorial from the saved state.
			// Later presses return false without doing anything.
			AddPermanentHook(HookEventTypes.ButtonPressed, new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				// !menuLoaded is checked first, so after the first resume the active page is not
				// looked up again.
				if (!menuLoaded && (((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage() is MainHomePage))
				{
					menuLoaded = true;

					// Returns ResumeTutorial's popupVisible result as the hook's result.
					return ResumeTutorial();
				}

				return false;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button4));

			// Permanent and unguarded: every update of the campaign play page runs ResumeTutorial
			// again, which reapplies the tab locks and may switch tabs for the saved state.
			AddPermanentHook(HookEventTypes.SceneUpdated, new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				return ResumeTutorial();
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.PlayPage_Campaign));

			// At InGame1, when the reward page opens: with more than two characters (for example,
			// three) the character-naming lesson is skipped and the weapon page comes next.
			// Otherwise only campaign level 1 leads to the character page. Rewards without
			// campaign meta info leave the state unchanged.
			RegisterTutorialHook(MenuTutorialState.InGame1,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				SoulcraftLevel lastLevel = (sender as RewardPage).LastLevel;
				if (Program.RootScene.AccountData.CharacterList.Count > 2)
				{
					Program.RootScene.SetTutorialState(MenuTutorialState.Menu1_SwitchToWeaponPage);
				}
				else
				{
					if (lastLevel.CampaignLevelMetaInfo != null)
					{
						int levelId = lastLevel.CampaignLevelMetaInfo.LevelId;
						switch (levelId)
						{
							case 1:
								Program.RootScene.SetTutorialState(MenuTutorialState.Menu1_SwitchToCharacterPage);
								break;
						}
					}
				}

				return false;
			}, HookEventTypes.SceneOpened, UIElementIdentifier.RewardPage));

			// Fires when the reward page closes and is given the MainPage/MainCharacterPage pair
			// for the character-page step.
			RegisterTutorialHook(MenuTutorialState.Menu1_SwitchToCharacterPage,
			new SwitchSceneHook(typeof(MainPage), typeof(MainCharacterPage), "", delegate (BaseElement sender)
			{
				return false;
			}, HookEventTypes.SceneClosed, UIElementIdentifier.RewardPage));

			// Fires when the reward page closes and is given the ItemsPage/ItemsWeaponsPage pair
			// for the weapon-page step.
			RegisterTutorialHook(MenuTutorialState.Menu1_SwitchToWeaponPage,
			new SwitchSceneHook(typeof(ItemsPage), typeof(ItemsWeaponsPage), "", delegate (BaseElement sender)
			{
				return false;
			}, HookEventTypes.SceneClosed, UIElementIdentifier.RewardPage));

			// Second hook for the same state: when the character page updates, highlights its
			// active tile and names Menu1_RenameCharacter as the next state.
			RegisterTutorialHook(MenuTutorialState.Menu1_SwitchToCharacterPage,
			new TutorialProgressHook(MenuTutorialState.Menu1_RenameCharacter, "tutorial_menu3",
			delegate (BaseElement sender)
			{
				// Assumes the sender is a BaseSubPage. The gamepad context is refreshed after the
				// highlight set changes, so gamepad input matches the highlighted tile.
				BaseSubPage page = (sender as BaseSubPage);
				BaseElement.HighlightElements.Add(page.GetActiveTile());
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.MainPage_Character,
			new List<string>() { UIElementIdentifier.Button1, UIElementIdentifier.Button4 },
			UIElementIdentifier.Button1));

			// One of two ways out of the rename step. A Button4 press sets
			// Menu1_SwitchToWeaponPage directly; the other way is closing the character popup
			// (below).
			RegisterTutorialHook(MenuTutorialState.Menu1_RenameCharacter,
			new SwitchSceneHook(typeof(ItemsPage), typeof(ItemsWeaponsPage), "", delegate (BaseElement sender)
			{
				Program.RootScene.SetTutorialState(MenuTutorialState.Menu1_SwitchToWeaponPage);

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button4));

			// While the create-character popup updates, hides PopupButton1 and sets
			// ForceCharacterNaming on the popup.
			RegisterTutorialHook(MenuTutorialState.Menu1_RenameCharacter,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				GetElementFromId(UIElementIdentifier.PopupButton1).Visible = false;
				(sender as CreateCharacterPopup).ForceCharacterNaming = true;
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.MainPage_CharacterPopup));

			// Closing the character popup also moves the tutorial to the weapon page step, so
			// either exit reaches the same state.
			RegisterTutorialHook(MenuTutorialState.Menu1_RenameCharacter,
			new SwitchSceneHook(typeof(ItemsPage), typeof(ItemsWeaponsPage), "", delegate (BaseElement sender)
			{
				Program.RootScene.SetTutorialState(MenuTutorialState.Menu1_SwitchToWeaponPage);

				return true;
			}, HookEventTypes.SceneClosed, UIElementIdentifier.MainPage_CharacterPopup,
			new List<string>() { UIElementIdentifier.Button3 },
			UIElementIdentifier.Button3));

			// On weapon page updates, highlights the active tile and scrolls to it, so the
			// highlighted card is on screen.
			RegisterTutorialHook(MenuTutorialState.Menu1_SwitchToWeaponPage,
			new BaseUITutorialHook("tutorial_menu17", delegate (BaseElement sender)
			{
				BaseItemsPage page = (sender as BaseItemsPage);
				BaseElement.HighlightElements.Add(page.GetActiveTile());

				page.ScrollToActiveTile();
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.ItemsPage_Weapon,
			new List<string>() { UIElementIdentifier.Button3 },
			UIElementIdentifier.Button3));

			// A Button3 press on the weapon page swaps the shop stock for one fixed item, so the
			// purchase lesson always offers the same weapon, then moves on to Menu1_Refreshing.
			RegisterTutorialHook(MenuTutorialState.Menu1_SwitchToWeaponPage,
			new TutorialProgressHook(MenuTutorialState.Menu1_Refreshing, "tutorial_menu17a", delegate (BaseElement sender)
			{
				ItemsWeaponsPage page = ((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage() as ItemsWeaponsPage;
				// SwitchTiles takes the callback that rebuilds the shop list. Clearing ShopItems
				// first leaves the tutorial weapon as the only offer.
				page.SwitchTiles(() =>
				{
					// Item level 3 is used both as the row index into ItemQualityTable (row 3,
					// column 0 gives the damage buff's BaseRandom) and as the buff's level.
					int itemLevel = 3;
					Entities.Units.Player.BasePlayer player = Program.RootScene.Player;
					player.ShopItems.Clear();

					Equipment.WeaponItem weapon = new Equipment.WeaponItem(true, itemLevel, player.Race);
					weapon.SetMesh(Equipment.WeaponKind.Axe, 5);
					// Clearing BuffList removes the buffs the constructor may have rolled, so the
					// axe carries exactly one damage buff.
					weapon.BuffList.Clear();

					WeaponDamageBuff damageBuff = new WeaponDamageBuff();
					damageBuff.BaseRandom = Equipment.ItemHelper.ItemQualityTable[itemLevel][0];
					damageBuff.SetLevel(itemLevel);
					weapon.BuffList.Add(damageBuff);

					player.ShopItems.Add(weapon);
					page.SetPlayerShopItems();
				});

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button3));

			// During Menu1_Refreshing, a Button1 press is answered with true and no action.
			RegisterTutorialHook(MenuTutorialState.Menu1_Refreshing,
			new BaseUITutorialHook("", delegate
			{
				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button1, null,
			UIElementIdentifier.Button1));

			// Fires once the card animation finishes after the refresh. It selects the first shop
			// item, highlights it, and turns Button1 into a Free-state buy button labelled with
			// that tile's gold price.
			RegisterTutorialHook(MenuTutorialState.Menu1_Refreshing,
			new TutorialProgressHook(MenuTutorialState.Menu1_BuyWeapon, "tutorial_menu8", delegate (BaseElement sender)
			{
				ItemsWeaponsPage page = ((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage() as ItemsWeaponsPage;
				// Selects the tile before ScrollToActiveTile and GetActiveTile run, because both
				// read the active tile.
				page.SelectFirstShopItem(false);
				page.ScrollToActiveTile();

				BaseElement.HighlightElements.Add(page.GetActiveTile());

				ActionButton button = (GetElementFromId(UIElementIdentifier.Button1) as ActionButton);
				Program.RootScene.SetupButton(button, ActionButtonState.Free);
				button.ButtonLabel.Text = Localization.Get("button_buy", new string[] { (page.GetActiveTile() as ItemTile).GoldPrice.ToString() });
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.CardAnimationFinished, UIElementIdentifier.ItemsPage_Weapon,
			new List<string>() { UIElementIdentifier.Button1 },
			UIElementIdentifier.Button1));

			// The tutorial buy: takes the item out of the shop list, equips it, refreshes the
			// tiles and flags the account for saving, then moves to InGame2.
			RegisterTutorialHook(MenuTutorialState.Menu1_BuyWeapon,
			new TutorialProgressHook(MenuTutorialState.InGame2, "", delegate (BaseElement sender)
			{
				ItemsWeaponsPage page = (ItemsWeaponsPage)((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage();
				ItemTile tile = page.GetActiveTile() as ItemTile;
				Program.RootScene.Player.ShopItems.Remove(tile.Item);

				tile.Equip();
				page.RefreshAllTiles();

				Program.RootScene.SaveAccountData = true;
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button1));

			// At InGame2, Button4 returns true only when GetActivePage is an ItemsWeaponsPage;
			// otherwise it returns false.
			RegisterTutorialHook(MenuTutorialState.InGame2,
			new SwitchSceneHook(typeof(PlayPage), typeof(PlayCampaignPage), "", delegate (BaseElement sender)
			{
				if (Program.RootScene.GetActivePage() is ItemsWeaponsPage)
				{
					return true;
				}

				return false;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button4));
				
			// After campaign level 2, the reward page leads to the crafting lesson. The gamepad
			// context is refreshed only for campaign rewards.
			RegisterTutorialHook(MenuTutorialState.InGame2,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				SoulcraftLevel lastLevel = (sender as RewardPage).LastLevel;
				if (lastLevel.CampaignLevelMetaInfo != null)
				{
					int levelId = lastLevel.CampaignLevelMetaInfo.LevelId;
					switch (levelId)
					{
						case 2:
							Program.RootScene.SetTutorialState(MenuTutorialState.Menu2_SwitchToWeaponPage);
							break;
					}

					Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
				}

				return false;
			}, HookEventTypes.SceneOpened, UIElementIdentifier.RewardPage));

			RegisterTutorialHook(MenuTutorialState.Menu2_SwitchToWeaponPage,
			new SwitchSceneHook(typeof(ItemsPage), typeof(ItemsWeaponsPage), "", delegate (BaseElement sender)
			{
				return false;
			}, HookEventTypes.SceneClosed, UIElementIdentifier.RewardPage));

			// When the weapon page updates, highlights the active tile and names
			// Menu2_OpenEssencePopup as the next state.
			RegisterTutorialHook(MenuTutorialState.Menu2_SwitchToWeaponPage,
			new TutorialProgressHook(MenuTutorialState.Menu2_OpenEssencePopup, "tutorial_menu4",
			delegate (BaseElement sender)
			{
				BaseItemsPage page = (sender as BaseItemsPage);
				BaseElement.HighlightElements.Add(page.GetActiveTile());

				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.ItemsPage_Weapon, 
			new List<string>() { UIElementIdentifier.Button1 }, 
			UIElementIdentifier.Button1));

			// When the essence popup updates, turns PopupButton1 into a light-essence craft button
			// labelled with the tile's crafting cost, and enables it explicitly.
			RegisterTutorialHook(MenuTutorialState.Menu2_OpenEssencePopup,
			new TutorialProgressHook(MenuTutorialState.Menu2_PressCraft, "tutorial_menu4a",
			delegate (BaseElement sender)
			{
				EssencePopup subPage = (sender as EssencePopup);
				BaseElement.HighlightElements.Add(subPage.ActiveTile);

				ActionButton button = (GetElementFromId(UIElementIdentifier.PopupButton1) as ActionButton);
				Program.RootScene.SetupButton(button, ActionButtonState.EssenceLight);
				button.ButtonLabel.Text = Localization.Get("button_craft", new string[] { (subPage.ActiveTile as EssenceTile).CraftingCost.ToString() });
				button.Enable = true;
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return true;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.EssencePopup, 
			new List<string>() { UIElementIdentifier.PopupButton1 }, UIElementIdentifier.PopupButton1));

			// Stands in for the craft button. It builds a CraftPopup whose left card shows the
			// current item and whose right card shows a one-level upgrade preview, replaces the
			// essence popup with it and advances to Menu2_OpenCraftPopup. If no essence popup is
			// active, it falls back to Menu2_SwitchToWeaponPage.
			RegisterTutorialHook(MenuTutorialState.Menu2_PressCraft,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				EssencePopup subPage = (Program.RootScene.GetActivePopup() as EssencePopup);
				if (subPage != null)
				{
					CraftPopup craftPopup = Program.RootScene.GetUIInstance<CraftPopup>();

					ItemTile currentItem = Program.RootScene.GetClonedTile<ItemTile>();
					currentItem.Item = subPage.CraftingItem;
					craftPopup.LeftCard = currentItem;

					ItemTile nextItem = Program.RootScene.GetClonedTile<ItemTile>();
					// The preview upgrades a clone, so the real CraftingItem is still unchanged
					// until the accept step.
					Equipment.Item craftedItem = (subPage.CraftingItem.Clone() as Equipment.Item);
					craftedItem.Upgrade(1);
					nextItem.Item = craftedItem;
					craftPopup.RightCard = nextItem;

					craftPopup.Type = EssenceType.Light;
					craftPopup.Item = subPage.CraftingItem;
					craftPopup.OwnerPage = subPage.OwnerPage;

					// The essence popup is closed before the craft popup opens, and the state
					// changes only after the craft popup is open.
					Program.RootScene.ClosePopupScene();
					Program.RootScene.OpenPopupScene(craftPopup);
					Program.RootScene.SetTutorialState(MenuTutorialState.Menu2_OpenCraftPopup);

					AchievementManager.CheckItemCraftAchievements();
				}
				else
				{
					Program.RootScene.SetTutorialState(MenuTutorialState.Menu2_SwitchToWeaponPage);

					return true;
				}

				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.PopupButton1));

			// When the craft popup updates, highlights both cards so the before and after items
			// stand out.
			RegisterTutorialHook(MenuTutorialState.Menu2_OpenCraftPopup,
			new TutorialProgressHook(MenuTutorialState.Menu2_PressAcceptCraft, "tutorial_menu4b",
			delegate (BaseElement sender)
			{
				CraftPopup popup = (sender as CraftPopup);
				BaseElement.HighlightElements.Add(popup.LeftCard);
				BaseElement.HighlightElements.Add(popup.RightCard);
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.CraftPopup,
			new List<string>() { UIElementIdentifier.PopupButton4 }, UIElementIdentifier.PopupButton4));

			// Accept applies the same single-level upgrade to the real item that the preview
			// showed, saves, closes the popup and moves to InGame3. Without an active craft popup,
			// it restarts the crafting lesson from the weapon page.
			RegisterTutorialHook(MenuTutorialState.Menu2_PressAcceptCraft,
			new TutorialProgressHook(MenuTutorialState.InGame3, "tutorial_menu4c", delegate (BaseElement sender)
			{
				CraftPopup popup = (Program.RootScene.GetActivePopup() as CraftPopup);
				if (popup != null)
				{
					popup.Item.Upgrade(1);
					Program.RootScene.SaveAccountData = true;
				}
				else
				{
					Program.RootScene.SetTutorialState(MenuTutorialState.Menu2_SwitchToWeaponPage);

					return true;
				}

				Program.RootScene.ClosePopupScene();
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.PopupButton4));

			// A weapon-page update hook with a null delegate, registered for InGame3.
			RegisterTutorialHook(MenuTutorialState.InGame3,
			new BaseUITutorialHook("", null, HookEventTypes.SceneUpdated, UIElementIdentifier.ItemsPage_Weapon));

			// After campaign level 3, the reward page leads to the potion lesson.
			RegisterTutorialHook(MenuTutorialState.InGame3,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				SoulcraftLevel lastLevel = (sender as RewardPage).LastLevel;
				if (lastLevel.CampaignLevelMetaInfo != null)
				{
					int levelId = lastLevel.CampaignLevelMetaInfo.LevelId;
					switch (levelId)
					{
						case 3:
							Program.RootScene.SetTutorialState(MenuTutorialState.Menu3_SwitchToPotionPage);
							break;
					}
				}

				return false;
			}, HookEventTypes.SceneOpened, UIElementIdentifier.RewardPage));

			RegisterTutorialHook(MenuTutorialState.Menu3_SwitchToPotionPage,
			new SwitchSceneHook(typeof(ElixirPage), typeof(ElixirPotionsPage), "tutorial_menu9", delegate (BaseElement sender)
			{
				return false;
			}, HookEventTypes.SceneClosed, UIElementIdentifier.RewardPage));

			// When the potion page updates: if the player already holds three or more potions (for
			// example, exactly 3), the buy step is skipped and the tutorial jumps to the magic
			// skill page. Otherwise the first potion pack tile found becomes the active,
			// highlighted tile behind a Free buy button.
			RegisterTutorialHook(MenuTutorialState.Menu3_SwitchToPotionPage,
			new TutorialProgressHook(MenuTutorialState.Menu3_BuyPotion, "tutorial_menu20", delegate (BaseElement sender)
			{
				if (Program.RootScene.Player.Potions >= 3)
				{
					Program.RootScene.SetTutorialState(MenuTutorialState.Menu3_SwitchToMagicPage);
					Program.RootScene.SwitchTab(typeof(SkillsPage), typeof(SkillsAmuletsPage));

					return false;
				}

				ElixirPotionsPage page = (sender as ElixirPotionsPage);
				PotionPackTile activePotionTile = null;
				// The callback returns false once it meets a PotionPackTile and true otherwise. If
				// no such tile exists, the button is not set up.
				page.ForEachElement((BaseElement child) =>
				{
					if (child is PotionPackTile)
					{
						activePotionTile = child as PotionPackTile;
						return false;
					}

					return true;
				}, true);

				if (activePotionTile != null)
				{
					page.SetActiveTile(activePotionTile);

					BaseElement.HighlightElements.Add(activePotionTile);

					ActionButton button = (GetElementFromId(UIElementIdentifier.Button1) as ActionButton);
					Program.RootScene.SetupButton(button, ActionButtonState.Free);
					button.ButtonLabel.Text = Localization.Get("button_buy", new string[] { (page.GetActiveTile() as PotionPackTile).PotionGoldPrice.ToString() });
				}

				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.ElixirPage_Potions, 
			new List<string>() { UIElementIdentifier.Button1 }, UIElementIdentifier.Button1));

			// The tutorial potion purchase adds three potions (0 becomes 3, which also satisfies
			// the skip check above on a later visit), generates a new potion on the tile,
			// refreshes the page, saves and sets the magic-page state.
			RegisterTutorialHook(MenuTutorialState.Menu3_BuyPotion,
			new TutorialProgressHook(MenuTutorialState.Menu3_SwitchToMagicPage, "tutorial_menu21", delegate (BaseElement sender)
			{
				ElixirPotionsPage page = (Program.RootScene.GetActivePage() as BaseMainPage).GetActiveSubPage() as ElixirPotionsPage;
				PotionPackTile tile = (page.GetActiveTile() as PotionPackTile);
				Program.RootScene.Player.Potions += 3;
				tile.GenerateNewPotion();
				page.RefreshAllTiles();
				page.UpdatePageContent();
				Program.RootScene.SaveAccountData = true;

				Program.RootScene.SetTutorialState(MenuTutorialState.Menu3_SwitchToMagicPage);

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button1,
			new List<string>() { UIElementIdentifier.Button4 }, UIElementIdentifier.Button4));

			// A Button4 press in the magic-page step is given the SkillsPage/SkillsAmuletsPage
			// pair and returns true.
			RegisterTutorialHook(MenuTutorialState.Menu3_SwitchToMagicPage,
			new SwitchSceneHook(typeof(SkillsPage), typeof(SkillsAmuletsPage), "tutorial_menu22", delegate (BaseElement sender)
			{
				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button4,
			new List<string>() { UIElementIdentifier.Button4 }, UIElementIdentifier.Button4));

			// If the active skill tile is already owned or equipped, jumps straight to InGame4 and
			// the campaign tab. The highlight and button setup below still run afterwards.
			RegisterTutorialHook(MenuTutorialState.Menu3_SwitchToMagicPage,
			new TutorialProgressHook(MenuTutorialState.Menu3_BuyMagicSkill,
			"tutorial_menu23", delegate (BaseElement sender)
			{
				SkillsAmuletsPage page = (sender as SkillsAmuletsPage);
				SkillTile skillTile = (page.GetActiveTile() as SkillTile);
				if (skillTile.EquippedVisible || skillTile.OwnedVisible)
				{
					Program.RootScene.SetTutorialState(MenuTutorialState.InGame4);
					Program.RootScene.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));
				}

				BaseElement.HighlightElements.Add(page.GetActiveTile());

				Program.RootScene.SetupButton((GetElementFromId(UIElementIdentifier.Button1) as ActionButton), ActionButtonState.Free);

				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return false;
			}, HookEventTypes.SceneUpdated, UIElementIdentifier.SkillPage_Magic, 
			new List<string>() { UIElementIdentifier.Button1 }, UIElementIdentifier.Button1));

			// Grants the tile's skill: records its type as owned, adds it to the skill system,
			// saves, equips it and refreshes the tiles.
			RegisterTutorialHook(MenuTutorialState.Menu3_BuyMagicSkill,
			new TutorialProgressHook(MenuTutorialState.InGame4, "", delegate (BaseElement sender)
			{
				// The pressed button is disabled first.
				sender.Enable = false;

				SkillsAmuletsPage page = (Program.RootScene.GetActivePage() as BaseMainPage).GetActiveSubPage() as SkillsAmuletsPage;
				SkillTile tile = (page.GetActiveTile() as SkillTile);
				Program.RootScene.Player.OwnedSkillSet.Add(tile.ActiveSkill.GetType());
				Program.RootScene.Player.SkillSystem.AddSkill(tile.ActiveSkill);
				Program.RootScene.SaveAccountData = true;
				tile.EquipSkill();
				tile.Refresh();
				page.RefreshAllTiles();

				// Setting the active-input and highlight collections to null and stopping the
				// tutorial finger lifts the tutorial's input restrictions for the free InGame4
				// step.
				BaseElement.ActiveInputElements = null;
				BaseElement.HighlightElements = null;
				Program.RootScene.TutorialFinger.Stop();
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();

				return true;
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button1));

			// At InGame4, Button4 also lifts the input restrictions. It returns true only when
			// GetActivePage is a SkillsAmuletsPage.
			RegisterTutorialHook(MenuTutorialState.InGame4,
			new SwitchSceneHook(typeof(PlayPage), typeof(PlayCampaignPage), "", delegate (BaseElement sender)
			{
				BaseElement.ActiveInputElements = null;
				BaseElement.HighlightElements = null;
				Program.RootScene.TutorialFinger.Stop();

				if (Program.RootScene.GetActivePage() is SkillsAmuletsPage)
				{
					return true;
				}
				else
				{
					return false;
				}
			}, HookEventTypes.ButtonPressed, UIElementIdentifier.Button4));

			// Winning or leaving campaign level 4 ends the tutorial and marks daily quests for
			// refresh. Other level ids keep the InGame4 state.
			RegisterTutorialHook(MenuTutorialState.InGame4,
			new BaseUITutorialHook("", delegate (BaseElement sender)
			{
				SoulcraftLevel lastLevel = (sender as RewardPage).LastLevel;
				int levelId = lastLevel.CampaignLevelMetaInfo.LevelId;
				switch (levelId)
				{
					case 4:
						Program.RootScene.SetTutorialState(MenuTutorialState.Finished);
						Program.RootScene.Player.DailyQuests.RefreshAvailable = true;
						break;
				}

				return false;
			}, HookEventTypes.SceneOpened, UIElementIdentifier.RewardPage));
		}

		/// <summary>
		/// Installs two permanent hooks that rebuild the badges whenever the main page opens or the
		/// reward page closes.
		/// </summary>
		public void RegisterNotificationHooks()
		{
			NotificationHook mainPageOpenedHook = new NotificationHook(HookEventTypes.SceneOpened, UIElementIdentifier.MainPage, delegate
			{
				CheckForNotifications();
				return false;
			});
			AddPermanentHook(HookEventTypes.SceneOpened, mainPageOpenedHook);

			NotificationHook rewardPageClosedHook = new NotificationHook(HookEventTypes.SceneClosed, UIElementIdentifier.RewardPage, delegate
			{
				CheckForNotifications();
				return false;
			});
			AddPermanentHook(HookEventTypes.SceneClosed, rewardPageClosedHook);
		}

		/// <summary>
		/// Rebuilds all badges from the current player and account data. Sources: unclaimed daily
		/// gold, level-up rewards (skills, items, quest), unclaimed free potions, quest resets and
		/// claimable custom locations. Page hooks then badge the matching tiles. Several hooks call
		/// this method again after setting a flag, which makes the change show up at once.
		/// </summary>
		public void CheckForNotifications()
		{
			// Clearing happens before the tutorial check, so calling this during the tutorial
			// removes any leftover badges and adds none.
			BaseElement.NotifiedElements.Clear();

			RootScene root = Program.RootScene;
			if (root.Player.TutorialState != MenuTutorialState.Finished)
			{
				return;
			}

			// Runs only after the Finished check, so this method never clears active tutorial
			// hooks.
			ClearActiveHooks();

			// Free gold
			if (!shownFreeGoldNotification && !root.AccountData.IsFreeDailyGoldClaimed)
			{
				// The gold main tab and the free-gold tab are badged until the daily gold is
				// claimed or the notification is dismissed.
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonGold));
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonFreeGold));

				// When the free-gold page updates, badges the first unclaimed daily-gold tile
				// (returning false after the first match). It also adds a Button1 hook that sets
				// the dismissed flag and rebuilds the badges.
				AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated, UIElementIdentifier.GoldPage_FreeGold, (BaseElement sender) =>
				{
					GoldForFreePage page = (sender as GoldForFreePage);
					ScrollablePanel panel = page.GetChild<ScrollablePanel>("CardPanel", true);
					panel.ForEachContentElement((BaseElement child) =>
					{
						if (child is FreeGoldTile tile && tile.Type == FreeGoldTile.FreeGoldType.DailyGold &&
								!tile.IsClaimed)
						{
							BaseElement.NotifiedElements.Add(tile);
							return false;
						}

						return true;
					});

					AddHook(HookEventTypes.ButtonPressed, new NotificationHook(HookEventTypes.ButtonPressed, UIElementIdentifier.Button1, (BaseElement buttonSender) =>
					{
						shownFreeGoldNotification = true;
						CheckForNotifications();

						return false;
					}));

					return false;
				}));
			}

			// A LevelStartLevel of 0 counts as no level recorded, so there is no level-up.
			// Example: start 5, now 7 gives true; start 0 gives false.
			bool leveledUp = (root.Player.LevelStartLevel != 0) && root.Player.LevelStartLevel < root.Player.Level;
			if (leveledUp)
			{
				// leveledUp requires LevelStartLevel != 0, so the Level - 1 fallback applies only
				// when LevelStartLevel is negative. Example: start 5, now 7 asks for progress
				// unlocked between 5 and 7.
				List<ProgressData> levelRewards = ProgressManager.Instance.GetUnlockedProgress((root.Player.LevelStartLevel > 0) ? root.Player.LevelStartLevel : (root.Player.Level - 1), root.Player.Level);

				// Level rewards notifications
				bool hasWeaponSkill = false;
				bool hasArmorSkill = false;
				bool hasMagicSkill = false;
				bool hasMoveSkill = false;
				foreach (ProgressData reward in levelRewards)
				{
					if (reward.Type == ProgressData.DataType.Skill)
					{
						// Sorts unlocked skill identifiers into the four skill tab categories. An
						// identifier that is not listed sets no flag.
						switch (reward.Identifier)
						{
							case "Blast":
							case "Stomp":
							case "Blizzard":
							case "Lightning":
							case "Sacrifice":
								hasArmorSkill = true;
								break;

							case "Sword of Damocles":
							case "Throwing Knives":
							case "Conflagration":
							case "Lance of Sanctuary":
							case "Bouncing Blade":
							case "Rapture":
								hasMagicSkill = true;
								break;

							case "Whirlwind":
							case "Divine Charge":
							case "ManaWispSkill":
							case "FrostWispSkill":
							case "Holy Whisp":
								hasMoveSkill = true;
								break;

							case "AngelWeaponSkillA":
							case "AngelWeaponSkillB":
							case "AngelWeaponSkillC":
							case "AngelWeaponSkillD":
							case "AngelWeaponSkillE":
							case "AngelWeaponSkillF":
								hasWeaponSkill = true;
								break;
						}

						// The flags are not reset between rewards, so each later skill reward adds
						// the badges and page hooks again for every category seen so far.
						if (hasArmorSkill || hasMagicSkill || hasMoveSkill || hasWeaponSkill)
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonSkills));
						}

						if (hasWeaponSkill)
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonWeaponSkill));
							AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated,
								UIElementIdentifier.SkillPage_Weapon, NotifyUnlockedSkillsInPage));
						}
						if (hasArmorSkill)
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonArmorSkill));
							AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated,
								UIElementIdentifier.SkillPage_Armor, NotifyUnlockedSkillsInPage));
						}
						if (hasMagicSkill)
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonMagicSkill));
							AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated,
								UIElementIdentifier.SkillPage_Magic, NotifyUnlockedSkillsInPage));
						}
						if (hasMoveSkill)
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonMoveSkill));
							AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated,
								UIElementIdentifier.SkillPage_Move, NotifyUnlockedSkillsInPage));
						}
					}
				}

				// Award reward notifications for items and quest
				List<Equipment.Item> levelRewardItems = new List<Equipment.Item>();
				// New-item candidates are the player's level item rewards plus, when a level is
				// loaded, the item rewards of its campaign level.
				levelRewardItems.AddRange(root.Player.LevelItemRewards);

				// When no level is loaded, only the player's level item rewards are checked.
				if (root.Level != null)
				{
					// Campaign rewards and the quest badge apply only when the loaded level maps
					// to a campaign level.
					CampaignLevel campaignLevel = CampaignManager.Instance.GetLevelByMetaInfo(root.Level.CampaignLevelMetaInfo);
					if (campaignLevel != null)
					{
						foreach (CampaignLevelReward campaignReward in campaignLevel.LevelReward)
						{
							if (campaignReward.RewardType == CampaignLevelRewardType.Item)
							{
								levelRewardItems.Add(campaignReward.GetReward<Equipment.Item>());
							}
						}

						// The quest badge appears only after winning campaign level 4, and only
						// until the quest page has been opened once.
						if (!shownQuestNotification && root.Level.LevelWon && (campaignLevel.LevelId == 4))
						{
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonPlay));
							BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.PlayPage_Quest));

							AddHook(HookEventTypes.SceneOpened, new NotificationHook(HookEventTypes.SceneOpened, UIElementIdentifier.PlayPage_Quest, (BaseElement buttonSender) =>
							{
								shownQuestNotification = true;
								CheckForNotifications();

								return false;
							}));
						}
					}
				}

				int itemCount = 0;
				if (levelRewardItems.Count > 0)
				{
					foreach (Equipment.Item currentItem in levelRewardItems)
					{
						// The item is new when its slot (indexed by the item's Type) is empty or
						// holds an item that does not Equals the reward. Such items are flagged
						// IsNewItem and counted.
						if (root.Player.Items[(int)currentItem.Type] == null || !(root.Player.Items[(int)currentItem.Type].Equals(currentItem)))
						{
							currentItem.IsNewItem = true;
							itemCount++;
							// Each listed equipment type badges both its tab button and its page.
							// Any other type is counted but badges nothing here.
							switch (currentItem.Type)
							{
								case Equipment.EquipmentType.Amulet:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonAmuletItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Amulet));
									break;

								case Equipment.EquipmentType.Armor:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonArmorItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Armor));
									break;

								case Equipment.EquipmentType.Boots:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonBootsItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Boots));
									break;

								case Equipment.EquipmentType.Helmet:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonHelmetItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Helmet));
									break;

								case Equipment.EquipmentType.SecondaryGem:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonGemItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Gem));
									break;

								case Equipment.EquipmentType.Weapon:
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonWeaponItem));
									BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.ItemsPage_Weapon));
									break;
							}
						}
					}

					// The Items main tab is badged when at least one reward item was new.
					if (itemCount > 0)
					{
						BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonItems));
					}
				}

				// When an items page updates, badges reward items that are not equipped, items
				// flagged new, and one best tile. The first tile that is neither equipped nor
				// owned starts the candidate; after that, any tile whose level is at least the
				// candidate's replaces it, owned or not. Example: levels 3 (unowned), 4 (owned), 4
				// (unowned) end on the last tile.
				AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated, UIElementIdentifier.ItemsPage, (BaseElement sender) =>
				{
					BaseItemsPage page = (sender as BaseItemsPage);
					ScrollablePanel panel = page.GetChild<ScrollablePanel>("CardPanel", true);
					ItemTile highestLevelItemTile = null;
					panel.ForEachContentElement((BaseElement child) =>
					{
						if (child is ItemTile tile)
						{
							// Inside this block leveledUp is always true, so this check always
							// passes.
							if (leveledUp)
							{
								if (highestLevelItemTile == null && !tile.EquippedVisible && !tile.OwnedVisible)
								{
									highestLevelItemTile = tile;
								}
								else if (highestLevelItemTile != null && tile.Item.Level >= highestLevelItemTile.Item.Level)
								{
									highestLevelItemTile = tile;
								}
							}
							// Clearing IsNewItem means a tile flagged only as new is badged on one
							// update. Reward items that are not equipped keep being badged.
							if ((!tile.EquippedVisible && levelRewardItems.Contains(tile.Item)) || tile.Item.IsNewItem)
							{
								tile.Item.IsNewItem = false;
								BaseElement.NotifiedElements.Add(tile);
							}
						}

						return true;
					});

					if (highestLevelItemTile != null)
					{
						BaseElement.NotifiedElements.Add(highestLevelItemTile);
					}

					return true;
				}));
			}

			// The elixir tab and potion tab are badged while the free potions are unclaimed.
			if (!root.Player.FreePotionsClaimed)
			{
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonElixir));
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.TabButtonElixirPotion));
			}

			// The reset flag is consumed here, so the daily badge shows until the next rebuild and
			// not after it.
			if (root.Player.IsDailyQuestReset)
			{
				root.Player.IsDailyQuestReset = false;
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonPlay));
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.PlayPage_Daily));
			}

			// The same one-shot rule as the daily reset applies to the quest reset flag and its
			// badge.
			if (root.Player.IsTargasQuestReset)
			{
				root.Player.IsTargasQuestReset = false;
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonPlay));
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.PlayPage_Quest));
			}

			// Claimable custom locations badge the play tab and the custom entry. On the claim
			// page, the hook badges each location tile whose MetaLevelData entry identifier is in
			// ClaimableCustomLocation; tiles whose lookup returns null are skipped.
			if (root.Player.ClaimableCustomLocation.Count > 0)
			{
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.MainTabButtonPlay));
				BaseElement.NotifiedElements.Add(GetElementFromId(UIElementIdentifier.PlayPage_Custom));

				AddHook(HookEventTypes.SceneUpdated, new NotificationHook(HookEventTypes.SceneUpdated, UIElementIdentifier.PlayPage_ClaimCustom, (BaseElement sender) =>
				{
					PlayCustomPage page = (sender as PlayCustomPage);
					ScrollablePanel panel = page.GetChild<ScrollablePanel>("CardPanel", true);
					panel.ForEachContentElement((BaseElement child) =>
					{
						if (child is LocationTile tile)
						{
							MetaLocation location = MetaLevelData.Get(tile.LocationId);
							if (location != null && root.Player.ClaimableCustomLocation.Contains(location.ProgressDataIdentifier))
							{
								BaseElement.NotifiedElements.Add(tile);
							}
						}

						return true;
					});

					AddHook(HookEventTypes.ButtonPressed, new NotificationHook(HookEventTypes.ButtonPressed, UIElementIdentifier.Button1, (BaseElement buttonSender) =>
					{
						shownFreeGoldNotification = true;
						CheckForNotifications();

						return false;
					}));

					return false;
				}));
			}
		}

		/// <summary>
		/// Badges skill tiles whose RequiredLevel lies in the range above the old level and up to
		/// the current level. Example: old 5, now 7 badges required levels 6 and 7 but not 5. An
		/// old level of 0 becomes current minus 1, so only skills at the current level are badged.
		/// Always returns false.
		/// </summary>
		public bool NotifyUnlockedSkillsInPage(BaseElement sender)
		{
			int currentLevel = Program.RootScene.Player.Level;
			int oldLevel = Program.RootScene.Player.LevelStartLevel;
			if (oldLevel == 0)
			{
				oldLevel = (currentLevel - 1);
			}

			// The direct cast throws InvalidCastException if the sender is not a BaseSkillsPage,
			// so only skill pages should be registered with this hook.
			BaseSkillsPage page = (BaseSkillsPage)sender;
			ScrollablePanel panel = page.GetChild<ScrollablePanel>("CardPanel", true);
			panel.ForEachContentElement((BaseElement child) =>
			{
				if (child is SkillTile tile)
				{
					if (tile.ActiveSkill.RequiredLevel > oldLevel && tile.ActiveSkill.RequiredLevel <= currentLevel)
					{
						BaseElement.NotifiedElements.Add(tile);
					}
				}

				return true;
			});

			return false;
		}

		/// <summary>
		/// Maps the saved tutorial state onto a step that can be replayed, based on the enum's
		/// ordering, and switches to that step's tab. It returns whether the tutorial popup should
		/// show, which is true only for the Menu1 bands.
		/// </summary>
		private bool ResumeTutorial()
		{
			RootScene app = Program.RootScene;
			Entities.Units.Player.BasePlayer player = app.Player;
			MenuTutorialState frozenState = player.TutorialState;

			// Reenable all buttons that are available after resuming tutorial
			UpdateMenuVisibility(frozenState);

			bool popupVisible = false;
			// Reads the saved state once and uses that value throughout, even though the
			// SetTutorialState calls below change the live state.
			switch (frozenState)
			{
				case MenuTutorialState.Finished:
					popupVisible = false;
					break;

				case MenuTutorialState.InGame1:
				case MenuTutorialState.InGame2:
				case MenuTutorialState.InGame3:
				case MenuTutorialState.InGame4:

					// Resuming at InGame4 grants LanceOfSanctuarySkill: its type is added as owned
					// and a new instance goes into the skill system each time this path runs.
					if (frozenState == MenuTutorialState.InGame4)
					{
						player.OwnedSkillSet.Add(typeof(LanceOfSanctuarySkill));
						player.SkillSystem.AddSkill(new LanceOfSanctuarySkill(player));
					}

					// All four in-game states resume on the campaign play page.
					app.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));

					break;

				default:
					// Example: a saved Menu1_Refreshing is not below Menu1_SwitchToWeaponPage but
					// is below Menu2_SwitchToWeaponPage, and not below Menu1_Refreshing, so it
					// resumes at Menu1_Refreshing on the weapon page.
					if (frozenState < MenuTutorialState.Menu1_SwitchToWeaponPage)
					{
						// Any state below the weapon step restarts at the character page step.
						app.SetTutorialState(MenuTutorialState.Menu1_SwitchToCharacterPage);
						app.SwitchTab(typeof(MainPage), typeof(MainCharacterPage));

						popupVisible = true;
					}
					else if (frozenState < MenuTutorialState.Menu2_SwitchToWeaponPage)
					{
						if (frozenState < MenuTutorialState.Menu1_Refreshing)
						{
							app.SetTutorialState(MenuTutorialState.Menu1_SwitchToWeaponPage);
						}
						else
						{
							app.SetTutorialState(MenuTutorialState.Menu1_Refreshing);
						}
						app.SwitchTab(typeof(ItemsPage), typeof(ItemsWeaponsPage));

						popupVisible = true;
					}
					else if (frozenState < MenuTutorialState.Menu3_SwitchToPotionPage)
					{
						// Every Menu2 step restarts at the start of the crafting lesson, so an
						// interrupted craft popup is not reopened.
						app.SetTutorialState(MenuTutorialState.Menu2_SwitchToWeaponPage);
						app.SwitchTab(typeof(ItemsPage), typeof(ItemsWeaponsPage));

						popupVisible = false;
					}
					else if (frozenState < MenuTutorialState.Menu3_SwitchToMagicPage)
					{
						// Potion steps restart at the potion page.
						app.SetTutorialState(MenuTutorialState.Menu3_SwitchToPotionPage);
						app.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));

						popupVisible = false;
					}
					else if (frozenState < MenuTutorialState.InGame4)
					{
						// States from the magic page up to InGame4 restart at the magic page.
						// States past InGame4 that are not named above fall through every branch,
						// so nothing changes and false is returned.
						app.SetTutorialState(MenuTutorialState.Menu3_SwitchToMagicPage);
						app.SwitchTab(typeof(SkillsPage), typeof(SkillsAmuletsPage));

						popupVisible = false;
					}

					break;
			}

			return popupVisible;
		}
	}
}
