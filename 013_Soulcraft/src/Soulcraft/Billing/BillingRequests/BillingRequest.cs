/*
 * Runs one call against the remote market billing service, either at once when its interface is
 * connected or after the owning service finishes binding. RunRequest tries RunIfConnected first;
 * if there is no interface it asks the service to bind and places itself on the shared
 * PendingRequests queue. A successful Run stores the returned id in the shared SentRequests map,
 * keyed by that id. A remote exception clears the service's interface, so the next request goes
 * through the bind path again.
 */
namespace Soulcraft.Billing.BillingRequests
{
    using global::Android.OS;
    using Delta.Utilities.Helpers;

    public abstract class BillingRequest
    {
        // the start id for the service's onStart() method
        private readonly int startId;
        /// <summary>
        /// Holds the id returned by the most recent Run; stays 0 until a run succeeds.
        /// </summary>
        protected long requestId = 0;
        protected BillingService service;

        public BillingRequest(BillingService service, int startId)
        {
            this.service = service;
            this.startId = startId;
        }

        /** Returns the startId from the Android service framework. */
        public int StartId
        {
            get { return this.startId; }
        }

        /// <summary>
        /// Returns true both when the request ran at once and when it was only queued, so true does
        /// not mean it was sent; false means only that binding failed.
        /// </summary>
        public bool RunRequest()
        {
            if (this.RunIfConnected())
            {
                return true;
            }

            if (this.service.BindToMarketBillingService())
            {
                // callback will make this request after the service is connected.
                BillingService.PendingRequests.Enqueue(this);
                return true;
            }

            // failed to bind the service
            return false;
        }

        /**
         * Try to execute the request if the MarketBillingService is connected.
         *
         * @return true if the request was executed; false if the service
         *     is not connected or there was an error when trying to use it
         */
        public bool RunIfConnected()
        {
            Log.Info(GetType().Name);
            // A null interface counts as not connected, including after OnRemoteException cleared
            // it, and gives false without calling Run.
            if (service.MarketService != null)
            {
                try
                {
                    requestId = this.Run();
                    Log.Info("Request id: " + requestId);
                    // Negative ids are not recorded, yet the method still returns true; for
                    // example Run returning -1 adds nothing and reports success.
                    if (requestId >= 0)
                    {
                        BillingService.SentRequests.Add(requestId, this);
                    }

                    return true;
                }
                catch (RemoteException e)
                {
                    // After the handler runs, control falls through to return false.
                    this.OnRemoteException(e);
                }
            }

            return false;
        }

        /**
         * Called when the MarketBillingService threw a remote exception.
         */
        protected virtual void OnRemoteException(RemoteException e)
        {
            Log.Warning("Remote billing service crashed");
            // Clearing the shared interface makes every later RunIfConnected report not connected,
            // which sends RunRequest back to binding.
            this.service.MarketService = null;
        }

        /**
         * Returns the request ID used to keep track of the request.
         * @return the request ID
         */
        abstract protected long Run();

        /**
         * Called when the response code for the request has been received.
         * @param responseCode the response for the request
         */
        public virtual void ResponseCodeReceived(ResponseCode responseCode)
        {

        }

        /**
         * Creates a bundle with the specified billing request method and fills in
         * the API version and the package name.
         *
         * @param method the billing request method
         * @return an initialized bundle
         */
        protected Bundle MakeRequestBundle(string method)
        {
            // Each request bundle carries the method name, API version 1 and this app's package
            // name taken from the service's context.
            Bundle request = new Bundle();
            request.PutString("BILLING_REQUEST", method);
            request.PutInt("API_VERSION", 1);
            request.PutString("PACKAGE_NAME", this.service.BaseContext.PackageName);
            return request;
        }

        /**
         * Extracts the response code from the bundle and logs it.
         *
         * @param method the name of the request method
         * @param response the bundle containing a RESPONSE_CODE key
         */
        protected void LogResponseCode(string method, Bundle response)
        {
            // The integer is cast straight to ResponseCode; Bundle.GetInt gives 0 when the key is
            // missing, so a missing code logs as the value 0.
            ResponseCode responseCode = (ResponseCode)response.GetInt("RESPONSE_CODE");
            Log.Info(method + " received " + responseCode.ToString());
        }
    }
}
