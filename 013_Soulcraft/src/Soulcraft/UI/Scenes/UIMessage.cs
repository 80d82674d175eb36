using Delta;

namespace Soulcraft.UI.Scenes
{
    /// <summary>
    /// Specifies the different menu message types.
    /// </summary>
    public enum UIMessage
    {
        /// <summary>
        /// Message to send gold price.
        /// </summary>
        GoldPriceResponse,

        /// <summary>
        /// Message to set the player of a successful account sync and end the sync.
        /// </summary>
        AccountSynced
    }
}
