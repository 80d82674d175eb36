/*
 * Shows a selected item on the left beside the current item on the right and compares their buffs
 * row by row. RefreshPage sets the header from the left card and then runs the comparison and the
 * button rules. FillAndCompareRightItem puts each right buff on the row of the left buff with the
 * same name, or on a new row, and colours both values by which is larger. UpdateButtons hides
 * purchase and action buttons for items that may not be bought or sold here, and OnBack detaches
 * handlers and can return to a package popup.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Soulcraft.Equipment;
using Soulcraft.Equipment.SpecialItems;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu {
	[UICache]
	public class ItemComparePopup : ItemDetailPopup {
		/// <summary>
		/// Public flag set by callers; it is not read in this class.
		/// </summary>
		public bool IsUpgradePopup;

		public bool IsFromCleanInventoryPopup;

		/// <summary>
		/// One label per buff row for the right item, filled from the "BuffValueRight1" to
		/// "BuffValueRight8" children.
		/// </summary>
		protected Label[] rightBuffValueLabels;

		private Label headlineItemCompare;

		private float blinkCounter;

		/// <summary>
		/// Returns null when there is no right card; setting it with no right card does nothing,
		/// otherwise the comparison is redone for the new item.
		/// </summary>
		public Item RightItem {
			get {
				if (RightCard != null) {
					return (RightCard as ItemTile).Item;
				}

				return null;
			}
			set {
				if (RightCard != null) {
					(RightCard as ItemTile).Item = value;
					FillAndCompareRightItem();
				}
			}
		}

		public ItemComparePopup() : this(false) { }

		public ItemComparePopup(bool constructFromContent)
			: base(constructFromContent, BasePopupScene.ButtonFlags.Close | BasePopupScene.ButtonFlags.Action | BasePopupScene.ButtonFlags.Special) {
			contentName = "NewItemWithCompare";
			rightBuffValueLabels = new Label[8];
			HookManager.RegisterElement(UIElementIdentifier.ItemComparePopup, this);
		}

		public override void AssignReferences() {
			base.AssignReferences();
			for (int i = 0; i < 8; i++) {
				// All eight right labels start hidden, so only rows filled by a comparison appear.
				rightBuffValueLabels[i] = this.GetChild<Label>("BuffValueRight" + (i + 1));
				rightBuffValueLabels[i].Visible = false;
			}

			headlineItemCompare = this.GetChild<Label>("HeadlineItemCompare");
			if (leftLabel != null && rightLabel != null) {
				leftLabel.Text = Localization.Get("tilestate_selected");
				rightLabel.Text = Localization.Get("tilestate_current");
			}
		}

		public override void Open() {
			base.Open();
			RefreshPage();
		}

		public void RefreshPage() {
			// The current-item tile is made inactive, so only the selected item on the left
			// reacts.
			if (RightCard != null) {
				(RightCard as ItemTile).Active = false;
			}

			if (HeaderLabel != null) {
				HeaderLabel.Text = LeftCard.Title;
				// Color.Unused marks a card without its own title colour; the header then keeps
				// its font colour.
				if (LeftCard.TitleColor != Color.Unused) {
					HeaderLabel.FontColor = LeftCard.TitleColor;
				}
			}

			if (headlineItemCompare != null) {
				headlineItemCompare.Text = Localization.Get("popupsubhead_item_compare");
			}

			FillAndCompareRightItem();
			UpdateButtons();
			// Set last, after the labels and buttons are filled in.
			pageUpdated = true;
		}

		protected override void UpdateButtons() {
			base.UpdateButtons();
			// Slot 1 is hidden for mythical, ethereal or, without premium, pending-purchase items.
			if ((LeftCard as ItemTile).IsMythical && buttonBar[1] != null) {
				buttonBar[1].Visible = false;
			}

			if (LeftCard is ItemTile itemTile) {
				bool isEthereal = itemTile.Item is EtherealItem || itemTile.Item is EtherealWeapon;
				if (isEthereal || IsMythical) {
					buttonBar[1].Visible = false;
				}

				if (!rootScene.AccountData.Premium && (LeftCard as ItemTile).Item.PendingPurchase) {
					buttonBar[1].Visible = false;
				}
			}

			if (ParentPopup != null) {
				// Recomputed only when a parent popup exists; otherwise the flag keeps its earlier
				// value.
				IsFromCleanInventoryPopup = ParentPopup is CleanInventoryPopup;
			}

			// Rewards, Sariel packages and items opened from the clean-inventory popup are only
			// viewed here, so slots 0 to 2 are all hidden.
			if (IsDailyQuestReward || IsFromCleanInventoryPopup || (LeftCard as ItemTile).IsSarielPackage || (LeftCard as ItemTile).IsChallengeQuestReward) {
				if (buttonBar[0] != null) {
					buttonBar[0].Visible = false;
				}

				if (buttonBar[1] != null) {
					buttonBar[1].Visible = false;
				}

				if (buttonBar[2] != null) {
					buttonBar[2].Visible = false;
				}
			}
		}

		private void FillAndCompareRightItem() {
			List<BuffData> leftBuffs = CompactBuffs(LeftItem.BuffList);
			List<BuffData> rightBuffs = CompactBuffs(RightItem.BuffList);
			int nextFreeRow = leftBuffs.Count;
			Color color = Color.White;
			int row = 0;
			// Clears the previous comparison first so values from an earlier right item do not
			// remain visible.
			for (int i = 0; i < 8; i++) {
				if (rightBuffValueLabels[i] != null) {
					rightBuffValueLabels[i].Visible = false;
				}
			}

			// Example: left Strength 5 and Speed 2 on rows 0 and 1, right Speed 3 and Armor 4.
			// Speed matches row 1 and 3 is larger, so the right value turns green and the left
			// red. Armor has no match and takes row 2, with its name shown and a green value.
			for (int i = 0; i < rightBuffs.Count; i++) {
				BuffData rightBuffData = rightBuffs[i];
				BuffData leftBuffData = null;
				for (int j = 0; j < leftBuffs.Count; j++) {
					if (rightBuffData.RealBuff.Name.Equals(leftBuffs[j].RealBuff.Name)) {
						leftBuffData = leftBuffs[j];
						row = j;
						break;
					}
				}

				if (leftBuffData == null) {
					row = nextFreeRow;
					nextFreeRow++;
					color = Color.Green;
					// New rows need a name label as well, taken from the buff name with "_short"
					// appended as the localization key.
					buffNameLabels[row].Text = Localization.Get(rightBuffData.RealBuff.Name + "_short");
					buffNameLabels[row].Visible = true;
					rightBuffValueLabels[row].Visible = true;
				}
				else if (rightBuffData.Modifier > leftBuffData.Modifier) {
					color = Color.Green;
					buffValueLabels[row].FontColor = Color.Red;
				}
				else if (rightBuffData.Modifier < leftBuffData.Modifier) {
					color = Color.Red;
					buffValueLabels[row].FontColor = Color.Green;
				}
				else {
					color = Color.White;
					buffValueLabels[row].FontColor = Color.White;
				}

				rightBuffValueLabels[row].Text = rightBuffData.GetDisplayValue();
				rightBuffValueLabels[row].FontColor = color;
				rightBuffValueLabels[row].Visible = true;
			}
		}

		/// <summary>
		/// Besides the base back handling, it resets the pressed button's state and removes the
		/// equip, buy and sell handlers from slots 0 and 1.
		/// </summary>
		public override void OnBack(BaseControl sender) {
			base.OnBack(sender);
			if (sender != null) {
				sender.ControlState = ControlState.None;
			}

			if (buttonBar[0] != null) {
				buttonBar[0].Released -= OnEquip;
				buttonBar[0].Released -= OnBuyForGold;
			}

			if (buttonBar[1] != null) {
				buttonBar[1].Released -= OnBuyForSoul;
				buttonBar[1].Released -= OnSell;
			}

			// A Sariel package item returns to its package popup instead of just closing.
			if ((LeftCard as ItemTile).IsSarielPackage) {
				rootScene.ClosePopupScene();
				rootScene.OpenPopupScene((LeftCard as ItemTile).PackagePopup);
			}
		}
	}
}
