/*
 * Connects the game's in-app product list to the Android billing client and turns purchase results
 * into commands for the game's purchase service. The constructor collects the product ids, builds
 * the client with this object as its listener, and once connected queries product details into
 * SkuDetails. Purchase starts the store flow, and its result arrives later in OnPurchasesUpdated.
 * That method wraps the first purchase as a RawPurchase, keeps it as the last purchase, posts
 * PurchaseSuccess and acknowledges it; any other result posts PurchaseCanceled or PurchaseFailed.
 * OnQueryPurchasesResponse follows the same success path for owned purchases reported through the
 * listener, and ConsumePurchase releases a bought item so it can be bought again.
 */
namespace Soulcraft.Billing.Android;

using System.Collections.Generic;
using System.Linq;
using Delta.Platforms.MonoDroid;
using Delta.Scenes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using global::Android.App;
using global::Android.BillingClient.Api;
using global::Android.Content;
using Java.Lang;
using Java.Util;

/// <summary>
/// Derives from Java.Lang.Object so the binding can pass this instance to Java APIs; one instance
/// receives every billing callback.
/// </summary>
public class BillingSupport : Java.Lang.Object, IPurchasesUpdatedListener, IBillingClientStateListener, ISkuDetailsResponseListener, IConsumeResponseListener, IPurchasesResponseListener
{
    private readonly Context Context;
    private readonly BillingClient billingClient;
    private const string ResponseCodeKey = "RESPONSE_CODE";
    /// <summary>
    /// Set only on the success paths of OnPurchasesUpdated and OnQueryPurchasesResponse, and null
    /// until the first success.
    /// </summary>
    private RawPurchase lastRawPurchase;
    /// <summary>
    /// Replaced as a whole by OnSkuDetailsResponse and by Purchase; GetPurchases reads whatever
    /// list is current.
    /// </summary>
    public IList<SkuDetails> SkuDetails = new List<SkuDetails>();
    public List<string> skuList = new List<string>();
    /// <summary>
    /// Empty until the connection callback builds the in-app query; Purchase reuses it to refresh
    /// details.
    /// </summary>
    public SkuDetailsParams skuDetailsParams = new SkuDetailsParams();

    public BillingSupport(Context context)
    {
        // Plain assignment, so any handler set earlier on OnHandleResume is replaced, and every
        // resume reruns QueryPurchases.
        MonoDroidActivity.OnHandleResume = QueryPurchases; // Monitor pending transactions even in background
        // The ids follow the order of UsedProductIndices and form the skuList used by every
        // details query.
        foreach (var c in SoulcraftGoldPackageManager.UsedProductIndices)
        {
            this.skuList.Add(SoulcraftGoldPackageManager.ProductByIndex(c).PackageId);
        }

        this.Context = context;
        this.billingClient = BillingClient.NewBuilder(this.Context).SetListener(this).EnablePendingPurchases().Build();
        Log.Info("Billing Connection has been initialized, skuList=" + StringHelper.WriteArrayData<string>(this.skuList));
        // The first callback runs once setup finishes and queries in-app details with this object
        // as listener, so the result lands in OnSkuDetailsResponse; the second only logs and does
        // not reconnect.
        this.billingClient.StartConnection(result =>
        {
            Log.Info("Billing Connection has been started: " + result);
            skuDetailsParams =
                SkuDetailsParams.NewBuilder().SetSkusList(skuList).SetType(BillingClient.SkuType.Inapp).Build();
            billingClient.QuerySkuDetails(skuDetailsParams, this);
        }, () =>
        {
            Log.Info("Billing Connection has been stopped");
        });
    }

    /// <summary>
    /// Builds one RawPurchase per cached product detail, not per owned purchase: the sku becomes
    /// ProductId, the detail JSON becomes PurchaseInformation, and every entry shares the given
    /// signature. The list is empty if the client is not ready or no details are cached.
    /// </summary>
    public List<RawPurchase> GetPurchases(string rawPurchaseSignature)
    {
        var rawPurhaces = new List<RawPurchase>();
        if (billingClient.IsReady)
        {
            foreach (var item in SkuDetails)
            {
                rawPurhaces.Add(new RawPurchase(item.Sku, item.OriginalJson, rawPurchaseSignature));
            }
        }

        return rawPurhaces;
    }

    public bool Purchase(string productId)
    {
        try
        {
            Log.Info("Billing Purchase: " + productId);

            // Blocks the caller until fresh details return, so the lookup below sees the current
            // list and the cache is replaced.
            SkuDetails = billingClient.QuerySkuDetailsAsync(skuDetailsParams).GetAwaiter().GetResult().SkuDetails;

            // If productId is absent, First throws InvalidOperationException, which the
            // Java.Lang.Exception handler does not catch.
            var skuDetail = SkuDetails.First(product => product.Sku == productId);
            var purchaseParams = BillingFlowParams.NewBuilder().SetSkuDetails(skuDetail).Build();
            // The outcome is not returned here but delivered to OnPurchasesUpdated, so true only
            // means the flow was launched.
            billingClient.LaunchBillingFlow((this.Context as Activity), purchaseParams);
            Log.Info("Billing Purchase flow started: " + skuDetail.Title + ", Price=" + skuDetail.Price);
        }
        catch (Java.Lang.Exception e)
        {
            Log.Info("Purchase failure" + e);
            return false;
        }

        return true;
    }

    public void OnBillingServiceDisconnected()
    {
        Log.Info("OnBillingServiceDisconnected");
    }

    // https://developer.android.com/google/play/billing/getting-started
    public void OnBillingSetupFinished(BillingResult billingResult)
    {
        // The BillingClient is ready. You can query purchases here.
        var responseCode = billingResult.ResponseCode;
        var debugMessage = billingResult.DebugMessage;
        Log.Info("HandleActivityResult: Purchase: " + responseCode.ToString() + ", debug message=" + debugMessage);

        // Only an Ok setup triggers both queries; other codes are just logged.
        if (responseCode == BillingResponseCode.Ok)
        {
            QuerySkuDetails();
            QueryPurchases();
        }
    }

    /// <summary>
    /// Queries the in-app purchases and logs the result.
    /// </summary>
    private void QueryPurchases()
    {
        if (!billingClient.IsReady)
        {
            Log.Warning("QueryPurchases: BillingClient is not ready");
        }

        Log.Info("QueryPurchases: Inapp");
        // Waits on Result until owned in-app purchases come back; they are only logged and no
        // command is posted from here.
        var result = billingClient
            .QueryPurchasesAsync(QueryPurchasesParams.NewBuilder().SetProductType(BillingClient.SkuType.Inapp).Build())
            .Result;
        Log.Info($"Billing result={result.Result}, Purchases={string.Join(", ", result.Purchases)}");
    }

    private void QuerySkuDetails()
    {
        Log.Info("QuerySkuDetails");
        // Requests the subscription type for the same skuList; the returned task is not awaited,
        // so its result is discarded.
        var skuDetailsParams = SkuDetailsParams.NewBuilder().SetType(BillingClient.SkuType.Subs).SetSkusList(skuList).Build();
        Log.Info("querySkuDetailsAsync");
        billingClient.QuerySkuDetailsAsync(skuDetailsParams);
    }

    // All the explanations are there: https://developer.android.com/google/play/billing/integrate?hl=fr#foreground-and-background
    public void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases)
    {
        if (billingResult == null)
        {
            Log.Info("onPurchasesUpdated: null BillingResult");
            return;
        }

        var responseCode = billingResult.ResponseCode;
        if (responseCode == BillingResponseCode.Ok)
        {
            // An Ok result with no purchases posts nothing.
            if (purchases == null || purchases.Count == 0)
            {
                Log.Info("ProcessPurchases: with no purchases");
                return;
            }

            // Only the first purchase is examined, so a list such as [pending, purchased] returns
            // here without posting anything.
            if (purchases[0].PurchaseState != global::Android.BillingClient.Api.PurchaseState.Purchased)
            {
                Log.Info("ProcessPurchases: purchase is not completed yet, state=" + purchases[0].PurchaseState);
                return;
            }

            var signature = purchases[0].Signature;
            var original = purchases[0].OriginalJson;
            var skus = purchases[0].Skus;
            // The purchase's first sku is used as the product id, or null when it has none.
            var productId = skus.FirstOrDefault();
            this.lastRawPurchase = new RawPurchase(productId, original, signature);

            // The success command is posted before acknowledgement, and the acknowledgement task
            // is not awaited.
            Program.RootScene.PurchaseService.AddCommand(new CommandOne<PurchaseCommands, RawPurchase>(PurchaseCommands.PurchaseSuccess, this.lastRawPurchase));

            // https://developer.android.com/google/play/billing/integrate#Acknowledgement
            var acknowledgePurchaseParams = AcknowledgePurchaseParams.NewBuilder().SetPurchaseToken(purchases[0].PurchaseToken).Build();
            // The store refunds purchases that are left unacknowledged.
            billingClient.AcknowledgePurchaseAsync(acknowledgePurchaseParams);
            return;
        }

        // Every non-Ok code maps to a failure: UserCanceled gives PurchaseCanceled, and anything
        // else, for example ItemAlreadyOwned, gives PurchaseFailed.
        Program.RootScene.PurchaseService.AddCommand(
            new Command<PurchaseCommands>(responseCode == BillingResponseCode.UserCanceled ? PurchaseCommands.PurchaseCanceled : PurchaseCommands.PurchaseFailed));
    }

    /// <summary>
    /// 1. querySkuDetailsAsync
    /// </summary>
    public void OnSkuDetailsResponse(BillingResult billingResult, IList<SkuDetails> skuDetails)
    {
        // On any non-Ok code the previous cached list is kept.
        if (billingResult.ResponseCode == BillingResponseCode.Ok)
        {
            Log.Info("querySkuDetailsAsync, responseCode: $responseCode");
            this.SkuDetails = skuDetails;
        }
        else
        {
            Log.Info("Can't querySkuDetailsAsync, responseCode: $responseCode");
        }
    }

    /// <summary>
    /// Allows users to make repeated in-app purchases for the same item.
    /// </summary>
    public void OnConsumeResponse(BillingResult billingResult, string token)
    {
        // Only logs the outcome; no command reaches the purchase service.
        if (billingResult.ResponseCode == BillingResponseCode.Ok && token != null)
        {
            Log.Info("onPurchases Updated consumeAsync, purchases token removed: $purchaseToken");
        }
        else
        {
            Log.Info("onPurchases some troubles happened: $responseCode");
        }
    }

    public void OnQueryPurchasesResponse(BillingResult billingResult, IList<Purchase> purchases)
    {
        var responseCode = billingResult.ResponseCode;
        // Non-Ok results are dropped without logging or posting a failure.
        if (responseCode != BillingResponseCode.Ok)
        {
            return;
        }

        // Uses the same first-purchase rule as OnPurchasesUpdated but never posts a failure
        // command.
        if (purchases != null && purchases.Count > 0 && purchases[0].PurchaseState == global::Android.BillingClient.Api.PurchaseState.Purchased)
        {
            var signature = purchases[0].Signature;
            var original = purchases[0].OriginalJson;
            var skus = purchases[0].Skus;
            var productId = skus.FirstOrDefault();
            this.lastRawPurchase = new RawPurchase(productId, original, signature);

            Program.RootScene.PurchaseService.AddCommand(new CommandOne<PurchaseCommands, RawPurchase>(PurchaseCommands.PurchaseSuccess, this.lastRawPurchase));

            // https://developer.android.com/google/play/billing/integrate#Acknowledgement
            var acknowledgePurchaseParams = AcknowledgePurchaseParams.NewBuilder().SetPurchaseToken(purchases[0].PurchaseToken).Build();
            billingClient.AcknowledgePurchaseAsync(acknowledgePurchaseParams);
        }
    }

    /// <summary>
    /// Returns false without sending anything when the client is not ready; true only means the
    /// consume request was issued, since its task is not awaited.
    /// </summary>
    public bool ConsumePurchase(string purchaseToken)
    {
        if (!billingClient.IsReady)
        {
            return false;
        }

        var consumeParams = ConsumeParams.NewBuilder().SetPurchaseToken(purchaseToken).Build();
        billingClient.ConsumeAsync(consumeParams);
        return true;
    }

    /// <summary>
    /// Returns null until a purchase succeeds.
    /// </summary>
    public RawPurchase GetLastPurchase()
    {
        return this.lastRawPurchase;
    }
}
