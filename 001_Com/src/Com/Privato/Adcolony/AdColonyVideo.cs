/*
 * Abstract managed peer for the Java class com/privato/adcolony/AdColonyVideo. It wraps an
 * existing Java handle and gives the base object the cached Java class and this managed type as
 * its dispatch threshold.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyVideo", DoNotGenerateAcw=true)]
	public abstract class AdColonyVideo : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/privato/adcolony/AdColonyVideo", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyVideo); }
		}

		/// <summary>
		/// The handle constructor is the only one, so instances come from existing Java objects.
		/// </summary>
		protected AdColonyVideo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
