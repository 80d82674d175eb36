// Stands in for the Android host: the Play Billing client. It answers unpaid; only a test may make it answer paid.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.BillingClient.Api
{
	public enum BillingResponseCode
	{
		ServiceDisconnected = -1,
		Ok = 0,
		UserCanceled = 1,
		ItemNotOwned = 8,
	}

	public enum PurchaseState
	{
		UnspecifiedState = 0,
		Purchased = 1,
		Pending = 2,
	}

	public class BillingResult : Java.Lang.Object
	{
		internal BillingResult(BillingResponseCode responseCode, string debugMessage)
		{
			ResponseCode = responseCode;
			DebugMessage = debugMessage;
		}

		public BillingResponseCode ResponseCode { get; }

		public string DebugMessage { get; }

		public override string ToString()
		{
			return "Response Code: " + ResponseCode + ", Debug Message: " + DebugMessage;
		}
	}

	public class SkuDetails : Java.Lang.Object
	{
		internal SkuDetails(string sku, string type)
		{
			Sku = sku;
			Type = type;
			// Title is the SKU and Price is always empty here, while the store gives the product's
			// own title and a formatted price.
			OriginalJson = "{\"productId\":\"" + sku + "\",\"type\":\"" + type + "\",\"title\":\"" + sku + "\",\"price\":\"\"}";
		}

		public string Sku { get; }
		public string Type { get; }
		public string Title { get { return Sku; } }
		public string Price { get { return ""; } }
		public string OriginalJson { get; }
	}

	public class Purchase : Java.Lang.Object
	{
		internal Purchase(string sku, string purchaseToken)
		{
			Skus = new List<string> { sku };
			PurchaseToken = purchaseToken;
			OriginalJson = "{\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + purchaseToken + "\",\"purchaseState\":0}";
			// Signature stays empty, whereas the store signs each purchase's JSON.
			Signature = "";
		}

		/// <summary>
		/// Always Purchased, so no purchase is ever Pending here, unlike the store when payment is
		/// still outstanding.
		/// </summary>
		public PurchaseState PurchaseState { get { return PurchaseState.Purchased; } }
		public IList<string> Skus { get; }
		public string PurchaseToken { get; }
		public string OriginalJson { get; }
		public string Signature { get; }

		public override string ToString()
		{
			return "Purchase. Json: " + OriginalJson;
		}
	}

	public class SkuDetailsParams : Java.Lang.Object
	{
		internal IList<string> SkusList = new List<string>();
		internal string SkuType;

		public static Builder NewBuilder() { return new Builder(); }

		public class Builder : Java.Lang.Object
		{
			private readonly SkuDetailsParams result = new SkuDetailsParams();

			public Builder SetSkusList(IList<string> skusList) { result.SkusList = skusList; return this; }
			public Builder SetType(string type) { result.SkuType = type; return this; }
			public SkuDetailsParams Build() { return result; }
		}
	}

	public class BillingFlowParams : Java.Lang.Object
	{
		internal SkuDetails SkuDetails;

		public static Builder NewBuilder() { return new Builder(); }

		public class Builder : Java.Lang.Object
		{
			private readonly BillingFlowParams result = new BillingFlowParams();

			public Builder SetSkuDetails(SkuDetails skuDetails) { result.SkuDetails = skuDetails; return this; }
			public BillingFlowParams Build() { return result; }
		}
	}

	public class AcknowledgePurchaseParams : Java.Lang.Object
	{
		internal string PurchaseToken;

		public static Builder NewBuilder() { return new Builder(); }

		public class Builder : Java.Lang.Object
		{
			private readonly AcknowledgePurchaseParams result = new AcknowledgePurchaseParams();

			public Builder SetPurchaseToken(string purchaseToken) { result.PurchaseToken = purchaseToken; return this; }
			public AcknowledgePurchaseParams Build() { return result; }
		}
	}

	public class ConsumeParams : Java.Lang.Object
	{
		internal string PurchaseToken;

		public static Builder NewBuilder() { return new Builder(); }

		public class Builder : Java.Lang.Object
		{
			private readonly ConsumeParams result = new ConsumeParams();

			public Builder SetPurchaseToken(string purchaseToken) { result.PurchaseToken = purchaseToken; return this; }
			public ConsumeParams Build() { return result; }
		}
	}

	public class QueryPurchasesParams : Java.Lang.Object
	{
		internal string ProductType;

		public static Builder NewBuilder() { return new Builder(); }

		public class Builder : Java.Lang.Object
		{
			private readonly QueryPurchasesParams result = new QueryPurchasesParams();

			public Builder SetProductType(string productType) { result.ProductType = productType; return this; }
			public QueryPurchasesParams Build() { return result; }
		}
	}

	public class QuerySkuDetailsResult
	{
		internal QuerySkuDetailsResult(BillingResult result, IList<SkuDetails> skuDetails)
		{
			Result = result;
			SkuDetails = skuDetails;
		}

		public BillingResult Result { get; }
		public IList<SkuDetails> SkuDetails { get; }
	}

	public class QueryPurchasesResult
	{
		internal QueryPurchasesResult(BillingResult result, IList<Purchase> purchases)
		{
			Result = result;
			Purchases = purchases;
		}

		public BillingResult Result { get; }
		public IList<Purchase> Purchases { get; }
	}

	public class ConsumeResult
	{
		internal ConsumeResult(BillingResult billingResult, string purchaseToken)
		{
			BillingResult = billingResult;
			PurchaseToken = purchaseToken;
		}

		public BillingResult BillingResult { get; }
		public string PurchaseToken { get; }
	}

	public interface IPurchasesUpdatedListener : Android.Runtime.IJavaObject
	{
		void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases);
	}

	public interface IBillingClientStateListener : Android.Runtime.IJavaObject
	{
		void OnBillingSetupFinished(BillingResult billingResult);
		void OnBillingServiceDisconnected();
	}

	public interface ISkuDetailsResponseListener : Android.Runtime.IJavaObject
	{
		void OnSkuDetailsResponse(BillingResult billingResult, IList<SkuDetails> skuDetails);
	}

	public interface IConsumeResponseListener : Android.Runtime.IJavaObject
	{
		void OnConsumeResponse(BillingResult billingResult, string purchaseToken);
	}

	public interface IPurchasesResponseListener : Android.Runtime.IJavaObject
	{
		void OnQueryPurchasesResponse(BillingResult billingResult, IList<Purchase> purchases);
	}

	/// <summary>
	/// The app's connection to the store. The store knows every product asked for, and each
	/// purchase flow ends unpaid, as when the buyer backs out. Only a test may set PaidByTest,
	/// after which a purchase flow ends paid and the product stays owned until it is consumed.
	/// </summary>
	public class BillingClient : Java.Lang.Object
	{
		private static readonly List<Purchase> owned = new List<Purchase>();
		private static int lastOrder;
		private IPurchasesUpdatedListener listener;

		internal static bool PaidByTest { get; set; }

		private BillingClient()
		{
		}

		public bool IsReady { get; private set; }

		public static Builder NewBuilder(Context context) { return new Builder(); }

		public static class SkuType
		{
			public const string Inapp = "inapp";
			public const string Subs = "subs";
		}

		public class Builder : Java.Lang.Object
		{
			private readonly BillingClient result = new BillingClient();

			public Builder SetListener(IPurchasesUpdatedListener listener) { result.listener = listener; return this; }
			public Builder EnablePendingPurchases() { return this; }
			public BillingClient Build() { return result; }
		}

		private static BillingResult Ok() { return new BillingResult(BillingResponseCode.Ok, ""); }

		public void StartConnection(System.Action<BillingResult> setupFinished, System.Action onDisconnected)
		{
			// Ready at once and always successful; onDisconnected is never called, where the real
			// client may report a lost connection to the store service.
			IsReady = true;
			Looper.MainLooper.Post(() => setupFinished(Ok()));
		}

		private static IList<SkuDetails> Details(SkuDetailsParams skuDetailsParams)
		{
			var details = new List<SkuDetails>();
			foreach (string sku in skuDetailsParams.SkusList)
				details.Add(new SkuDetails(sku, skuDetailsParams.SkuType));
			return details;
		}

		public void QuerySkuDetails(SkuDetailsParams skuDetailsParams, ISkuDetailsResponseListener listener)
		{
			IList<SkuDetails> details = Details(skuDetailsParams);
			Looper.MainLooper.Post(() => listener.OnSkuDetailsResponse(Ok(), details));
		}

		public Task<QuerySkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams skuDetailsParams)
		{
			return Task.FromResult(new QuerySkuDetailsResult(Ok(), Details(skuDetailsParams)));
		}

		public Task<QueryPurchasesResult> QueryPurchasesAsync(QueryPurchasesParams queryPurchasesParams)
		{
			// The product type is ignored and every owned purchase is returned, while the store
			// answers only purchases of the asked type.
			lock (owned)
				return Task.FromResult(new QueryPurchasesResult(Ok(), new List<Purchase>(owned)));
		}

		public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams billingFlowParams)
		{
			if (!PaidByTest)
			{
				Looper.MainLooper.Post(() => listener?.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCanceled, "Payment not made"), null));
				return Ok();
			}
			Purchase purchase;
			lock (owned)
			{
				purchase = new Purchase(billingFlowParams.SkuDetails.Sku, "token." + ++lastOrder);
				owned.Add(purchase);
			}
			Looper.MainLooper.Post(() => listener?.OnPurchasesUpdated(Ok(), new List<Purchase> { purchase }));
			return Ok();
		}

		public Task<BillingResult> AcknowledgePurchaseAsync(AcknowledgePurchaseParams acknowledgePurchaseParams)
		{
			return Task.FromResult(Ok());
		}

		public Task<ConsumeResult> ConsumeAsync(ConsumeParams consumeParams)
		{
			lock (owned)
			{
				int removed = owned.RemoveAll(purchase => purchase.PurchaseToken == consumeParams.PurchaseToken);
				BillingResult result = removed > 0 ? Ok() : new BillingResult(BillingResponseCode.ItemNotOwned, "Item not owned");
				return Task.FromResult(new ConsumeResult(result, consumeParams.PurchaseToken));
			}
		}
	}
}
