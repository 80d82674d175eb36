namespace Soulcraft.UI.Scenes.Popups.Menu
{
    /// <summary>
    /// States the retry call of the gold purchase process.
    /// </summary>
    public enum GoldPopupRetry
    {
        /// <summary>
        /// The step to retry in the gold purchase flow.
        /// </summary>
        CheckPurchase,
        ConsumePurchase,
        ProcessOnServer,
        ClaimPaidGoldOnServer
    }
}
