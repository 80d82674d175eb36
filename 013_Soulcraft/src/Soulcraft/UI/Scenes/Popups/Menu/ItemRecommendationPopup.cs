/*
 * Shows a scrolling row of offer cards and lets the player act on the selected card through the
 * button bar. The row holds a hint card, at most one potion card and up to two item cards from the
 * player's medium shop list. Open rebuilds the cards from reused tiles and picks a starting card
 * from LastActiveEquipmentType. SetActiveTile reconfigures the first two buttons for whichever
 * card is selected, and each button handler acts on that card, refreshes every tile and reapplies
 * the selection. Close removes the handlers Open adds, so every Open must be paired with a Close
 * or each press will fire the handlers again.
 */
using System;
using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

using OpenTK;

using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Label = Delta.UserInterface.Controls.Label;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class ItemRecommendationPopup : BasePopupScene
	{
		#region Indirect Properties

		/// <summary>
		/// Updated whenever an item or potion card becomes active; the next Open uses it to select
		/// the card of the same type again.
		/// </summary>
		public EquipmentType LastActiveEquipmentType { get; set; }

		#endregion

		#region Fields

		// Ui-Elements
		ScrollablePanel cardPanel;
		RadioGroup radioGroup;
		Label itemNameLabel;
		Label instructionLabel;

		// Cards
		BaseTile activeTile;
		/// <summary>
		/// Neither flag is cleared in this class, and each placement block checks the other flag.
		/// So after the first Open that places the potion card, later Opens put it at the same
		/// position whatever the current potion count is.
		/// </summary>
		bool hasPotionTileAtFirstPosition;
		bool hasPotionTileAtLastPosition;

		#endregion

		#region Constructors

		/// <summary>
		/// Both shorter constructors pass the Back, BackToShop and BackToEquipment button flags.
		/// </summary>
		public ItemRecommendationPopup() : this(false, ButtonFlags.Back | ButtonFlags.BackToShop | ButtonFlags.BackToEquipment)
		{

		}

		public ItemRecommendationPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Back | ButtonFlags.BackToShop | ButtonFlags.BackToEquipment)
		{

		}

		public ItemRecommendationPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
		{
			// The child names looked up in AssignReferences ("ScrollablePanel", "ScrollPanel",
			// "ItemNameLabel", "InstructionLabel") are searched for in this content.
			this.contentName = "ForgePopup";
		}

		#endregion

		#region Methods (Initialization)

		public override void AssignReferences()
		{
			base.AssignReferences();

			this.cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel");

			if (this.cardPanel != null)
			{
				// Tapping a card changes the radio group's active element, which routes through
				// SelectedTileChanged into SetActiveTile, the same path the gamepad and button
				// handlers use.
				this.radioGroup = this.cardPanel.GetChild<RadioGroup>("ScrollPanel");
				if (this.radioGroup != null)
					this.radioGroup.ActiveChanged += this.SelectedTileChanged;

				this.cardPanel.UseOverscrolling = false;
			}

			this.itemNameLabel = this.GetChild<Label>("ItemNameLabel");
			this.instructionLabel = this.GetChild<Label>("InstructionLabel");
		}

		#endregion

		#region Methods

		#region Indirect Methods

		public override void Open()
		{
			base.Open();

			this.HeaderText = Localization.Get("popuphead_sariel_special_deal");

			this.itemNameLabel.Visible = false;
			this.instructionLabel.Visible = false;

			// Tiles from the previous Open are taken out of the panel and handed back by type
			// through Get. The panel is then refilled in order: hint, potion (first position), up
			// to two items, potion (last position).
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			tileCache.MoveFromScrollablePanel(this.cardPanel);

			// First Tile: HintTile

			HintTile hintTile = tileCache.Get<HintTile>();
			hintTile.ShowDetailsButton = false;
			hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_special_deal");
			this.cardPanel.AddContent(hintTile);

			BaseTile activeTileForReset = null;

			EquipmentType type = this.LastActiveEquipmentType;

			List<EquipmentType> weakTypes = this.Player.WeakItemTypes;

			// Second Tile: PotionTile
			if (this.Player.Potions == 0 || this.hasPotionTileAtFirstPosition)
			{
				if (!this.hasPotionTileAtLastPosition)
				{
					// Display as first element when no potions are owned currently.
					PotionTile potionTile = tileCache.Get<PotionTile>();
					potionTile.InitializeCustomElements();
					potionTile.Refresh();
					potionTile.ParentPopup = this;
					this.cardPanel.AddContent(potionTile);
					hasPotionTileAtFirstPosition = true;
					if (type == EquipmentType.Potion)
						activeTileForReset = potionTile;
				}
			}

			// Third and Fourth Tile
			for (int i = 0; i < this.Player.MediumShopItems.Count; i++)
			{
				// Only indices 0 and 1 are looked at. Potion or Invalid entries there are skipped
				// rather than replaced, so fewer than two item cards can appear.
				if (i > 1)
					break;

				if (this.Player.MediumShopItems[i].Type != EquipmentType.Potion && this.Player.MediumShopItems[i].Type != EquipmentType.Invalid)
				{
					ItemTile itemTile = tileCache.Get<ItemTile>();
					itemTile.ParentPopup = this;
					itemTile.IsMythical = false;
					itemTile.Item = this.Player.MediumShopItems[i];
					this.cardPanel.AddContent(itemTile);
					// A card whose type matches the remembered type wins, even over an earlier
					// fallback. Otherwise the card at index 0 is selected, but only if nothing
					// else has been chosen yet.
					if (type == itemTile.Item.Type)
						activeTileForReset = itemTile;
					else if (i == 0 && activeTileForReset == null)
						activeTileForReset = itemTile;
				}
			}

			// Fifth Tile (if not first)
			if ((this.Player.Potions < 3 && this.Player.Potions > 0) || this.hasPotionTileAtLastPosition)
			{
				if (!this.hasPotionTileAtFirstPosition)
				{
					// Better not display as first element when no potions are owned.
					PotionTile potionTile = tileCache.Get<PotionTile>();
					potionTile.InitializeCustomElements();
					potionTile.Refresh();
					potionTile.ParentPopup = this;
					this.cardPanel.AddContent(potionTile);
					hasPotionTileAtLastPosition = true;
					if (type == EquipmentType.Potion)
						activeTileForReset = potionTile;
				}
			}

			// If no item card was added and the remembered type is not Potion, no card is selected
			// and the buttons keep their previous setup.
			if (activeTileForReset != null)
				this.SetActiveTile(activeTileForReset);

			// Button 0 is the gold or primary action, button 1 the souls action and button 3 the
			// "no thanks" continue button.
			if (this.buttonBar[0] != null)
				this.buttonBar[0].Released += this.OnBuyForGold;

			if (this.buttonBar[1] != null)
				this.buttonBar[1].Released += this.OnBuyForSoul;

			// Show no thanks button.
			if (this.buttonBar[3] != null)
			{
				this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Continue);
				this.buttonBar[3].Released += this.OnNoThanks;
			}
			this.pageUpdated = true;
		}

		public override void Close()
		{
			base.Close();

			if (this.buttonBar[0] != null)
				this.buttonBar[0].Released -= this.OnBuyForGold;

			if (this.buttonBar[1] != null)
				this.buttonBar[1].Released -= this.OnBuyForSoul;

			if (this.buttonBar[3] != null)
				this.buttonBar[3].Released -= this.OnNoThanks;
		}

		#endregion

		#region Direct Methods

		/// <summary>
		/// When the new active control is not a tile, activeTile becomes null, and SetActiveTile
		/// then changes no buttons.
		/// </summary>
		private void SelectedTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			this.activeTile = active as BaseTile;
			this.SetActiveTile(this.activeTile);
		}

		private void SetActiveTile(BaseTile active)
		{
			this.activeTile = active;

			this.radioGroup.SetSelectedElement(active);

			ItemTile itemTile = active as ItemTile;
			if (itemTile != null)
			{
				// For item cards the souls button is hidden first, and only the gold button is
				// reconfigured below.
				this.buttonBar[1].Visible = false;
				this.LastActiveEquipmentType = itemTile.Item.Type;
				BasePlayer player = this.rootScene.Player;

				// The item counts as equipped when the player's slot, indexed by the item's type,
				// holds this exact item.
				bool itemIsEquipped = player.Items[(int)itemTile.Item.Type] == itemTile.Item;
				bool itemIsInInventory = player.Inventory.ItemList.Contains(itemTile.Item);

				if (itemIsEquipped)
				{
					this.buttonBar[0].Visible = false;
					this.buttonBar[1].Visible = false;
				}
				else if (itemIsInInventory)
				{
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Equip);

					// A non-premium account with a pending purchase sees the Goldmember state
					// instead of Equip. OnBuyForGold has no case for that state, so pressing it
					// does nothing.
					if (!this.rootScene.AccountData.Premium && itemTile.Item.PendingPurchase)
						this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Goldmember);

					if (!this.rootScene.AccountData.Premium && itemTile.Item.PendingPurchase)
						this.buttonBar[1].Visible = false;
				}
				else
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Detail);
			}

			// A hint card matches neither cast, so selecting it leaves both buttons as they were.
			PotionTile potionButton = active as PotionTile;
			if (potionButton != null)
			{
				this.LastActiveEquipmentType = EquipmentType.Potion;
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, potionButton.PotionGoldPrice);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Souls, potionButton.potionItem.SoulPrice);
				this.buttonBar[0].Enable = potionButton.isPotionForGoldAvailable;
				this.buttonBar[1].Enable = potionButton.isPotionForSoulAvailable;
			}
		}

		public void ScrollToActiveTile()
		{
			if (this.activeTile != null)
			{
				// This centres the tile in the panel. For example, left 400, half-width 100 and
				// panel width 600 give 400 + 100 − 300 = 200. A tile at left 50 gives −150, which
				// is clamped to 0.
				float startVector = Math.Max(0, this.activeTile.Margin.Left +
					this.activeTile.Size.WidthHalf - this.cardPanel.DrawArea.Width * 0.5f);
				this.cardPanel.ScrollTo(startVector);
			}
		}

		private void RefreshAllTiles()
		{
			// Update all tiles under consideration of placed items (Shows Equipped tiles).
			if (this.cardPanel != null)
			{
				// The callback always returns true, so every tile is refreshed; returning false
				// would stop the walk, as SelectNextCard does.
				this.cardPanel.ForEachContentElement((element) =>
				{
					BaseTile bt = element as BaseTile;
					if (bt != null)
						bt.Refresh();
					return true;
				});
			}

			Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
			this.cardPanel.Update();
		}

		private void SelectEquippedItem()
		{
			// Move to next equipped tile item after an item was sold.
			this.cardPanel.ForEachContentElement((element) =>
			{
				ItemTile it = element as ItemTile;
				if (it != null && it.EquippedVisible)
				{
					this.SetActiveTile(it);
					return true;
				}

				return true;
			});
		}

		public override void SelectNextCard()
		{
			if (this.cardPanel != null)
			{
				bool foundOld = false;
				// The first selectable tile after the active one becomes active, and returning
				// false stops the walk. If the active tile is last or is not in the panel, nothing
				// changes.
				this.cardPanel.ForEachContentElement((sender) =>
				{
					BaseTile baseTile = sender as BaseTile;
					if (baseTile != null)
					{
						if (baseTile == this.activeTile)
						{
							foundOld = true;
						}
						else if (foundOld && baseTile.Selectable)
						{
							activeTile.Active = false;
							baseTile.Active = true;
							this.activeTile = baseTile;
							this.ScrollToActiveTile();
							this.SetActiveTile(this.activeTile);
							return false;
						}
					}
					return true;
				});
			}
		}

		public override void SelectPrevCard()
		{
			if (this.cardPanel != null)
			{
				bool foundOld = false;
				BaseTile prevTile = null;
				// Remembers the last selectable tile before the active one. On reaching the active
				// tile it switches to that remembered tile if there is one, then stops.
				this.cardPanel.ForEachContentElement((sender) =>
				{
					BaseTile baseTile = sender as BaseTile;
					if (baseTile != null)
					{
						if (baseTile == this.activeTile)
						{
							foundOld = true;
						}
						else if (baseTile.Selectable)
						{
							prevTile = baseTile;
						}
						if (foundOld)
						{
							if (prevTile != null)
							{
								baseTile.Active = false;
								prevTile.Active = true;
								this.activeTile = prevTile;
								this.ScrollToActiveTile();
								this.SetActiveTile(this.activeTile);
							}
							return false;
						}
					}
					return true;
				});
				// When no selectable tile precedes the active one, the panel just scrolls back to
				// the start.
				if (prevTile == null)
				{
					this.cardPanel.ForcePanelUpdate();
					this.cardPanel.ScrollPosition = 0;
				}
			}
		}

		#endregion

		#region Event Methods

		private void OnBuyForGold(BaseControl sender)
		{
			if (this.activeTile is ItemTile)
			{
				ItemTile itemTile = this.activeTile as ItemTile;
				// Dispatches on the state SetActiveTile gave button 0. In the Gold case the tiles
				// are refreshed only when the purchase succeeds.
				switch (this.buttonBar[0].ActionState)
				{
					case ActionButtonState.Equip:
						itemTile.Equip();
						this.RefreshAllTiles();
						this.SetActiveTile(itemTile);
						break;
					case ActionButtonState.Gold:
						if (itemTile.BuyForGold(false, 0, (int)itemTile.Item.Type))
						{
							this.RefreshAllTiles();
							this.SetActiveTile(itemTile);
						}
						break;
					case ActionButtonState.Detail:
						itemTile.ForceDetailsPopup(this);
						break;
				}
			}

			if (this.activeTile is PotionTile)
			{
				PotionTile potionTile = this.activeTile as PotionTile;
				// After the purchase the price and availability can change, so both buttons are
				// rebuilt from the potion tile.
				potionTile.BuyPotionForGold();
				this.RefreshAllTiles();
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, potionTile.PotionGoldPrice);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Souls, potionTile.potionItem.SoulPrice);
				this.buttonBar[0].Enable = potionTile.isPotionForGoldAvailable;
				this.buttonBar[1].Enable = potionTile.isPotionForSoulAvailable;
			}
		}

		private void OnBuyForSoul(BaseControl sender)
		{
			if (this.activeTile is ItemTile)
			{
				ItemTile itemTile = this.activeTile as ItemTile;
				// When button 0 offers Equip or Unequip, the souls button acts as sell: the card
				// is removed, then the selection moves to an equipped card and the panel scrolls
				// to it.
				if (this.buttonBar[0].ActionState == ActionButtonState.Equip
					|| this.buttonBar[0].ActionState == ActionButtonState.Unequip)
				{
					itemTile.Sell();

					this.cardPanel.RemoveContent(itemTile);
					this.SelectEquippedItem();
					this.ScrollToActiveTile();
				}
				else
				{
					itemTile.BuyForSoul(false);
					this.SetActiveTile(itemTile);
				}
			}

			if (this.activeTile is PotionTile)
			{
				PotionTile potionTile = this.activeTile as PotionTile;
				(this.activeTile as PotionTile).BuyPotionForSoul();
				this.RefreshAllTiles();
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, potionTile.PotionGoldPrice);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Souls, potionTile.potionItem.SoulPrice);
				this.buttonBar[0].Enable = potionTile.isPotionForGoldAvailable;
				this.buttonBar[1].Enable = potionTile.isPotionForSoulAvailable;
			}

			// This runs for every card type, so after a potion purchase the tiles are refreshed
			// twice.
			this.RefreshAllTiles();
		}

		private void OnNoThanks(BaseControl sender)
		{
			// Closes the popup, then switches to the SarielsShopPage tab.
			this.rootScene.ClosePopupScene();
			this.rootScene.SwitchTab(typeof(SarielsShopPage));
		}

		/// <summary>
		/// Overrides the base behaviour with no action, so double-clicking a card does nothing in
		/// this popup.
		/// </summary>
		protected override void OnDoubleClicked()
		{
		}

		#endregion

		#endregion
	}
}
