using Android.OS;
using Delta.Utilities.Helpers;

namespace Soulcraft.Billing.BillingRequests {
    /**
     * A request to the Android Market to determine if the market service supports
     * in-app billing.
     * 
     * After sending off the request to the Android Market, this class passes the
     * query result to {@link ResponseHandler#CheckBillingSupportedResponse}.
     */
    public class CheckBillingSupported : BillingRequest {
        /// <summary>
        /// Passes -1 as the start id to the base request.
        /// </summary>
        public CheckBillingSupported(BillingService service) : base(service, -1) { }

        protected override long Run() {
            Bundle request = MakeRequestBundle("CHECK_BILLING_SUPPORTED");
            // This call blocks until the market service returns a response bundle.
            Bundle response = service.MarketService.SendBillingRequest(request);

            ResponseCode responseCode = (ResponseCode)response.GetInt("RESPONSE_CODE");
            Log.Info("CheckBillingSupported response code: " + responseCode);
            // Any response code other than ResultOk is treated as billing not supported.
            bool billingSupported = (responseCode == ResponseCode.ResultOk);
            ResponseHandler.CheckBillingSupportedResponse(billingSupported);

            // Returns -1 because this request produces no request id to track.
            return -1L;
        }
    }
}
