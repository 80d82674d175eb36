/*
 * Names the purchase commands, from starting a purchase to server processing; their values count
 * up from zero.
 */
namespace Soulcraft.Billing
{
    public enum PurchaseCommands
    {
        Purchase,
        PurchaseFailed,
        PurchaseCanceled,
        PurchaseSuccess,
        CheckPurchases,
        ConsumePurchase,
        ProcessPurchaseOnServer,
        GetAvailablePurchases
    }
}
