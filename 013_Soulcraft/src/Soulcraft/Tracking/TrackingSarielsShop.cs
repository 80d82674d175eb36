namespace Soulcraft.Tracking
{
    /// <summary>
    /// Represents all possibilities to handle purchases in the Sariels shop.
    /// </summary>
    public enum TrackingSarielsShop
    {
        /// <summary>
        /// By an item.
        /// </summary>
        Item,
        /// <summary>
        /// By a chest.
        /// </summary>
        Chest
    }
}
