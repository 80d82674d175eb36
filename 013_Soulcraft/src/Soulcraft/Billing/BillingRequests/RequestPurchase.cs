/*
 * Sends a purchase request for one product to the market billing service and starts the buy flow.
 * Run packs a REQUEST_PURCHASE bundle with the item id and, if set, the developer payload, then
 * sends it through service.MarketService. It takes the PURCHASE_INTENT pending intent from the
 * reply and passes it to ResponseHandler.BuyPageIntentResponse. It returns the market's request
 * id, or -1 on failure. Response codes for this request are handed on to ResponseHandler.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Delta.Utilities.Helpers;

namespace Soulcraft.Billing.BillingRequests
{
    public class RequestPurchase : BillingRequest
    {
        /** The Market ID of the item to be purchased. */
        private readonly string productId;
        /** Optional developer-provided string that is attached
         * to the order and returned in the purchase status update. */
        private readonly string developerPayload;

        public string ProductId { get { return productId; } }
        public string DeveloperPayload { get { return developerPayload; } }

        public RequestPurchase(BillingService service, string itemId)
            : this(service, itemId, null)
        {

        }

        public RequestPurchase(BillingService service, string itemId, string developerPayload)
            : base(service, -1)
        {
            productId = itemId;
            this.developerPayload = developerPayload;
        }

        protected override long Run()
        {
            Bundle request = MakeRequestBundle("REQUEST_PURCHASE");
            request.PutString("ITEM_ID", ProductId);
            // The payload key is added only when a payload was given, so the one-argument
            // constructor sends the item id alone.
            if (DeveloperPayload != null)
            {
                request.PutString("DEVELOPER_PAYLOAD", DeveloperPayload);
            }
            Bundle response = service.MarketService.SendBillingRequest(request);

            PendingIntent pendingIntent = response.GetParcelable("PURCHASE_INTENT") as PendingIntent;
            // Without a pending intent the buy page cannot be shown, so the request is abandoned
            // and -1 is returned in place of a request id.
            if (pendingIntent == null)
            {
                Log.Warning("Error with requestPurchase");
                return -1;
            }

            Intent intent = new Intent();
            ResponseHandler.BuyPageIntentResponse(pendingIntent, intent);

            // If the reply has no REQUEST_ID, the default of -1 is returned, the same value as the
            // failure path above.
            return response.GetLong("REQUEST_ID", -1);
        }

        public override void ResponseCodeReceived(ResponseCode responseCode)
        {
            ResponseHandler.ResponseCodeReceived(service, this, responseCode);
        }

    };
}
