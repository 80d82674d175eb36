/*
 * Client-side Binder proxy for a remote billing service. SendBillingRequest writes the interface
 * token and an optional Bundle into a Parcel and sends it with Transact code 1. It then rethrows
 * any exception the remote side reported and reads back an optional Bundle.
 */
using System;
using Android.OS;
using Java.Lang;
using Android.Runtime;
namespace Soulcraft.Billing
{
	public class BillingServiceProxy : Java.Lang.Object, IMarketBillingService {
		private global::Android.OS.IBinder remote;

		public BillingServiceProxy (global::Android.OS.IBinder remote)
		{
			this.remote = remote;
		}

		public global::Android.OS.IBinder AsBinder ()
		{
			return remote;
		}

		public string GetInterfaceDescriptor ()
		{
			return "com.android.vending.billing.IMarketBillingService";
		}

		public global::Android.OS.Bundle SendBillingRequest (global::Android.OS.Bundle bundle)
		{
			global::Android.OS.Parcel _data = global::Android.OS.Parcel.Obtain ();
			global::Android.OS.Parcel _reply = global::Android.OS.Parcel.Obtain ();
			try {
				_data.WriteInterfaceToken ("com.android.vending.billing.IMarketBillingService");
				if (bundle != null) {
					// The leading 1 or 0 tells the receiver whether a Bundle follows. The reply is
					// read the same way at the ReadInt check, so a null request or a null answer
					// survives the round trip.
					_data.WriteInt (1);
					bundle.WriteToParcel (_data, global::Android.OS.ParcelableWriteFlags.None);
				} else {
					_data.WriteInt (0);
				}
				this.remote.Transact (1, _data, _reply, global::Android.OS.TransactionFlags.None);
				_reply.ReadException ();
				global::Android.OS.Bundle __retval;
				if (_reply.ReadInt () != 0)
				__retval = (global::Android.OS.Bundle) global::Android.OS.Bundle.Creator.CreateFromParcel (_reply);
				else
				__retval = null;
				return __retval;
			} finally {
				// Both parcels are recycled in finally, so they return to the pool even when
				// Transact or ReadException throws.
				_reply.Recycle ();
				_data.Recycle ();
			}
		}
	}
}
