/*
 * A purchase manager over RawPurchase that holds counters for canceled, failed and timed-out
 * purchases and for empty, JSON-parse, consume and server login or processing failures, along with
 * the current product id and the purchases to consume and already consumed. The constructor sets
 * the product id to "goldpack1" and zeroes every counter; the base constructor has already started
 * the command thread by then.
 */
using System.Security.Cryptography;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Billing.Android;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Billing.Testing
{
    public class PurchaseManagerAndroidTesting : PurchaseManager<RawPurchase>
    {
        #region Members
        private int cancelPurchaseCount;
        private int failPurchaseCount;
        private int purchaseTimeoutCount;

        private int noPurchasesCount;
        private int jsonParseFailCount;
        private int consumeFailCount;
        private int serverloginFailCount;
        private int serverprocessFailCount;

        private string currentProductId;
        private RawPurchase purchaseToConsume;
        private RawPurchase consumedPurchase;
        #endregion Members

        #region Construction
        public PurchaseManagerAndroidTesting()
        {
            currentProductId = "goldpack1";

            failPurchaseCount = 0;
            cancelPurchaseCount = 0;
            purchaseTimeoutCount = 0;

            noPurchasesCount = 0;
            jsonParseFailCount = 0;
            consumeFailCount = 0;
            serverloginFailCount = 0;
            serverprocessFailCount = 0;
        }
        #endregion Construction
    }
}
