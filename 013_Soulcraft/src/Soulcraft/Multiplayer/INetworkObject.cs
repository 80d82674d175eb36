namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Provides a default interface for all network objects.
    /// </summary>
    public interface INetworkObject : INetworkData
    {
        /// <summary>
        /// Gets the unique identifier of this object.
        /// </summary>
        int NetworkId { get; set; }
        /// <summary>
        /// Gets the synchronisation mode.
        /// </summary>
        SyncMode Sync { get; }
        /// <summary>
        /// Gets or sets a value indicating whether this object has changed and wants to be synchronized.
        /// </summary>
        bool WantSync { get; set; }
    }
}
