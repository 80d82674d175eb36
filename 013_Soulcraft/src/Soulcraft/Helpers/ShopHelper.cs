/*
 * Prices and fills the player's shop, builds a per-player equipment offer, rolls mystery-chest
 * bonus rewards, and tells whether the current date falls in the Easter or Christmas season.
 * Prices are held as SecureLong values and mostly scale with the player's level or an upgrade
 * level. Shop slots are refilled through RefreshPlayerShop, which CheckShopItems calls for each
 * shop category left without an item. CreateBonusCard picks a reward index from RandomValues and
 * hands it to CreateBonus. CreateBonus swaps the caller's tile for a cloned reward tile and grants
 * the reward to the player or account right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.Helpers
{
    public static class ShopHelper
    {
        /// <summary>
        /// Weights for CreateBonusCard's roll; the chosen index is cast straight to RewardType, so
        /// their order follows that enum, and index 3 has weight zero and is remapped to Soul
        /// anyway.
        /// </summary>
        public static readonly float[] RandomValues = { 30, 25, 10, 0, 10, 25 };

        /// <summary>
        /// Multiplied by the player's level for both the chest gold price and the gold bonus base,
        /// so level 10 gives 20.
        /// </summary>
        private static readonly SecureLong ChestGoldPriceFactor = 2;

        public static readonly SecureLong CharacterCreationCosts = new SecureLong(150);

        /// <summary>
        /// The item slots that have a shop.
        /// </summary>
        private static readonly EquipmentType[] ShopCategories =
        {
            EquipmentType.Weapon, EquipmentType.Amulet, EquipmentType.Boots,
            EquipmentType.Armor, EquipmentType.Helmet, EquipmentType.SecondaryGem,
        };

        /// <summary>
        /// Gold a shop refresh costs once the free refreshes are used up.
        /// </summary>
        public static readonly SecureLong RefreshCost = new SecureLong(5);

        private static readonly SecureLong PermanentBoostGoldPrice = new SecureLong(100);
        private static readonly SecureLong PotionWellCost = new SecureLong(10);
        private static readonly SecureLong PermanentDiscountPricePerLevel = new SecureLong(50);

        public static SecureLong GetPermanentBoostGoldPrice()
        {
            return PermanentBoostGoldPrice;
        }

        public static SecureLong GetPotionWellCost()
        {
            return PotionWellCost;
        }

        /// <summary>
        /// Gold for the given level of the permanent item discount; each level costs more.
        /// </summary>
        public static SecureLong GetPermanentItemDiscountPrice(int level)
        {
            // Linear in level: level 3 costs 3 * 50 = 150 gold, and the crafting discount below
            // uses the same per-level price.
            return level * PermanentDiscountPricePerLevel;
        }

        /// <summary>
        /// Gold for the given level of the permanent crafting discount; each level costs more.
        /// </summary>
        public static SecureLong GetPermanentCraftingDiscountPrice(int level)
        {
            return level * PermanentDiscountPricePerLevel;
        }

        /// <summary>
        /// Souls a shop refresh costs; nothing while free refreshes are left.
        /// </summary>
        public static SecureLong GetShopRefreshSoulsCost(int playerLevel, int freeRefreshCount)
        {
            // Any positive free count makes the refresh cost nothing; otherwise the price comes
            // from ItemHelper.GetItemSoulPrice with a fixed 5 and the player's level.
            return freeRefreshCount > 0 ? 0 : ItemHelper.GetItemSoulPrice(5, playerLevel);
        }

        /// <summary>
        /// Replaces the shop items of one slot by a new one of about the player's level.
        /// </summary>
        public static void RefreshPlayerShop(BasePlayer player, EquipmentType category, bool useLevelQuality)
        {
            // Walks backwards so RemoveAt does not shift items that are still to be checked; every
            // item of the category is dropped, not just one.
            for (int i = player.ShopItems.Count - 1; i >= 0; i--)
            {
                if (player.ShopItems[i].Type == category)
                {
                    player.ShopItems.RemoveAt(i);
                }
            }

            // The item level comes from RandomInt(player.Level, player.Level + 2), so the new item
            // sits at or a little above the player.
            Item item = ItemHelper.CreateItem(RandomHelper.RandomInt(player.Level, player.Level + 2), player.Level,
                player.Race, category, true, useLevelQuality);
            // When creation yields null the category stays empty, and the next CheckShopItems call
            // tries again.
            if (item != null)
            {
                player.ShopItems.Add(item);
            }
        }

        /// <summary>
        /// Refreshes the shops of the slots that have no item left; true if one was refreshed.
        /// </summary>
        public static bool CheckShopItems(BasePlayer player)
        {
            bool refreshed = false;
            // Only the six ShopCategories are checked; other equipment types in the shop list
            // never trigger a refresh.
            foreach (EquipmentType category in ShopCategories)
            {
                if (!player.ShopItems.Any(item => item.Type == category))
                {
                    RefreshPlayerShop(player, category, true);
                    refreshed = true;
                }
            }

            return refreshed;
        }

        public static SecureLong GetChestGoldPrice(int playerLevel)
        {
            return playerLevel * ChestGoldPriceFactor;
        }

        public static void CreateSarielsOffer(BasePlayer player)
        {
            // An existing offer is dropped once the player owns it, either in the inventory or
            // equipped in its own slot, since player.Items is indexed by EquipmentType.
            Item offerItem = player.SarielsItemOffer;
            if (offerItem != null)
            {
                if (player.Inventory.ItemList.Contains(offerItem) || (offerItem == player.Items[(int)offerItem.Type]))
                    offerItem = null;
            }

            // -1 marks that no slot has been looked at yet; an empty slot counts as level 0, which
            // beats any equipped item of positive level.
            int weakestLevel = -1;
            EquipmentType weakestItemType = EquipmentType.Invalid;

            for (int i = 0; i < player.Items.Length; i++)
            {
                if (i == (int)EquipmentType.Potion
                    || i == (int)EquipmentType.Invalid)
                    continue;

                if (player.Items[i] == null)
                {
                    weakestLevel = 0;
                    weakestItemType = (EquipmentType)i;
                }
                else if (weakestLevel < 0 || player.Items[i].Level < weakestLevel)
                {
                    weakestLevel = player.Items[i].Level;
                    weakestItemType = player.Items[i].Type;
                }
            }

            // A second pass gathers every slot that ties: empty slots plus items at weakestLevel.
            // With Weapon at 5 and Boots and Helmet at 3, weakestLevel is 3, and both Boots and
            // Helmet are collected.
            var weakestItemTypes = new List<EquipmentType>();
            for (int i = 0; i < player.Items.Length; i++)
            {
                if (i == (int)EquipmentType.Potion || i == (int)EquipmentType.Invalid)
                    continue;

                if (player.Items[i] == null)
                {
                    weakestItemTypes.Add((EquipmentType)i);
                }
                else if (player.Items[i].Level == weakestLevel)
                {
                    weakestItemTypes.Add(player.Items[i].Type);
                }
            }

            // With a single candidate the type found by the first pass is kept; with several, one
            // is drawn at random, such as Boots or Helmet above.
            if (weakestItemTypes.Count > 1)
            {
                weakestItemType = weakestItemTypes[RandomHelper.RandomInt(weakestItemTypes.Count)];
            }

            // weakestLevel stays -1 only when no slot besides Potion and Invalid was checked; then
            // the earlier offer, or null if it was dropped, is kept.
            if (weakestLevel >= 0 && weakestItemType != EquipmentType.Potion && weakestItemType != EquipmentType.Invalid)
            {
                offerItem = ItemHelper.CreateItem(RandomHelper.RandomInt(player.Level, player.Level + 2), player.Level,
                    player.Race, weakestItemType, true, true);
                if (offerItem != null)
                    offerItem.OfferType = OfferType.Active;
            }

            // Written back in every case, so a dropped offer is stored as null.
            player.SarielsItemOffer = offerItem;
        }

        public static void CreateBonusCard(ref BaseTile tile)
        {
            // GetProbabilityIndex draws an index weighted by RandomValues; a negative result gives
            // no bonus and leaves the tile untouched.
            var rewardType = RandomHelper.GetProbabilityIndex(RandomValues);

            // No bonus
            if (rewardType == 3)
                rewardType = (int)RewardType.Soul;

            if (rewardType > -1)
            {
                CreateBonus(ref tile, (RewardType)rewardType);
            }
        }

        /// <summary>
        /// Replaces the caller's tile through ref and grants the reward at once, so showing the
        /// tile only reports what was already given.
        /// </summary>
        private static void CreateBonus(ref BaseTile tile, RewardType rewardType)
        {
            RootScene rootScene = Program.RootScene;
            if (rewardType == RewardType.Item)
            {
                tile = rootScene.GetClonedTile<BonusRewardItemTile>();
                // The item is one level above the player and goes into the inventory immediately;
                // the tile is made inactive and shows no details button.
                Item offerItem = ItemHelper.CreateItem(rootScene.Player.Level + 1, rootScene.Player.Level,
                    rootScene.Player.Race, true);
                (tile as BonusRewardItemTile).BonusItem = offerItem;
                if (rootScene.Player != null)
                    rootScene.Player.Inventory.AddItem(offerItem);
                tile.Active = false;
                tile.ShowDetailsButton = false;
                (tile as BonusRewardItemTile).IsMysteryChest = true;
            }
            else if (rewardType == RewardType.Essences)
            {
                tile = rootScene.GetClonedTile<EssenceEarnTile>();
                // Weights per essence kind are indexed from 0, while the EssenceType values used
                // here start at 1, hence the +1 and -1 below.
                var essencesChances = new System.Collections.Generic.List<int>();
                essencesChances.AddRange(new[] { 80, 250, 220, 250, 200 });
                var earnedEssences = new SecureLong[5];
                float factor = RandomHelper.RandomFloat(0.8f, 1.3f);
                // The base amount is the common crafting buff price at the player's level, scaled
                // by a random factor from 0.8 to 1.3. It is never allowed below the chest gold
                // price divided by ItemHelper.EssenceCost.
                int essenceAmount = (int)(ItemHelper.GetCraftingBuffPrice(ItemQuality.Common, rootScene.Player.Level, rootScene.Player.Level) * factor);
                int minAmount = (int)Math.Ceiling((double)((long)GetChestGoldPrice(rootScene.Player.Level) / (long)ItemHelper.EssenceCost));

                if (essenceAmount < minAmount)
                    essenceAmount = minAmount;

                // Each essence is rolled on its own, so the kinds spread by the weights;
                // earnedEssences counts them per kind for the tile, while TakeEssence receives
                // each one.
                for (int i = 0; i < essenceAmount; i++)
                {
                    var essenceType = (EssenceType)(RandomHelper.GetRandomValueWithFactors(essencesChances) + 1);
                    earnedEssences[(int)essenceType - 1] += 1;
                    rootScene.Player.TakeEssence(essenceType, 1);
                }
                (tile as EssenceEarnTile).EarnedEssences = earnedEssences;
            }
            else
            {
                // Gold, Potion, Soul and Xp share one tile type; only its title, value, picture
                // and colour differ.
                tile = rootScene.GetClonedTile<BonusRewardTile>();
                var bonusRewardTile = (tile as BonusRewardTile);
                bonusRewardTile.Active = false;
                bonusRewardTile.Selectable = true;
                bonusRewardTile.IsMysteryChest = true;
                switch (rewardType)
                {
                    case RewardType.Gold:
                        SecureLong goldPrice = rootScene.Player.Level * ChestGoldPriceFactor;
                        bonusRewardTile.Title = Localization.Get("tilehead_gold");
                        // At level 10 goldPrice is 20, so the bonus comes from RandomInt(21, 26);
                        // the gold goes to AccountData, not to the player.
                        bonusRewardTile.BonusValue = RandomHelper.RandomInt((int)goldPrice + 1, (int)goldPrice + 6);
                        bonusRewardTile.BonusPictureMaterialName = "ResultGold";
                        bonusRewardTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;

                        if (rootScene.AccountData != null)
                            rootScene.AccountData.Gold += bonusRewardTile.BonusValue;
                        break;
                    case RewardType.Potion:
                        bonusRewardTile.Title = Localization.Get("item_potion");
                        bonusRewardTile.BonusValue = (SecureLong)1;
                        bonusRewardTile.BonusPictureMaterialName = "PotionOne";
                        bonusRewardTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
                        if (rootScene.Player != null)
                            rootScene.Player.Potions += 1;
                        break;
                    case RewardType.Soul:
                        bonusRewardTile.Title = Localization.Get("tilehead_souls");
                        bonusRewardTile.BonusValue = ItemHelper.GetItemSoulPrice(RandomHelper.RandomInt(6, 8),
                            rootScene.Player.Level);
                        bonusRewardTile.BonusPictureMaterialName = "ResultSouls";
                        bonusRewardTile.DefaultMaterial.BlendColor = BaseTile.TileColor_GreenBlue;
                        if (rootScene.Player != null)
                            rootScene.Player.Souls += bonusRewardTile.BonusValue;
                        break;
                    case RewardType.Xp:
                        bonusRewardTile.Title = Localization.Get("tilehead_experience");
                        // Gives 15 to 20 percent of the experience between the previous and the
                        // current level thresholds, so a 1000 point gap yields 150 to 200.
                        bonusRewardTile.BonusValue =
                            (SecureLong)(RandomHelper.RandomFloat(0.15f, 0.2f) *
                            (UnitHelper.GetExperienceFromLevel(rootScene.Player.Level) -
                             UnitHelper.GetExperienceFromLevel(rootScene.Player.Level - 1)));
                        bonusRewardTile.BonusPictureMaterialName = "ResultXP";
                        bonusRewardTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Purple;
                        if (rootScene.Player != null)
                            rootScene.Player.TakeExperience((long)bonusRewardTile.BonusValue);
                        break;
                }

                // Only this branch asks for an account save; the Item and Essences branches do not
                // set the flag.
                rootScene.SaveAccountData = true;
            }
        }

        /// <summary>
        /// Computes Gregorian Easter Sunday with the well-known integer computus; j comes out as a
        /// day counted from the start of March.
        /// </summary>
        public static DateTime GetEasterSunday(int year)
        {
            int g = year % 19;
            int c = year / 100;
            int h = (c - c / 4 - (8 * c + 13) / 25 + 19 * g + 15) % 30;
            int i = h - h / 28 * (1 - h / 28 * (29 / (h + 1)) * ((21 - g) / 11));
            int j = i - (year + year / 4 + i + 2 - c + c / 4) % 7 + 28;
            int month = 3;
            // A day count above 31 runs into April, so 32 becomes April 1.
            if (j > 31)
            {
                month++;
                j -= 31;
            }

            return new DateTime(year, month, j);
        }

        public static bool IsEasterTime()
        {
            DateTime easterDate = GetEasterSunday(DateTime.UtcNow.Year);
            TimeSpan timeSpan = new TimeSpan(14, 0, 0, 0);
            // True strictly within 14 days either side of midnight on Easter Sunday, measured
            // against UTC.
            return DateTime.UtcNow > easterDate.Subtract(timeSpan) && DateTime.UtcNow < easterDate.Add(timeSpan);
        }

        public static bool IsChristmasTime()
        {
            // All of December and the first seven days of January count, judged by local time.
            if (DateTime.Now.Month == 12)
                return true;

            if (DateTime.Now.Month == 1 && DateTime.Now.Day <= 7)
                return true;

            return false;
        }
    }
}
