/*
 * Drives one equipment shop tile: it shows an item's picture, buff dots, title, prices and
 * ownership state, and performs buying, selling and equipping against the current player.
 * Assigning Item runs Refresh, which works out the whole look from the item, the player's equipped
 * slots and inventory, and the tile's flags. Later steps in Refresh override earlier ones, so
 * their order decides the final colours and visibility. Update animates the arrow and weak label
 * each frame. OnOpenDetailsPopup fills a detail, compare or essence popup with cloned tiles before
 * the base class handles it.
 */
using System;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Equipment;
using Soulcraft.Equipment.SpecialItems;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using BralaVan;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.UserInterface.I18n;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Tiles
{
	[UICache]
	[HideFromEditor]
	public class ItemTile : PriceTile
	{
		private const string ItemDotFull = "ItemDotFull";

		private const string ItemDotEmpty = "ItemDotEmpty";

		private const string ItemArrowUp = "Itemarrow02";

		private const string ItemArrowMid = "Itemarrow05";

		private const string ItemArrowDown = "Itemarrow07";

		/// <summary>
		/// Cap on inventory items of one equipment type; CheckForItemLimit blocks a purchase once
		/// the inventory already holds this many, e.g. 7 helmets still allow a buy, 8 do not.
		/// </summary>
		public const int MaxInventoryItemsPerSlot = 8;

		/// <summary>
		/// Backing field for Item; set it through the property so Refresh runs.
		/// </summary>
		private Item item;

		protected Panel itemPicturePanel;

		protected Panel arrowPanel;

		/// <summary>
		/// Set only by Refresh when IsWeak is true; Update then bobs the arrow around
		/// arrowPanelBasePosition.
		/// </summary>
		private bool animateArrowPanel;

		/// <summary>
		/// Arrow margin captured in AssignReferences, so the per-frame offset in Update is applied
		/// to a fixed origin instead of drifting.
		/// </summary>
		private Point arrowPanelBasePosition;

		protected Label buffValueLabel;

		protected Label buffTextLabel;

		protected Panel dotPanel4;

		protected Panel dotPanel3;

		protected Panel dotPanel2;

		protected Panel dotPanel1;

		protected Panel activeOfferPanel;

		protected Panel expiredOfferPanel;

		protected Label expiredLabel;

		protected Label offerLeftLabel;

		protected Label offerRightLabel;

		private Panel offerRightPanel;

		private Label weakLabel;

		private Panel goldMemberPanel;

		private Panel goldIconPanel;

		private Panel soulIconPanel;

		/// <summary>
		/// Set by SetupTileWithEssence; makes Refresh show an essence cost in the soul price slot
		/// instead of the soul price.
		/// </summary>
		private bool isCraftingItemTile;

		private EssenceType essenceType;

		private string essenceAmount;

		private Color essenceAmountColor;

		protected Panel equippedIconPanel;

		protected Label equippedLabel;

		private Panel offerPanel;

		/// <summary>
		/// Picture names in the following wrappers are read and written through the child controls;
		/// getters return an empty string when the control has not been assigned yet.
		/// </summary>
		public string ItemPicture
		{
			get
			{
				if (itemPicturePanel == null || itemPicturePanel.DefaultMaterial == null)
				{
					return "";
				}
				return itemPicturePanel.DefaultMaterial.Name;
			}
			protected set
			{
				if (itemPicturePanel != null)
				{
					itemPicturePanel.DefaultMaterial.Name = value;
				}
			}
		}

		public string ArrowPicture
		{
			get
			{
				if (arrowPanel == null || arrowPanel.DefaultMaterial == null)
				{
					return "";
				}
				return arrowPanel.DefaultMaterial.Name;
			}
			protected set
			{
				if (arrowPanel != null)
				{
					arrowPanel.DefaultMaterial.Name = value;
				}
			}
		}

		public string BuffValue
		{
			get
			{
				if (buffValueLabel == null)
				{
					return "";
				}
				return buffValueLabel.Text;
			}
			protected set
			{
				if (buffValueLabel != null)
				{
					buffValueLabel.Text = value;
				}
			}
		}

		public string BuffText
		{
			get
			{
				if (buffTextLabel == null)
				{
					return "";
				}
				return buffTextLabel.Text;
			}
			protected set
			{
				if (buffTextLabel != null)
				{
					buffTextLabel.Text = value;
				}
			}
		}

		/// <summary>
		/// Getter reads only activeOfferPanel, while the setter also toggles offerRightPanel. The
		/// buy methods read this to decide whether the purchase counts as the offer being bought.
		/// </summary>
		public bool ActiveOfferVisible
		{
			get
			{
				if (activeOfferPanel == null)
				{
					return false;
				}
				return activeOfferPanel.Visible;
			}
			set
			{
				if (activeOfferPanel != null)
				{
					activeOfferPanel.Visible = value;
				}
				if (offerRightPanel != null)
				{
					offerRightPanel.Visible = value;
				}
			}
		}

		public bool ExpiredOfferVisible
		{
			get
			{
				if (expiredOfferPanel == null)
				{
					return false;
				}
				return expiredOfferPanel.Visible;
			}
			set
			{
				if (expiredOfferPanel != null)
				{
					expiredOfferPanel.Visible = value;
				}
			}
		}

		/// <summary>
		/// How far Sariel's recommendation to buy the item has come.
		/// </summary>
		public RecommendationState State { get; set; }

		/// <summary>
		/// The item is recommended to be sold, not bought.
		/// </summary>
		public bool ToBeSold { get; set; }

		/// <summary>
		/// The gold price shown, in percent of the item's price.
		/// </summary>
		public int DiscountFactor { get; set; }

		/// <summary>
		/// The page the tile was recommended on.
		/// </summary>
		public BaseSubPage OwnerSubPage { get; set; }

		/// <summary>
		/// Compares the given souls with the tile's soul price; with updateState true it also
		/// records the result in State.
		/// </summary>
		public bool IsBuyingForSoulsPossible(SecureLong souls, bool updateState)
		{
			return UpdateRecommendationState(souls >= SoulPrice, updateState);
		}

		public bool IsBuyingForGoldPossible(SecureLong gold, bool updateState)
		{
			return UpdateRecommendationState(gold >= GoldPrice, updateState);
		}

		/// <summary>
		/// Example: updateState true, State Possible, possible false gives Impossible; if State is
		/// Executed it stays Executed and only false is returned.
		/// </summary>
		private bool UpdateRecommendationState(bool possible, bool updateState)
		{
			// An executed recommendation keeps its state.
			if (updateState && State != RecommendationState.Executed)
			{
				State = possible ? RecommendationState.Possible : RecommendationState.Impossible;
			}
			return possible;
		}

		public Item Item
		{
			get
			{
				return item;
			}
			set
			{
				// Refresh reads the tile flags, so flags such as IsDailyQuestReward must be set
				// before Item to appear in this refresh.
				item = value;
				Refresh();
			}
		}

		public bool IsWeak
		{
			get;
			set;
		}

		public bool IsUpgraded
		{
			get;
			set;
		}

		public bool GoldMemberOnly
		{
			get;
			set;
		}

		public bool BrandBoostPromotion
		{
			get;
			set;
		}

		public bool IsMythical
		{
			get;
			set;
		}

		public bool IsDailyQuestReward
		{
			get;
			set;
		}

		public bool HasBeenClaimed
		{
			get;
			set;
		}

		public bool IsSarielPackage
		{
			get;
			set;
		}

		public PackageSuggestionPopup PackagePopup
		{
			get;
			set;
		}

		/// <summary>
		/// True after MakeEmptyItemTile; Update and Refresh then return early so the empty look is
		/// kept.
		/// </summary>
		public bool HasNoItem
		{
			get;
			set;
		}

		public bool IsChallengeQuestReward
		{
			get;
			set;
		}

		public bool NextChallengeReward
		{
			get;
			set;
		}

		public bool IsClaimable
		{
			get;
			set;
		}

		public ItemTile() : this(constructFromContent: false)
		{
		}

		public ItemTile(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "ItemTile";
			BrandBoostPromotion = false;
			HasNoItem = false;
			IsChallengeQuestReward = false;
			NextChallengeReward = false;
			// 100 means the full gold price; Refresh scales GoldPrice by this value.
			DiscountFactor = 100;
		}

		public override void Update()
		{
			base.Update();
			// An empty tile has no item, and the code below reads Item.
			if (HasNoItem)
			{
				return;
			}
			if (animateArrowPanel)
			{
				// Only the top margin moves, by at most 0.01 either side of the base position.
				arrowPanel.Margin = new Margin(arrowPanelBasePosition.X, arrowPanelBasePosition.Y + MathHelper.Sin(Time.Milliseconds * 0.45f) * 0.01f, 0f, 0f);
			}
			if (IsWeak)
			{
				// Alpha follows |sin| of half the arrow's rate, so the weak label fades between 0
				// and 1 while keeping its RGB.
				weakLabel.FontColor = new Color(weakLabel.FontColor.R, weakLabel.FontColor.G, weakLabel.FontColor.B, MathHelper.Abs(MathHelper.Sin(Time.Milliseconds * 0.225f)));
			}
			// For non-premium accounts the title is rewritten every frame, so a pending purchase
			// shows a live remaining time after the localized prefix.
			if (!rootScene.AccountData.Premium)
			{
				if (Item.PendingPurchase)
				{
					Title = Localization.Get("tilehead_scheduled_delivery") + Item.GetRemainingBlockTimeDisplayValue();
				}
				else if (IsDailyQuestReward)
				{
					Title = Localization.Get("tilehead_daily_reward");
				}
				else if (IsChallengeQuestReward)
				{
					Title = (NextChallengeReward ? Localization.Get("tilehead_challenge_reward_next") : Localization.Get("tilehead_challenge_reward_current"));
				}
				else
				{
					Title = item.Name;
				}
			}
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			itemPicturePanel = this.GetChild<Panel>("ItemPicture");
			arrowPanel = this.GetChild<Panel>("Arrow");
			// Base position must be captured before any animation changes the margin.
			arrowPanelBasePosition = new Point(arrowPanel.Margin.Left, arrowPanel.Margin.Top);
			buffValueLabel = this.GetChild<Label>("Value");
			buffTextLabel = this.GetChild<Label>("Buff");
			dotPanel4 = this.GetChild<Panel>("Dot4");
			dotPanel3 = this.GetChild<Panel>("Dot3");
			dotPanel2 = this.GetChild<Panel>("Dot2");
			dotPanel1 = this.GetChild<Panel>("Dot1");
			activeOfferPanel = this.GetChild<Panel>("ActiveOffer");
			expiredOfferPanel = this.GetChild<Panel>("ExpiredOffer");
			offerPanel = this.GetChild<Panel>("OfferPanel");
			offerRightPanel = this.GetChild<Panel>("OfferRight");
			expiredLabel = this.GetChild<Label>("ExpiredLabel", true);
			offerLeftLabel = this.GetChild<Label>("OfferLeftLabel", true);
			offerRightLabel = this.GetChild<Label>("OfferRightLabel", true);
			expiredLabel.Text = Localization.Get("tilecontent_expired", "");
			offerLeftLabel.Text = Localization.Get("tilecontent_limited_offer", "");
			offerRightLabel.Text = Localization.Get("tilecontent_save_percent", "25");
			goldMemberPanel = this.GetChild<Panel>("GoldmemberPanel");
			weakLabel = this.GetChild<Label>("WeakLabel");
			goldIconPanel = this.GetChild<Panel>("GoldIcon");
			goldPriceLabel = this.GetChild<Label>("GoldPrice");
			soulIconPanel = this.GetChild<Panel>("SoulIcon");
			soulPriceLabel = this.GetChild<Label>("SoulPrice");
			equippedIconPanel = this.GetChild<Panel>("EquippedIcon");
			equippedLabel = this.GetChild<Label>("EquippedLabel");
		}

		/// <summary>
		/// Lights dot number buffCount when the item has at least that many buffs. Example: 3 buffs
		/// make dots 1 to 3 full and dot 4 empty.
		/// </summary>
		private void SetItemBuffDot(int buffCount, Panel panel)
		{
			if (item != null && panel != null)
			{
				if (item.BuffList.Count >= buffCount)
				{
					panel.DefaultMaterial.Name = "ItemDotFull";
				}
				else
				{
					panel.DefaultMaterial.Name = "ItemDotEmpty";
				}
			}
		}

		/// <summary>
		/// Compares the first buff's modifier with the item in the same equipment slot, but only
		/// when both have buffs and their first buffs are of the same type. A stronger equipped
		/// item gives the picture named by ItemArrowDown, a weaker one or an empty slot gives
		/// ItemArrowUp. Equal modifiers, differing buff types, missing buffs or no root scene fall
		/// through to ItemArrowMid without changing the arrow's visibility.
		/// </summary>
		private void CompareWithOwnEquipped()
		{
			RootScene rootScene = Program.RootScene;
			if (rootScene != null)
			{
				// Player items are indexed by equipment type, one slot per type.
				Item item = rootScene.Player.Items[(int)this.item.Type];
				if (item != null && item.BuffList.Count > 0 && this.item.BuffList.Count > 0 && item.BuffList[0].GetType() == this.item.BuffList[0].GetType())
				{
					if (item.BuffList[0].Modifier > this.item.BuffList[0].Modifier)
					{
						arrowPanel.Visible = true;
						ArrowPicture = "Itemarrow07";
						return;
					}
					if (item.BuffList[0].Modifier < this.item.BuffList[0].Modifier)
					{
						arrowPanel.Visible = true;
						ArrowPicture = "Itemarrow02";
						return;
					}
				}
				else if (item == null)
				{
					arrowPanel.Visible = true;
					ArrowPicture = "Itemarrow02";
					return;
				}
			}
			ArrowPicture = "Itemarrow05";
		}

		public override void Refresh()
		{
			// Tiles made by MakeEmptyItemTile skip the whole refresh, including the base class.
			if (HasNoItem)
			{
				return;
			}
			base.Refresh();
			if (IsDailyQuestReward)
			{
				Title = Localization.Get("tilehead_daily_reward");
			}
			else if (IsChallengeQuestReward)
			{
				Title = (NextChallengeReward ? Localization.Get("tilehead_challenge_reward_next") : Localization.Get("tilehead_challenge_reward_current"));
			}
			else
			{
				Title = item.Name;
			}
			ItemPicture = item.MaterialName;
			SoulPrice = item.SoulPrice;
			// Multiplies in long before dividing, so integer division truncates only once.
			// Example: price 199, factor 75 gives 14925 / 100 = 149.
			GoldPrice = (long)item.GoldPrice * DiscountFactor / 100;
			GoldPriceVisible = true;
			SoulPriceVisible = true;
			OwnedVisible = false;
			EquippedVisible = false;
			// The gold member badge is reset to hidden with its default picture; the shop branch
			// below may show it or swap in a free picture.
			if (goldMemberPanel != null)
			{
				goldMemberPanel.Visible = false;
				goldMemberPanel.DefaultMaterial = new Material("Goldmember");
				goldMemberPanel.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Auto;
			}
			if (item.BuffList.Count > 0)
			{
				BuffValue = item.BuffList[0].GetDisplayValue();
				BuffText = Localization.Get(item.BuffList[0].Name + "_short");
				SetItemBuffDot(4, dotPanel4);
				SetItemBuffDot(3, dotPanel3);
				SetItemBuffDot(2, dotPanel2);
				SetItemBuffDot(1, dotPanel1);
				CompareWithOwnEquipped();
			}
			// Colour tier from buff count: 4 or more gold, 3 purple, 2 blue, otherwise white. The
			// title font follows the dots.
			if (item.BuffList.Count > 3)
			{
				dotPanel1.DefaultMaterial.BlendColor = TileColor_Gold;
				dotPanel2.DefaultMaterial.BlendColor = TileColor_Gold;
				dotPanel3.DefaultMaterial.BlendColor = TileColor_Gold;
				dotPanel4.DefaultMaterial.BlendColor = TileColor_Gold;
				titleLabel.FontColor = TileColor_Gold;
			}
			else if (item.BuffList.Count > 2)
			{
				dotPanel1.DefaultMaterial.BlendColor = TileColor_Purple;
				dotPanel2.DefaultMaterial.BlendColor = TileColor_Purple;
				dotPanel3.DefaultMaterial.BlendColor = TileColor_Purple;
				dotPanel4.DefaultMaterial.BlendColor = TileColor_Purple;
				titleLabel.FontColor = TileColor_Purple;
			}
			else if (item.BuffList.Count > 1)
			{
				dotPanel1.DefaultMaterial.BlendColor = TileColor_Blue;
				dotPanel2.DefaultMaterial.BlendColor = TileColor_Blue;
				dotPanel3.DefaultMaterial.BlendColor = TileColor_Blue;
				dotPanel4.DefaultMaterial.BlendColor = TileColor_Blue;
				titleLabel.FontColor = TileColor_Blue;
			}
			else
			{
				dotPanel1.DefaultMaterial.BlendColor = Color.White;
				dotPanel2.DefaultMaterial.BlendColor = Color.White;
				dotPanel3.DefaultMaterial.BlendColor = Color.White;
				dotPanel4.DefaultMaterial.BlendColor = Color.White;
				titleLabel.FontColor = Color.White;
			}
			switch (item.OfferType)
			{
			case OfferType.None:
				ExpiredOfferVisible = false;
				ActiveOfferVisible = false;
				break;
			case OfferType.Active:
				ExpiredOfferVisible = false;
				ActiveOfferVisible = true;
				break;
			case OfferType.Expired:
				ExpiredOfferVisible = true;
				ActiveOfferVisible = false;
				break;
			}
			// Three mutually exclusive cases: the item is equipped, owned in inventory, or still
			// for sale. Each picks the tile colour and which popup opens for details.
			if (player != null)
			{
				bool isEthereal = (this.item as EtherealItem) != null || this.item as EtherealWeapon != null;
				// Ethereal items track equipping themselves instead of occupying the player's
				// slot, so they are checked separately.
				if ((player.Items[(int)this.item.Type] != null && player.Items[(int)this.item.Type] == this.item) || ((this.item as EtherealItem) != null && (this.item as EtherealItem).IsCurrentlyEquipped) || ((this.item as EtherealWeapon) != null && (this.item as EtherealWeapon).IsCurrentlyEquipped))
				{
					SetEquippedVisible();
					arrowPanel.Visible = false;
					detailsPopup = Program.RootScene.GetUIInstance<ItemDetailPopup>();
					DefaultMaterial.BlendColor = TileColor_DarkBlue;
					ActiveMaterial.BlendColor = TileColor_DarkBlue;
					arrowPanel.Visible = false;
				}
				else if (player.Inventory.ItemList.Contains(item) || ((this.item as EtherealItem) != null && (this.item as EtherealItem).IsOwned) || ((this.item as EtherealWeapon) != null && (this.item as EtherealWeapon).IsOwned))
				{
					CompareWithOwnEquipped();
					SetOwnedVisible();
					DefaultMaterial.BlendColor = TileColor_DarkGreen;
					ActiveMaterial.BlendColor = TileColor_DarkGreen;
					// With the slot empty there is nothing to compare against, so the single-item
					// detail popup is used.
					if (player.Items[(int)this.item.Type] == null)
					{
						detailsPopup = Program.RootScene.GetUIInstance<ItemDetailPopup>();
					}
					else
					{
						detailsPopup = Program.RootScene.GetUIInstance<ItemComparePopup>();
					}
				}
				else
				{
					CompareWithOwnEquipped();
					SetPricesVisible();
					if (GoldMemberOnly)
					{
						if (goldMemberPanel != null)
						{
							goldMemberPanel.Visible = true;
						}
						// Premium accounts and brand boost promotions see the gold member item
						// unlocked; a promotion also hides both prices and shows the free badge
						// and label.
						if (rootScene.AccountData.Premium || BrandBoostPromotion)
						{
							DefaultMaterial.BlendColor = TileColor_Brown;
							GreyscaleOnly = false;
							if (BrandBoostPromotion)
							{
								GoldPriceVisible = false;
								SoulPriceVisible = false;
								if (goldMemberPanel != null)
								{
									goldMemberPanel.DefaultMaterial = new Material("MiniFree");
									goldMemberPanel.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Auto;
								}
								offerLeftLabel.Text = Localization.Get("tilestate_free", "");
								offerRightPanel.Visible = false;
							}
						}
						else
						{
							DefaultMaterial.BlendColor = TileColor_BlueGray;
							GreyscaleOnly = false;
							// Non-premium ethereal items show the localized VIP text in place of
							// the gold price.
							if (isEthereal)
							{
								goldPriceLabel.Text = Localization.Get("tilestate_vip");
							}
						}
					}
					else if (item.OfferType == OfferType.Expired)
					{
						DefaultMaterial.BlendColor = TileColor_BlueGray;
					}
					else
					{
						DefaultMaterial.BlendColor = TileColor_Brown;
					}
					if (player.Items[(int)item.Type] == null)
					{
						detailsPopup = Program.RootScene.GetUIInstance<ItemDetailPopup>();
					}
					else
					{
						detailsPopup = Program.RootScene.GetUIInstance<ItemComparePopup>();
					}
					if (isEthereal)
					{
						DefaultMaterial.BlendColor = TileColor_Anthracite;
					}
				}
				// These overrides run after the three cases, so they replace the colour and soul
				// price visibility chosen above.
				if (IsMythical)
				{
					DefaultMaterial.BlendColor = TileColor_Purple;
					SoulPriceVisible = false;
				}
				if (this.item as EtherealItem != null || this.item as EtherealWeapon != null)
				{
					SoulPriceVisible = false;
				}
				// Greyscale is applied last in this block so it overrides every earlier colour on
				// the picture, dots, icons and labels.
				if (GreyscaleOnly)
				{
					itemPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
					dotPanel1.DefaultMaterial.BlendColor = GreyScaleColor;
					dotPanel2.DefaultMaterial.BlendColor = GreyScaleColor;
					dotPanel3.DefaultMaterial.BlendColor = GreyScaleColor;
					dotPanel4.DefaultMaterial.BlendColor = GreyScaleColor;
					goldIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
					soulIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
					goldPriceLabel.FontColor = Color.Grey;
					soulPriceLabel.FontColor = Color.Grey;
					buffTextLabel.FontColor = Color.Grey;
					buffValueLabel.FontColor = Color.Grey;
					arrowPanel.DefaultMaterial.BlendColor = GreyScaleColor;
					titleLabel.FontColor = Color.Grey;
				}
			}
			// Upgraded and weak states come after CompareWithOwnEquipped, so their arrow pictures
			// win; a weak tile also forces the arrow visible and turns on its animation and red
			// border.
			if (IsUpgraded)
			{
				SetUpgradedVisible();
				ArrowPicture = "Itemarrow02";
			}
			if (IsWeak)
			{
				weakLabel.Visible = true;
				arrowPanel.Visible = true;
				animateArrowPanel = true;
				showRedBorder = true;
				ArrowPicture = "Itemarrow07";
			}
			else
			{
				showRedBorder = false;
				weakLabel.Visible = false;
				animateArrowPanel = false;
			}
			// A crafting tile hides the state and gold panels and reuses the soul slot for the
			// essence icon, amount text and colour stored by SetupTileWithEssence.
			if (isCraftingItemTile)
			{
				upgradedPanel.Visible = false;
				equippedPanel.Visible = false;
				ownedPanel.Visible = false;
				goldPanel.Visible = false;
				soulPanel.Visible = true;
				soulIconPanel.Visible = true;
				soulIconPanel.DefaultMaterial.Name = "MiniEssence" + essenceType;
				soulPriceLabel.Text = essenceAmount;
				soulPriceLabel.FontColor = essenceAmountColor;
			}
			else
			{
				soulIconPanel.DefaultMaterial.Name = "MiniSouls";
				soulPriceLabel.Text = SoulPrice.ToString();
				soulPriceLabel.FontColor = FontColor_Souls;
			}
			// Daily rewards reuse the equipped panel with a refresh icon; UpdateControl fills its
			// label with the time until the next reset.
			if (IsDailyQuestReward)
			{
				GoldPriceVisible = false;
				SoulPriceVisible = false;
				OwnedVisible = false;
				UpgradedVisible = false;
				EquippedVisible = true;
				equippedIconPanel.DefaultMaterial.Name = "MiniRefresh";
				titleLabel.FontColor = Color.Gold;
			}
			offerPanel.DefaultMaterial.Name = "GoldClaimed";
			// The claimed badge only shows for a daily reward that has already been claimed.
			offerPanel.Visible = (IsDailyQuestReward && HasBeenClaimed);
			// Challenge rewards hide all prices and state panels; a claimable one is tinted light
			// green.
			if (IsChallengeQuestReward)
			{
				GoldPriceVisible = false;
				SoulPriceVisible = false;
				OwnedVisible = false;
				UpgradedVisible = false;
				EquippedVisible = false;
				if (IsClaimable)
				{
					DefaultMaterial.BlendColor = TileColor_LightGreen;
				}
			}
		}

		/// <summary>
		/// Points detailsPopup at the essence popup so OnOpenDetailsPopup takes its essence branch.
		/// It stays the essence popup until a Refresh assigns another one.
		/// </summary>
		public void OpenUpgradeDetailsPopup(BaseElement sender)
		{
			detailsPopup = rootScene.GetUIInstance<EssencePopup>();
			detailsPopup.ParentPopup = ParentPopup;
			OnOpenDetailsPopup(sender);
		}

		/// <summary>
		/// Builds display copies instead of handing this tile to the popup. The three title flags
		/// are copied before Item because the Item setter runs Refresh; GoldMemberOnly, IsMythical
		/// and BrandBoostPromotion are set afterwards and are not seen by that Refresh.
		/// </summary>
		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			ItemTile clonedTile = Program.RootScene.GetClonedTile<ItemTile>();
			clonedTile.IsDailyQuestReward = IsDailyQuestReward;
			clonedTile.IsChallengeQuestReward = IsChallengeQuestReward;
			clonedTile.NextChallengeReward = NextChallengeReward;
			clonedTile.Item = Item;
			clonedTile.GoldMemberOnly = GoldMemberOnly;
			clonedTile.IsMythical = IsMythical;
			clonedTile.BrandBoostPromotion = BrandBoostPromotion;
			// The compare popup shows this item on the left and the currently equipped item of the
			// same type on the right, focused on the left one.
			if (detailsPopup is ItemComparePopup)
			{
				ItemComparePopup itemComparePopup = detailsPopup as ItemComparePopup;
				ItemTile rightTile = Program.RootScene.GetClonedTile<ItemTile>();
				itemComparePopup.LeftCard = clonedTile;
				itemComparePopup.LeftItem = Item;
				itemComparePopup.RightCard = rightTile;
				itemComparePopup.RightItem = Program.RootScene.Player.Items[(int)item.Type];
				rightTile.Item = itemComparePopup.RightItem;
				itemComparePopup.FocusedItem = itemComparePopup.LeftItem;
				itemComparePopup.IsMythical = IsMythical;
				itemComparePopup.IsDailyQuestReward = IsDailyQuestReward;
				// For a package tile the left card loses its footer and the currently open popup
				// scene is closed first.
				if (IsSarielPackage)
				{
					(itemComparePopup.LeftCard as ItemTile).IsSarielPackage = IsSarielPackage;
					(itemComparePopup.LeftCard as ItemTile).PackagePopup = PackagePopup;
					(itemComparePopup.LeftCard as ItemTile).SetFooterInvisible();
					rootScene.ClosePopupScene();
				}
				// When the tile sits three parents below a reward page, the left centre button is
				// disabled; otherwise it is enabled, since popups are reused.
				if (Parent != null && Parent.Parent != null && Parent.Parent.Parent is Soulcraft.UI.Scenes.Pages.SubPages.RewardPage)
				{
					itemComparePopup.DisableButton(Soulcraft.UI.Scenes.Popups.Base.BasePopupScene.ButtonFlags.LeftCenter);
				}
				else
				{
					itemComparePopup.EnableButton(Soulcraft.UI.Scenes.Popups.Base.BasePopupScene.ButtonFlags.LeftCenter);
				}
			}
			else if (detailsPopup is EssencePopup)
			{
				EssencePopup essencePopup = detailsPopup as EssencePopup;
				essencePopup.CraftingItem = Item;
			}
			else
			{
				ItemTile leftCard = clonedTile;
				ItemDetailPopup itemDetailPopup = detailsPopup as ItemDetailPopup;
				itemDetailPopup.LeftCard = leftCard;
				itemDetailPopup.FocusedItem = item;
				itemDetailPopup.LeftItem = item;
				itemDetailPopup.IsMythical = IsMythical;
				itemDetailPopup.IsDailyQuestReward = IsDailyQuestReward;
				if (IsSarielPackage)
				{
					(itemDetailPopup.LeftCard as ItemTile).IsSarielPackage = IsSarielPackage;
					(itemDetailPopup.LeftCard as ItemTile).PackagePopup = PackagePopup;
					(itemDetailPopup.LeftCard as ItemTile).SetFooterInvisible();
					rootScene.ClosePopupScene();
				}
			}
			// The base handler runs last, after the popup has been filled.
			base.OnOpenDetailsPopup(sender);
		}

		/// <summary>
		/// Swaps the item into its slot. A previously equipped item goes back to the inventory
		/// unless it is ethereal or a Sword of Souls. The tile is then refreshed as equipped,
		/// mythical is cleared, and it blinks gold.
		/// </summary>
		public void Equip()
		{
			if (rootScene.AccountData != null && player != null)
			{
				Item item = rootScene.Player.Items[(int)this.item.Type];
				if (item != null && !(item is EtherealItem) && !(item is SwordOfSouls))
				{
					player.Inventory.AddItem(rootScene.Player.Items[(int)this.item.Type]);
				}
				player.Inventory.RemoveItem(this.item);
				player.AddItem(this.item);
				rootScene.SaveAccountData = true;
				IsMythical = false;
				Refresh();
				Blink(0.125f, TileColor_Gold);
			}
		}

		public void Sell()
		{
			if (rootScene.AccountData != null && player != null)
			{
				player.Inventory.RemoveItem(item);
				// Adds the soul price times Item.SellPercentage to the player's souls, converted
				// to long before storing.
				player.Souls = (SecureLong)((long)player.Souls + (long)((long)item.SoulPrice * Item.SellPercentage));
				rootScene.SaveAccountData = true;
			}
		}

		private bool CheckForItemLimit()
		{
			// Counts inventory items of the same equipment type as this tile's item.
			int count = player.Inventory.ItemList.FindAll((Item i) => i.Type == item.Type).Count;
			return count < MaxInventoryItemsPerSlot;
		}

		/// <summary>
		/// The return value is false only when the slot limit blocks the purchase; otherwise it is
		/// true whether or not the root scene accepted the payment.
		/// </summary>
		public bool BuyForSoul(bool overrideTracking = false, int trackParam1 = 0, int trackParam2 = 0)
		{
			if (!CheckForItemLimit())
			{
				rootScene.ShowMessageBox(Localization.Get("popuphead_equipment_limit"), Localization.Get("popuptext_equipment_limit"), MessageBoxPopup.MessageButton.OK);
				return false;
			}
			// Without overrideTracking the tracking values are replaced by 0 and the item's
			// equipment type.
			if (!overrideTracking)
			{
				trackParam1 = 0;
				trackParam2 = (int)item.Type;
			}
			if (rootScene.BuyForSoul(item.SoulPrice, trackParam1, trackParam2))
			{
				// After a successful payment the item leaves both shop lists and loses its offer
				// state; an active offer marks the player's offer as bought.
				item.TimeOfPurchase = DateTime.Now;
				if (ActiveOfferVisible)
				{
					player.SarielsOfferPurchased = true;
				}
				item.OfferType = OfferType.None;
				player.ShopItems.Remove(item);
				player.MythicalShopItems.Remove(item);
				// A non-premium purchase of an item with a pending delivery goes to the inventory
				// and the auto-equip queue instead of being equipped now.
				if (!rootScene.AccountData.Premium && item.PendingPurchase)
				{
					player.Inventory.AddItem(item);
					rootScene.AutoEquipItems.Add(item);
				}
				else
				{
					Equip();
				}
				rootScene.SaveAccountData = true;
			}
			return true;
		}

		public bool BuyForGold(bool overrideTracking = false, int trackParam1 = 0, int trackParam2 = 0)
		{
			if (!CheckForItemLimit())
			{
				rootScene.ShowMessageBox(Localization.Get("popuphead_equipment_limit"), Localization.Get("popuptext_equipment_limit"), MessageBoxPopup.MessageButton.OK);
				return false;
			}
			if (!overrideTracking)
			{
				trackParam1 = 0;
				trackParam2 = (int)item.Type;
			}
			if (rootScene.BuyForGold(item.GoldPrice, trackParam1, trackParam2))
			{
				item.TimeOfPurchase = DateTime.Now;
				if (ActiveOfferVisible)
				{
					player.SarielsOfferPurchased = true;
				}
				item.OfferType = OfferType.None;
				player.ShopItems.Remove(item);
				player.MythicalShopItems.Remove(item);
				// Ethereal items and the Sword of Souls are recorded by their runtime type in the
				// account's owned set.
				if (Item is EtherealItem || Item is SwordOfSouls)
				{
					rootScene.AccountData.OwnedEtherealSet.Add(Item.GetType());
				}
				if (!rootScene.AccountData.Premium && item.PendingPurchase)
				{
					player.Inventory.AddItem(item);
					rootScene.AutoEquipItems.Add(item);
				}
				else
				{
					Equip();
				}
				rootScene.SaveAccountData = true;
			}
			return true;
		}

		/// <summary>
		/// Same limit check and shop cleanup as buying, but without tracking values or a timestamp,
		/// and it always equips directly.
		/// </summary>
		public bool GetForFree()
		{
			if (!CheckForItemLimit())
			{
				rootScene.ShowMessageBox(Localization.Get("popuphead_equipment_limit"), Localization.Get("popuptext_equipment_limit"), MessageBoxPopup.MessageButton.OK);
				return false;
			}
			if (rootScene.GetForFree())
			{
				if (ActiveOfferVisible)
				{
					player.SarielsOfferPurchased = true;
				}
				item.OfferType = OfferType.None;
				player.ShopItems.Remove(item);
				Equip();
				rootScene.SaveAccountData = true;
			}
			return true;
		}

		/// <summary>
		/// Only weapons have a preview; ethereal weapons use the Sword of Souls skin type, others
		/// are treated as WeaponItem with the mythical weapon skin. Any open popup is closed before
		/// the preview opens.
		/// </summary>
		public void ShowPreview()
		{
			if (Item.Type == EquipmentType.Weapon)
			{
				EtherealItemPreviewPopup previewPopup = rootScene.GetUIInstance<EtherealItemPreviewPopup>();
				previewPopup.HeaderText = Item.Name;
				if (Item is EtherealWeapon)
				{
					previewPopup.PreviewSkin = new WeaponItemSkin(WeaponItemSkin.WeaponSkinType.SwordOfSouls, (Item as EtherealWeapon).MeshName, Item.MaterialName);
				}
				else
				{
					previewPopup.PreviewSkin = new WeaponItemSkin(WeaponItemSkin.WeaponSkinType.MythicalWeapon, (Item as WeaponItem).MeshName, Item.MaterialName);
				}
				if (rootScene.IsAnyPopupOpen())
				{
					rootScene.ClosePopupScene();
				}
				rootScene.OpenPopupScene(previewPopup);
			}
		}

		/// <summary>
		/// Only stores the values; they appear on the next Refresh.
		/// </summary>
		public void SetupTileWithEssence(EssenceType type, string amountText, Color textColor)
		{
			isCraftingItemTile = true;
			essenceType = type;
			essenceAmount = amountText;
			essenceAmountColor = textColor;
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			if (IsDailyQuestReward)
			{
				equippedLabel.Text = rootScene.GetNextResetTimeDisplayValue();
			}
		}

		public void ForceDetailsPopup(BaseElement sender)
		{
			OnOpenDetailsPopup(sender);
		}

		/// <summary>
		/// Hides prices, state panels, buffs, arrow and dots and tints the tile light red. Amulet,
		/// boots and weapon keep the plain EMPTY title while the other types get a localized one.
		/// </summary>
		public void MakeEmptyItemTile(EquipmentType itemType)
		{
			Title = "EMPTY";
			GoldPriceVisible = false;
			SoulPriceVisible = false;
			OwnedVisible = false;
			EquippedVisible = false;
			ExpiredOfferVisible = false;
			ActiveOfferVisible = false;
			weakLabel.Visible = false;
			UpgradedVisible = false;
			SetFooterInvisible();
			buffTextLabel.Visible = false;
			buffValueLabel.Visible = false;
			arrowPanel.Visible = false;
			goldMemberPanel.Visible = false;
			dotPanel1.Visible = false;
			dotPanel2.Visible = false;
			dotPanel3.Visible = false;
			dotPanel4.Visible = false;
			DefaultMaterial.BlendColor = TileColor_LightRed;
			switch (itemType)
			{
			case EquipmentType.Amulet:
				ItemPicture = "ItemsAmulets";
				break;
			case EquipmentType.Armor:
				ItemPicture = "ItemsArmor";
				Title = Localization.Get("tilehead_no_armor");
				break;
			case EquipmentType.Boots:
				ItemPicture = "ItemsBoots";
				break;
			case EquipmentType.Helmet:
				ItemPicture = "ItemsHelmet";
				Title = Localization.Get("tilehead_no_helmet");
				break;
			case EquipmentType.SecondaryGem:
				ItemPicture = "ItemsGems";
				Title = Localization.Get("tilehead_no_gem");
				break;
			case EquipmentType.Weapon:
				ItemPicture = "ItemsWeapon";
				break;
			}
			// Set before Refresh so that Refresh returns at once and leaves this empty layout
			// untouched.
			HasNoItem = true;
			Refresh();
		}
	}
}
