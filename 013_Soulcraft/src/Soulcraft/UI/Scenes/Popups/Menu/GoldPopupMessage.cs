/*
 * Messages the gold purchase popup can show, covering the purchase, consume, server processing,
 * paid-gold claim and savegame sync outcomes.
 */
using Delta;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    /// <summary>
    /// states the different gold pack purchsed message states.
    /// </summary>
    public enum GoldPopupMessage
    {
        Purchase,
        CheckUnconsumedPurchase,
        CheckUnprocessedPurchase,
        ClaimPaidGold,
        PurchaseFailed,
        PurchaseCanceled,
        PurchaseAlreadyPurchasedToday,
        NoPurchaseFound,
        ConsumeJsonParseFailed,
        ConsumeFailed,
        ProcessOnServerLoginFailed,
        ClaimPaidGoldOnServerLoginFailed,
        PurchaseFinishedMaybeSuccessful,
        PurchaseFinishedSuccessful,
        SyncSavegame,

        /// <summary>
        /// The Status members are declared last, so their implicit values (15 to 18) come after
        /// every result message (0 to 14).
        /// </summary>
        StatusCheckPurchases,
        StatusConsumingPurchase,
        StatusConsumingPurchasePackage,
        StatusProcessingPurchaseOnServer
    }
}
