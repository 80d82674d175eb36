namespace Soulcraft.Level
{
    /// <summary>
    /// Represents the different level types.
    /// </summary>
    public enum LevelType
    {
        /// <summary>
        /// Campaign level.
        /// </summary>
        Campaign,
        /// <summary>
        /// Targas quest level.
        /// </summary>
        TargasQuest,
        /// <summary>
        /// Custom level.
        /// </summary>
        Custom,
        /// <summary>
        /// Multiplayer level.
        /// </summary>
        Multiplayer = 4,
        /// <summary>
        /// Daily quest level.
        /// </summary>
        DailyQuest
    }
}
