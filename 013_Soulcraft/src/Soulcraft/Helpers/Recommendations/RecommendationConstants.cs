/*
 * Recommendation states and kinds. RecommendationState defaults to Unhandled (0).
 * RecommendationType keeps 0 for Undefined and numbers its item, crafting, shop refresh, potion
 * and booster cases 1 to 14 without gaps.
 */
using Delta.Utilities;

namespace Soulcraft.Helpers.Recommendations
{
    public enum RecommendationState
    {
        Unhandled       = 0,
        Possible        = 1,
        Executed        = 2,
        Impossible      = 3
    }

    #region constant enums
    public enum RecommendationType : int
    {
        Undefined = 0,

        Item = 1,
        CraftEssences = 2,
        CraftGold = 3,
        ShopRefreshFree = 4,
        ShopRefreshGold = 5,
        ShopRefreshSouls = 6,
        PotionPack = 7,

        DoublePotionSouls = 8,
        PotionGold = 9,
        PotionSouls = 10,
        BoosterEssences = 11,
        BoosterGold = 12,
        NoItem = 13,
        NoElixir = 14
    }
    #endregion
}
