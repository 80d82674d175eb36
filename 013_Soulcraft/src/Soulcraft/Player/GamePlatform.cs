namespace Soulcraft.Player
{
    /// <summary>
    /// Specifies the different game platforms.
    /// </summary>
    public enum GamePlatform
    {
        /// <summary>
        /// Platforms; PC is zero and the default.
        /// </summary>
        PC,
        IOS,
        Android,
        AndroidTegra
    }
}
