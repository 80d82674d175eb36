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
        DailyQuest,
        /// <summary>
        /// Tutorial level of a hero form.
        /// </summary>
        Tutorial,
        /// <summary>
        /// Fight against the defense of another player.
        /// </summary>
        Social,
        /// <summary>
        /// Fight of the own clan against another clan.
        /// </summary>
        ClanWar,
        /// <summary>
        /// Survival match of a single player.
        /// </summary>
        SingleSurvival,
        /// <summary>
        /// Daily survival match compared with the clan friends.
        /// </summary>
        SocialSurvival
    }
}
