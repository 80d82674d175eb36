/*
 * Holds one verified purchase: product id, platform, numeric merchant and order ids, a string
 * order id and the purchase time. SaveToXml writes every field as a string attribute on a
 * VerifiedPurchase node, and LoadFromXml parses the same attributes back. Numbers and dates use
 * the invariant culture on both sides, so a file round-trips the same whatever the machine's
 * locale; the platform is stored as its integer value.
 */
using System;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using System.Globalization;

namespace Soulcraft.Billing.Security
{
    public class VerifiedPurchase : IXmlSavable
    {
        #region Constructors
        /// <summary>
        /// Fills empty ids, the Undefined platform, zero numeric ids and DateTime.MinValue.
        /// </summary>
        public VerifiedPurchase() :
            this("", SoulcraftVersionInfo.Platform.Undefined, 0, 0, "", DateTime.MinValue)
        {
        }
        public VerifiedPurchase(string productId, SoulcraftVersionInfo.Platform platform,
                                long merchantId, long orderId, string stringOrderId, DateTime purchaseTime)
        {
            this.ProductId = productId;
            this.Platform = platform;
            this.MerchantId = merchantId;
            this.OrderId = orderId;
            this.StringOrderId = stringOrderId;
            this.PurchaseTime = purchaseTime;
        }
        #endregion Constructors

        #region Methods

        #region IXmlSavable Members

        public const string VerifiedPurchaseFileKeyword = "VerifiedPurchaseFile";
        public const string VerifiedPurchaseKeyword = "VerifiedPurchase";

        private const string ProductIdProperty = "ProductId";
        private const string PlatformProperty = "Platform";
        private const string MerchantIdProperty = "MerchantId";
        private const string OrderIdProperty = "OrderId";
        private const string StringOrderIdProperty = "StringOrderId";
        private const string PurchaseTimeProperty = "PurchaseTime";

        public string ProductId;
        public SoulcraftVersionInfo.Platform Platform;
        public long MerchantId;
        public long OrderId;
        public string StringOrderId;
        public DateTime PurchaseTime;

        public void SetIdentifier(int identifier) { }
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<VerifiedPurchase>(parentNode, VerifiedPurchaseKeyword, this);

            node.AddAttribute(ProductIdProperty, this.ProductId);
            // Written as the enum's integer, which EnumHelper.ToEnum turns back into the enum on
            // load.
            node.AddAttribute(PlatformProperty, ((int)Platform).ToString());
            node.AddAttribute(MerchantIdProperty, MerchantId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(OrderIdProperty, OrderId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(StringOrderIdProperty, StringOrderId);
            // DateTime.ToString with a format provider uses the general pattern, which keeps whole
            // seconds only, so sub-second precision and the DateTime kind are not kept.
            node.AddAttribute(PurchaseTimeProperty, PurchaseTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
            
            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            this.ProductId = node.GetAttribute(ProductIdProperty);
            this.Platform = EnumHelper.ToEnum<SoulcraftVersionInfo.Platform>(node.GetAttribute(PlatformProperty));
            // long.Parse throws if the attribute is missing or not a whole number in the long
            // range, and the rest of the fields are then not loaded.
            this.MerchantId = long.Parse(node.GetAttribute(MerchantIdProperty), CultureInfo.InvariantCulture.NumberFormat);
            this.OrderId = long.Parse(node.GetAttribute(OrderIdProperty), CultureInfo.InvariantCulture.NumberFormat);
            this.StringOrderId = node.GetAttribute(StringOrderIdProperty);
            // Parsed with the same invariant culture that wrote it.
            this.PurchaseTime = DateTime.Parse(node.GetAttribute(PurchaseTimeProperty), CultureInfo.InvariantCulture.DateTimeFormat);
        }
        #endregion IXmlSavable Members

        #endregion Methods
    }
}
