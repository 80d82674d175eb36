/*
 * Shows a recommendation to restock one equipment shop, paid in gold, souls or with a free
 * refresh, and carries it out. The caller sets ShopCategory, ResourceNeeded and the prices.
 * IsShopRefreshingPossible checks an amount and can set State to Possible or Impossible.
 * ExecuteRecommendation pays, refreshes the shop and sets Executed, and Refresh draws the colour,
 * picture, shop level and price from these values.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Tracking;

namespace Soulcraft.UI.Tiles
{
	[UICacheAttribute]
	[HideFromEditorAttribute]
	public class ShopRefreshTile : BaseTile
	{
		private Panel shopPicturePanel;
		private Panel wheelPanel;
		private Label shopLevelLabel;
		private Panel goldPanel;
		private Label goldPriceLabel;
		private Panel soulsPanel;
		private Label soulsPriceLabel;
		private Panel soulsIconPanel;

		private EquipmentType shopCategory;

		/// <summary>
		/// Written only by this class; Refresh maps it to the tile colour.
		/// </summary>
		public RecommendationState State { get; private set; }
		public RewardType ResourceNeeded { get; set; }
		public SecureLong GoldPrice { get; set; }
		public SecureLong SoulsPrice { get; set; }

		public EquipmentType ShopCategory
		{
			get
			{
				return this.shopCategory;
			}
			set
			{
				this.shopCategory = value;
				// A new category voids any earlier check or purchase, so the tile is judged again.
				this.State = RecommendationState.Unhandled;
			}
		}

		public ShopRefreshTile()
			: this(false)
		{
		}

		public ShopRefreshTile(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "ShopRefreshTile";
			State = RecommendationState.Unhandled;
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			shopPicturePanel = GetChild<Panel>("ShopPicture", true);
			wheelPanel = GetChild<Panel>("Wheel", true);
			shopLevelLabel = GetChild<Label>("ShopLevel", true);
			goldPanel = GetChild<Panel>("GoldPanel", true);
			goldPriceLabel = GetChild<Label>("GoldPrice", true);
			soulsPanel = GetChild<Panel>("SoulPanel", true);
			soulsPriceLabel = GetChild<Label>("SoulPrice", true);
			soulsIconPanel = GetChild<Panel>("SoulIcon", true);
		}

		public override void Refresh()
		{
			base.Refresh();
			Title = Localization.Get("tilehead_shop_refresh");

			// Unhandled and Possible both use brown; only Executed and Impossible tiles stand out.
			switch (State)
			{
				case RecommendationState.Unhandled:
					DefaultMaterial.BlendColor = TileColor_Brown;
					break;
				case RecommendationState.Possible:
					DefaultMaterial.BlendColor = TileColor_Brown;
					break;
				case RecommendationState.Executed:
					DefaultMaterial.BlendColor = TileColor_DarkBlue;
					break;
				case RecommendationState.Impossible:
					DefaultMaterial.BlendColor = TileColor_LightRed;
					break;
			}

			switch (ShopCategory)
			{
				case EquipmentType.Amulet:
					shopPicturePanel.DefaultMaterial.Name = "ItemsAmulets";
					break;
				case EquipmentType.Armor:
					shopPicturePanel.DefaultMaterial.Name = "ItemsArmor";
					break;
				case EquipmentType.Boots:
					shopPicturePanel.DefaultMaterial.Name = "ItemsBoots";
					break;
				case EquipmentType.Helmet:
					shopPicturePanel.DefaultMaterial.Name = "ItemsHelmet";
					break;
				case EquipmentType.SecondaryGem:
					shopPicturePanel.DefaultMaterial.Name = "ItemsGems";
					break;
				case EquipmentType.Weapon:
					shopPicturePanel.DefaultMaterial.Name = "ItemsWeapon";
					break;
			}
			// The category's enum value indexes ItemStoreLevels, so that array has to follow
			// EquipmentType's order.
			shopLevelLabel.Text = rootScene.Player.ItemStoreLevels[(int)ShopCategory].ToString();
			// Both panels are hidden first and the switch then shows exactly one, so a reused tile
			// keeps no stale price.
			goldPanel.Visible = false;
			soulsPanel.Visible = false;

			switch (ResourceNeeded)
			{
				case RewardType.Gold:
					goldPanel.Visible = true;
					goldPriceLabel.Text = ValueHelper.GetValue(GoldPrice.GetValue(), 2);
					break;
				case RewardType.Soul:
					soulsPanel.Visible = true;
					soulsIconPanel.DefaultMaterial.Name = "MiniSouls";
					soulsPriceLabel.Text = ValueHelper.GetValue(SoulsPrice.GetValue(), 2);
					soulsPriceLabel.FontColor = FontColor_Souls;
					break;
				// Xp and any unlisted resource show as free, with white text.
				case RewardType.Xp:
				default:
					soulsPanel.Visible = true;
					soulsIconPanel.DefaultMaterial.Name = "MiniFree";
					soulsPriceLabel.Text = Localization.Get("tilestate_free");
					soulsPriceLabel.FontColor = Color.White;
					break;
			}
		}

		/// <summary>
		/// Gold and soul tiles pass only if type matches and resource reaches the price, e.g. a
		/// gold tile priced 500 passes with 600 gold and fails with 400; these checks ignore State.
		/// Any other combination, including a mismatched type, passes unless the tile is Executed.
		/// </summary>
		public bool IsShopRefreshingPossible(RewardType type, SecureLong resource, bool updateState)
		{
			bool possible = false;
			if (ResourceNeeded == RewardType.Gold && type == ResourceNeeded)
			{
				if (resource >= GoldPrice)
				{
					possible = true;
				}
			}
			else if (ResourceNeeded == RewardType.Soul && type == ResourceNeeded)
			{
				if (resource >= SoulsPrice)
				{
					possible = true;
				}
			}
			else if (State != RecommendationState.Executed)
			{
				possible = true;
			}

			// State changes only when updateState is set, and it never leaves Executed.
			if (State != RecommendationState.Executed)
			{
				if (updateState)
				{
					State = possible ? RecommendationState.Possible : RecommendationState.Impossible;
				}
			}
			return possible;
		}

		/// <summary>
		/// Only a successful payment refreshes the shop and marks the tile Executed; the result
		/// reports that success.
		/// </summary>
		public bool ExecuteRecommendation(RecommendationReceipt receipt, bool forcedGoldPurchase)
		{
			bool everythingOK = false;
			rootScene.IsRecommendationPurchaseInProcess = true;

			// Saved so the receipt can be unlocked briefly to remove the spent amount and then
			// locked again as before.
			bool wasReceiptLocked = receipt.IsLocked;

			if (forcedGoldPurchase)
			{
				// A forced gold purchase is tracked under its own type and leaves the receipt
				// unchanged.
				everythingOK = rootScene.BuyForGold(GoldPrice, (int)TrackingMainCategory.Refresh, (int)RecommendationTrackingType.RefreshForGoldNevertheless);
			}
			else
			{
				switch (ResourceNeeded)
				{
					case RewardType.Gold:

						everythingOK = rootScene.BuyForGold(GoldPrice, (int)TrackingMainCategory.Refresh, (int)RecommendationTrackingType.RefreshForGold);

						if (everythingOK)
						{
							receipt.SetLockState(false);
							receipt.Remove(RewardType.Gold, GoldPrice);
							receipt.SetLockState(wasReceiptLocked);
						}
						break;
					case RewardType.Soul:
						everythingOK = rootScene.BuyForSoul(SoulsPrice, (int)TrackingMainCategory.Refresh, (int)RecommendationTrackingType.RefreshForSouls);

						if (everythingOK)
						{
							receipt.SetLockState(false);
							receipt.Remove(RewardType.Soul, SoulsPrice);
							receipt.SetLockState(wasReceiptLocked);
						}
						break;
					case RewardType.Xp:
					default:
						// With no free refreshes left, nothing is spent and false is returned.
						if (rootScene.Player.FreeRefreshCount > 0)
						{
							rootScene.Player.FreeRefreshCount -= 1;

							everythingOK = true;
						}
						break;
				}
			}

			if (everythingOK)
			{
				ShopHelper.RefreshPlayerShop(rootScene.Player, ShopCategory, true);
				State = RecommendationState.Executed;
			}

			// Cleared after either outcome, since the flag was raised before paying.
			rootScene.IsRecommendationPurchaseInProcess = false;
			return everythingOK;
		}
	}
}
