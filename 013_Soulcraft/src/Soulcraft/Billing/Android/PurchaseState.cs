/*
 * Possible outcomes of a purchase; the members take implicit values 0, 1 and 2.
 */
namespace Soulcraft.Billing.Android
{
    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }
}
