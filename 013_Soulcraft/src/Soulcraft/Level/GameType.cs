namespace Soulcraft.Level
{
    /// <summary>
    /// Represents the different game types.
    /// </summary>
    public enum GameType
    {
        /// <summary>
        /// An arena styled game.
        /// </summary>
        Arena = 0,
        /// <summary>
        /// A run styled game.
        /// </summary>
        Run = 1,
        /// <summary>
        /// A hell styled game.
        /// </summary>
        Hellgate = 2,
        /// <summary>
        /// A defense styled game.
        /// </summary>
        Defense = 3,
        /// <summary>
        /// A boss styled game.
        /// </summary>
        Boss = 4
    }
}
