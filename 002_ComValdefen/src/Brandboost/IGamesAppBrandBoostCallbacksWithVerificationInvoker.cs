/*
 * Lets managed code hold and call a Java object that implements the
 * GamesAppBrandBoostCallbacksWithVerification interface, and lets Java call back into a managed
 * implementation of that interface. Calls from C# go through the public methods. Each one looks up
 * a JNI method ID on first use, against the instance's class reference, and invokes the Java
 * method on Handle. Calls from Java arrive at the static n_ methods, which the Get...Handler
 * methods wrap once into cached delegates. Each n_ method finds the managed object for the Java
 * reference, converts the arguments and calls the matching interface method. The constructor must
 * run before any call, because it sets up the class reference that every method ID lookup uses,
 * and Dispose releases that reference.
 */
using System;

namespace Com.Valdefen.Brandboost {
	[global::Android.Runtime.Register ("com/valdefen/brandboost/GamesAppBrandBoostCallbacksWithVerification", DoNotGenerateAcw=true)]
	internal class IGamesAppBrandBoostCallbacksWithVerificationInvoker : global::Java.Lang.Object, Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification {
		/// <summary>
		/// Global reference to the runtime class of the wrapped object, created in the constructor
		/// and freed in Dispose. Every GetMethodID lookup below resolves against it, so methods
		/// must not be called after Dispose sets it to zero.
		/// </summary>
		IntPtr class_ref;
		/// <summary>
		/// Delegate for the appInstall callback from Java, created on first request and then shared
		/// by all instances; the other cb_ fields follow the same scheme.
		/// </summary>
		private static System.Delegate cb_appInstall_Ljava_lang_String_;
		 
		/// <summary>
		/// Returns the managed wrapper for a JNI handle typed as the interface; transfer says
		/// whether the wrapper takes over the reference or leaves it with the caller.
		/// </summary>
		public static new Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification GetObject (System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (handle, transfer);
		}
		

		
		/// <summary>
		/// Runs before the base constructor, so a handle whose Java object does not implement the
		/// interface is rejected with InvalidCastException before any wrapper is built. It checks
		/// against the static java_class_ref declared at the bottom of the class.
		/// </summary>
		static System.IntPtr Validate (System.IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.brandboost.GamesAppBrandBoostCallbacksWithVerification"));
			return handle;
		}
		
		protected override void Dispose (bool disposing)
		{
			// The check and the reset to zero make a repeated Dispose harmless, since the global
			// reference is deleted only once.
			if (class_ref != IntPtr.Zero)
				Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		public IGamesAppBrandBoostCallbacksWithVerificationInvoker (System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference, which is valid only in the current JNI
			// frame. It is promoted to a global one so that later calls on other frames can use
			// it, and then the local one is freed.
			IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}
		
		/// <summary>
		/// Returns the per-instance global class reference, so after Dispose this is zero.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		
		protected override Type ThresholdType {
			get { return typeof (IGamesAppBrandBoostCallbacksWithVerificationInvoker); }
		}

		static Delegate GetAppInstall_Ljava_lang_String_Handler ()
		{
			if (cb_appInstall_Ljava_lang_String_ == null)
				cb_appInstall_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AppInstall_Ljava_lang_String_);
			return cb_appInstall_Ljava_lang_String_;
		}

		static void n_AppInstall_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer is used because the references passed by Java belong to this native
			// call frame; the wrapper lookup and the string conversion read them without freeing
			// them.
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AppInstall (p0);
		}
		
		IntPtr id_appInstall_Ljava_lang_String_;
		public unsafe void AppInstall (string p0)
		{
			// The method ID is cached per instance because it is resolved against this instance's
			// class_ref; the lookup happens on the first call only.
			if (id_appInstall_Ljava_lang_String_ == IntPtr.Zero)
				id_appInstall_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "appInstall", "(Ljava/lang/String;)V");
			// The Java string is a local reference, and deleting it right after the call keeps
			// repeated calls from filling the local reference table.
			IntPtr native_p0 = Android.Runtime.JNIEnv.NewString (p0);
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_appInstall_Ljava_lang_String_, new Android.Runtime.JValue (native_p0));
			Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
		}
		
		static Delegate cb_verifyVexCode_Ljava_lang_String_;

		static Delegate GetVerifyVexCode_Ljava_lang_String_Handler ()
		{
			if (cb_verifyVexCode_Ljava_lang_String_ == null)
				cb_verifyVexCode_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_VerifyVexCode_Ljava_lang_String_);
			return cb_verifyVexCode_Ljava_lang_String_;
		}

		static void n_VerifyVexCode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.VerifyVexCode (p0);
		}
		
		IntPtr id_verifyVexCode_Ljava_lang_String_;
		public unsafe void VerifyVexCode (string p0)
		{
			if (id_verifyVexCode_Ljava_lang_String_ == IntPtr.Zero)
				id_verifyVexCode_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "verifyVexCode", "(Ljava/lang/String;)V");
			IntPtr native_p0 = Android.Runtime.JNIEnv.NewString (p0);
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_verifyVexCode_Ljava_lang_String_, new Android.Runtime.JValue (native_p0));
			Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
		}
		
		static Delegate cb_onBrandBoostCampaignReady_Ljava_lang_String_;

		static Delegate GetOnBrandBoostCampaignReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostCampaignReady_Ljava_lang_String_ == null)
				cb_onBrandBoostCampaignReady_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnBrandBoostCampaignReady_Ljava_lang_String_);
			return cb_onBrandBoostCampaignReady_Ljava_lang_String_;
		}

		static bool n_OnBrandBoostCampaignReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The managed bool result goes back to Java as the boolean that the Z in the method
			// descriptor declares.
			bool __ret = __this.OnBrandBoostCampaignReady (p0);
			return __ret;
		}
		
		IntPtr id_onBrandBoostCampaignReady_Ljava_lang_String_;
		public unsafe bool OnBrandBoostCampaignReady (string p0)
		{
			if (id_onBrandBoostCampaignReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostCampaignReady_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "onBrandBoostCampaignReady", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = Android.Runtime.JNIEnv.NewString (p0);
			bool __ret = Android.Runtime.JNIEnv.CallBooleanMethod  (Handle, id_onBrandBoostCampaignReady_Ljava_lang_String_, new Android.Runtime.JValue (native_p0));
			Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}
		
		static Delegate cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;

		static Delegate GetOnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_Handler ()
		{
			if (cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == null)
				cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_);
			return cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		}

		static void n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The ClosedReason argument is a Java object, not a string, so it is mapped to its
			// managed wrapper type instead of being copied.
			Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason p0 = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostClosed (p0);
		}
		
		IntPtr id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		public unsafe void OnBrandBoostClosed (Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason p0)
		{
			// The $ in the descriptor names ClosedReason as a class nested in BrandBoostCallbacks.
			if (id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == IntPtr.Zero)
				id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "onBrandBoostClosed", "(Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;)V");
			// p0 is passed as its existing Java reference, so no local reference is created or
			// deleted here, unlike in the string methods.
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_, new Android.Runtime.JValue (p0));
		}
		
		static Delegate cb_onBrandBoostHoverTapped;

		static Delegate GetOnBrandBoostHoverTappedHandler ()
		{
			if (cb_onBrandBoostHoverTapped == null)
				cb_onBrandBoostHoverTapped = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnBrandBoostHoverTapped);
			return cb_onBrandBoostHoverTapped;
		}

		/// <summary>
		/// Takes nothing beyond the environment and the Java this, matching the ()V descriptor used
		/// in OnBrandBoostHoverTapped.
		/// </summary>
		static void n_OnBrandBoostHoverTapped (IntPtr jnienv, IntPtr native__this)
		{
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostHoverTapped ();
		}
		
		IntPtr id_onBrandBoostHoverTapped;
		public unsafe void OnBrandBoostHoverTapped ()
		{
			if (id_onBrandBoostHoverTapped == IntPtr.Zero)
				id_onBrandBoostHoverTapped = Android.Runtime.JNIEnv.GetMethodID (class_ref, "onBrandBoostHoverTapped", "()V");
			// With no arguments, the call needs no JValue and leaves no references to free.
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostHoverTapped);
		}
		
		static Delegate cb_onBrandBoostItemReady_Ljava_lang_String_;

		static Delegate GetOnBrandBoostItemReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostItemReady_Ljava_lang_String_ == null)
				cb_onBrandBoostItemReady_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostItemReady_Ljava_lang_String_);
			return cb_onBrandBoostItemReady_Ljava_lang_String_;
		}

		static void n_OnBrandBoostItemReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification __this = Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerification> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostItemReady (p0);
		}
		
		IntPtr id_onBrandBoostItemReady_Ljava_lang_String_;
		public unsafe void OnBrandBoostItemReady (string p0)
		{
			if (id_onBrandBoostItemReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostItemReady_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "onBrandBoostItemReady", "(Ljava/lang/String;)V");
			IntPtr native_p0 = Android.Runtime.JNIEnv.NewString (p0);
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_onBrandBoostItemReady_Ljava_lang_String_, new Android.Runtime.JValue (native_p0));
			Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
		}
		
		/// <summary>
		/// Static class reference that Validate uses to test instances; it is looked up once, when
		/// the type is first initialized.
		/// </summary>
		static IntPtr java_class_ref = Android.Runtime.JNIEnv.FindClass ("com/valdefen/brandboost/GamesAppBrandBoostCallbacksWithVerification");
	}
}
