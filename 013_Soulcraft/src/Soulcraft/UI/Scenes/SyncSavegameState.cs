namespace Soulcraft.UI.Scenes
{
    /// <summary>
    /// Represents the different states of a savegame sync.
    /// </summary>
    public enum SyncSavegameState
    {
        /// <summary>
        /// No synchronisation planned of running.
        /// </summary>
        Idle,
        /// <summary>
        /// Synchronisation wanted, but the data is not serialised nor send.
        /// </summary>
        SyncWanted,
        /// <summary>
        /// Synchronisation wanted and the data is serialised/uncompressed and send to the server.
        /// </summary>
        SyncInProgress,
        /// <summary>
        /// Last synchronisation failed.
        /// </summary>
        SyncFailed
    }
}
