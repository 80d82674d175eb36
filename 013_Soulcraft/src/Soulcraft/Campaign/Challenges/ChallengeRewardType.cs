namespace Soulcraft.Campaign.Challenges
{
    /// <summary>
    /// Represents the different reward types
    /// </summary>
    public enum ChallengeRewardType
    {
        /// <summary>
        /// Not defined reward type
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Light essense reward type
        /// </summary>
        EssenceLight = 1,
        /// <summary>
        /// Fire essense reward type
        /// </summary>
        EssenceFire = 2,
        /// <summary>
        /// Earth essense reward type
        /// </summary>
        EssenceEarth = 3,
        /// <summary>
        /// Water essense reward type
        /// </summary>
        EssenceWater = 4,
        /// <summary>
        /// Air essense reward type
        /// </summary>
        EssenceAir = 5,
        /// <summary>
        /// Item reward type
        /// </summary>
        Item = 6,
        /// <summary>
        /// Epic item reward type
        /// </summary>
        EpicItem = 7
    }
}
