/*
 * Computes booster prices and picks which booster to offer a player, based on the essences the
 * player already holds of each type. The essence price depends only on player level, and the gold
 * price charges for the essences still missing, so holding more of a type makes its booster
 * cheaper in gold. The player's arrays are indexed by EssenceType minus one, with types numbered
 * from 1.
 */
using Soulcraft.Equipment;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Player;
using System.Collections.Generic;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Booster
{
    public static class BoosterHelper
    {
        /// <summary>
        /// Pairs one booster type with its gold cost and the player's essences of that type;
        /// sorting uses only the essences and the type.
        /// </summary>
        private class BoosterWithCost
        {
            public EssenceType Type { get; private set; }
            public SecureLong Cost { get; private set; }
            public SecureLong PlayerEssences { get; private set; }

            public BoosterWithCost(BasePlayer player, EssenceType type)
            {
                this.Type = type;
                this.Cost = BoosterHelper.GetBoosterGoldPrice(player, type);
                this.PlayerEssences = player.Essences[(int)type-1];
            }
        }

        /// <summary>
        /// Gets the cheapest booster prioritized, the more essences we have the cheaper is it for us.
        /// </summary>
        public static EssenceType GetCheapestBoosterPrioritized(BasePlayer player)
        {
            List<BoosterWithCost> boosters = new List<BoosterWithCost>();
            // Assumes one booster slot per EssenceType, numbered 1 to Booster.Length.
            for (int i = 1; i <= player.Booster.Length; i++)
                boosters.Add(new BoosterWithCost(player, (EssenceType)i));

            // Sorted by essences held, most first, with ties going to the lower type; since the
            // essence price is the same for each type, this puts the lowest gold cost first.
            boosters.Sort(CompareBoosterPrices);

            int c = 0;
            // Skips equipped boosters. For example, essences 5, 20, 20, 0, 3 for types 1 to 5 sort
            // as 2, 3, 1, 5, 4, so with type 2 equipped type 3 is returned; if all are equipped,
            // the last in the sorted order is returned.
            while (player.Booster[(int)boosters[c].Type - 1] && c < boosters.Count - 1)
                c++;

            return boosters[c].Type;
        }

        private static int CompareBoosterPrices(BoosterWithCost boostAlpha, BoosterWithCost boostBeta)
        {
            // Subtracting alpha from beta puts the larger essence count first.
            int val = (int)((long)boostBeta.PlayerEssences - (long)boostAlpha.PlayerEssences);
            if (val == 0)
                return (int)boostAlpha.Type - (int)boostBeta.Type;
            else
                return val;
        }

        public static SecureLong GetEssenceBoosterPrice(BasePlayer player)
        {
            // Two thirds of the Common essence booster price for the player's level, so a base
            // price of 9 gives 6.
            SecureLong cost = new SecureLong (ItemHelper.GetEssenceBoosterPrice(ItemQuality.Common, player.Level) * 2 / 3);

            // We want at least one essence.
            if (cost <= 0)
                return new SecureLong (1);
            else
                return cost;
        }

        public static SecureLong GetBoosterGoldPrice(BasePlayer player, EssenceType type)
        {
            // Only missing essences cost gold: a price of 6 with 2 held gives 4 times
            // ItemHelper.EssenceCost, and holding 6 or more gives 0.
            var essenceCost = GetEssenceBoosterPrice(player) - player.Essences[(int)type - 1];
            return (essenceCost < 0) ? 0 : essenceCost * ItemHelper.EssenceCost;
        }

        /// <summary>
        /// Returns true as soon as one slot is empty, and false for an empty array.
        /// </summary>
        public static bool IsAnyBoosterNotEquipped(BasePlayer player)
        {
            for (int i = 0; i < player.Booster.Length; i++)
                if (!player.Booster[i])
                    return true;
            return false;
        }

        /// <summary>
        /// Returns true as soon as one slot is equipped, and false for an empty array.
        /// </summary>
        public static bool IsAnyBoosterEquipped(BasePlayer player)
        {
            for (int i = 0; i < player.Booster.Length; i++)
                if (player.Booster[i])
                    return true;

            return false;
        }
    }
}
