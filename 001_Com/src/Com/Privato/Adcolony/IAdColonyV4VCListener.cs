/*
 * Declares the .NET form of a Java listener with one reward callback. The attribute's third
 * argument names the invoker type used to wrap Java objects that implement this interface.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony
{
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyV4VCListener", "", "Com.Privato.Adcolony.IAdColonyV4VCListenerInvoker")]
	public interface IAdColonyV4VCListener : global::Android.Runtime.IJavaObject, IDisposable
	{
		[global::Android.Runtime.Register ("onAdColonyV4VCReward", "(Lcom/privato/adcolony/AdColonyV4VCReward;)V", "GetOnAdColonyV4VCReward_Lcom_privato_adcolony_AdColonyV4VCReward_Handler:Com.Privato.Adcolony.IAdColonyV4VCListenerInvoker, AdColonyBinding")]
		void OnAdColonyV4VCReward (global::Com.Privato.Adcolony.AdColonyV4VCReward p0);
	}
}
