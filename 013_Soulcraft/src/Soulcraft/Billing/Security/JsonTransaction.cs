/*
 * Data holder pairing a nonce with the list of verified purchase orders.
 */
using System.Collections.Generic; 
using Soulcraft.Billing.Android;

namespace Soulcraft.Billing.Security { 
    public class JsonTransaction
    {
        public long nonce;
        public List<JsonVerifiedPurchase> orders;
    }
}
