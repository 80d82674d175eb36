namespace Soulcraft.Campaign.DailyQuests
{
    /// <summary>
    /// Specifies the different states of a daily quest level.
    /// </summary>
    public enum DailyQuestLevelState
    {
        /// <summary>
        /// Level solved.
        /// </summary>
        Solved = 1,
        /// <summary>
        /// Level open.
        /// </summary>
        Open = 2,
        /// <summary>
        /// Level locked.
        /// </summary>
        Locked = 3
    }
}
