/*
 * Intent action names and bundle keys for in-app billing: three actions in the application's own
 * namespace, then the bind action and broadcast names of the Android Market billing service,
 * followed by the keys of its requests and responses.
 */
namespace Soulcraft.Billing
{
    public class BillingConstants
    {
        /// <summary>
        /// These three actions sit in the app's own package namespace, apart from the market
        /// actions below.
        /// </summary>
        public const string ActionConfirmNotification = "de.welvofen.soulcraftdefault.CONFIRM_NOTIFICATION";
        public const string ActionGetPurchaseInformation = "de.welvofen.soulcraftdefault.GET_PURCHASE_INFORMATION";
        public const string ActionRestoreTransactions = "de.welvofen.soulcraftdefault.RESTORE_TRANSACTIONS";

        /// <summary>
        /// Bind action for the market billing service; the three after it are broadcasts that
        /// service sends.
        /// </summary>
        public const string MarketBillingServiceAction = "com.android.vending.billing.MarketBillingService.BIND";
        public const string ActionNotify = "com.android.vending.billing.IN_APP_NOTIFY";
        public const string ActionResponseCode = "com.android.vending.billing.RESPONSE_CODE";
        public const string ActionPurchaseStateChanged = "com.android.vending.billing.PURCHASE_STATE_CHANGED";

        public const string NotificationId = "notification_id";

        /// <summary>
        /// Extra keys in those broadcasts: signed purchase data with its signature, and a reply's
        /// request id and response code.
        /// </summary>
        public const string InappSignedData = "inapp_signed_data";
        public const string InappSignature = "inapp_signature";
        public const string InappRequestId = "request_id";
        public const string InappResponseCode = "response_code";

        /// <summary>
        /// Keys of a billing request bundle; BILLING_REQUEST names the method and the others carry
        /// its arguments.
        /// </summary>
        public const string BillingRequestMethod = "BILLING_REQUEST";
        public const string BillingRequestApiVersion = "API_VERSION";
        public const string BillingRequestPackageName = "PACKAGE_NAME";
        public const string BillingRequestItemId = "ITEM_ID";
        public const string BillingRequestDeveloperPayload = "DEVELOPER_PAYLOAD";
        public const string BillingRequestNotifyIds = "NOTIFY_IDS";
        public const string BillingRequestNonce = "NONCE";

        /// <summary>
        /// Keys read from the bundle the service returns for a request.
        /// </summary>
        public const string BillingResponseResponseCode = "RESPONSE_CODE";
        public const string BillingResponsePurchaseIntent = "PURCHASE_INTENT";
        public const string BillingResponseRequestId = "REQUEST_ID";

        /// <summary>
        /// Value that marks a request id as not valid.
        /// </summary>
        public const long BillingResponseInvalidRequestId = -1;
    }
}
