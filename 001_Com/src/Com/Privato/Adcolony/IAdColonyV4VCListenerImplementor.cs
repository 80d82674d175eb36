/*
 * Turns a Java listener callback into a .NET event. Construction creates the Java peer, and each
 * reward call from Java then raises Handler with the stored sender.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony
{
	//IAdColonyV4VCListenerImplementor
	[global::Android.Runtime.Register ("mono/com/privato/adcolony/AdColonyV4VCListenerImplementor")]
	internal sealed class IAdColonyV4VCListenerImplementor : global::Java.Lang.Object, global::Com.Privato.Adcolony.IAdColonyV4VCListener
	{
		object sender;
		public System.EventHandler<Com.Privato.Adcolony.AdColonyV4VCEventArgs> Handler;

		/// <summary>
		/// Creates the Java peer through its no-argument constructor; this object takes ownership
		/// of the local reference.
		/// </summary>
		public IAdColonyV4VCListenerImplementor (object sender) : base(global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/privato/adcolony/AdColonyV4VCListenerImplementor", "()V"), Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnAdColonyV4VCReward (global::Com.Privato.Adcolony.AdColonyV4VCReward p0)
		{
			// Copying to a local first means that a handler removed between the check and the call
			// cannot leave a null delegate to invoke.
			var __h = Handler;
			if (__h != null)
				__h (sender, new Com.Privato.Adcolony.AdColonyV4VCEventArgs (p0));
		}

		/// <summary>
		/// Returns true once every subscriber is gone; passing null throws NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (Com.Privato.Adcolony.IAdColonyV4VCListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
