/*
 * Serves the market billing interface over Android Binder and builds client-side handles to it.
 * The constructor registers the binder under Descriptor. OnTransact then unpacks each incoming
 * call, runs the subclass's SendBillingRequest, and writes the resulting bundle back into the
 * reply parcel. AsInterface works on the client side: it returns the local object when the binder
 * lives in the same process, and otherwise wraps the binder in a BillingServiceProxy.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System.Security.Cryptography;

namespace Soulcraft.Billing
{
    /// <summary>
    /// Binder for the market billing service interface.
    /// </summary>
    public abstract class BillingServiceBinder : Binder, IMarketBillingService
    {
        /// <summary>
        /// Transaction code for SendBillingRequest; the proxy side must use the same code and
        /// parcel layout.
        /// </summary>
        public const int TransactionSendBillingRequest = 1;
        public const string Descriptor = "com.android.vending.billing.IMarketBillingService";

        /** Default constructor exposing the binder to android clients */
        public BillingServiceBinder()
        {
            AttachInterface(this, Descriptor);
        }

        public static IMarketBillingService AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }

            // QueryLocalInterface finds an object only when this binder was created in the calling
            // process, so a direct call skips marshalling.
            var iin = obj.QueryLocalInterface(Descriptor);
            if (iin != null && iin is IMarketBillingService)
            {
                return (IMarketBillingService)iin;
            }
            return new BillingServiceProxy(obj);
        }

        /** Child classes should override this with their concrete binder implementation */
        public abstract Bundle SendBillingRequest(Bundle bundle);

        public IBinder AsBinder()
        {
            return this;
        }

        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            switch (code)
            {
                case TransactionSendBillingRequest:
                    {
                        // EnforceInterface checks that the caller wrote the same descriptor token
                        // before the arguments are read.
                        data.EnforceInterface(Descriptor);
                        Bundle _arg0;
                        // The argument is preceded by an int flag: nonzero means a Bundle follows,
                        // and zero means the argument is null.
                        if (data.ReadInt() != 0)
                        {
                            _arg0 = (Bundle)Bundle.Creator.CreateFromParcel(data);
                        }
                        else
                        {
                            _arg0 = null;
                        }
                        Bundle _result = this.SendBillingRequest(_arg0);
                        // The reply starts with the no-exception marker, then the same
                        // flag-plus-bundle layout as the request: 1 followed by the bundle, or 0
                        // for null.
                        reply.WriteNoException();
                        if (_result != null)
                        {
                            reply.WriteInt(1);
                            _result.WriteToParcel(reply, ParcelableWriteFlags.ReturnValue);
                        }
                        else
                        {
                            reply.WriteInt(0);
                        }
                        return true;
                    }

                // For this transaction code the binder answers only with its descriptor string.
                case 1598968902:
                    {
                        reply.WriteString(Descriptor);
                        return true;
                    }
            }

            // Any other code falls back to the base Binder handling.
            return base.OnTransact(code, data, reply, flags);

        }
    }

}
