namespace Soulcraft.Campaign.DailyQuests
{
    /// <summary>
    /// Specifies the different types of daily quest reward types.
    /// </summary>
    public enum DailyQuestRewardType
    {
        /// <summary>
        /// An undefined reward type.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The gold reward type.
        /// </summary>
        Gold = 1,
        /// <summary>
        /// The item reward type.
        /// </summary>
        Item = 2,
        /// <summary>
        /// The epic item reward type.
        /// </summary>
        EpicItem = 3
    }
}
