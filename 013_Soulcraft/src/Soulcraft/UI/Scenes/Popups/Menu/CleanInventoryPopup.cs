/*
 * Popup that makes the player sell inventory items down to a cap of 32 before a pending level can
 * start. On the first Open it fills a scrollable card panel with a hint card and one card for each
 * lowest-level item over the cap. The Sell and Sell All buttons remove cards and entries from
 * itemsToSellList, and Play is enabled only once that list is empty. Selection is shared state:
 * activeTile drives the Sell button's price, gamepad navigation and the Details mapping. Callers
 * set PendingMetaLevel and PendingCampainLevel before opening, because Play passes both to
 * TryStartLevel.
 */
using System;
using System.Collections.Generic;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Campaign;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.InputSystem.Buttons;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Button = Delta.UserInterface.Controls.Button;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class CleanInventoryPopup : BasePopupScene
	{
		private ScrollablePanel cardPanel;
		private RadioGroup radioGroup;
		private Label popupHeader;
		private Label popupDescription;
		/// <summary>
		/// Items still to be sold. While this is non-empty, Open keeps the existing cards instead
		/// of rebuilding them, and OnCancel clears it so the next Open starts over.
		/// </summary>
		private List<Item> itemsToSellList;
		private BaseTile activeTile;
		/// <summary>
		/// UpdateControl reads this to enable the Play button; it turns true once nothing remains
		/// to sell.
		/// </summary>
		private bool allowPlay;

		public MetaLevel PendingMetaLevel { get; set; }
		public CampaignLevel PendingCampainLevel { get; set; }
		
		public CleanInventoryPopup()
			: this(false, ButtonFlags.All)
		{
		}

		public CleanInventoryPopup(bool constructFromContent)
			: this(constructFromContent, ButtonFlags.All)
		{
		}

		public CleanInventoryPopup(bool constructFromContent, ButtonFlags setButtonFlags)
			: base(constructFromContent, setButtonFlags)
		{
			this.contentName = "ForgePopup";
			this.CloseOnDoubleClick = false;
			this.itemsToSellList = new List<Item>();
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			this.cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel");
			if (this.cardPanel != null)
			{
				this.radioGroup = this.cardPanel.GetChild<RadioGroup>("ScrollPanel");
				if (this.radioGroup != null)
				{
					this.radioGroup.ActiveChanged += this.SelectedTileChanged;
				}

				this.cardPanel.UseOverscrolling = false;
			}

			this.GetChild<Label>("ItemNameLabel").Visible = false;

			this.popupHeader = this.GetChild<Label>("Headline");
			this.popupHeader.Text = Localization.Get("popuphead_equipment_sell");

			this.popupDescription = this.GetChild<Label>("InstructionLabel");
			this.popupDescription.Text = Localization.Get("popuptext_equipment_sell");
		}

		public override void Open()
		{
			base.Open();

			// Play stays disabled when the popup reopens with unsold items, because only
			// FindItemsForSell and the sell handlers set this flag again.
			this.allowPlay = false;

			if (this.itemsToSellList.Count == 0)
			{
				this.FindItemsForSell();
			}
			else
			{
				this.UpdateSellAllButton();
			}

			if (this.buttonBar[0] != null)
			{
				this.buttonBar[0].RemoveAllEventHandlers();
				this.buttonBar[0].Released += this.OnCancel;
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Close, 0, true);
			}

			if (this.buttonBar[1] != null)
			{
				this.buttonBar[1].RemoveAllEventHandlers();
				this.buttonBar[1].Released += this.OnSell;
			}

			if (this.buttonBar[2] != null)
			{
				this.buttonBar[2].RemoveAllEventHandlers();
				this.buttonBar[2].Released += this.OnSellAll;
			}

			if (this.buttonBar[3] != null)
			{
				this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Play, 0, true);
				this.buttonBar[3].RemoveAllEventHandlers();
				this.buttonBar[3].Released += this.OnPlay;
			}

			this.cardPanel.ScrollTo(0f);
			this.rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		void UpdateSellAllButton()
		{
			// The button is hidden first and only gets the souls look and the Sell All text while
			// items remain.
			this.buttonBar[2].Visible = false;

			if (this.itemsToSellList.Count > 0)
			{
				this.rootScene.SetupButton(this.buttonBar[2], ActionButtonState.Souls, 0, false);
				this.buttonBar[2].ButtonLabel.Text = Localization.Get("button_sell_all");
			}

			rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
			this.cardPanel.Update();
		}

		protected override void UpdateControl()
		{
			if (this.buttonBar[3] != null)
			{
				this.buttonBar[3].Enable = this.allowPlay;
				this.rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
			}
		}

		void SelectedTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			this.activeTile = active as BaseTile;
			this.SetActiveTile(this.activeTile);
			rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		void SetActiveTile(BaseTile active)
		{
			this.activeTile = active;
			this.cardPanel.SetSelectedElement(active);

			// The Sell button shows the soul price of an item card; for the hint card it stays
			// hidden.
			this.buttonBar[1].Visible = false;

			var iTile = active as ItemTile;
			if (iTile != null)
			{
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Souls, iTile.Item.SoulPriceSell, false);
			}
		}

		public override void SelectNextCard()
		{
			if (this.cardPanel != null)
			{
				var foundOld = false;
				// Walks the cards in panel order, and the first selectable card after the active
				// one becomes active.
				this.cardPanel.ForEachContentElement((BaseElement sender) =>
				{
					if (sender is BaseTile tile)
					{
						if (tile == this.activeTile)
						{
							foundOld = true;
						}
						else
						{
							if (foundOld && tile.Selectable)
							{
								this.activeTile.Active = false;
								this.SetActiveTile(tile);
								tile.Active = true;
								// Centres the chosen card. For example, a left margin of 600 and a
								// width of 200 put its centre at 700; with an 800-wide panel the
								// scroll target is 700 - 400 = 300, clamped to no less than 0.
								var targetPos = System.Math.Max(0, this.activeTile.Margin.Left + this.activeTile.Size.WidthHalf - (this.cardPanel.DrawArea.Width * 0.5f));
								this.cardPanel.ScrollTo(targetPos);
								return false;
							}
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
				var foundOld = false;
				BaseTile prevTile = null;

				// Remembers the last selectable card seen before the active one, and when the
				// active card is reached that card becomes active, if there is one.
				this.cardPanel.ForEachContentElement((BaseElement sender) =>
				{
					if (sender is BaseTile tile)
					{
						if (tile == this.activeTile)
						{
							foundOld = true;
						}
						else if (tile.Selectable)
						{
							prevTile = tile;
						}

						if (foundOld)
						{
							if (prevTile != null)
							{
								tile.Active = false;
								this.SetActiveTile(prevTile);
								prevTile.Active = true;
								var targetPos = System.Math.Max(0, this.activeTile.Margin.Left + this.activeTile.Size.WidthHalf - (this.cardPanel.DrawArea.Width * 0.5f));
								this.cardPanel.ScrollTo(targetPos);
							}
							return false;
						}
					}
					return true;
				});

				// No earlier selectable card exists, so the selection stays where it is and the
				// panel is refreshed and scrolled to -1, as the sell handlers also do.
				if (prevTile == null)
				{
					this.cardPanel.ForcePanelUpdate();
					this.cardPanel.ScrollTo(-1f);
				}
			}
		}

		private void FindItemsForSell()
		{
			var tileCache = new TileCache<BaseTile>();
			// Cards already in the panel move into the cache so Get can reuse them for the new
			// list.
			tileCache.MoveFromScrollablePanel(this.cardPanel);

			const int maxCapacity = 32;
			var player = this.rootScene.Player;
			var inventory = player.Inventory;
			// For example, 35 items against the cap of 32 give 3 items to sell: the three with the
			// lowest Level after sorting. Only an inventory of exactly 32 allows Play at once.
			var numItemsToRemove = inventory.Count - maxCapacity;
			this.allowPlay = numItemsToRemove == 0;

			var tmpSortedList = inventory.ItemList;
			tmpSortedList.Sort((first, second) => first.Level.CompareTo(second.Level));
			itemsToSellList = tmpSortedList.GetRange(0, numItemsToRemove);

			var hintTile = tileCache.Get<HintTile>();
			hintTile.SarielsHintText = Localization.Get("tilecontent_equipment_sell");
			hintTile.ShowDetailsButton = false;

			this.cardPanel.AddContent(hintTile);

			// The first item card is selected; with no items the hint card is selected instead.
			BaseTile firstItemTile = null;
			foreach (var item in itemsToSellList)
			{
				var itemTile = tileCache.Get<ItemTile>();
				itemTile.Item = item;
				itemTile.ParentPopup = this;
				this.cardPanel.AddContent(itemTile);

				if (firstItemTile == null)
				{
					firstItemTile = itemTile;
				}
			}

			if (firstItemTile != null)
			{
				this.SetActiveTile(firstItemTile);
			}
			else
			{
				this.SetActiveTile(hintTile);
			}

			this.UpdateSellAllButton();
			this.cardPanel.Update();
		}

		public override void RegisterGamepadHandlers()
		{
			base.RegisterGamepadHandlers();

			// The left stick press is mapped to the Details button only when the active card shows
			// that button.
			if (this.activeTile != null)
			{
				var detailsButton = this.activeTile.GetChild<Button>("Details", true);
				if (detailsButton != null && this.activeTile.ShowDetailsButton)
				{
					CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, detailsButton);
					BaseElement.InputNotificationElements.Add(detailsButton, UIGamepadHandler.ActionButtonMaterials[4]);
				}
			}
		}

		void OnSell(BaseControl sender)
		{
			if (this.activeTile is ItemTile itemTile)
			{
				// The selection moves off the card before it is removed: to the next card, or to
				// the previous one if there is no next.
				var oldTile = this.activeTile;
				this.SelectNextCard();
				if (this.activeTile == oldTile)
				{
					this.SelectPrevCard();
				}

				if (this.activeTile is HintTile)
				{
					this.cardPanel.ScrollTo(-1);
				}

				// allowPlay below is computed from this list, so it turns true when the last
				// listed item is sold.
				this.itemsToSellList.Remove(itemTile.Item);

				itemTile.Sell();
				this.cardPanel.RemoveContent(itemTile);
				this.UpdateSellAllButton();
			}

			this.allowPlay = this.itemsToSellList.Count == 0;
		}

		void OnSellAll(BaseControl sender)
		{
			// Every item card now in the panel is sold and removed. The list is then cleared, the
			// hint card selected and Play allowed, whatever the panel held.
			var itemTiles = this.cardPanel.GetContent<ItemTile>();
			if (itemTiles != null)
			{
				foreach (var tile in itemTiles)
				{
					tile.Sell();
					this.cardPanel.RemoveContent(tile);
				}

				this.UpdateSellAllButton();
			}

			this.itemsToSellList.Clear();

			var hintTile = this.cardPanel.GetChild("HintTile") as HintTile;
			SetActiveTile(hintTile);

			this.cardPanel.ScrollTo(-1);

			this.buttonBar[2].Visible = false;

			this.allowPlay = true;
		}

		void OnCancel(BaseControl sender)
		{
			// Clearing the list makes the next Open rebuild the cards from the inventory.
			this.itemsToSellList.Clear();
			this.OnBack(sender);
		}

		void OnPlay(BaseControl sender)
		{
			// The popup closes first, and then the level stored in the pending properties is
			// started.
			this.rootScene.ClosePopupScene();
			this.rootScene.TryStartLevel(this.PendingMetaLevel, this.PendingCampainLevel);
		}
	}
}
