/*
 * Concrete type the runtime can instantiate to wrap a Java AdColonyVideo object, passing the
 * handle to the base class and reporting itself as ThresholdType.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyVideo']"
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyVideo", DoNotGenerateAcw=true)]
	class AdColonyVideoInvoker : AdColonyVideo {

		public AdColonyVideoInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyVideoInvoker); }
		}

	}
}
