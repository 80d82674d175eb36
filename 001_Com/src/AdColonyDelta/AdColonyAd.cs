using System;

using Android.Runtime;

namespace AdColonyDelta
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']"
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyAd", DoNotGenerateAcw=true)]
	public abstract class AdColonyAd : global::Java.Lang.Object {
	
		internal static IntPtr java_class_handle;
		
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/privato/adcolony/AdColonyAd", ref java_class_handle);
			}
		}
		
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyAd); }
		}
		
		protected AdColonyAd (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/constructor[@name='AdColonyAd' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public AdColonyAd ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;
			if (GetType () != typeof (AdColonyAd)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}
			
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static Delegate cb_getAvailableViews;
#pragma warning disable 0169
		static Delegate GetGetAvailableViewsHandler ()
		{
			if (cb_getAvailableViews == null)
				cb_getAvailableViews = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetAvailableViews);
			return cb_getAvailableViews;
		}

		static int n_GetAvailableViews (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AvailableViews;
		}
#pragma warning restore 0169

		static IntPtr id_getAvailableViews;
		public virtual unsafe int AvailableViews {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='getAvailableViews' and count(parameter)=0]"
			[Register ("getAvailableViews", "()I", "GetGetAvailableViewsHandler")]
			get {
				if (id_getAvailableViews == IntPtr.Zero)
					id_getAvailableViews = JNIEnv.GetMethodID (class_ref, "getAvailableViews", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getAvailableViews);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAvailableViews", "()I"));
			}
		}

		static Delegate cb_isReady;
#pragma warning disable 0169
		static Delegate GetIsReadyHandler ()
		{
			if (cb_isReady == null)
				cb_isReady = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsReady);
			return cb_isReady;
		}

		static bool n_IsReady (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsReady;
		}
#pragma warning restore 0169

		public abstract bool IsReady {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='isReady' and count(parameter)=0]"
			[Register ("isReady", "()Z", "GetIsReadyHandler")]
			get;
		}

		static Delegate cb_canceled;
#pragma warning disable 0169
		static Delegate GetCanceledHandler ()
		{
			if (cb_canceled == null)
				cb_canceled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_Canceled);
			return cb_canceled;
		}

		static bool n_Canceled (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Canceled ();
		}
#pragma warning restore 0169

		static IntPtr id_canceled;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='canceled' and count(parameter)=0]"
		[Register ("canceled", "()Z", "GetCanceledHandler")]
		public virtual unsafe bool Canceled ()
		{
			if (id_canceled == IntPtr.Zero)
				id_canceled = JNIEnv.GetMethodID (class_ref, "canceled", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_canceled);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "canceled", "()Z"));
		}

		static Delegate cb_noFill;
#pragma warning disable 0169
		static Delegate GetNoFillHandler ()
		{
			if (cb_noFill == null)
				cb_noFill = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_NoFill);
			return cb_noFill;
		}

		static bool n_NoFill (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NoFill ();
		}
#pragma warning restore 0169

		static IntPtr id_noFill;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='noFill' and count(parameter)=0]"
		[Register ("noFill", "()Z", "GetNoFillHandler")]
		public virtual unsafe bool NoFill ()
		{
			if (id_noFill == IntPtr.Zero)
				id_noFill = JNIEnv.GetMethodID (class_ref, "noFill", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_noFill);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "noFill", "()Z"));
		}

		static Delegate cb_notShown;
#pragma warning disable 0169
		static Delegate GetNotShownHandler ()
		{
			if (cb_notShown == null)
				cb_notShown = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_NotShown);
			return cb_notShown;
		}

		static bool n_NotShown (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NotShown ();
		}
#pragma warning restore 0169

		static IntPtr id_notShown;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='notShown' and count(parameter)=0]"
		[Register ("notShown", "()Z", "GetNotShownHandler")]
		public virtual unsafe bool NotShown ()
		{
			if (id_notShown == IntPtr.Zero)
				id_notShown = JNIEnv.GetMethodID (class_ref, "notShown", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_notShown);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "notShown", "()Z"));
		}

		static Delegate cb_shown;
#pragma warning disable 0169
		static Delegate GetShownHandler ()
		{
			if (cb_shown == null)
				cb_shown = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_Shown);
			return cb_shown;
		}

		static bool n_Shown (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Shown ();
		}
#pragma warning restore 0169

		static IntPtr id_shown;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='shown' and count(parameter)=0]"
		[Register ("shown", "()Z", "GetShownHandler")]
		public virtual unsafe bool Shown ()
		{
			if (id_shown == IntPtr.Zero)
				id_shown = JNIEnv.GetMethodID (class_ref, "shown", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_shown);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shown", "()Z"));
		}

		static Delegate cb_skipped;
#pragma warning disable 0169
		static Delegate GetSkippedHandler ()
		{
			if (cb_skipped == null)
				cb_skipped = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_Skipped);
			return cb_skipped;
		}

		static bool n_Skipped (IntPtr jnienv, IntPtr native__this)
		{
			AdColonyAd __this = global::Java.Lang.Object.GetObject<AdColonyAd> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Skipped ();
		}
#pragma warning restore 0169

		static IntPtr id_skipped;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='skipped' and count(parameter)=0]"
		[Register ("skipped", "()Z", "GetSkippedHandler")]
		public virtual unsafe bool Skipped ()
		{
			if (id_skipped == IntPtr.Zero)
				id_skipped = JNIEnv.GetMethodID (class_ref, "skipped", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_skipped);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "skipped", "()Z"));
		}
	}
	
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyAd", DoNotGenerateAcw=true)]
	internal class AdColonyAdInvoker : AdColonyAd {
		
		public AdColonyAdInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyAdInvoker); }
		}

		static IntPtr id_isReady;
		public override unsafe bool IsReady {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyAd']/method[@name='isReady' and count(parameter)=0]"
			[Register ("isReady", "()Z", "GetIsReadyHandler")]
			get {
				if (id_isReady == IntPtr.Zero)
					id_isReady = JNIEnv.GetMethodID (class_ref, "isReady", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isReady);
			}
		}
		
	}
}
