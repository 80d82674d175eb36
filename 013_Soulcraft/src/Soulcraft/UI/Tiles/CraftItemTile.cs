/*
 * Shows one crafting recommendation: spending one essence type on an item, either upgrading it or
 * adding a buff. Refresh computes EssencePrice and GoldPrice and colours the tile by State, so
 * IsCraftingPossible and ExecuteRecommendation rely on a Refresh having run first.
 * IsCraftingPossible compares those prices with given balances and may mark the tile Possible or
 * Impossible. ExecuteRecommendation charges the scene, updates the receipt, crafts the item and
 * marks the tile Executed on success. Setting ItemToCraft resets State to Unhandled.
 */
#region

using Soulcraft.AttributeModifiers;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Achievements;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;

#endregion

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class CraftItemTile : BaseTile
    {
        #region Constructors

        public CraftItemTile()
            : this(false)
        {
        }

        public CraftItemTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "CraftItemTile";
            // New tiles start Unhandled, so they get the neutral brown colour until a check marks
            // them otherwise.
            State = RecommendationState.Unhandled;
        }

        #endregion

        #region Members

        private Panel itemPicturePanel;
        private Panel wheelPanel;

        private Panel essencePicturePanel;
        private Panel goldPanel;
        private Label goldPriceLabel;
        private Panel soulsPanel;
        private Label soulsPriceLabel;
        private Panel soulsIconPanel;

        private Item itemToCraft;

        #endregion

        public Item ItemToCraft
        {
            get { return itemToCraft; }
            set
            {
                itemToCraft = value;
                // A new item invalidates any earlier Possible, Impossible or Executed result.
                State = RecommendationState.Unhandled;
            }
        }

        public EssenceType CraftingEssence { get; set; }
        public bool UseGold { get; set; }
        public SecureLong GoldPrice { get; private set; }
        public SecureLong EssencePrice { get; private set; }
        public RecommendationState State { get; private set; }

        public BaseBuff CraftingBuff { get; private set; }

        public override void AssignReferences()
        {
            base.AssignReferences();
            itemPicturePanel = GetChild<Panel>("ItemPicture");
            wheelPanel = GetChild<Panel>("Wheel");

            essencePicturePanel = GetChild<Panel>("EssencePicture");
            goldPanel = GetChild<Panel>("GoldPanel");
            goldPriceLabel = GetChild<Label>("GoldPrice");
            soulsPanel = GetChild<Panel>("SoulPanel");
            soulsPriceLabel = GetChild<Label>("SoulPrice");
            soulsIconPanel = GetChild<Panel>("SoulIcon");
        }

        public override void Refresh()
        {
            base.Refresh();

            Title = Localization.Get("tilehead_craftitemtile");
            // Unhandled and Possible share brown; only Executed (dark blue) and Impossible (light
            // red) stand out.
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

            if (ItemToCraft != null)
            {
                itemPicturePanel.DefaultMaterial.Name = ItemToCraft.MaterialName;
                essencePicturePanel.DefaultMaterial.Name = "Essence" + CraftingEssence;
            }

            // Quality is one less than the current buff count: an item with 2 buffs is priced as
            // quality value 1.
            var itemQuality = (ItemQuality)(ItemToCraft.BuffList.Count - 1);
            EssencePrice = new SecureLong(ItemHelper.GetCraftingBuffPrice(itemQuality, ItemToCraft.Level, rootScene.Player.Level, true, rootScene.AccountData.PermanentCraftingDiscountLevel));
            GoldPrice = new SecureLong(0L);

            // crafting with gold enabled
            if (UseGold)
            {
                // calculate gold
                var essencesAvailable = rootScene.Player.Essences[(int)CraftingEssence - 1];
                // Buys only the shortfall with gold: a price of 100 with 30 available gives 70 to
                // buy, leaving an essence price of 30 and a gold price of 70 times EssenceCost;
                // with 150 available the difference is negative, is clamped to 0, and the full 100
                // stays in essences.
                SecureLong essencesToBuy = EssencePrice - essencesAvailable;
                if (essencesToBuy < 0)
                {
                    essencesToBuy = new SecureLong(0L);
                }

                EssencePrice -= essencesToBuy;
                GoldPrice = essencesToBuy * ItemHelper.EssenceCost;

                // Once executed, the price panels stay hidden since nothing is left to pay.
                goldPanel.Visible = State != RecommendationState.Executed;
                goldPriceLabel.Text = GoldPrice.GetValue().ToString();
                // Red marks a gold price the account cannot currently cover.
                if (rootScene.AccountData.Gold >= GoldPrice)
                {
                    goldPriceLabel.FontColor = FontColor_Gold;
                }
                else
                {
                    goldPriceLabel.FontColor = Color.Red;
                }

                // only show the essence price if needed
                if (EssencePrice > 0)
                {
                    soulsPanel.Visible = State != RecommendationState.Executed;
                    soulsIconPanel.DefaultMaterial.Name = "MiniEssence" + CraftingEssence;
                    soulsPriceLabel.Text = EssencePrice.GetValue().ToString();
                    soulsPriceLabel.FontColor = Color.White;
                }
                else
                {
                    soulsPanel.Visible = false;
                }

            }
            else
            {
                goldPanel.Visible = false;
                soulsPanel.Visible = true;
                soulsIconPanel.DefaultMaterial.Name = "MiniEssence" + CraftingEssence;
                soulsPriceLabel.Text = EssencePrice.GetValue().ToString();
                soulsPriceLabel.FontColor = Color.White;
            }
        }

        /// <summary>
        /// Both prices must be covered by the given balances; when updateTileState is true the
        /// result is written to State, except that Executed is never replaced.
        /// </summary>
        public bool IsCraftingPossible(SecureLong[] essences, SecureLong gold, bool updateTileState)
        {
            if (gold >= GoldPrice && essences[(int)CraftingEssence - 1] >= EssencePrice)
            {
                if (updateTileState && State != RecommendationState.Executed)
                {
                    State = RecommendationState.Possible;
                }
                return true;
            }
            
            if (updateTileState && State != RecommendationState.Executed)
            {
                State = RecommendationState.Impossible;
            }

            return false;
        }

        /// <summary>
        /// Charges gold and/or essences through the scene, removes the same amounts from the
        /// receipt, then crafts. IsRecommendationPurchaseInProcess is raised for the whole call.
        /// Returns true only if the item was actually upgraded or got its buff.
        /// </summary>
        public bool ExecuteRecommendation(RecommendationReceipt receipt)
        {
            bool success = false;
            bool affordable = false;
            // The receipt's lock state is saved so it can be unlocked for each removal and then
            // put back exactly as it was.
            bool lockState = receipt.IsLocked;

            rootScene.IsRecommendationPurchaseInProcess = true;

            if (UseGold)
            {
                if (rootScene.BuyForGold(GoldPrice, 37, 0))
                {
                    // EssencePrice was cut to what the player had when Refresh ran; if that part
                    // cannot be charged now, the essence count of this type is set to zero
                    // instead.
                    if (!rootScene.BuyForEssences(EssencePrice, CraftingEssence))
                    {
                        rootScene.Player.Essences[(int)CraftingEssence - 1] = 0;
                    }
                    receipt.SetLockState(false);
                    receipt.Remove(RewardType.Gold, GoldPrice);
                    receipt.Remove(RewardType.Essences, EssencePrice, CraftingEssence);
                    receipt.SetLockState(lockState);

                    affordable = true;
                }
            }
            else
            {
                if (rootScene.BuyForEssences(EssencePrice, CraftingEssence))
                {
                    receipt.SetLockState(false);
                    receipt.Remove(RewardType.Essences, EssencePrice, CraftingEssence);
                    receipt.SetLockState(lockState);
                    affordable = true;
                }
            }

            if (affordable)
            {
                // Light raises the item's level by one; the four elemental types try to add a new
                // buff; any other essence type leaves success false, even though the cost was
                // already charged.
                switch (CraftingEssence)
                {
                    case EssenceType.Light:
                        ItemToCraft.Upgrade(1);
                        success = true;
                        break;
                    case EssenceType.Fire:
                    case EssenceType.Earth:
                    case EssenceType.Water:
                    case EssenceType.Air:
                        CraftingBuff = ItemToCraft.CreateBuffByEssenceType(CraftingEssence, false);
                        if (CraftingBuff != null)
                        {
                            success = ItemToCraft.AddBuff(CraftingBuff);
                            // The new buff's level is matched to the item's level after the
                            // AddBuff call, whatever AddBuff returned.
                            CraftingBuff.SetLevel(ItemToCraft.Level);
                        }
                        break;
                }
            }

            if (success)
            {
                // Only a successful craft marks the tile Executed, which later hides its prices
                // and blocks IsCraftingPossible from changing State.
                State = RecommendationState.Executed;
            }

            rootScene.IsRecommendationPurchaseInProcess = false;

            return success;
        }
    }
}
