/*
 * Holds one purchase as the billing code builds it: product id, raw purchase JSON and signature;
 * the constructor never sets ReceiptXml.
 */
namespace Soulcraft.Billing.Android;

public class RawPurchase
{
    public string ProductId;
    public string ReceiptXml;
    public string PurchaseInformation;
    public string Signature;

    public RawPurchase(string productId, string purchaseInformation, string signature)
    {
        this.ProductId = productId;
        this.PurchaseInformation = purchaseInformation;
        this.Signature = signature;
    }
}
