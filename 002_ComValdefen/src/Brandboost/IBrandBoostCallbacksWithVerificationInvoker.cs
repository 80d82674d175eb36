/*
 * Wraps a Java object that implements the BrandBoostCallbacksWithVerification interface so managed
 * code can call its five methods through JNI, and provides static entry points that route calls
 * coming from Java into a managed implementation of the same interface. The constructor checks the
 * handle against the Java class resolved in the static initializer, then keeps a global reference
 * to the object's runtime class. Each outgoing call looks up its method ID against that class on
 * first use and caches it per instance. Dispose releases the class reference, so no outgoing call
 * should run after it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Valdefen.Brandboost {

	[global::Android.Runtime.Register ("com/valdefen/brandboost/BrandBoostCallbacksWithVerification", DoNotGenerateAcw=true)]
	internal class IBrandBoostCallbacksWithVerificationInvoker : global::Java.Lang.Object, global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification {

		/// <summary>
		/// Global reference to the wrapped object's runtime class, which may be a subclass of the
		/// interface's class; method IDs are resolved against it and it is reported as
		/// ThresholdClass. It is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for the handle through the runtime's lookup; transfer states
		/// whether the caller's JNI reference is handed over or left with the caller.
		/// </summary>
		public static global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle of the wrong Java type throws
		/// InvalidCastException before any wrapper state exists; the message names the handle's
		/// actual Java class and the expected one.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.brandboost.BrandBoostCallbacksWithVerification"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Resetting class_ref to zero after the delete keeps a second Dispose from deleting
			// the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBrandBoostCallbacksWithVerificationInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference from GetObjectClass lives only for the current JNI frame, so it
			// is promoted to a global reference and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class and managed type this wrapper binds.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IBrandBoostCallbacksWithVerificationInvoker); }
		}

		/// <summary>
		/// One delegate per callback, shared by all instances and built lazily by the getter below.
		/// </summary>
		static Delegate cb_verifyVexCode_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps the static native entry in a JNI-callable delegate on first request and returns
		/// the cached one afterward.
		/// </summary>
		static Delegate GetVerifyVexCode_Ljava_lang_String_Handler ()
		{
			if (cb_verifyVexCode_Ljava_lang_String_ == null)
				cb_verifyVexCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_VerifyVexCode_Ljava_lang_String_);
			return cb_verifyVexCode_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for calls from Java: finds the managed object behind native__this and
		/// converts the Java string without taking ownership of either reference, then forwards to
		/// the managed implementation.
		/// </summary>
		static void n_VerifyVexCode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.VerifyVexCode (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means the method ID has not been resolved yet; VerifyVexCode fills it in on its
		/// first call.
		/// </summary>
		IntPtr id_verifyVexCode_Ljava_lang_String_;
		public void VerifyVexCode (string p0)
		{
			if (id_verifyVexCode_Ljava_lang_String_ == IntPtr.Zero)
				id_verifyVexCode_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "verifyVexCode", "(Ljava/lang/String;)V");
			// Each call creates a new local reference for the string; deleting it right after the
			// call keeps repeated calls from filling the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod  (Handle, id_verifyVexCode_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onBrandBoostCampaignReady_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnBrandBoostCampaignReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostCampaignReady_Ljava_lang_String_ == null)
				cb_onBrandBoostCampaignReady_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnBrandBoostCampaignReady_Ljava_lang_String_);
			return cb_onBrandBoostCampaignReady_Ljava_lang_String_;
		}

		/// <summary>
		/// Same path as the verification entry, except the managed bool result is handed back to
		/// Java as the method's boolean return value.
		/// </summary>
		static bool n_OnBrandBoostCampaignReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OnBrandBoostCampaignReady (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_onBrandBoostCampaignReady_Ljava_lang_String_;
		public bool OnBrandBoostCampaignReady (string p0)
		{
			if (id_onBrandBoostCampaignReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostCampaignReady_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostCampaignReady", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The Java method's boolean result is read here, before the string's local reference
			// is released on the next line.
			bool __ret = JNIEnv.CallBooleanMethod (Handle, id_onBrandBoostCampaignReady_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
#pragma warning disable 0169
		static Delegate GetOnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_Handler ()
		{
			if (cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == null)
				cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_);
			return cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		}

		static void n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The reason arrives as a Java object; GetObject finds or creates its managed peer
			// without taking over the caller's reference.
			global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostClosed (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		public void OnBrandBoostClosed (global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason p0)
		{
			if (id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == IntPtr.Zero)
				id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostClosed", "(Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;)V");
			// No conversion or local reference is needed here, because the argument is already a
			// Java object wrapper and the JValue is built straight from it.
			JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_, new JValue (p0));
		}

		static Delegate cb_onBrandBoostHoverTapped;
#pragma warning disable 0169
		static Delegate GetOnBrandBoostHoverTappedHandler ()
		{
			if (cb_onBrandBoostHoverTapped == null)
				cb_onBrandBoostHoverTapped = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnBrandBoostHoverTapped);
			return cb_onBrandBoostHoverTapped;
		}

		/// <summary>
		/// Takes only the environment and receiver, because the Java method has no parameters.
		/// </summary>
		static void n_OnBrandBoostHoverTapped (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostHoverTapped ();
		}
#pragma warning restore 0169

		IntPtr id_onBrandBoostHoverTapped;
		public void OnBrandBoostHoverTapped ()
		{
			if (id_onBrandBoostHoverTapped == IntPtr.Zero)
				id_onBrandBoostHoverTapped = JNIEnv.GetMethodID (class_ref, "onBrandBoostHoverTapped", "()V");
			// Called with the handle and method ID only, since there are no arguments to pass.
			JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostHoverTapped);
		}

		static Delegate cb_onBrandBoostItemReady_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnBrandBoostItemReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostItemReady_Ljava_lang_String_ == null)
				cb_onBrandBoostItemReady_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostItemReady_Ljava_lang_String_);
			return cb_onBrandBoostItemReady_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument and forwards it to the managed implementation,
		/// returning nothing to Java.
		/// </summary>
		static void n_OnBrandBoostItemReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerification> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostItemReady (p0);
		}
#pragma warning restore 0169

		IntPtr id_onBrandBoostItemReady_Ljava_lang_String_;
		public void OnBrandBoostItemReady (string p0)
		{
			if (id_onBrandBoostItemReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostItemReady_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostItemReady", "(Ljava/lang/String;)V");
			// As with the other string calls, the temporary Java string is released once the void
			// call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostItemReady_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Resolved once, when the type's static fields are initialized, so it is set before
		/// Validate first uses it to check incoming handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostCallbacksWithVerification");
	}
}
