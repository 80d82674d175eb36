namespace Soulcraft.ContentDownloader
{
    /// <summary>
    /// The current state of the downloader.
    /// </summary>
    public enum DownloaderStates
    {
        /// <summary>
        /// Idle is 0, so a new downloader starts idle. Finished and Failed are the end states.
        /// </summary>
        Idle                                = 0,
        WaitingForServerResponse            = 1,
        TransferringData                    = 2,
        Finished                            = 3,
        Failed                              = 4
    }
}
