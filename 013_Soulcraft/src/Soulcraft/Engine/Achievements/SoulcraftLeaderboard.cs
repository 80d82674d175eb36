
namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Specifies all Leaderboards of Soulcraft Game
    /// </summary>
    public enum SoulcraftLeaderboard
    {
        /// <summary>
        /// Leaderboards; implicit values from zero in declaration order.
        /// </summary>
        HighestCharacterLevel,
        MostSoulsCollected,
        MostTimePLayed,
        EnemiesKilled,
    }
}
