/*
 * Lets C# code invoke the four callback methods of a Java BrandBoostCallbacks object through JNI,
 * and gives Java static n_ entry points that forward to a managed implementation. Strings are
 * converted in both directions. The closed-reason value crosses as a Java object wrapped in
 * BrandBoostCallbacksClosedReason. Only the campaign-ready callback returns a value, a boolean
 * that passes back unchanged in either direction.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	/// <summary>
	/// Wraps a Java object implementing com.valdefen.brandboost.BrandBoostCallbacks so C# can call
	/// it. It follows the same construction and disposal rules as the API wrapper.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/valdefen/brandboost/BrandBoostCallbacks", DoNotGenerateAcw=true)]
	internal class IBrandBoostCallbacksInvoker : global::Java.Lang.Object, global::Com.Valdefen.Brandboost.IBrandBoostCallbacks {
		/// <summary>
		/// Looked up once for the type and used only by Validate to check incoming handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostCallbacks");

		/// <summary>
		/// Global reference to this object's own class. It is created in the constructor, released
		/// in Dispose, and used for every method ID lookup.
		/// </summary>
		IntPtr class_ref;

		public static Com.Valdefen.Brandboost.IBrandBoostCallbacks GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IBrandBoostCallbacks> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle, so an object of another type is
		/// rejected with InvalidCastException before any peer exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.brandboost.BrandBoostCallbacks"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after deletion makes a second Dispose skip the delete.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBrandBoostCallbacksInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one and then freed, so the lookup
			// holds no local reference slot after the constructor returns.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Supplies this object's class for the runtime to dispatch against.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IBrandBoostCallbacksInvoker); }
		}


#pragma warning disable 0169

		static Delegate cb_onBrandBoostCampaignReady_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetOnBrandBoostCampaignReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostCampaignReady_Ljava_lang_String_ == null)
				cb_onBrandBoostCampaignReady_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnBrandBoostCampaignReady_Ljava_lang_String_);
			return cb_onBrandBoostCampaignReady_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this with a borrowed string reference. It is copied without taking ownership,
		/// and the managed callback's boolean result is returned unchanged.
		/// </summary>
		static bool n_OnBrandBoostCampaignReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacks __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacks> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OnBrandBoostCampaignReady (p0);
			return __ret;
		}

		IntPtr id_onBrandBoostCampaignReady_Ljava_lang_String_;
		/// <summary>
		/// The string signature (Ljava/lang/String;)Z takes one string and returns a boolean.
		/// </summary>
		public unsafe bool OnBrandBoostCampaignReady (string p0)
		{
			if (id_onBrandBoostCampaignReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostCampaignReady_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostCampaignReady", "(Ljava/lang/String;)Z");
			// Local reference for the argument. It is deleted after CallBooleanMethod returns and
			// before the result is handed back.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __rm;
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			__rm = JNIEnv.CallBooleanMethod  (((global::Java.Lang.Object) this).Handle, id_onBrandBoostCampaignReady_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __rm;
		}

#pragma warning disable 0169

		/// <summary>
		/// Cached delegate for the closed-reason callback, created on first request.
		/// </summary>
		static Delegate cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
#pragma warning restore 0169

		static Delegate GetOnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_Handler ()
		{
			if (cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == null)
				cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_);
			return cb_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		}

		static void n_OnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacks __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacks> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming ClosedReason object as a managed peer without taking ownership of
			// the handle.
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostClosed (p0);
		}

		IntPtr id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_;
		public unsafe void OnBrandBoostClosed (global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason p0)
		{
			if (id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ == IntPtr.Zero)
				id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostClosed", "(Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;)V");
			JValue* __args = stackalloc JValue [1];
			// JValue carries the Java object behind p0 as the single argument. No local reference
			// is created here, so nothing is deleted afterwards.
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_, __args);
		}

#pragma warning disable 0169

		static Delegate cb_onBrandBoostHoverTapped;
#pragma warning restore 0169

		static Delegate GetOnBrandBoostHoverTappedHandler ()
		{
			if (cb_onBrandBoostHoverTapped == null)
				cb_onBrandBoostHoverTapped = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnBrandBoostHoverTapped);
			return cb_onBrandBoostHoverTapped;
		}

		/// <summary>
		/// Forwards a call with no arguments from Java to the managed peer.
		/// </summary>
		static void n_OnBrandBoostHoverTapped (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacks __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacks> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostHoverTapped ();
		}

		IntPtr id_onBrandBoostHoverTapped;
		public unsafe void OnBrandBoostHoverTapped ()
		{
			// Lazily looks up the ID with the ()V signature, meaning no arguments and no result,
			// and caches it for later calls.
			if (id_onBrandBoostHoverTapped == IntPtr.Zero)
				id_onBrandBoostHoverTapped = JNIEnv.GetMethodID (class_ref, "onBrandBoostHoverTapped", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onBrandBoostHoverTapped);
		}

#pragma warning disable 0169

		static Delegate cb_onBrandBoostItemReady_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetOnBrandBoostItemReady_Ljava_lang_String_Handler ()
		{
			if (cb_onBrandBoostItemReady_Ljava_lang_String_ == null)
				cb_onBrandBoostItemReady_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnBrandBoostItemReady_Ljava_lang_String_);
			return cb_onBrandBoostItemReady_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the borrowed string argument and passes it to the managed OnBrandBoostItemReady.
		/// </summary>
		static void n_OnBrandBoostItemReady_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostCallbacks __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostCallbacks> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnBrandBoostItemReady (p0);
		}

		IntPtr id_onBrandBoostItemReady_Ljava_lang_String_;
		public unsafe void OnBrandBoostItemReady (string p0)
		{
			if (id_onBrandBoostItemReady_Ljava_lang_String_ == IntPtr.Zero)
				id_onBrandBoostItemReady_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onBrandBoostItemReady", "(Ljava/lang/String;)V");
			// A new local string reference is made for the call and deleted once CallVoidMethod
			// returns, so repeated calls leave nothing behind.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onBrandBoostItemReady_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

	}
}
