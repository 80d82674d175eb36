/*
 * Builds the inventory screen, with a grid of owned items, eight equipped-slot widgets, and four
 * detail widgets drawn in front: equip/sell, unequip/forge, forge upgrade and character stats.
 * Clicking an item opens the matching detail widget and hides the panel at that position. Closing
 * it, clicking the background or pressing Back shows the panel again. Equip, unequip, sell and
 * upgrade change both the widgets on screen and the player's data, then save the account. Open
 * refills the grid and the slots from MasterScene.Player each time the scene is shown.
 */
using BralaVan;
using Delta.InputSystem;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Widgets.ItemDetailWidgets;
using Soulcraft.UI.Widgets.ShopItemWidgets;

namespace Soulcraft.Scenes
{
	/// <summary>
	/// The Inventory-Scene
	/// </summary>
	public class InventoryScene : SoulcraftScene
	{
		/// <summary>
		/// Full-screen button with no background, hover or disabled image; its click handler closes
		/// every detail widget and shows both panels again.
		/// </summary>
		private Button screenControl;
		private ItemCollectionWidget inventory;
		private Button continueButton;
		/// <summary>
		/// Slot widgets indexed so that index i shows player.Items[i] and matches (int)item.Type;
		/// Equip, Unequip, Upgraded_Clicked and Open all rely on this.
		/// </summary>
		private ItemWidget[] equippedItems;
		private EquipItemDetailWidget equipItemWidget;
		private UnequipItemDetailWidget unequipItemWidget;
		private ForgeItemDetailWidget forgeItemWidget;
		private CharacterDetailWidget characterDetailWidget;
		private Button potionButton;

		public InventoryScene()
	      : base(Scenes.InventoryScene)
	    {
			this.screenControl = new Button { Design = new UIElementDesign { Background = null, Hover = null, DisabledBackground = null }, LocalArea = Screen.Area, ClickSoundName = "" };
			this.screenControl.Clicked += this.ScreenControlClicked;
			this.Add(this.screenControl);

			// Must run before the GetChild lookups below, which fetch controls by the names
			// defined in the "InventoryScene" layout.
			this.Load("InventoryScene");
			
			this.inventory = this.GetChild("ItemCollectionWidget") as ItemCollectionWidget;
			this.inventory.ItemClicked += this.InventoryItemClicked;

			var characterButton = this.GetChild("StatsButton") as StatsButton;
			characterButton.Clicked += this.CharacterDetailClicked;

			this.potionButton = this.GetChild("potionButton") as Button;
			this.potionButton.TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Bottom;
			this.potionButton.PaddingLeft = 0.052f;
			this.potionButton.PaddingTop = 0.02f;
			this.potionButton.Clicked += this.ShopButton_Clicked;
					
			this.continueButton = this.GetChild("Button") as Button;
			this.continueButton.Clicked += this.ContinueButton_Clicked;

			// Children are placed by explicit index rather than name order; moving any of these
			// lines changes which slot shows which entry of player.Items.
			this.equippedItems = new ItemWidget[8];
			this.equippedItems[0] = this.GetChild("ItemWidget1") as ItemWidget;
			this.equippedItems[1] = this.GetChild("ItemWidget2") as ItemWidget;
			this.equippedItems[2] = this.GetChild("ItemWidget5") as ItemWidget;
			this.equippedItems[3] = this.GetChild("ItemWidget") as ItemWidget;
			this.equippedItems[4] = this.GetChild("ItemWidget4") as ItemWidget;
			this.equippedItems[5] = this.GetChild("ItemWidget6") as ItemWidget;
			this.equippedItems[6] = this.GetChild("ItemWidget7") as ItemWidget;
			this.equippedItems[7] = this.GetChild("ItemWidget3") as ItemWidget;

			// All eight slots share one handler, which tells them apart by sender.
			for (int i = 0; i < this.equippedItems.Length; i++)
			{
				this.equippedItems[i].Clicked += this.EquippedItemsClicked;
			}

			// Shares its position with the character detail widget; showing either one hides the
			// equipped slots through HandleItemsOnLeftSide(false).
			this.equipItemWidget = new EquipItemDetailWidget
			{
				Position = new Point(0.0234375f, 0.3203125f),
				Layer = RenderLayer.Front,
				State = Delta.Scenes.Enums.ControlState.Invisible
			};

			this.equipItemWidget.CloseClicked += EquipWidgetClosed;
			this.equipItemWidget.Equip += this.Equipped_Clicked;
			this.equipItemWidget.Sell += this.ItemSold;

			this.Add(this.equipItemWidget);

			// Unequip and forge widgets use the same position over the item grid; Forge_Clicked
			// and EquippedItemsClicked hide one before showing the other.
			this.unequipItemWidget = new UnequipItemDetailWidget
			{
				Position = new Point(0.515625f, 0.3203125f),
				Layer = RenderLayer.Front,
				State = Delta.Scenes.Enums.ControlState.Invisible
			};

			this.unequipItemWidget.CloseClicked += UnequipWidgetClosed;
			this.unequipItemWidget.Unequip += this.Unequipped_Clicked;
			this.unequipItemWidget.Forge += this.Forge_Clicked;

			this.Add(this.unequipItemWidget);

			this.forgeItemWidget = new ForgeItemDetailWidget
			{
				Position = new Point(0.515625f, 0.3203125f),
				Layer = RenderLayer.Front,
				State = Delta.Scenes.Enums.ControlState.Invisible
			};

			this.forgeItemWidget.CloseClicked += ForgeWidgetClosed;
			this.forgeItemWidget.Upgrade += this.Upgraded_Clicked;
			
			this.Add(this.forgeItemWidget);		

			this.characterDetailWidget = new CharacterDetailWidget
			{
				Position = new Point(0.0234375f, 0.3203125f),
				Layer = RenderLayer.Front,
				State = Delta.Scenes.Enums.ControlState.Invisible
			};

			this.characterDetailWidget.CloseClicked += CharacterDetailsClosed;
			this.Add(this.characterDetailWidget);
	    }

		/// <summary>
		/// Preloads each detail widget after the base scene, checking each for null first.
		/// </summary>
		public override void Preload()
		{
			base.Preload();

			if (this.equipItemWidget != null)
			{
				this.equipItemWidget.Preload();
			}

			if (this.unequipItemWidget != null)
			{
				this.unequipItemWidget.Preload();
			}

			if (this.forgeItemWidget != null)
			{
				this.forgeItemWidget.Preload();
			}
			
			if (this.characterDetailWidget != null)
			{
				this.characterDetailWidget.Preload();
			}
		}

		public override void Open()
		{
			base.Open();

	        // Without a player, the grid and slots keep their earlier contents, but the widgets
	        // are still hidden below.
	        if (MasterScene.Player != null)
			{
				var player = MasterScene.Player;
				this.inventory.Clear();
				// The grid is rebuilt from the inventory list on every open, so changes made in
				// other scenes appear here.
				this.inventory.Add(player.Inventory.ItemList);
				this.inventory.Sort();
				
				HandleItemsOnRightSide(true);
				
				for (int i = 0; i < this.equippedItems.Length; i++)
				{
					this.equippedItems[i].Item = player.Items[i];
					// Each slot gets the player's level; what Unlock does with it is decided
					// inside ItemWidget.
					this.equippedItems[i].Unlock(player.Level);
				}

				HandleItemsOnLeftSide(true);

				this.potionButton.Text = player.Potions.ToString();
			}

			this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
	        this.characterDetailWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

			// The potion button opens the shop, so it is clickable only once the shop scene is
			// unlocked.
			if (this.MasterScene.Unlocked(Scenes.ShopScene))
			{
				this.potionButton.State = Delta.Scenes.Enums.ControlState.Enabled;
			}
			else
			{
				this.potionButton.State = Delta.Scenes.Enums.ControlState.Disabled;
			}
		}

		protected override void Draw()
		{
			base.Draw();
		}

		/// <summary>
		/// Only ShopScene notifications are shown, on the continue button; any other scene ID is
		/// ignored.
		/// </summary>
		public override void SetButtonNotifications(Scenes endSceneId, bool notify)
		{
			if (endSceneId == Scenes.ShopScene)
			{
				this.continueButton.SetNotification(notify);
			}
		}

		void ScreenControlClicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command inputData)
		{
			inputData.IsHandled = true;

			this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.characterDetailWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

			HandleItemsOnLeftSide(true);
			HandleItemsOnRightSide(true);
		}

		/// <summary>
		/// If the shop led here, Previous returns to it instead of opening a new shop visit.
		/// </summary>
		void ShopButton_Clicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command inputData)
		{
			if (MasterScene.PreviousScene == Scenes.ShopScene)
			{
				this.MasterScene.Previous();
			}
			else
			{
				this.MasterScene.Next(Scenes.ShopScene);
			}

			inputData.IsHandled = true;
		}

		void ContinueButton_Clicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command inputData)
		{
			this.MasterScene.Next(Scenes.WorldScene);
			inputData.IsHandled = true;
		}	

	    /// <summary>
	    /// Equip an item.
	    /// </summary>
	    /// <param name="item">The item to be equipped.</param>
		void Equip(Item item)
		{
			// Does nothing unless both account data and a player exist.
			if (MasterScene.AccountData != null && MasterScene.Player != null)
			{
				var player = MasterScene.Player;

				this.inventory.Remove(item);
				// If the target slot already holds an item, that item goes back into both the grid
				// and the player's inventory. For example, equipping a new item of type index 2
				// moves the old slot-2 item back before the new one takes slot 2.
				if (this.equippedItems[(int)item.Type].Item != null)
				{
					this.inventory.Add(this.equippedItems[(int)item.Type].Item as Item);
					player.Inventory.AddItem(this.equippedItems[(int)item.Type].Item as Item); 
				}
				this.inventory.Sort();
				this.equippedItems[(int)item.Type].Item = item;
	            // The new item leaves the inventory and enters player.Items. The account is saved
	            // only after both lists change.
	            player.Inventory.RemoveItem(item);			
	            player.AddItem(item);
	            MasterScene.AccountData.Save();
			}
		}

	    /// <summary>
	    /// Unequip an item.
	    /// </summary>
	    /// <param name="item">The item to be unequipped.</param>
		void Unequip(Item item)
		{
			if (MasterScene.AccountData != null && MasterScene.Player != null)
			{
				var player = MasterScene.Player;

				// Clears the slot, removes the item from the player by type, then returns it to
				// the grid and inventory before saving.
				this.equippedItems[(int)item.Type].Item = null;
				player.RemoveItem(item.Type);
				this.inventory.Add(item);
				this.inventory.Sort();
				player.Inventory.AddItem(item);
				MasterScene.AccountData.Save();
			}
		}

		void Unequipped_Clicked(Item item)
		{
			Unequip(item);
			this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			HandleItemsOnRightSide(true);
		}

		void Equipped_Clicked(Item item)
		{
			Equip(item);
			this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			HandleItemsOnLeftSide(true);
		}

		void Forge_Clicked(Item item)
		{
			// Acts as a toggle: if the forge widget is already showing, the call only closes it
			// and shows the grid.
			if (this.forgeItemWidget.State != Delta.Scenes.Enums.ControlState.Invisible)
			{
				this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnRightSide(true);
				return;
			}

			this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			HandleItemsOnRightSide(true);

			if (item != null)
			{
				// The preview is item.Clone() raised by one level and shown beside the original
				// item; the grid stays hidden while the forge widget is up.
				Item upgradeItem = item.Clone();
				upgradeItem.Upgrade(1);
				this.forgeItemWidget.SetItem(upgradeItem, item, this.MasterScene.Player);
				this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Enabled;
				HandleItemsOnRightSide(false);
			}
		}

		void Upgraded_Clicked(Item item)
		{
			if (MasterScene.AccountData != null && MasterScene.Player != null)
			{
				// The price depends on the player's level. With 500 gold and a price of 120, gold
				// becomes 380.
				long price = item.GetUpgradePrice(MasterScene.Player.Level);

				if ((long)MasterScene.AccountData.Gold < price)
				{
					// When gold is short, the player is sent to GoldScene and the method returns,
					// so the forge widget is not hidden here.
					MasterScene.Next(Scenes.GoldScene);
					return;
				}

				// The SecureLong is converted to long for the subtraction and wrapped back into
				// SecureLong.
				MasterScene.AccountData.Gold = (SecureLong)((long)MasterScene.AccountData.Gold - price); 

				this.UpdatePlayerStats();

				var player = MasterScene.Player;

	            this.unequipItemWidget.SetItem(item, player);
				// The item is put back into its slot and into player.Items, and the unequip widget
				// is refreshed with it.
				this.equippedItems[(int)item.Type].Item = item;
	            player.AddItem(item);
	            this.MasterScene.AccountData.Save();
			}
			
			// Hiding the forge first makes Forge_Clicked take its opening path, so it shows the
			// next one-level preview for the same item.
			this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			Forge_Clicked(item);
		}

		/// <summary>
		/// Closes all detail widgets and shows both panels. It then goes back if MainScene or
		/// ShopScene led here, and otherwise opens MainScene.
		/// </summary>
		protected override void BackExecute()
		{
			this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
			this.characterDetailWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

			HandleItemsOnLeftSide(true);
			HandleItemsOnRightSide(true);

	        if (MasterScene.PreviousScene == Scenes.MainScene || MasterScene.PreviousScene == Scenes.ShopScene)
	        {
	            this.MasterScene.Previous();
	        }
	        else
	        {
	            this.MasterScene.Next(Scenes.MainScene);
	        }
		}

		void CharacterDetailClicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command inputData)
		{
	        // The details open only when a player exists; the click is marked handled either way.
	        if (this.MasterScene != null && this.MasterScene.Player != null)
	        {
	            this.characterDetailWidget.SetPlayer(this.MasterScene.Player);
	            this.characterDetailWidget.State = Delta.Scenes.Enums.ControlState.Enabled;
	            HandleItemsOnLeftSide(false);
	        }
	        inputData.IsHandled = true;
		}

		void EquippedItemsClicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;

			ItemWidget iw = sender as ItemWidget;

			// A sender that is not an ItemWidget, or an empty slot, closes the unequip widget.
			if (iw == null || (iw != null && iw.Item == null))
			{
				this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnRightSide(true);
				return;
			}

			// The forge widget is closed so it and the unequip widget are never shown together.
			if (this.forgeItemWidget.State == Delta.Scenes.Enums.ControlState.Enabled)
			{
				this.forgeItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnRightSide(true);
			}

			// Clicking the item the unequip widget already shows hides the widget; clicking any
			// other item, or clicking while it is hidden, shows that item.
			if (this.unequipItemWidget.State == Delta.Scenes.Enums.ControlState.Invisible || (this.unequipItemWidget.State == Delta.Scenes.Enums.ControlState.Enabled && iw.Item != this.unequipItemWidget.Equipment))
			{
				// change widget
				this.unequipItemWidget.SetItem(iw.Item as Item, this.MasterScene.Player);
				this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Enabled;
				HandleItemsOnRightSide(false);
			}
			else
			{
				// hide widget
				this.unequipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnRightSide(true);
			}
		}

		void ItemSold(Item soldItem)
		{
			if (MasterScene.Player != null && MasterScene.AccountData != null)
			{						
				MasterScene.Player.Inventory.RemoveItem(soldItem);
				// The sale value is SoulPrice times Item.SellPersentage, truncated by the long
				// cast: a product of 37.5 becomes 37.
				MasterScene.Player.TakeSouls((long)(soldItem.SoulPrice * Item.SellPersentage));

				// The grid is rebuilt from the inventory list rather than removing a single
				// widget.
				inventory.Clear();
				inventory.Add(MasterScene.Player.Inventory.ItemList);
				inventory.Sort();

				Sound.Play("menu_change");
				this.UpdatePlayerStats();
				MasterScene.AccountData.Save();

				this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnLeftSide(true);
			}
		}

		void InventoryItemClicked(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;

			ItemWidget iw = sender as ItemWidget;

			// A sender that is not an ItemWidget, or a widget with no item, closes the equip
			// widget.
			if (iw == null || (iw != null && iw.Item == null))
			{
				this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnLeftSide(true);
				return;
			}

			// Character details share the equip widget's position, so they are closed first.
			if (this.characterDetailWidget.State == Delta.Scenes.Enums.ControlState.Enabled)
			{
				this.characterDetailWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnLeftSide(true);
			}

			Item existingItem = null;
			Item clickedItem = iw.Item as Item;

			// Potion and Invalid types are never used as an index into player.Items, so such items
			// get no equipped item to compare against.
			if (clickedItem != null && MasterScene.Player != null && clickedItem != null && clickedItem.Type != EquipmentType.Potion && clickedItem.Type != EquipmentType.Invalid)
			{
				existingItem = MasterScene.Player.Items[(int)clickedItem.Type];
			}

			// Same toggle as for the slots: clicking the item the equip widget already shows hides
			// it, and clicking another item shows that item.
			if (this.equipItemWidget.State == Delta.Scenes.Enums.ControlState.Invisible || (this.equipItemWidget.State == Delta.Scenes.Enums.ControlState.Enabled && clickedItem != this.equipItemWidget.Equipment))
			{
				// show widget
				this.equipItemWidget.SetItem(clickedItem, existingItem, this.MasterScene.Player);
				this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Enabled;
				HandleItemsOnLeftSide(false);
			}
			else
			{
				// hide widget
				this.equipItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
				HandleItemsOnLeftSide(true);
			}
		}

		/// <summary>
		/// These close handlers only mark the input handled and show the covered panel again; they
		/// do not change the widget's own state.
		/// </summary>
		void CharacterDetailsClosed(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;
			HandleItemsOnLeftSide(true);
		}

		void EquipWidgetClosed(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;
			HandleItemsOnLeftSide(true);
		}

		void UnequipWidgetClosed(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;
			HandleItemsOnRightSide(true);
		}

		void ForgeWidgetClosed(Delta.Scenes.BaseUI.BaseUIElement sender, Command e)
		{
			e.IsHandled = true;
			HandleItemsOnRightSide(true);
		}

		/// <summary>
		/// Sets Visible on every one of the eight slot widgets.
		/// </summary>
		void HandleItemsOnLeftSide(bool visiblityState)
		{
			foreach (var item in this.equippedItems)
			{
				item.Visible = visiblityState;
			}
		}

		/// <summary>
		/// Only the grid widget's visibility changes.
		/// </summary>
		void HandleItemsOnRightSide(bool visiblityState)
		{
			this.inventory.Visible = visiblityState;
		}
	}
}
