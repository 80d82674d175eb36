/*
 * Enums for tracking. NetworkOperation and TrackingDefenseShop take implicit values from 0, so
 * Failed is 0 and Success is 1. RecommendationTrackingType numbers its purchase and refresh
 * choices 0 to 10.
 */
namespace Soulcraft.Tracking
{
    public enum NetworkOperation
    {
        Failed,
        Success
    }

    public enum TrackingDefenseShop
    {
        Wave,
        Enemy,
        Crafting
    }

    public enum RecommendationTrackingType
    {
        CraftForGoldSubstitute = 0,
        BuyItemForSouls = 1,
        BuyItemForGold = 2,
        RefreshForSouls = 3,
        RefreshForGold = 4,
        BuyPotionsForSouls = 5,
        BuyPotionsForGold = 6,
        BuyPotionPackForGold = 7,
        BuyBoosterForGold = 8,
        BuyBoosterForGoldNevertheless = 9,
        RefreshForGoldNevertheless = 10
    }
}
