namespace Soulcraft.Tracking
{
    /// <summary>
    /// Represents the different initial sync results.
    /// </summary>
    public enum SyncResult
    {
        /// <summary>
        /// Success is zero and the default.
        /// </summary>
        Success,
        Failed
    }
}
