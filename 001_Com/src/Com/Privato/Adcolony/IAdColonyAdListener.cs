/*
 * Declares the .NET view of a Java listener with two ad callbacks. Each Register attribute maps a
 * method to its Java name and JNI signature, so Java calls reach the matching .NET method.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony
{
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyAdListener", "", "Com.Privato.Adcolony.IAdColonyAdListenerInvoker")]
	public interface IAdColonyAdListener : global::Android.Runtime.IJavaObject, IDisposable {

		/// <summary>
		/// The third Register argument names the handler getter and the assembly the runtime uses
		/// to wire up this callback.
		/// </summary>
		[global::Android.Runtime.Register ("onAdColonyAdAttemptFinished", "(Lcom/privato/adcolony/AdColonyAd;)V", "GetOnAdColonyAdAttemptFinished_Lcom_privato_adcolony_AdColonyAd_Handler:Com.Privato.Adcolony.IAdColonyAdListenerInvoker, AdColonyBinding")]
		void OnAdColonyAdAttemptFinished (global::AdColonyDelta.AdColonyAd p0);

		[global::Android.Runtime.Register ("onAdColonyAdStarted", "(Lcom/privato/adcolony/AdColonyAd;)V", "GetOnAdColonyAdStarted_Lcom_privato_adcolony_AdColonyAd_Handler:Com.Privato.Adcolony.IAdColonyAdListenerInvoker, AdColonyBinding")]
		void OnAdColonyAdStarted (global::AdColonyDelta.AdColonyAd p0);
	}
}
