namespace Soulcraft.Campaign
{
    /// <summary>
    /// Specifies the different types of campaign level reward types.
    /// </summary>
    public enum CampaignLevelRewardType
    {
        /// <summary>
        /// Souls for piggybank
        /// </summary>
        Souls = 1,
        /// <summary>
        /// Xp for player
        /// </summary>
        Xp = 2,
        /// <summary>
        /// Item of specific rarity
        /// </summary>
        Item = 3,
        /// <summary>
        /// Potion
        /// </summary>
        Potion = 4,
        /// <summary>
        /// Gold
        /// </summary>
        Gold = 5,
        /// <summary>
        /// Booster
        /// </summary>
        Booster = 6,
        /// <summary>
        /// Character or Weapon skin
        /// </summary>
        Skin = 7,
        /// <summary>
        /// Mystery chest
        /// </summary>
        MysteryChest = 8,
        /// <summary>
        /// Light essence
        /// </summary>
        EssenceLight = 9,
        /// <summary>
        /// Fire essence
        /// </summary>
        EssenceFire = 10,
        /// <summary>
        /// Earth essence
        /// </summary>
        EssenceEarth = 11,
        /// <summary>
        /// Water essence
        /// </summary>
        EssenceWater = 12,
        /// <summary>
        /// Air essence
        /// </summary>
        EssenceAir = 13,
        /// <summary>
        /// Pet
        /// </summary>
        Pet = 14
    }
}
