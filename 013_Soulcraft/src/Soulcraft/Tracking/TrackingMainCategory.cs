/*
 * Main categories a tracked event can belong to, covering shop goods, upgrades, quests, hearts,
 * shapes and in-game actions.
 */
namespace Soulcraft.Tracking
{
    /// <summary>
    /// Represents the different main categories for trackings.
    /// </summary>
    public enum TrackingMainCategory
    {
        /// <summary>
        /// Implicit values start at zero with Item, so adding a member anywhere but the end changes
        /// the values of all members after it.
        /// </summary>
        Item,
        Skill,
        Skin,
        Pet,
        Refresh,
        Booster,
        Location,
        SarielsShop,
        Potion,
        Upgrade,
        InGame,
        Campaign1,
        EssenceFill,
        CraftingReroll,
        EtherealItem,
        MythicalItem,
        Guardian,
        ItemPackage,
        ItemPackageInterstititial,
        HealthRecovery,
        Campaign1ChapterUnlock,
        BuyHeart,
        TargasQuests,
        CharacterCreate,
        DailyQuests,
        RefreshTargasQuests,
        RefreshCustomQuests,
        AcceptChallenge,
        Shape,
        ShapePackAll,
    }
}
