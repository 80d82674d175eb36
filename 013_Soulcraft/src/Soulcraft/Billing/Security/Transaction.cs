/*
 * Groups a list of VerifiedPurchase orders and writes them as XML. SaveToXml adds a Transaction
 * node and writes the orders under it as an Orders list, with each VerifiedPurchase writing its
 * own attributes; LoadFromXml reads that list back.
 */
using System.Collections.Generic;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Billing.Security
{
    public class Transaction : IXmlSavable
    {
        #region Members
        public IList<VerifiedPurchase> Orders;
        #endregion Members

        #region Constructors
        public Transaction()
        {
            Orders = new List<VerifiedPurchase>();
        }
        #endregion Constructors

        #region Methods

        #region IXmlSavable Members

        public const string TransactionFileKeyword = "TransactionFile";
        public const string TransactionKeyword = "Transaction";
        
        private const string OrdersProperty = "Orders";

        public void SetIdentifier(int identifier) { }
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<Transaction>(parentNode, TransactionKeyword, this);

            // Each order is saved through its own SaveToXml.
            info.ListToXml<VerifiedPurchase>(node, OrdersProperty, Orders);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Replaces the Orders list with the loaded one instead of appending to it, so orders
            // held before the load are dropped.
            Orders = info.ListFromXml<VerifiedPurchase>(node, OrdersProperty);
        }
        #endregion IXmlSavable Members

        #endregion Methods
    }
}
