using Delta;

namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Specifies the different read and write synchronization modes.
    /// </summary>
    public enum ReadWriteMode
    {
        /// <summary>
        /// Synchronize all data.
        /// </summary>
        Full,
        /// <summary>
        /// Synchronize only essential changes.
        /// </summary>
        Partial
    }
}
