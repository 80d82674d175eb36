/*
 * Serializable field holders for billing JSON: a transaction with a nonce and its verified orders,
 * each order's product and token, and product details.
 */
namespace Soulcraft.Billing.Android;

using System;
using System.Collections.Generic;

[Serializable]
public class JsonTransaction
{
    public long nonce;

    public List<JsonVerifiedPurchase> orders;
}

[Serializable]
public class JsonVerifiedPurchase
{
    public string productId;

    public string purchaseToken;
}

[Serializable]
public class JsonSkuDetails
{
    public string productId;

    public string type;

    public string price;

    public string title;

    public string description;
}
