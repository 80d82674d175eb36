/*
 * Shows an item's buffs next to the player's current equipment and sets up the action buttons
 * (equip, sell, buy, upgrade, gold member) according to where the focused item is.
 * AssignReferences must run before LeftItem is set, because setting LeftItem fills the buff labels
 * and then calls UpdateButtons. Open chooses whether a right-hand card is shown and how the two
 * cards are labelled, then refreshes the buttons again. UpdateButtons first detaches every handler
 * it could attach and then subscribes new ones. Each click handler acts on LeftCard as an ItemTile
 * and usually finishes through OnBack.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.AttributeModifiers;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Equipment.SpecialItems;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class ItemDetailPopup : BaseDetailPopup
	{
		private Item leftItem;

		/// <summary>
		/// Decides which buttons UpdateButtons offers and is separate from LeftItem; while it is
		/// null, only the daily-quest and Sariel hiding step at the end of UpdateButtons applies.
		/// </summary>
		public Item FocusedItem;

		protected Label detailHeaderLabel;

		/// <summary>
		/// Eight slots, created by the constructors and filled in AssignReferences; any buffs
		/// beyond eight are not displayed.
		/// </summary>
		protected Label[] buffValueLabels;

		protected Label[] buffNameLabels;

		protected Label leftLabel;

		protected Label rightLabel;

		public Item LeftItem
		{
			get
			{
				return leftItem;
			}
			set
			{
				leftItem = value;
				// The refill reads leftItem.BuffList, so a null item must not be assigned.
				FillLeftItemBuffValues();
			}
		}

		/// <summary>
		/// In the shop branch of UpdateButtons, this hides the soul-price buy button.
		/// </summary>
		public bool IsMythical { get; set; }

		/// <summary>
		/// When true, UpdateButtons hides all three buttons no matter which branch ran.
		/// </summary>
		public bool IsDailyQuestReward { get; set; }

		/// <summary>
		/// Left, LeftCenter and RightCenter correspond to buttonBar slots 0, 1 and 2 in
		/// UpdateButtons.
		/// </summary>
		public ItemDetailPopup()
			: this(false, ButtonFlags.Left | ButtonFlags.RightCenter | ButtonFlags.LeftCenter)
		{
		}

		public ItemDetailPopup(bool constructFromContent)
			: this(constructFromContent, ButtonFlags.Left | ButtonFlags.RightCenter | ButtonFlags.LeftCenter)
		{
			contentName = "ItemEquippedDetails";
			buffNameLabels = new Label[8];
			buffValueLabels = new Label[8];
		}

		public ItemDetailPopup(bool constructFromContent, ButtonFlags buttonFlags)
			: base(constructFromContent, buttonFlags)
		{
			contentName = "ItemEquippedDetails";
			buffNameLabels = new Label[8];
			buffValueLabels = new Label[8];
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			detailHeaderLabel = GetChild<Label>("BuffCountLabel");
			for (int i = 0; i < buffValueLabels.Length; i++)
			{
				// Child control names are numbered from 1, so slot 0 binds to BuffValueLeft1 and
				// BuffLabel1.
				buffValueLabels[i] = GetChild<Label>("BuffValueLeft" + (i + 1));
				buffNameLabels[i] = GetChild<Label>("BuffLabel" + (i + 1));
			}
			leftLabel = GetChild<Label>("LeftLabel");
			rightLabel = GetChild<Label>("RightLabel");
		}

		protected void FillLeftItemBuffValues()
		{
			if (detailHeaderLabel != null)
			{
				// The localization key is built from the buff count; for example, an item with 2
				// buffs reads "popupsubhead_quality2".
				detailHeaderLabel.Text = Localization.Get("popupsubhead_quality" + leftItem.BuffList.Count);
				// Colour tiers by buff count: 4 or more is gold, 3 is purple, 2 is blue, and 0 or
				// 1 is white.
				if (leftItem.BuffList.Count > 3)
				{
					detailHeaderLabel.FontColor = BaseTile.TileColor_Gold;
				}
				else if (leftItem.BuffList.Count > 2)
				{
					detailHeaderLabel.FontColor = BaseTile.TileColor_Purple;
				}
				else if (leftItem.BuffList.Count > 1)
				{
					detailHeaderLabel.FontColor = BaseTile.TileColor_Blue;
				}
				else
				{
					detailHeaderLabel.FontColor = Color.White;
				}
			}
			List<BuffData> list = NonCompactBuffs(leftItem.BuffList);
			// The compare popup merges buffs of the same runtime type into one row, so each type
			// appears only once; other popups list every buff separately in its original order.
			if (this is ItemComparePopup)
			{
				list = CompactBuffs(leftItem.BuffList);
			}
			// Slots past the end of the list are hidden, so labels left over from a previously
			// shown item with more buffs don't remain visible.
			for (int i = 0; i < buffValueLabels.Length; i++)
			{
				if (i < list.Count)
				{
					BuffData buffData = list[i];
					buffNameLabels[i].Text = Localization.Get(buffData.RealBuff.Name + "_short");
					buffNameLabels[i].Visible = true;
					buffValueLabels[i].Text = buffData.GetDisplayValue();
					buffValueLabels[i].Visible = true;
					buffValueLabels[i].FontColor = Color.Green;
				}
				else
				{
					if (buffNameLabels[i] != null)
					{
						buffNameLabels[i].Visible = false;
					}
					if (buffValueLabels[i] != null)
					{
						buffValueLabels[i].Visible = false;
					}
				}
			}
			UpdateButtons();
		}

		public override void Open()
		{
			// If the player has nothing equipped in this item's slot, an empty tile of that type
			// becomes the right card, and the left card is then labelled "selected" against it.
			// The compare popup keeps whatever right card it already has.
			if (base.Player.Items[(int)leftItem.Type] == null && !(this is ItemComparePopup))
			{
				ItemTile clonedTile = rootScene.GetClonedTile<ItemTile>();
				clonedTile.MakeEmptyItemTile(leftItem.Type);
				RightCard = clonedTile;
				RightCard.Visible = true;
			}
			else if (!(this is ItemComparePopup) && RightCard != null)
			{
				RightCard.Visible = false;
			}
			// With no visible right card, the single card shows "current" and the right label is
			// hidden.
			if (RightCard == null || (RightCard != null && !RightCard.Visible))
			{
				if (leftLabel != null && rightLabel != null)
				{
					leftLabel.Text = Localization.Get("tilestate_current");
				}
				rightLabel.Visible = false;
			}
			else
			{
				if (leftLabel != null && rightLabel != null)
				{
					leftLabel.Text = Localization.Get("tilestate_selected");
					rightLabel.Text = Localization.Get("tilestate_current");
				}
				rightLabel.Visible = true;
			}
			// The base open comes first; the lines after it read LeftCard for the active flag, the
			// header title and the colour.
			base.Open();
			if (LeftCard != null)
			{
				(LeftCard as ItemTile).Active = false;
			}
			if (HeaderLabel != null)
			{
				HeaderLabel.Text = LeftCard.Title;
				// Color.Unused means no title colour is set, so the header keeps its existing font
				// colour.
				if (LeftCard.TitleColor != Color.Unused)
				{
					HeaderLabel.FontColor = LeftCard.TitleColor;
				}
			}
			// Runs after the card setup above, because several button branches read flags from
			// LeftCard.
			UpdateButtons();
		}

		protected List<BuffData> CompactBuffs(IList<BaseBuff> buffList)
		{
			List<BuffData> list = new List<BuffData>();
			foreach (BaseBuff buff in buffList)
			{
				BuffData buffData = new BuffData(buff, buff.Modifier);
				bool merged = false;
				for (int i = 0; i < list.Count; i++)
				{
					BuffData existing = list[i];
					// Types are compared exactly, so a subclass of a buff type gets its own entry.
					// When the types match, the new buff's modifier is added to the existing entry
					// instead of a new row being added.
					if (existing.RealBuff.GetType().Equals(buffData.RealBuff.GetType()))
					{
						existing.Modifier += buffData.Modifier;
						merged = true;
					}
				}
				if (!merged)
				{
					list.Add(buffData);
				}
			}
			return list;
		}

		protected List<BuffData> NonCompactBuffs(IList<BaseBuff> buffList)
		{
			List<BuffData> list = new List<BuffData>();
			foreach (BaseBuff buff in buffList)
			{
				BuffData item = new BuffData(buff, buff.Modifier);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Detaches every handler UpdateButtons may attach, so calling it repeatedly never
		/// subscribes the same handler twice to a button.
		/// </summary>
		protected virtual void ReleaseButtonHandlers()
		{
			if (buttonBar[0] != null)
			{
				buttonBar[0].Released -= OnEquip;
				buttonBar[0].Released -= OnBuyForGold;
				buttonBar[0].Released -= OnCallUpgrade;
				buttonBar[0].Released -= OnGoldmemberClicked;
				buttonBar[0].Released -= OnGetForFree;
			}
			if (buttonBar[1] != null)
			{
				buttonBar[1].Released -= OnSell;
				buttonBar[1].Released -= OnBuyForSoul;
			}
			if (buttonBar[2] != null)
			{
				buttonBar[2].Released -= OnCallUpgrade;
			}
		}

		protected virtual void UpdateButtons()
		{
			// The branches below are checked in order: item in the inventory, item equipped in its
			// slot, expired offer, brand-boost promotion, and otherwise a shop offer.
			ReleaseButtonHandlers();
			if (base.Player != null && FocusedItem != null)
			{
				EtherealItem etherealItem = FocusedItem as EtherealItem;
				EtherealWeapon etherealWeapon = FocusedItem as EtherealWeapon;
				bool isEthereal = etherealItem != null || etherealWeapon != null;
				if (base.Player.Inventory.ItemList.Contains(FocusedItem))
				{
					if (HasButton(ButtonFlags.Left))
					{
						// A non-premium account with a pending purchase gets a gold member prompt
						// in place of Equip, and the sell and upgrade buttons are hidden.
						if (!rootScene.AccountData.Premium && FocusedItem.PendingPurchase)
						{
							rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, (SecureLong)0L, true);
							buttonBar[0].Released += OnGoldmemberClicked;
						}
						else
						{
							rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, (SecureLong)0L, true);
							buttonBar[0].Released += OnEquip;
						}
					}
					if (HasButton(ButtonFlags.LeftCenter))
					{
						buttonBar[1].Released += OnSell;
						rootScene.SetupButton(buttonBar[1], ActionButtonState.Souls, FocusedItem.SoulPriceSell, buy: false);
						if (!rootScene.AccountData.Premium && FocusedItem.PendingPurchase)
						{
							buttonBar[1].Visible = false;
						}
					}
					if (HasButton(ButtonFlags.RightCenter) && !isEthereal)
					{
						rootScene.SetupButton(buttonBar[2], ActionButtonState.Upgrade, (SecureLong)0L, false);
						buttonBar[2].Released += OnCallUpgrade;
						if (!rootScene.AccountData.Premium && FocusedItem.PendingPurchase)
						{
							buttonBar[2].Visible = false;
						}
					}
				}
				else if (base.Player.Items[(int)FocusedItem.Type] == FocusedItem)
				{
					if (HasButton(ButtonFlags.Left))
					{
						buttonBar[0].Visible = false;
					}
					if (HasButton(ButtonFlags.LeftCenter))
					{
						buttonBar[1].Visible = false;
					}
					if (HasButton(ButtonFlags.RightCenter))
					{
						buttonBar[2].Visible = false;
					}
					if (HasButton(ButtonFlags.Left) && !isEthereal)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Upgrade, (SecureLong)0L, false);
						buttonBar[0].Released += OnCallUpgrade;
					}
				}
				else if (FocusedItem.OfferType == OfferType.Expired)
				{
					if (HasButton(ButtonFlags.Left))
					{
						buttonBar[0].Visible = false;
					}
					if (HasButton(ButtonFlags.LeftCenter))
					{
						buttonBar[1].Visible = false;
					}
					if (HasButton(ButtonFlags.RightCenter))
					{
						buttonBar[2].Visible = false;
					}
				}
				else if ((LeftCard as ItemTile).BrandBoostPromotion)
				{
					rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, (SecureLong)0L, false);
					buttonBar[0].Released += OnGoldmemberClicked;
					buttonBar[1].Visible = false;
				}
				else
				{
					// Gold-member-only offers are locked for non-premium players, but only once
					// the menu tutorial is finished.
					if ((LeftCard as ItemTile).GoldMemberOnly && !rootScene.AccountData.Premium && rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, (SecureLong)0L, false);
						buttonBar[0].Released += OnGoldmemberClicked;
						buttonBar[1].Visible = false;
					}
					else
					{
						if (HasButton(ButtonFlags.Left))
						{
							rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, FocusedItem.GoldPrice, true);
							buttonBar[0].Released += OnBuyForGold;
						}
						if (HasButton(ButtonFlags.LeftCenter))
						{
							rootScene.SetupButton(buttonBar[1], ActionButtonState.Souls, FocusedItem.SoulPrice, true);
							// Disabled rather than hidden when the player cannot afford it; for
							// example, 90 souls against a price of 100 leaves the button greyed
							// out.
							buttonBar[1].Enable = base.Player.Souls >= FocusedItem.SoulPrice;
							buttonBar[1].Released += OnBuyForSoul;
							// Ethereal and mythical offers can only be bought with gold.
							if (isEthereal || IsMythical)
							{
								buttonBar[1].Visible = false;
							}
						}
					}
					if (HasButton(ButtonFlags.RightCenter))
					{
						buttonBar[2].Visible = false;
					}
				}
			}
			// Runs even when Player or FocusedItem is null, so daily-quest rewards and Sariel
			// packages never show action buttons.
			if (IsDailyQuestReward || (LeftCard as ItemTile).IsSarielPackage)
			{
				if (buttonBar[0] != null)
				{
					buttonBar[0].Visible = false;
				}
				if (buttonBar[1] != null)
				{
					buttonBar[1].Visible = false;
				}
				if (buttonBar[2] != null)
				{
					buttonBar[2].Visible = false;
				}
			}
		}

		public override void OnBack(BaseControl sender)
		{
			base.OnBack(sender);
			if (sender != null)
			{
				sender.ControlState = ControlState.None;
			}
			if (buttonBar[0] != null)
			{
				buttonBar[0].Released -= OnEquip;
				buttonBar[0].Released -= OnBuyForGold;
				buttonBar[0].Released -= OnCallUpgrade;
			}
			if (buttonBar[1] != null)
			{
				buttonBar[1].Released -= OnBuyForSoul;
				buttonBar[1].Released -= OnSell;
			}
			if (buttonBar[2] != null)
			{
				buttonBar[2].Released -= OnCallUpgrade;
			}
			// A Sariel package item returns to the package popup it came from instead of simply
			// closing.
			if ((LeftCard as ItemTile).IsSarielPackage)
			{
				rootScene.ClosePopupScene();
				rootScene.OpenPopupScene((LeftCard as ItemTile).PackagePopup);
			}
		}

		protected void OnEquip(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			(LeftCard as ItemTile).Equip();
			// OnBack detaches the button handlers and closes the popup through the base class.
			OnBack(sender);
		}

		protected void OnSell(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			ItemTile tile = LeftCard as ItemTile;
			tile.Sell();
			(base.OwnerPage as BaseItemsPage).RemoveItemCard(tile.Item);
			OnBack(sender);
		}

		protected void OnBuyForSoul(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			ItemTile itemTile = LeftCard as ItemTile;
			// The mythical flag is read before buying and handed to RefreshItem. If the purchase
			// fails, the popup stays open.
			bool isMythical = itemTile.IsMythical;
			if (itemTile.BuyForSoul())
			{
				(base.OwnerPage as BaseItemsPage)?.RefreshItem(itemTile.Item, isMythical);
				OnBack(sender);
			}
		}

		protected void OnBuyForGold(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			ItemTile itemTile = LeftCard as ItemTile;
			bool isMythical = itemTile.IsMythical;
			if (itemTile.BuyForGold())
			{
				if (base.OwnerPage is BaseItemsPage baseItemsPage)
				{
					if (baseItemsPage.GetActiveTile() is ItemTile activeItemTile)
					{
						// The page's active tile loses its mythical mark once it has been bought
						// with gold.
						activeItemTile.IsMythical = false;
					}
					baseItemsPage.RefreshItem(itemTile.Item, isMythical);
				}
				OnBack(sender);
			}
		}

		protected void OnGetForFree(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			if (LeftCard is ItemTile itemTile)
			{
				_ = itemTile.BrandBoostPromotion;
			}
		}

		protected void OnCallUpgrade(BaseControl sender)
		{
			ItemTile itemTile = LeftCard as ItemTile;
			rootScene.ClosePopupScene();
			// The upgrade popup is opened with this popup as its parent.
			itemTile.ParentPopup = this;
			itemTile.OpenUpgradeDetailsPopup(this);
		}

		protected void OnGoldmemberClicked(BaseControl sender)
		{
			ItemTile itemTile = LeftCard as ItemTile;
			rootScene.ClosePopupScene();
			// If no instance is available, nothing opens, and this popup has already been closed.
			GoldMemberInfoPopup uIInstance = rootScene.GetUIInstance<GoldMemberInfoPopup>();
			if (uIInstance != null)
			{
				uIInstance.StartPlayingWhenClosed = false;
				// A fresh, inactive gold member tile becomes the info popup's left card.
				GoldMemberTile clonedTile = Program.RootScene.GetClonedTile<GoldMemberTile>();
				clonedTile.Refresh();
				clonedTile.Active = false;
				uIInstance.LeftCard = clonedTile;
				rootScene.OpenPopupScene(uIInstance);
			}
		}
	}
}
