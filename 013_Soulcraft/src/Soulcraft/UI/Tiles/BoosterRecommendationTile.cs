/*
 * A purchasable tile for one essence booster, paid for either with essences or with gold. Type
 * picks the booster, ResourceNeeded picks how it is paid for, and State records the outcome as a
 * recommendation. IsBuyingPossible compares an amount with the price and can update State.
 * ExecuteRecommendation buys through BuyForGold or BuyForEssences, takes the spent resources off a
 * receipt, and marks the tile Executed on success. Refresh turns Type, the costs and State into
 * labels, materials and a tile colour.
 */
using e = Soulcraft.Entities.Environment;
using w = Soulcraft.UI.Scenes;
using s = Soulcraft.Helpers;
using h = Soulcraft.Helpers.Recommendations;
using t = Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Controls;
using Delta.UserInterface;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Booster;

namespace Soulcraft.UI.Tiles
{
	[UICache]
	[HideFromEditor]
	public class BoosterRecommendationTile : t.BaseTile
	{
		/// <summary>
		/// Type drives the localization keys and material names, and indexes Essences and Booster
		/// as (int)Type - 1.
		/// </summary>
		public e.LifeTimeEntities.EssenceType Type { get; set; }
		public h.RecommendationState State { get; private set; }
		RewardType resourceNeeded;
		public RewardType ResourceNeeded
		{
			get { return resourceNeeded; }
			set
			{
				resourceNeeded = value;
				// Changing the payment resource resets the state, so an earlier Possible or
				// Impossible result never carries over to the new resource.
				State = h.RecommendationState.Unhandled;
			}
		}
		public SecureLong CraftingCost { get; set; }
		/// <summary>
		/// The gold price is recomputed from the player on every read rather than stored.
		/// </summary>
		public SecureLong GoldPrice { get { return BoosterHelper.GetBoosterGoldPrice(rootScene.Player, Type); } }
		public SecureLong EssencePrice
		{
			get
			{
				// With a gold price, only the part of the crafting cost the player lacks counts as
				// essence price. For example, a cost of 100 with 30 owned gives 70. Without a gold
				// price, the full crafting cost applies.
				if (GoldPrice > 0)
				{
					return CraftingCost - rootScene.Player.Essences[(int)Type - 1];
				}
				else
				{
					return CraftingCost;
				}
			}
		}

		Label
			amountLabel,
			buffInfoLabel;
		Label
			essenceCostLabel,
			goldPriceLabel;
		Panel
			essencePanel,
			essenceIconPanel,
			essenceBorder,
			bottomPanel,
			goldPanel,
			goldIconPanel,
			essenceCostPanel;

		public BoosterRecommendationTile() : this(false) { }

		public BoosterRecommendationTile(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "ForgeTile";
			State = h.RecommendationState.Unhandled;
			// This goes through the property setter, which resets State to Unhandled again.
			ResourceNeeded = RewardType.Essences;
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			amountLabel = GetChild<Label>("RuneCount");
			buffInfoLabel = GetChild<Label>("TextLabel");

			essenceCostPanel = GetChild<Panel>("SoulPanel");
			essenceCostLabel = GetChild<Label>("EssenceNumber");
			essencePanel = GetChild<Panel>("EssencePicture");
			essenceIconPanel = GetChild<Panel>("EssenceIcon");
			essenceBorder = GetChild<Panel>("EssenceBorder");

			bottomPanel = GetChild<Panel>("Bottom");
			goldPanel = GetChild<Panel>("GoldPanel");
			goldIconPanel = GetChild<Panel>("GoldIcon");
			goldPriceLabel = GetChild<Label>("GoldPrice");
		}

		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();

			detailsPopup = rootScene.GetUIInstance<w.Popups.Menu.BoosterDetailPopup>();

			showDetailsButton = false;
		}

		public override void Refresh()
        {
            base.Refresh();

			amountLabel.Visible = false;

			// Keys are built from the lowercased type name; for example, Fire gives
			// "tilehead_booster_fire".
			Title = Delta.UserInterface.I18n.Localization.Get("tilehead_booster_" + Type.ToString().ToLower());
            buffInfoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_booster_" + Type.ToString().ToLower());
            essencePanel.DefaultMaterial.Name = "Essence" + Type;

            essenceBorder.DefaultMaterial.Name = "BoosterWheel";

            //Show essence costs
            if (ResourceNeeded == RewardType.Essences)
            {
                essenceCostPanel.Visible = true;
                essenceCostLabel.Visible = true;
                // The label shows owned against needed, for example "30 / 100".
                essenceCostLabel.Text = rootScene.Player.Essences[(int)Type - 1] + " / " + CraftingCost;
                essenceIconPanel.DefaultMaterial.Name = "MiniEssence" + Type;
            }
            else
            {
                essenceCostPanel.Visible = false;
                essenceCostLabel.Visible = false;
            }

            //Show gold costs
            if (GoldPrice > 0)
            {
                goldPanel.Visible = true;
                goldPriceLabel.Text = Helpers.ValueHelper.GetValue(GoldPrice, 2);
            }
            else
            {
                goldPanel.Visible = false;
            }

            switch (State)
            {
                // Unhandled and Possible share the brown colour, so only Executed and Impossible
                // look different.
                case h.RecommendationState.Unhandled:
                    DefaultMaterial.BlendColor = TileColor_Brown;
                    break;
                case h.RecommendationState.Possible:
                    DefaultMaterial.BlendColor = TileColor_Brown;
                    break;
                case h.RecommendationState.Executed:
                    DefaultMaterial.BlendColor = TileColor_DarkBlue;
                    break;
                case h.RecommendationState.Impossible:
                    DefaultMaterial.BlendColor = TileColor_LightRed;
                    break;
            }
        }

		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			// The cloned tile gets only Type copied; its costs and resource keep their own values.
			var clonedTile = rootScene.GetClonedTile<BoosterRecommendationTile>();
			clonedTile.Type = Type;

			var popup = (detailsPopup as w.Popups.Menu.BoosterDetailPopup);
			popup.LeftCard = clonedTile;
			popup.HeaderText = Delta.UserInterface.I18n.Localization.Get("essence_" + Type.ToString().ToLower());
			popup.DetailText = Delta.UserInterface.I18n.Localization.Get("essence_" + Type.ToString().ToLower() + "_info");

			base.OnOpenDetailsPopup(sender);
		}

		/// <summary>
		/// The check uses &gt;=, so an amount of 100 against a cost of 100 succeeds. Any resource
		/// other than essences or gold always yields false. When updateState is set, an Executed
		/// state is never overwritten.
		/// </summary>
		public bool IsBuyingPossible(SecureLong resourceAmount, bool updateState)
		{
			bool result = false;

			if (ResourceNeeded == RewardType.Essences)
			{
				if (resourceAmount >= CraftingCost) result = true;
			}
			else if (ResourceNeeded == RewardType.Gold)
			{
				if (resourceAmount >= GoldPrice) result = true;
			}

			if (updateState && State != h.RecommendationState.Executed)
			{
				State = result ? h.RecommendationState.Possible : h.RecommendationState.Impossible;
			}

			return result;
		}
		public bool ExecuteRecommendation(bool forceGoldPurchase, h.RecommendationReceipt receipt)
		{
			bool result = false;

			//avoid player level component to recalculate recommendations
			rootScene.IsRecommendationPurchaseInProcess = true;

			if (forceGoldPurchase)
			{
				// A forced gold purchase leaves the receipt untouched.
				result = BuyForGold(true, 37, 9);
			}
			else
			{
				// The receipt's lock state is saved, cleared so Remove can run, and restored
				// afterwards.
				bool store = receipt.IsLocked;
				receipt.SetLockState(false);

				switch (ResourceNeeded)
				{
					case RewardType.Gold:
						result = BuyForGold(true, 37, 8);
						//Remove resources from the receipt
						receipt.Remove(RewardType.Gold, GoldPrice);
						// A gold purchase also takes the essence part off the receipt, because
						// BuyForGold zeroes the player's essences of this type.
						receipt.Remove(RewardType.Essences, EssencePrice, Type);
						break;
					case RewardType.Essences:
						result = BuyForEssences();
						//Remove resources from the receipt
						receipt.Remove(RewardType.Essences, EssencePrice, Type);
						break;
				}

				receipt.SetLockState(store);
			}

			if (result)
			{
				State = h.RecommendationState.Executed;
			}
			//allow player level component to recalculate recommendations
			rootScene.IsRecommendationPurchaseInProcess = false;

			return result;
		}

		public bool BuyForEssences()
		{
			if (rootScene.BuyForEssences(CraftingCost, Type))
			{
				// The booster is flagged as owned only when the scene reports a successful essence
				// payment.
				rootScene.Player.Booster[(int)Type - 1] = true;
				return true;
			}
			return false;
		}

		public bool BuyForGold(bool overwriteTracking, int mainTrackingCategory, int secondaryTrackingCategory)
		{
			// The default tracking values are 5 and the type's enum value; overwriteTracking
			// replaces both with the caller's values.
			var mainCat = 5;
			var secondCat = (int)Type;
			if (overwriteTracking)
			{
				mainCat = mainTrackingCategory;
				secondCat = secondaryTrackingCategory;
			}
			if (rootScene.BuyForGold(GoldPrice, mainCat, secondCat))
			{
				rootScene.Player.Booster[(int)Type - 1] = true;
				rootScene.Player.Essences[(int)Type - 1] = 0;
				return true;
			}
			return false;
		}
	}
}
