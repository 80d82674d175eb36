/*
 * Models a potion item whose prices come from the player level and a potion count. The
 * three-argument constructor stores the count and then calls Setup, which fixes the level and
 * derives the gold, soul and upgrade prices; the other constructors do not call Setup.
 * UpdatePrices is overridden so the base recalculation cannot change the gold price.
 */
using System;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;
using Delta.Utilities.Helpers;

namespace Soulcraft.Equipment
{
    public class PotionItem : Item
    {
        #region Attributes
        private int potionCount;
        #endregion

        #region Properties
        public int PotionCount { get; set; }
        #endregion

        #region Constructor
        public PotionItem() : this(true)
        {
        }
        public PotionItem(bool setUsePriceRandomizer) : base(setUsePriceRandomizer)
        {
        }
        public PotionItem(bool setUsePriceRandomizer, int playerLevel, int setPotionCount) : base(setUsePriceRandomizer)
        {
            Name = Localization.Get("item_potion");
            MaterialName = "ItemPotion";
            Type = EquipmentType.Potion;
            // Must be stored before Setup, which reads this field; the PotionCount property is a
            // separate auto-property and is not consulted.
            potionCount = setPotionCount;
            Setup(playerLevel);
        }
        #endregion

        #region Setup
        public override void Setup(int level, float qualityMultiplier = 1)
        {
            Level = 0;
            // Overwrites the Level just zeroed with the given level and sets the gold and soul
            // prices; the quality multiplier plays no part.
            SetPotionItemPrice(level, potionCount);
            // Upgrade price is 110% of GoldPrice, truncated, so it has to be computed after the
            // prices above.
            BaseUpgradePrice = (long)(GoldPrice * 1.1f);
        }
        private void SetPotionItemPrice(int playerLevel, int potionCount)
        {
            long priceMultiply = 3;
            Level = playerLevel;
            float priceFactor = 1.00f;
            // Example: 3 potions at player level 7 gives 3 + (long)3.5 = 6 gold, and factor 2
            // gives a soul price of (long)(3 × 2) = 6.
            goldPrice = (long)potionCount + (long)(playerLevel * 0.5);

            // Counts outside 1 to 5, including zero, keep factor 1 and so a soul price of 3; 1
            // potion gives (long)3.75 = 3.
            switch (potionCount)
            {
                case 1: priceFactor = 1.25f; break;
                case 2: priceFactor = 1.6f; break;
                case 3: priceFactor = 2f; break;
                case 4: priceFactor = 2.5f; break;
                case 5: priceFactor = 3f; break;
            }

            BaseSoulPrice = (long)((float)priceMultiply * priceFactor);
        }
        #endregion

        // Update the prices
        protected override void UpdatePrices()
        {
            // Saves the gold price around the base call, so the base can update other prices but
            // the gold price stays as it was.
            long price = goldPrice;
            base.UpdatePrices();
            goldPrice = price;
        }
    }
}
