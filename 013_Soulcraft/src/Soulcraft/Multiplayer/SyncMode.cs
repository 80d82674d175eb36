using Delta;

namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Specifies the different synchronization modes of network objects.
    /// </summary>
    public enum SyncMode
    {
        /// <summary>
        /// This class will never be synchronized over a network.
        /// </summary>
        NotSynced,
        /// <summary>
        /// This class will be synchronized the first time (only creation).
        /// </summary>
        OnlyCreate,
        /// <summary>
        /// This class will be synchronized with full synchronisation.
        /// </summary>
        Full,
        /// <summary>
        /// This class will be synchronized with partial synchronisation.
        /// </summary>
        Partial
    }
}
