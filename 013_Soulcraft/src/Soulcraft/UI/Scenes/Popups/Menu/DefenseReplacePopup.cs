/*
 * Lets the player fill or swap one defense slot by buying from a small shop of randomly generated
 * defense units. Open tops the player's shop list up to four cards and then rebuilds the card
 * panel: the unit now in the slot, each shop card with a trade-in price, and an open-slot card
 * when ReplaceId is below the number of defense units. Selecting a card rebuilds the button bar,
 * whose buttons buy, unequip or refresh the shop. Buying moves the card into DefenseUnits, puts a
 * fresh card at the same shop position, saves the account and closes the popup. Refresh empties
 * the shop, waits for the cards to slide out, regenerates them and slides them back in, then plays
 * a sound.
 */
using System;
using System.Collections.Generic;

using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.Rendering.Basics;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Progress;
using Soulcraft.Social;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class DefenseReplacePopup : BaseCardPanelPopup
	{
		/// <summary>
		/// Number of cards RefreshShopDefenseUnit tops the shop list up to.
		/// </summary>
		private const int MaxShopEnemyCount = 4;

		/// <summary>
		/// Index into Player.DefenseUnits of the slot being filled. A value at or past the end
		/// means an empty slot, and buying for it appends to the list rather than placing the unit
		/// at that index.
		/// </summary>
		public int ReplaceId
		{
			get;
			set;
		}

		/// <summary>
		/// Unit currently in the slot at ReplaceId, or null for an empty slot; UpdateTiles sets it,
		/// and when present it lowers every shop price as a trade-in.
		/// </summary>
		private DefenseEnemy replaceDefenseEnemy;
		/// <summary>
		/// Set once the regenerated cards start sliding in, so the following finished card
		/// animation plays the refresh sound once.
		/// </summary>
		private bool playRefreshedSound;

		public DefenseReplacePopup()
			: this(false)
		{
		}

		public DefenseReplacePopup(bool constructFromContent)
			: base(constructFromContent, ButtonFlags.Right | ButtonFlags.Bottom | ButtonFlags.Left | ButtonFlags.Top)
		{
			playRefreshedSound = false;
		}

		public override void Open()
		{
			base.Open();

			// The shop must be topped up before the tiles are built, because UpdateTiles only
			// reads DefenseShopUnits.
			RefreshShopDefenseUnit();
			UpdateTiles();
		}

		private void UpdateTiles()
		{
			// Existing tiles are taken off the panel into a cache, which the Get calls below draw
			// from.
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			tileCache.MoveFromScrollablePanel(cardPanel);

			replaceDefenseEnemy = null;
			// Only a valid index yields a current unit; an empty slot leaves it null, which skips
			// both the equipped tile and the trade-in reduction.
			if (ReplaceId >= 0 && ReplaceId < rootScene.Player.DefenseUnits.Count)
			{
				replaceDefenseEnemy = rootScene.Player.DefenseUnits[ReplaceId];
			}
			DefenseEnemyTile firstTile	= null;

			if (replaceDefenseEnemy != null)
			{
				// A separate enemy of the slot's type is built at double stats and at the slot's
				// level, so the tile can show its values.
				BaseEnemy addUnit = (BaseEnemy) Activator.CreateInstance(replaceDefenseEnemy.EnemyType);
				addUnit.StatMultiplier = 2f;
				addUnit.UpdateValuesByLevel(replaceDefenseEnemy.Level);
				addUnit.Tick();

				ProgressData addUnitData = ProgressManager.Instance.GetProgressData(replaceDefenseEnemy.EnemyType);
				DefenseEnemyTile unitTile = tileCache.Get<DefenseEnemyTile>();
				// -1 marks the equipped card as not being part of the shop list.
				unitTile.EnemyIndex = -1;
				unitTile.Title = Localization.Get("tilehead_elite") + "\\n" + Localization.Get(addUnitData.TitleI18nIdentifier);
				unitTile.PopupHeader = Localization.Get("tilehead_elite") + " " + Localization.Get(addUnitData.TitleI18nIdentifier);
				unitTile.ParentPopup = this;
				unitTile.Unit = addUnit;
				unitTile.DefenseEnemy = replaceDefenseEnemy;
				unitTile.ShowEquipped(addUnitData.IconName, replaceDefenseEnemy.Level);
				unitTile.Refresh();

				cardPanel.AddContent(unitTile);
			}

			for (int i = 0; i < rootScene.Player.DefenseShopUnits.Count; i++)
			{
				DefenseEnemy defenseEnemy = rootScene.Player.DefenseShopUnits[i];
				BaseEnemy addUnit = (BaseEnemy) Activator.CreateInstance(defenseEnemy.EnemyType);
				addUnit.StatMultiplier = 2f;
				addUnit.UpdateValuesByLevel(defenseEnemy.Level);
				addUnit.Tick();

				ProgressData addUnitData = ProgressManager.Instance.GetProgressData(defenseEnemy.EnemyType);
				DefenseEnemyTile unitTile = tileCache.Get<DefenseEnemyTile>();
				// The shop position is stored so that a purchase can insert the replacement card
				// at the same place.
				unitTile.EnemyIndex = i;
				unitTile.Title = Localization.Get("tilehead_elite") + "\\n" + Localization.Get(addUnitData.TitleI18nIdentifier);
				unitTile.PopupHeader = Localization.Get("tilehead_elite") + " " + Localization.Get(addUnitData.TitleI18nIdentifier);
				unitTile.ParentPopup = this;
				unitTile.Unit = addUnit;
				unitTile.DefenseEnemy = defenseEnemy;

				SecureLong price			= defenseEnemy.GetDefensePointPrice();
				SecureLong refundMaxValue;
				if (replaceDefenseEnemy != null)
				{
					// With a replaced unit, its sell value (its defense-point price times
					// Item.SellPercentage) is subtracted, but the result may not drop below this
					// card's own sell value. For instance, with a fraction of 0.5, a 100-point
					// card replacing a 300-point unit gives 100 - 150 = -50, which is raised to
					// 50.
					SecureLong refund 			= (SecureLong)(replaceDefenseEnemy.GetDefensePointPrice() * Item.SellPercentage);
					refundMaxValue				= new SecureLong((long)(price			* Item.SellPercentage));
					price						= (price - refund < refundMaxValue) ? (long)refundMaxValue : price - refund;
				}
				// A final floor of 8 defense points applies with or without a trade-in.
				price							= (price < 8) ? 8 : price;

				SecureLong goldPrice		= defenseEnemy.GetGoldPrice();
				if (replaceDefenseEnemy != null)
				{
					SecureLong goldRefund 		= (SecureLong)(replaceDefenseEnemy.GetGoldPrice() * Item.SellPercentage);
					SecureLong goldRefundMaxValue = new SecureLong((long)(goldPrice		* Item.SellPercentage));
					// Gold uses the same trade-in rule, followed by a floor of 1 gold.
					goldPrice					= (goldPrice - goldRefund < goldRefundMaxValue) ? (long)goldRefundMaxValue : goldPrice - goldRefund;
				}
				goldPrice						= (goldPrice < 1) ? 1 : goldPrice;

				unitTile.ShowDefensePrice(addUnitData.IconName, defenseEnemy.Level, goldPrice, price);
				unitTile.Refresh();

				cardPanel.AddContent(unitTile);

				// Each pass overwrites this, so it ends up as the last shop tile added, or null
				// when the shop is empty.
				firstTile = unitTile;
			}

			// An occupied or negative ReplaceId gets an open-slot card. In UpdateButtons, a tile
			// showing neither both prices nor the equipped marker gets the Unequip button, which
			// frees the slot.
			if (ReplaceId < rootScene.Player.DefenseUnits.Count)
			{
				DefenseEnemyTile emptyTile = tileCache.Get<DefenseEnemyTile>();
				emptyTile.ShowEmpty();
				emptyTile.Title = Localization.Get("defense_open_slot");
				emptyTile.Refresh();

				cardPanel.AddContent(emptyTile);
			}

			// we replaced the tiles, so the active tile may not exist anymore
			// so we have to update the active tile with the first one
			if (firstTile != null)
			{
				cardPanel.SetSelectedElement(firstTile);
			}

			#region tutorial hack

			// While the social tutorial waits for a defense purchase, the first button becomes a
			// free buy. The highlight and input lists are replaced rather than added to, so
			// ActiveInputElements holds just that button.
			if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == (uint)SocialTutorialState.PurchaseDefenseCard)
			{
				rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, new SecureLong(0), false); // mark it as Free button
				buttonBar[0].ButtonLabel.Text = Localization.Get("button_buy", new string[] { "0" });

				BaseElement.HighlightElements = new List<BaseElement>();
				BaseElement.ActiveInputElements = new List<BaseElement>();
				BaseElement.HighlightElements.Add(activeTile);
				BaseElement.ActiveInputElements.Add(buttonBar[0]);
				BaseElement.HighlightElements.Add(buttonBar[0]);
				rootScene.TutorialFinger.Point(buttonBar[0]);
				BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
				rootScene.TutorialHint.Show(Localization.Get("tutorial_social_defender_buy"));
				BaseElement.HighlightElements.Add(rootScene.TutorialHint);
			}

			#endregion
		}

		/// <summary>
		/// Called after a purchase has removed the bought card, to put a new random card at the
		/// same shop position, leveled by that position. Unlike RefreshShopDefenseUnit, it does not
		/// check that any enemy type is unlocked before drawing.
		/// </summary>
		private void InsertNewUnitAt(int index)
		{
			List<DefenseEnemy> availableEnemies = GetAvailableUnits();

			rootScene.Player.DefenseShopUnits.Insert(index, CreateUnitForIndex(index, availableEnemies));
		}

		/// <summary>
		/// Appends cards until the shop holds MaxShopEnemyCount. Nothing is added if the shop is
		/// full or no enemy type is unlocked. The loop passes its own counter as the level index,
		/// so with 3 cards present the one new card is leveled as index 0, not 3.
		/// </summary>
		public void RefreshShopDefenseUnit()
		{
			if (rootScene.Player.DefenseShopUnits.Count < MaxShopEnemyCount)
			{
				List<DefenseEnemy> availableEnemies = GetAvailableUnits();

				if (availableEnemies.Count > 0)
				{
					int enemyToAdd = MaxShopEnemyCount - rootScene.Player.DefenseShopUnits.Count;

					for (int i = 0; i < enemyToAdd; i++)
					{
						rootScene.Player.DefenseShopUnits.Add(CreateUnitForIndex(i, availableEnemies));
					}
				}
			}
		}

		/// <summary>
		/// Collects one entry for each unlocked progress item of enemy type, from level 0 to the
		/// player's level. CreateUnitForIndex uses only the type of each entry, so the level given
		/// here does not carry over.
		/// </summary>
		private List<DefenseEnemy> GetAvailableUnits()
		{
			List<ProgressData> units = ProgressManager.Instance.GetUnlockedProgress(0, rootScene.Player.Level);
			List<DefenseEnemy> availableUnits = new List<DefenseEnemy>();

			foreach (ProgressData currentUnit in units)
			{
				if (currentUnit.Type == ProgressData.DataType.Enemy)
				{
					availableUnits.Add(new DefenseEnemy(currentUnit.ClassType, 1));
				}
			}

			return availableUnits;
		}

		private DefenseEnemy CreateUnitForIndex(int i, List<DefenseEnemy> availableEnemies)
		{
			// availableEnemies must hold at least one entry for this indexing to succeed.
			int randomId				= RandomHelper.RandomInt(0, availableEnemies.Count);
			DefenseEnemy randomUnit		= availableEnemies[randomId];

			// Level rises with the shop index and the defense level, with a floor of 1. At
			// DefenseLevel 3, indices 0 to 3 give levels 1, 2, 3 and 4; at DefenseLevel 1 they
			// give 1, 1, 1 and 2.
			int level					= MathHelper.Max(1, i + rootScene.Player.DefenseLevel - 2);

			DefenseEnemy enemy			= new DefenseEnemy(randomUnit.EnemyType, level);
			enemy.GetDefaultValues();

			return enemy;
		}

		/// <summary>
		/// Rebuilds the button bar for the selected tile. Cards showing both prices get gold and
		/// defense-point buy buttons, and non-equipped cards without prices get Unequip. The
		/// refresh button is free while refresh credits remain; otherwise it costs
		/// ShopHelper.RefreshCost gold.
		/// </summary>
		protected override void UpdateButtons()
		{
			base.UpdateButtons();

			DefenseEnemyTile enemyTile = activeTile as DefenseEnemyTile;
			if (enemyTile != null)
			{
				if (enemyTile.GoldPriceVisible && enemyTile.SoulPriceVisible)
				{
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left0], ActionButtonState.Gold, enemyTile.GoldPrice, true);
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left1], ActionButtonState.DefensePoints, enemyTile.SoulPrice, true);
				}
				else if (!enemyTile.EquippedVisible)
				{
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left0], ActionButtonState.Unequip, new SecureLong(0), false);
					buttonBar[(int)ButtonE.Left0].ButtonLabel.Text = Localization.Get("button_unequip");
				}
			}

			// refresh button
			if (rootScene.Player.DefenseRefreshCount > 0)
			{
				rootScene.SetupButton(buttonBar[(int)ButtonE.Left2], ActionButtonState.Refresh, new SecureLong(0), false); // mark it as refresh button
				buttonBar[(int)ButtonE.Left2].ButtonLabel.Text = Localization.Get("button_refresh");
			}
			else
			{
				rootScene.SetupButton(buttonBar[(int)ButtonE.Left2], ActionButtonState.Gold, ShopHelper.RefreshCost, true); // mark it as refresh button
				buttonBar[(int)ButtonE.Left2].ButtonLabel.Text = Localization.Get("button_refresh") + " " + ShopHelper.RefreshCost.ToString();
			}

			// back button
			rootScene.SetupButton(buttonBar[(int)ButtonE.Right1], ActionButtonState.Back, new SecureLong(0), false);

			// enable button callbacks
			buttonBar[(int)ButtonE.Left0].Released += ButtonReleased;
			buttonBar[(int)ButtonE.Left1].Released += ButtonReleased;
			// Refresh goes straight to OnRefresh rather than through ButtonAction, so its payment
			// is handled there.
			buttonBar[(int)ButtonE.Left2].Released += OnRefresh;
			buttonBar[(int)ButtonE.Right1].Released += OnBack;
		}

		private void ButtonReleased(BaseControl sender)
		{
			ActionButton actionButton = sender as ActionButton;
			if (actionButton != null)
			{
				ButtonAction(actionButton.ActionState);
			}
		}

		/// <summary>
		/// Acts on the selected card according to the state UpdateButtons gave the pressed button.
		/// Each purchase path changes the slot, replaces the shop card and closes the popup only if
		/// the payment succeeded.
		/// </summary>
		private void ButtonAction(ActionButtonState buttonState)
		{
			if (activeTile is DefenseEnemyTile)
			{
				DefenseEnemyTile defenseEnemyTile = activeTile as DefenseEnemyTile;
				switch (buttonState)
				{
					case ActionButtonState.Upgrade:
						break;

					case ActionButtonState.Gold:
						if (rootScene.BuyForGold(defenseEnemyTile.GoldPrice))
						{
							SetDefenseEnemy(defenseEnemyTile.DefenseEnemy, ReplaceId);
							// Inserting after the bought card has been removed puts the new card
							// in its position and keeps the shop size unchanged.
							InsertNewUnitAt(defenseEnemyTile.EnemyIndex);

							rootScene.ClosePopupScene();
						}
						break;

					case ActionButtonState.DefensePoints:
						if (rootScene.BuyForDefensePoints(defenseEnemyTile.SoulPrice))
						{
							SetDefenseEnemy(defenseEnemyTile.DefenseEnemy, ReplaceId);
							InsertNewUnitAt(defenseEnemyTile.EnemyIndex);

							rootScene.ClosePopupScene();
						}
						break;

					// This path empties the shop without charging gold or using a refresh credit.
					case ActionButtonState.Refresh:
						rootScene.Player.DefenseShopUnits.Clear();
						cardPanel.OnCardAnimationFinished += RefreshAndUpdate;
						cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
						break;

					case ActionButtonState.Unequip:
						// Only an existing unit is removed; the units in later slots shift down
						// one index.
						if (ReplaceId < rootScene.Player.DefenseUnits.Count)
						{
							rootScene.Player.DefenseUnits.RemoveAt(ReplaceId);
							rootScene.AccountData.Save();
						}

						rootScene.ClosePopupScene();
						break;

					// special case for tutorial
					case ActionButtonState.Free:
						if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == (uint)SocialTutorialState.PurchaseDefenseCard)
						{
							// Advancing the tutorial state makes the check above fail on any later
							// press, so the free purchase happens once.
							rootScene.AccountData.SetTutorialState(DynamicTutorialId.Social, (int)SocialTutorialState.DefenderPurchased);
							SetDefenseEnemy(defenseEnemyTile.DefenseEnemy, ReplaceId);
							InsertNewUnitAt(defenseEnemyTile.EnemyIndex);

							// update the page
							rootScene.GetActivePage().UpdatePageContent();

							rootScene.ClosePopupScene();
						}
						break;
				}
			}
		}

		/// <summary>
		/// Pays for a refresh with a free credit if one is left, otherwise with gold; if the gold
		/// purchase fails, nothing happens. The shop is emptied before the move-out animation, and
		/// RefreshAndUpdate regenerates it when that animation ends.
		/// </summary>
		private void OnRefresh(BaseControl sender)
		{
			ActionButton actionButton = sender as ActionButton;
			if (actionButton != null)
			{
				if (actionButton.ActionState == ActionButtonState.Gold || actionButton.ActionState == ActionButtonState.Refresh)
				{
					bool refresh = false;
					if (rootScene.Player.DefenseRefreshCount > 0)
					{
						rootScene.Player.DefenseRefreshCount--;
						refresh = true;
					}
					else if (rootScene.BuyForGold(ShopHelper.RefreshCost))
					{
						refresh = true;
					}

					if (refresh)
					{
						rootScene.Player.DefenseShopUnits.Clear();
						cardPanel.OnCardAnimationFinished += RefreshAndUpdate;
						cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
					}
				}
			}
		}

		/// <summary>
		/// Reacts only to the end of the move-out, so the move-in it starts does not trigger
		/// another regeneration.
		/// </summary>
		private void RefreshAndUpdate(CardAnimationState oldState)
		{
			if (oldState == CardAnimationState.MoveOut)
			{
				RefreshShopDefenseUnit();
				UpdateTiles();
				cardPanel.StartCardAnimation(CardAnimationState.MoveIn);

				// play only if all animations are complete
				playRefreshedSound = true;
			}
		}

		/// <summary>
		/// Clearing the flag before playing limits the refresh sound to once per refresh.
		/// </summary>
		protected override void CardAnimationFinished(CardAnimationState prevState)
		{
			base.CardAnimationFinished(prevState);

			if (playRefreshedSound)
			{
				playRefreshedSound = false;
				Sound.Play("upgrade");
			}
		}

		/// <summary>
		/// Removes the bought card from the shop by reference, then places it in the slot. It is
		/// appended when ReplaceId is at or past the end of DefenseUnits, and replaces the unit in
		/// place otherwise. The account is saved afterwards.
		/// </summary>
		private void SetDefenseEnemy(DefenseEnemy enemy, int waveId)
		{
			rootScene.Player.DefenseShopUnits.Remove(enemy);

			// add a new unit if the slot is not taken yet
			if (ReplaceId >= rootScene.Player.DefenseUnits.Count)
			{
				rootScene.Player.DefenseUnits.Add(enemy);
			}
			else
			{
				rootScene.Player.DefenseUnits[ReplaceId] = enemy;
			}

			rootScene.AccountData.Save();
		}

		/// <summary>
		/// Keeps activeTile in step with the panel's selection, so the buttons and ButtonAction act
		/// on the card shown as selected.
		/// </summary>
		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			activeTile = active as BaseTile;

			UpdateButtons();
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			HeaderText = Localization.Get("popuphead_defense_shop");
		}
	}
}
