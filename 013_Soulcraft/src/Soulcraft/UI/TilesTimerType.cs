namespace Soulcraft.UI
{
    /// <summary>
    /// Represents the different timer types of the tiles pop up.
    /// </summary>
    public enum TilesTimerType
    {
        /// <summary>
        /// No timer.
        /// </summary>
        None,
        /// <summary>
        /// Default Task
        /// </summary>
        Default,
        /// <summary>
        /// Quest Task
        /// </summary>
        Quest,
        /// <summary>
        /// Daily quest
        /// </summary>
        Daily,
        /// <summary>
        /// Go online for infos
        /// </summary>
        GoOnline,
        RadioTrackFree,
        RadioTrackGoldmember,
        ShopItemFree
    }
}
