using Delta;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// states the different GoldPack message states.
    /// </summary>
    public enum GoldPacksMessage
    {
        /// <summary>
        /// Gold pack purchase messages; implicit values from zero.
        /// </summary>
        UnconsumedPurchaseAvailable,
        UnprocessedPurchaseAvailable,
        NoUnconsumedPurchaseAvailable,
        PaidGoldAvailable,
        Purchase,
        RedeemCode
    }
}
