/*
 * Chooses one equipment action and one elixir action for a player, then turns them into UI tiles
 * and a receipt of their cost. Get walks the equipped slots and the shop stock to build scored
 * candidates: buy a shop item, craft a buff with essences or gold, refresh a shop category, or
 * keep the current item. It also builds potion, booster and no-elixir candidates from the potion
 * count. Scores come from the private Create* helpers as RandomHelper draws, so repeated calls for
 * the same player can pick differently. The top non-null candidate of each list goes to
 * CreateRecommendationTiles, which takes tiles from the shared TileCache, configures them and
 * records their prices in the receipt.
 */
namespace Soulcraft.Helpers.Recommendations
{
    using Booster;
    using Delta.Multimedia;
    using Delta.Utilities.Helpers;
    using Entities.Environment.LifeTimeEntities;
    using Entities.Units;
    using Entities.Units.Player;
    using Equipment;
    using Equipment.SpecialItems;
    using System;
    using System.Collections.Generic;
    using UI;
    using UI.Scenes.Tiles;
    using UI.Tiles;

    /// <summary>
    /// Keeps no state of its own: every input comes from the player, the tile cache and the
    /// arguments of Get, and every result is a fresh list plus the receipt passed back by ref.
    /// </summary>
    public static class RecommendationHelper
    {
        /// <summary>
        /// Only public entry point. isGoldmember lets every shop item count as a buy candidate, not
        /// only odd-level ones. discountLevel feeds the crafting buff price that decides between
        /// essence and gold crafting. Whatever receipt the caller passes in is replaced by a new
        /// one in CreateRecommendationTiles.
        /// </summary>
        public static List<BaseTile> Get(BasePlayer player, TileCache<BaseTile> tileCache, bool isGoldmember, int discountLevel, ref RecommendationReceipt receipt)
        {
            // Candidate lists may hold null entries, because several helpers return null when
            // their score is not positive; the selection loops further down skip those.
            List<Recommendation> itemRecommendations = new List<Recommendation>();
            List<Recommendation> elixirRecommendations = new List<Recommendation>();
            // Slots to search the shop for: vacant ones and ones whose item lags the player by at
            // least the slot's crafting gap. Each slot is added at most once per call.
            List<EquipmentType> emptySpots = new List<EquipmentType>();
            for (int itemIndex = 0; itemIndex < player.Items.Length; itemIndex++)
            {
                // Slots 6 and 7 are never evaluated, so they get no crafting, refresh, keep or
                // shop-item candidates.
                if (itemIndex == 7 || itemIndex == 6)
                {
                    continue;
                }

                // Item Recommendations
                Item item = player.Items[itemIndex];
                // Ethereal items are excluded below from both essence crafting and shop refreshing
                // for their slot.
                bool isEtherealItem = false;
                // -100 marks a vacant slot; the check before CreateEmptyItemRecommendation relies
                // on it to offer "keep current item" only for occupied slots.
                int levelDifference = -100;
                if (item != null)
                {
                    isEtherealItem = item is EtherealItem || item is EtherealWeapon;

                    #region crafting stuff
                    // -1 is left for any type the switch does not list, which fails the > 0 test
                    // below, so such items never become shop-search candidates.
                    int craftingLevelDifference = -1;
                    levelDifference = player.Level - item.Level;
                    switch (item.Type)
                    {
                        case EquipmentType.Weapon:
                        case EquipmentType.Amulet:
                            craftingLevelDifference = 2;
                            break;
                        case EquipmentType.Boots:
                        case EquipmentType.Armor:
                        case EquipmentType.Helmet:
                        case EquipmentType.SecondaryGem:
                            craftingLevelDifference = 4;
                            break;
                    }

                    // Example: a level 18 weapon with a level 20 player gives 18 <= 20 - 2, so the
                    // weapon slot is searched. A level 17 armor with the same player gives 17 <=
                    // 16, which is false.
                    if (craftingLevelDifference > 0 && item.Level <= player.Level - craftingLevelDifference)
                    {
                        emptySpots.Add(item.Type);
                    }

                    // Quality is derived from the buff count, so an item with one buff maps to the
                    // underlying value 0 and each extra buff raises it by one.
                    ItemQuality itemQuality = (ItemQuality)(item.BuffList.Count - 1);

                    // The price is compared with each essence balance below to choose between
                    // crafting with essences or with gold.
                    long craftingBuffPrice = ItemHelper.GetCraftingBuffPrice(itemQuality, item.Level, player.Level, true, discountLevel);

                    if (!isEtherealItem)
                    {
                        // Essence array index i maps to EssenceType i + 1, the same mapping
                        // CreateBoosterRecommendation uses.
                        for (int essenceIndex = 0; essenceIndex < player.Essences.Length; essenceIndex++)
                        {
                            EssenceType essenceType = (EssenceType)(essenceIndex + 1);
                            // Light essence is only offered for items below level 100. The other
                            // essences are offered only while the item is not Legendary.
                            if ((essenceType == EssenceType.Light && item.Level < 100) ||
                                essenceType != EssenceType.Light && itemQuality != ItemQuality.Legendary)
                            {
                                if (player.Essences[essenceIndex].GetValue() >= craftingBuffPrice)
                                {
                                    // Essences are offered when the balance covers the buff price,
                                    // gold otherwise. A null result from the helper is added
                                    // anyway and ignored at selection time.
                                    itemRecommendations.Add(CreateEssenceCraftRecommendation(item, essenceType, levelDifference, global::Soulcraft.UI.RewardType.Essences));
                                }
                                else
                                {
                                    itemRecommendations.Add(CreateEssenceCraftRecommendation(item, essenceType, levelDifference, global::Soulcraft.UI.RewardType.Gold));
                                }
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    // The slot index is cast straight to EquipmentType, so the order of
                    // player.Items must match the enum values for vacant slots.
                    emptySpots.Add((EquipmentType)itemIndex);
                }

                // Also reached for vacant slots, because isEtherealItem stays false when no item
                // is equipped.
                if (!isEtherealItem)
                {
                    // Shop-refresh-recommendations
                    EquipmentType equipmentType = (EquipmentType)itemIndex;
                    // With free refreshes left, only the Xp-typed free variant is offered;
                    // otherwise both a soul-paid and a gold-paid refresh compete.
                    if (player.FreeRefreshCount > 0)
                    {
                        // The score range widens with the gap between the player's level and that
                        // category's store level.
                        itemRecommendations.Add(CreateRefreshRecommendation(equipmentType, player.Level - player.ItemStoreLevels[(int)equipmentType], RewardType.Xp));
                    }
                    else
                    {
                        itemRecommendations.Add(CreateRefreshRecommendation(equipmentType, player.Level - player.ItemStoreLevels[(int)equipmentType], RewardType.Soul));
                        itemRecommendations.Add(CreateRefreshRecommendation(equipmentType, player.Level - player.ItemStoreLevels[(int)equipmentType], RewardType.Gold));
                    }
                }

                // True only when an item was equipped, given the -100 sentinel above.
                if (levelDifference > -100)
                {
                    itemRecommendations.Add(CreateEmptyItemRecommendation((EquipmentType)itemIndex, levelDifference));
                }
            }
            foreach (EquipmentType type in emptySpots)
            {
                List<Item> compatibleItems = new List<Item>();
                // Non-goldmembers only see odd-level shop items; goldmembers see every item of the
                // slot's type.
                foreach (Item item in player.ShopItems)
                {
                    if (item.Type == type)
                    {
                        if (isGoldmember || item.Level % 2 != 0)
                        {
                            compatibleItems.Add(item);
                        }
                    }
                }
                // highestModifier and highestLevel are tracked separately, because shop items are
                // judged either by their first buff's modifier or by their level, depending on how
                // they compare to the equipped item.
                float highestModifier = -1;
                int highestLevel = -1;
                Item bestItem = null;
                int neededLevel = 0;
                foreach (Item shopItem in compatibleItems)
                {
                    // The equipped item is the same on every pass of this loop; for slots taken
                    // from the null branch above it is null.
                    Item equippedItem = player.Items[(int)type];
                    if (equippedItem != null)
                    {
                        // Required improvement factor. Example: equipped item with 3 buffs, shop
                        // item with 1 gives buffDifference 2 and multiplier 1.1 + 0.1 = 1.2, so
                        // the shop's first modifier must reach 120% of the equipped one.
                        float neededMultiplier = 1.1f;
                        int buffDifference = equippedItem.BuffList.Count - shopItem.BuffList.Count;
                        if (buffDifference > 0)
                        {
                            neededMultiplier += 0.05f * buffDifference;
                        }

                        // When both first buffs have the same runtime type, the modifiers are
                        // compared. Otherwise the shop item has to be at least 5 levels above the
                        // equipped item and above any level already accepted.
                        if (shopItem.BuffList[0].GetType() == equippedItem.BuffList[0].GetType())
                        {
                            if (shopItem.BuffList[0].Modifier >= equippedItem.BuffList[0].Modifier * neededMultiplier && shopItem.BuffList[0].Modifier > highestModifier)
                            {
                                highestModifier = shopItem.BuffList[0].Modifier;
                                bestItem = shopItem;
                                neededLevel = shopItem.Level;
                            }
                        }
                        else if (shopItem.Level >= equippedItem.Level + 5 && shopItem.Level > highestLevel)
                        {
                            highestLevel = shopItem.Level;
                            bestItem = shopItem;
                            neededLevel = shopItem.Level;
                        }
                    }
                    else if (shopItem.BuffList[0].Modifier > highestModifier)
                    {
                        // Vacant slot: every shop item that beats the best modifier seen so far
                        // adds its own empty-slot recommendation right away, and bestItem is reset
                        // so nothing more is added after the loop.
                        highestModifier = shopItem.BuffList[0].Modifier;
                        bestItem = shopItem;
                        itemRecommendations.Add(CreateEmptySlotRecommendation(bestItem, player.Level));
                        bestItem = null;
                    }
                }
                // bestItem is the last shop item that beat its own running maximum. Either test
                // can replace an earlier winner, because the two maxima are not compared with each
                // other.
                if (bestItem != null)
                {
                    // Example: a player at level 20 and a chosen shop item at level 15 give 5, so
                    // a weapon's score is drawn from RandomFloat(4, 9) in
                    // CreateItemRecommendation.
                    int levelDifference = player.Level - neededLevel;
                    itemRecommendations.Add(CreateItemRecommendation(bestItem, levelDifference));
                }
            }

            // Elixir Recommendations
            float probability = -1f;
            // Boosters are only offered while none is equipped, and only for potion counts 1 to 5.
            bool anyBoosterEquipped = player.IsAnyBoosterEquipped;
            // Only counts 0 to 5 have cases. Lower counts favour buying potions with higher score
            // ranges, and higher counts shift toward boosters. Any other count adds nothing here.
            switch (player.Potions)
            {
                case 0:
                    {
                        probability = RandomHelper.RandomFloat(7f, 10f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionPack, probability));

                        probability = RandomHelper.RandomFloat(7f, 9f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionSouls, probability));

                        probability = RandomHelper.RandomFloat(8f, 10f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.DoublePotionSouls, probability));

                        break;
                    }
                case 1:
                    {
                        probability = RandomHelper.RandomFloat(6f, 9f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionPack, probability));

                        probability = RandomHelper.RandomFloat(6f, 8f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionSouls, probability));

                        probability = RandomHelper.RandomFloat(4f, 8f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionGold, probability));

                        probability = RandomHelper.RandomFloat(7f, 10f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.DoublePotionSouls, probability));

                        // Offers a booster bought with an essence the player can already afford.
                        if (!anyBoosterEquipped)
                        {
                            probability = RandomHelper.RandomFloat(4f, 8f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, true, probability));
                        }
                        break;
                    }
                case 2:
                    {
                        probability = RandomHelper.RandomFloat(3f, 7f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionPack, probability));

                        probability = RandomHelper.RandomFloat(5f, 10f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionSouls, probability));

                        probability = RandomHelper.RandomFloat(4f, 9f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionGold, probability));

                        probability = RandomHelper.RandomFloat(4f, 8f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.DoublePotionSouls, probability));

                        if (!anyBoosterEquipped)
                        {
                            probability = RandomHelper.RandomFloat(4f, 9f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, true, probability));
                        }
                        break;
                    }
                case 3:
                    {
                        probability = RandomHelper.RandomFloat(3f, 7f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionSouls, probability));

                        probability = RandomHelper.RandomFloat(4f, 8f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionGold, probability));

                        probability = RandomHelper.RandomFloat(3f, 6f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.DoublePotionSouls, probability));

                        if (!anyBoosterEquipped)
                        {
                            probability = RandomHelper.RandomFloat(5f, 9f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, true, probability));

                            probability = RandomHelper.RandomFloat(3f, 7f);
                            // The second booster candidate is the gold variant, which uses an
                            // essence the player cannot afford.
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, false, probability));
                        }
                        break;
                    }
                case 4:
                    {
                        probability = RandomHelper.RandomFloat(2f, 6f);
                        elixirRecommendations.Add(new Recommendation(RecommendationType.PotionGold, probability));

                        if (!anyBoosterEquipped)
                        {
                            probability = RandomHelper.RandomFloat(5f, 9f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, true, probability));

                            probability = RandomHelper.RandomFloat(4f, 6f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, false, probability));
                        }
                        break;
                    }
                case 5:
                    {
                        if (!anyBoosterEquipped)
                        {
                            probability = RandomHelper.RandomFloat(5f, 9f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, true, probability));

                            probability = RandomHelper.RandomFloat(3f, 6f);
                            elixirRecommendations.Add(CreateBoosterRecommendation(player, false, probability));
                        }
                        break;
                    }
            }

            // Returns null for counts other than 2 to 5. For 0 to 5 the list therefore holds at
            // least one non-null candidate, since each case or this call adds one.
            elixirRecommendations.Add(CreateEmptyElixirRecommendation(player.Potions));

            // Find the recommendations with the highest probabilities
            Recommendation itemRecommendation = null;
            // Starting at -1 lets any non-null candidate with a score above -1 win. The strict >
            // means the earliest of several equal scores is kept.
            probability = -1f;
            foreach (Recommendation recommendation in itemRecommendations)
            {
                if (recommendation != null && recommendation.Probability > probability)
                {
                    itemRecommendation = recommendation;
                    probability = recommendation.Probability;
                }
            }
            Recommendation elixirRecommendation = null;
            probability = -1f;
            foreach (Recommendation recommendation in elixirRecommendations)
            {
                if (recommendation != null && recommendation.Probability > probability)
                {
                    elixirRecommendation = recommendation;
                    probability = recommendation.Probability;
                }
            }

            // CreateRecommendationTiles reads Type on both picks directly, so each list needs a
            // non-null candidate with a score above -1 to reach that call.
            return CreateRecommendationTiles(player, tileCache, itemRecommendation, elixirRecommendation, ref receipt);
        }
        /// <summary>
        /// Scores a shop item that beats the equipped one. The base is 4 for weapon and amulet, 3
        /// for armor and 2 for boots, helmet and secondary gem. The draw then runs up to base plus
        /// the level gap, so older equipped gear pushes the score higher. A null item gives null.
        /// </summary>
        private static Recommendation CreateItemRecommendation(Item item, int levelDifference)
        {
            if (item != null)
            {
                float probability = 0;
                switch (item.Type)
                {
                    case EquipmentType.Weapon:
                    case EquipmentType.Amulet:
                        probability = 4;
                        break;
                    case EquipmentType.Boots:
                    case EquipmentType.Helmet:
                    case EquipmentType.SecondaryGem:
                        probability = 2;
                        break;
                    case EquipmentType.Armor:
                        probability = 3;
                        break;
                }

                // Example: armor with levelDifference 4 draws from RandomFloat(3, 7).
                probability = RandomHelper.RandomFloat(probability, probability + levelDifference);
                return new Recommendation(RecommendationType.Item, probability, item);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Scores a shop item for a vacant slot. The base is 5 for armor, 4 for weapon, amulet,
        /// boots and helmet, and 3 for secondary gem, with the range widened by the player's level.
        /// item must be non-null because its Type is read at once.
        /// </summary>
        private static Recommendation CreateEmptySlotRecommendation(Item item, int playerLevel)
        {
            float probability = 0;
            switch (item.Type)
            {
                case EquipmentType.Weapon:
                case EquipmentType.Amulet:
                case EquipmentType.Boots:
                case EquipmentType.Helmet:
                    probability = 4;
                    break;
                case EquipmentType.Armor:
                    probability = 5;
                    break;
                case EquipmentType.SecondaryGem:
                    probability = 3;
                    break;
            }

            // Example: a level 30 player and a helmet give RandomFloat(4, 34), so vacant slots of
            // high-level players tend to outrank other candidates.
            probability = RandomHelper.RandomFloat(probability, probability + playerLevel);
            return new Recommendation(RecommendationType.Item, probability, item);
        }

        /// <summary>
        /// Scores crafting a buff onto an equipped item with one essence. The base is 6 or 5 for
        /// weapon and amulet and 5 or 4 for the other listed slots, the higher value applying when
        /// essences are affordable. The lower bound drops by the level gap, and a non-positive draw
        /// returns null.
        /// </summary>
        private static RecommendationItem CreateEssenceCraftRecommendation(Item item, EssenceType essenceType, int levelDifference, RewardType type)
        {
            float probability = -1f;
            float baseAbsoluteProbability = -1f;
            switch (item.Type)
            {
                case EquipmentType.Weapon:
                case EquipmentType.Amulet:
                    baseAbsoluteProbability = type == RewardType.Essences ? 6f : 5f;
                    break;
                case EquipmentType.Boots:
                case EquipmentType.Armor:
                case EquipmentType.Helmet:
                case EquipmentType.SecondaryGem:
                    baseAbsoluteProbability = type == RewardType.Essences ? 5f : 4f;
                    break;
            }

            // Example: a weapon crafted with essences and levelDifference 3 draws from
            // RandomFloat(3, 6). With levelDifference 10 the range becomes -4 to 6, so a null
            // result gets more likely as the item falls behind.
            probability = RandomHelper.RandomFloat(baseAbsoluteProbability - levelDifference, baseAbsoluteProbability);
            if (probability > 0)
            {
                if (type == RewardType.Essences)
                {
                    return new RecommendationItem(RecommendationType.CraftEssences, probability, essenceType, item);
                }
                else
                {
                    return new RecommendationItem(RecommendationType.CraftGold, probability, essenceType, item);
                }
            }

            return null;
        }
        /// <summary>
        /// Scores refreshing a shop category. Any type other than Gold or Soul, which is Xp from
        /// Get, counts as a free refresh. Bases are 4 or 3 for weapon and amulet, 3 for armor and 2
        /// for boots, helmet and secondary gem, and only weapon and amulet separate soul from gold.
        /// </summary>
        private static Recommendation CreateRefreshRecommendation(EquipmentType itemType, int levelDifference, RewardType type)
        {
            float probability = -1f;
            float baseAbsoluteProbability = -1f;
            bool isFreeRefresh = type != RewardType.Gold && type != RewardType.Soul;
            switch (itemType)
            {
                case EquipmentType.Weapon:
                case EquipmentType.Amulet:
                    if (type == RewardType.Soul)
                    {
                        baseAbsoluteProbability = 4f;
                    }
                    else if (type == RewardType.Gold)
                    {
                        baseAbsoluteProbability = 3f;
                    }
                    else
                    {
                        baseAbsoluteProbability = 3f;
                    }
                    break;
                case EquipmentType.Boots:
                    if (type == RewardType.Soul)
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    else if (type == RewardType.Gold)
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    else
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    break;
                case EquipmentType.Armor:
                    if (type == RewardType.Soul)
                    {
                        baseAbsoluteProbability = 3f;
                    }
                    else if (type == RewardType.Gold)
                    {
                        baseAbsoluteProbability = 3f;
                    }
                    else
                    {
                        baseAbsoluteProbability = 3f;
                    }
                    break;
                case EquipmentType.Helmet:
                case EquipmentType.SecondaryGem:
                    if (type == RewardType.Soul)
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    else if (type == RewardType.Gold)
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    else
                    {
                        baseAbsoluteProbability = 2f;
                    }
                    break;
            }

            // Example: an armor category with the player at 30 and the store at 25 draws from
            // RandomFloat(3, 8). A non-positive draw returns null, and the equipment type rides
            // along as the payload read by the tile builder.
            probability = RandomHelper.RandomFloat(baseAbsoluteProbability, baseAbsoluteProbability + levelDifference);
            if (probability > 0)
            {
                if (isFreeRefresh)
                {
                    return new Recommendation(RecommendationType.ShopRefreshFree, probability, itemType);
                }
                else
                {
                    if (type == RewardType.Soul)
                    {
                        return new Recommendation(RecommendationType.ShopRefreshSouls, probability, itemType);
                    }
                    else
                    {
                        return new Recommendation(RecommendationType.ShopRefreshGold, probability, itemType);
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Proposes a booster for one random essence. With buyForEssences the essence comes from
        /// those whose balance covers the booster price; otherwise it comes from those that do not,
        /// as a gold purchase. It returns null when the chosen group is empty, and the caller's
        /// probability is used unchanged.
        /// </summary>
        private static Recommendation CreateBoosterRecommendation(BasePlayer player, bool buyForEssences, float probability)
        {
            List<EssenceType> affordableEssences = new List<EssenceType>();
            List<EssenceType> unaffordableEssences = new List<EssenceType>();

            var craftingCost = BoosterHelper.GetEssenceBoosterPrice(player);
            for (int essenceIndex = 0; essenceIndex < player.Essences.Length; essenceIndex++)
            {
                // Essence index i stands for EssenceType i + 1, matching the mapping in Get.
                if (player.Essences[essenceIndex] >= craftingCost)
                {
                    affordableEssences.Add((EssenceType)(essenceIndex + 1));
                }
                else
                {
                    unaffordableEssences.Add((EssenceType)(essenceIndex + 1));
                }
            }

            if (buyForEssences)
            {
                if (affordableEssences.Count > 0)
                {
                    // The random integer is used as an index into the chosen list, so a
                    // single-entry list always yields that entry.
                    int essenceTypeIndex = RandomHelper.RandomInt(affordableEssences.Count);
                    EssenceType essence = affordableEssences[essenceTypeIndex];
                    return new Recommendation(RecommendationType.BoosterEssences, probability, essence);
                }
            }
            else
            {
                if (unaffordableEssences.Count > 0)
                {
                    int essenceTypeIndex = RandomHelper.RandomInt(unaffordableEssences.Count);
                    EssenceType type = unaffordableEssences[essenceTypeIndex];
                    return new Recommendation(RecommendationType.BoosterGold, probability, type);
                }
            }
            return null;
        }
        /// <summary>
        /// Scores "keep the current item" for an occupied slot. The base is 5 for weapon and amulet
        /// and 4 for the other listed slots, with the lower bound at base - 1 - levelDifference, so
        /// the option loses weight as the equipped item falls behind the player.
        /// </summary>
        private static Recommendation CreateEmptyItemRecommendation(EquipmentType type, int levelDifference)
        {
            float probability = -1f;
            float baseAbsoluteProbability = -1f;
            switch (type)
            {
                case EquipmentType.Weapon:
                case EquipmentType.Amulet:
                    baseAbsoluteProbability = 5f;
                    break;
                case EquipmentType.Boots:
                case EquipmentType.Armor:
                case EquipmentType.Helmet:
                case EquipmentType.SecondaryGem:
                    baseAbsoluteProbability = 4f;
                    break;
            }

            // Example: a helmet at the player's level draws from RandomFloat(3, 4). With a gap of
            // 5 the range is -2 to 4, and any draw of 0 or less returns null.
            probability = RandomHelper.RandomFloat(baseAbsoluteProbability - 1 - levelDifference, baseAbsoluteProbability);
            if (probability > 0)
            {
                return new Recommendation(RecommendationType.NoItem, probability, type);
            }

            return null;
        }
        /// <summary>
        /// Scores skipping elixirs: 3 to 7 for 2 potions, 4 to 9 for 3, 5 to 10 for 4 or 5. Any
        /// other count keeps -1 and returns null.
        /// </summary>
        private static Recommendation CreateEmptyElixirRecommendation(int amount)
        {
            float probability = -1f;
            switch (amount)
            {
                case 2:
                    {
                        probability = RandomHelper.RandomFloat(3, 7);
                        break;
                    }
                case 3:
                    {
                        probability = RandomHelper.RandomFloat(4, 9);
                        break;
                    }
                case 4:
                case 5:
                    {
                        probability = RandomHelper.RandomFloat(5, 10);
                        break;
                    }
            }
            if (probability >= 0)
            {
                return new Recommendation(RecommendationType.NoElixir, probability);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the tile list in display order: an optional to-be-sold inventory item, then the
        /// tile for the item-side pick, then the tile for the elixir pick. Each tile's cost goes
        /// into a receipt created fresh here, so earlier receipt contents are dropped.
        /// </summary>
        private static List<BaseTile> CreateRecommendationTiles(BasePlayer player, TileCache<BaseTile> tileCache,
            Recommendation itemRecommendation, Recommendation elixirRecommendation, ref RecommendationReceipt receipt)
        {
            receipt = new RecommendationReceipt();
            List<BaseTile> tiles = new List<BaseTile>();
            bool isItemRecommendation = false;
            // A buy recommendation is handled here; every other item-side type falls through to
            // the switch below via isItemRecommendation.
            if (itemRecommendation.Type == RecommendationType.Item)
            {
                Item item = itemRecommendation.GetRecommendation<Item>();
                if (item != null)
                {
                    // When the inventory holds 7 or more items of the new item's type, the
                    // lowest-level one is offered for sale alongside the purchase.
                    List<Item> sameTypeItems = player.Inventory.ItemList.FindAll(inventoryItem => inventoryItem.Type == item.Type);
                    if (sameTypeItems.Count >= 7)
                    {
                        // minLevel starts at 100, so only items below level 100 can be chosen. If
                        // all same-type items are at 100 or above, no sell tile is added.
                        int minLevel = 100;
                        Item oldestItem = null;
                        foreach (Item sameTypeItem in sameTypeItems)
                        {
                            if (sameTypeItem.Level < minLevel)
                            {
                                minLevel = sameTypeItem.Level;
                                oldestItem = sameTypeItem;
                            }
                        }
                        if (oldestItem != null)
                        {
                            ItemTile oldTile = tileCache.Get<ItemTile>();
                            oldTile.ToBeSold = true;
                            oldTile.Item = oldestItem;
                            tiles.Add(oldTile);
                        }
                    }
                }

                ItemTile itemTile = tileCache.Get<ItemTile>();
                itemTile.Item = item;
                // A permanent item discount on the account halves the tile's discount factor, and
                // Refresh is called so the prices read below reflect it.
                if (Program.RootScene.AccountData.PermanentItemDiscountLevel > 0)
                {
                    itemTile.DiscountFactor /= 2;
                    itemTile.Refresh();
                }
                tiles.Add(itemTile);
                // Souls are charged when the player has enough, otherwise the gold price is
                // recorded instead.
                if (player.Souls >= itemTile.SoulPrice)
                {
                    receipt.Add(global::Soulcraft.UI.RewardType.Soul, itemTile.SoulPrice);
                }
                else
                {
                    receipt.Add(global::Soulcraft.UI.RewardType.Gold, itemTile.GoldPrice);
                }
                isItemRecommendation = true;
            }

            if (!isItemRecommendation)
            {
                Item itemToCraft = null;
                // Light is the fallback essence when the recommendation is not a
                // RecommendationItem carrying an item reference.
                EssenceType essenceType = EssenceType.Light;
                switch (itemRecommendation.Type)
                {
                    case RecommendationType.CraftEssences:
                        {
                            if (itemRecommendation is RecommendationItem && ((RecommendationItem)itemRecommendation).ItemReference != null)
                            {
                                itemToCraft = ((RecommendationItem)itemRecommendation).ItemReference;
                                essenceType = ((RecommendationItem)itemRecommendation).GetRecommendation<EssenceType>();
                                itemToCraft.Type.ToString();
                            }
                            CraftItemTile essenceCraftTile = tileCache.Get<CraftItemTile>();
                            essenceCraftTile.UseGold = false;
                            if (itemToCraft != null)
                            {
                                essenceCraftTile.ItemToCraft = itemToCraft;
                            }
                            essenceCraftTile.CraftingEssence = essenceType;
                            essenceCraftTile.Refresh();
                            tiles.Add(essenceCraftTile);
                            // Essence crafting records only the essence cost; the gold variant
                            // below records both gold and essence prices.
                            receipt.Add(global::Soulcraft.UI.RewardType.Essences, essenceCraftTile.EssencePrice, essenceType);
                            break;
                        }
                    case RecommendationType.CraftGold:
                        {
                            if (itemRecommendation is RecommendationItem && ((RecommendationItem)itemRecommendation).ItemReference != null)
                            {
                                itemToCraft = ((RecommendationItem)itemRecommendation).ItemReference;
                                essenceType = ((RecommendationItem)itemRecommendation).GetRecommendation<EssenceType>();
                                itemToCraft.Type.ToString();
                            }
                            CraftItemTile goldCraftTile = tileCache.Get<CraftItemTile>();
                            goldCraftTile.UseGold = true;
                            if (itemToCraft != null)
                            {
                                goldCraftTile.ItemToCraft = itemToCraft;
                            }
                            goldCraftTile.CraftingEssence = essenceType;
                            goldCraftTile.Refresh();
                            tiles.Add(goldCraftTile);
                            receipt.Add(global::Soulcraft.UI.RewardType.Gold, goldCraftTile.GoldPrice);
                            receipt.Add(global::Soulcraft.UI.RewardType.Essences, goldCraftTile.EssencePrice, essenceType);
                            break;
                        }
                    case RecommendationType.ShopRefreshFree:
                        {
                            // A free refresh adds nothing to the receipt.
                            ShopRefreshTile shopRefreshTile = tileCache.Get<ShopRefreshTile>();
                            shopRefreshTile.ResourceNeeded = RewardType.Xp;
                            shopRefreshTile.ShopCategory = itemRecommendation.GetRecommendation<EquipmentType>();
                            shopRefreshTile.Refresh();
                            tiles.Add(shopRefreshTile);
                            break;
                        }
                    case RecommendationType.ShopRefreshSouls:
                        {
                            ShopRefreshTile shopRefreshTile = tileCache.Get<ShopRefreshTile>();
                            shopRefreshTile.ResourceNeeded = RewardType.Soul;
                            shopRefreshTile.ShopCategory = itemRecommendation.GetRecommendation<EquipmentType>();
                            // The soul price depends on player level and the remaining free
                            // refresh count, and it is set before Refresh so the tile shows it.
                            shopRefreshTile.SoulsPrice = ShopHelper.GetShopRefreshSoulsCost(player.Level, player.FreeRefreshCount);
                            shopRefreshTile.Refresh();
                            tiles.Add(shopRefreshTile);
                            receipt.Add(global::Soulcraft.UI.RewardType.Soul, shopRefreshTile.SoulsPrice);
                            break;
                        }
                    case RecommendationType.ShopRefreshGold:
                        {
                            ShopRefreshTile shopRefreshTile = tileCache.Get<ShopRefreshTile>();
                            shopRefreshTile.ResourceNeeded = RewardType.Gold;
                            shopRefreshTile.ShopCategory = itemRecommendation.GetRecommendation<EquipmentType>();
                            shopRefreshTile.GoldPrice = ShopHelper.RefreshCost;
                            shopRefreshTile.Refresh();
                            tiles.Add(shopRefreshTile);
                            receipt.Add(global::Soulcraft.UI.RewardType.Gold, shopRefreshTile.GoldPrice);
                            break;
                        }
                    case RecommendationType.NoItem:
                        {
                            // Keeping the current item produces an explanatory tile with no cost.
                            RecommendationTile noTile = tileCache.Get<RecommendationTile>();
                            noTile.Category = RewardType.Item;
                            noTile.UsePlainExplanation = false;
                            noTile.ShowDetailsButton = false;
                            tiles.Add(noTile);
                            break;
                        }
                }
            }

            // Any elixir-side type without a case, such as a null-free but unmatched type, adds no
            // tile and no receipt entry.
            switch (elixirRecommendation.Type)
            {
                case RecommendationType.PotionPack:
                    {
                        PotionPackTile tile = tileCache.Get<PotionPackTile>();
                        // The potion pack tile is initialised before its gold price is read for
                        // the receipt.
                        tile.InitializeCustomElements();
                        tile.ShowDetailsButton = false;
                        tiles.Add(tile);
                        receipt.Add(global::Soulcraft.UI.RewardType.Gold, tile.GoldPrice);
                        break;
                    }
                case RecommendationType.PotionSouls:
                    {
                        PackagePotionTile tile = tileCache.Get<PackagePotionTile>();
                        // PotionAmount and ResourceNeeded decide which price the tile exposes; the
                        // receipt reads SoulPrice or GoldPrice to match.
                        tile.PotionAmount = 1;
                        tile.ResourceNeeded = RewardType.Soul;
                        tile.ShowDetailsButton = false;
                        tiles.Add(tile);
                        receipt.Add(global::Soulcraft.UI.RewardType.Soul, tile.SoulPrice);
                        break;
                    }
                case RecommendationType.PotionGold:
                    {
                        PackagePotionTile tile = tileCache.Get<PackagePotionTile>();
                        tile.PotionAmount = 1;
                        tile.ResourceNeeded = RewardType.Gold;
                        tile.ShowDetailsButton = false;
                        tiles.Add(tile);
                        receipt.Add(global::Soulcraft.UI.RewardType.Gold, tile.GoldPrice);
                        break;
                    }
                case RecommendationType.DoublePotionSouls:
                    {
                        PackagePotionTile tile = tileCache.Get<PackagePotionTile>();
                        tile.PotionAmount = 2;
                        tile.ResourceNeeded = RewardType.Soul;
                        tile.ShowDetailsButton = false;
                        tiles.Add(tile);
                        receipt.Add(global::Soulcraft.UI.RewardType.Soul, tile.SoulPrice);
                        break;
                    }
                case RecommendationType.BoosterEssences:
                    {
                        EssenceType essenceType = elixirRecommendation.GetRecommendation<EssenceType>();
                        BoosterRecommendationTile tile = tileCache.Get<BoosterRecommendationTile>();
                        tile.ResourceNeeded = RewardType.Essences;
                        // CraftingCost uses the same booster price that
                        // CreateBoosterRecommendation compared the balances against, and Refresh
                        // runs before the prices are read.
                        tile.CraftingCost = BoosterHelper.GetEssenceBoosterPrice(player);
                        tile.Type = essenceType;
                        tile.Refresh();
                        tiles.Add(tile);
                        receipt.Add(global::Soulcraft.UI.RewardType.Essences, tile.EssencePrice, essenceType);
                        receipt.Add(global::Soulcraft.UI.RewardType.Gold, tile.GoldPrice);
                        break;
                    }
                case RecommendationType.BoosterGold:
                    {
                        EssenceType essenceType = elixirRecommendation.GetRecommendation<EssenceType>();
                        BoosterRecommendationTile tile = tileCache.Get<BoosterRecommendationTile>();
                        tile.ResourceNeeded = RewardType.Gold;
                        tile.CraftingCost = BoosterHelper.GetEssenceBoosterPrice(player);
                        tile.Type = essenceType;
                        tile.Refresh();
                        tiles.Add(tile);
                        // The gold booster records the full crafting cost in essence alongside the
                        // gold price, while the essence booster above records the tile's
                        // EssencePrice.
                        receipt.Add(global::Soulcraft.UI.RewardType.Essences, tile.CraftingCost, essenceType);
                        receipt.Add(global::Soulcraft.UI.RewardType.Gold, tile.GoldPrice);
                        break;
                    }
                case RecommendationType.NoElixir:
                    {
                        // Skipping elixirs produces a cost-free explanatory tile under the booster
                        // category.
                        RecommendationTile noTile = tileCache.Get<RecommendationTile>();
                        noTile.Category = RewardType.Booster;
                        noTile.UsePlainExplanation = false;
                        noTile.ShowDetailsButton = false;
                        tiles.Add(noTile);
                        break;
                    }
            }

            return tiles;
        }
    }
}
