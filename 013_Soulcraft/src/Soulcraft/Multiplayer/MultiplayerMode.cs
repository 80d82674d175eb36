namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Represents the different game modes.
    /// </summary>
    public enum MultiplayerMode
    {
        /// <summary>
        /// Single player.
        /// </summary>
        Single, 
        /// <summary>
        /// Local host co-op.
        /// </summary>
        LocalCoop, 
        /// <summary>
        /// Multiplayer host.
        /// </summary>
        Host, 
        /// <summary>
        /// Multiplayer client.
        /// </summary>
        Client, 
        /// <summary>
        /// Tapping guardian into single player mode.
        /// </summary>
        GuardianSingle
    }
}
