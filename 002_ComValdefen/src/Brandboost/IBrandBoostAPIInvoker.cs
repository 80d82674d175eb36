/*
 * Lets C# code call a Java object that implements the BrandBoostAPI interface through JNI, and
 * lets Java call back into a managed implementation of that interface. The constructor checks the
 * handle against the interface class, which is looked up once per type. It then keeps a global
 * reference to the object's own runtime class. Each public member looks up its JNI method ID on
 * that class the first time it runs and caches it in an instance field. Calls in the other
 * direction enter through static n_ handlers: each one finds the managed peer for the Java handle,
 * converts any string or nested-type argument, and forwards the call. The Get...Handler methods
 * create each of those delegates once and keep it in a static field.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	/// <summary>
	/// Binds this wrapper to the Java interface com.valdefen.brandboost.BrandBoostAPI. With
	/// DoNotGenerateAcw no Java-side class is produced, since it only wraps Java objects that
	/// already exist.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/valdefen/brandboost/BrandBoostAPI", DoNotGenerateAcw=true)]
	internal class IBrandBoostAPIInvoker : global::Java.Lang.Object, global::Com.Valdefen.Brandboost.IBrandBoostAPI {
		/// <summary>
		/// Resolved once when the type initializes. Validate checks every incoming handle against
		/// this interface class, while class_ref holds the concrete class of one wrapped object.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostAPI");

		/// <summary>
		/// Global reference owned by this instance. The constructor creates it and Dispose deletes
		/// it. Every method ID is looked up on it, so lookups resolve against the object's actual
		/// class rather than the interface.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for handle, applying whatever ownership transfer the caller
		/// asks for.
		/// </summary>
		public static Com.Valdefen.Brandboost.IBrandBoostAPI GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Valdefen.Brandboost.IBrandBoostAPI> (handle, transfer);
		}

		/// <summary>
		/// This runs inside the base constructor call, so a handle of the wrong type throws
		/// InvalidCastException before the base object takes the handle. The message names the
		/// object's real Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.brandboost.BrandBoostAPI"));
			return handle;
		}

		/// <summary>
		/// The class reference is deleted and zeroed first, so a repeated Dispose does not delete
		/// it twice. The base class then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IBrandBoostAPIInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference so it outlives this call, and the local
			// reference is freed at once so it does not occupy a slot in the local reference
			// table.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Gives the runtime the wrapped object's own class to use when it dispatches calls through
		/// this peer.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IBrandBoostAPIInvoker); }
		}


#pragma warning disable 0169

		/// <summary>
		/// Holds the marshaling delegate, which is created lazily. The warning is silenced because
		/// only the Get...Handler method reads the field.
		/// </summary>
		static Delegate cb_isCampaignAvailable;
#pragma warning restore 0169

		/// <summary>
		/// Creates the JNI-callable delegate on the first request and returns the same instance on
		/// every later request.
		/// </summary>
		static Delegate GetIsCampaignAvailableHandler ()
		{
			if (cb_isCampaignAvailable == null)
				cb_isCampaignAvailable = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsCampaignAvailable);
			return cb_isCampaignAvailable;
		}

		/// <summary>
		/// Entry point for calls from Java to C#. It maps native__this to its managed peer without
		/// taking ownership of the handle, then returns the property value as a JNI boolean.
		/// </summary>
		static bool n_IsCampaignAvailable (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsCampaignAvailable;
		}

		/// <summary>
		/// Stays zero until the first read, then holds the method ID for isCampaignAvailable with
		/// signature ()Z, which means no arguments and a boolean result.
		/// </summary>
		IntPtr id_isCampaignAvailable;
		public unsafe bool IsCampaignAvailable {
			get {
				if (id_isCampaignAvailable == IntPtr.Zero)
					id_isCampaignAvailable = JNIEnv.GetMethodID (class_ref, "isCampaignAvailable", "()Z");
				return JNIEnv.CallBooleanMethod  (((global::Java.Lang.Object) this).Handle, id_isCampaignAvailable);
			}
		}

#pragma warning disable 0169

		static Delegate cb_itemGranted_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetItemGranted_Ljava_lang_String_Handler ()
		{
			if (cb_itemGranted_Ljava_lang_String_ == null)
				cb_itemGranted_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ItemGranted_Ljava_lang_String_);
			return cb_itemGranted_Ljava_lang_String_;
		}

		static void n_ItemGranted_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied without taking ownership, because the caller's local
			// reference belongs to the JNI frame of this native call.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ItemGranted (p0);
		}

		IntPtr id_itemGranted_Ljava_lang_String_;
		public unsafe void ItemGranted (string p0)
		{
			if (id_itemGranted_Ljava_lang_String_ == IntPtr.Zero)
				id_itemGranted_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "itemGranted", "(Ljava/lang/String;)V");
			// Creates a new local Java string for the one argument. It is deleted after the call
			// so that repeated calls do not fill the local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The argument array lives on the stack and lasts only for this call, which is all
			// CallVoidMethod needs.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_itemGranted_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169

		static Delegate cb_launch;
#pragma warning restore 0169

		static Delegate GetLaunchHandler ()
		{
			if (cb_launch == null)
				cb_launch = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Launch);
			return cb_launch;
		}

		static void n_Launch (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Launch ();
		}

		IntPtr id_launch;
		public unsafe void Launch ()
		{
			// Looked up lazily like every other method ID here. The ()V signature means no
			// arguments and no result.
			if (id_launch == IntPtr.Zero)
				id_launch = JNIEnv.GetMethodID (class_ref, "launch", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_launch);
		}

#pragma warning disable 0169

		static Delegate cb_retrieveItemKey;
#pragma warning restore 0169

		static Delegate GetRetrieveItemKeyHandler ()
		{
			if (cb_retrieveItemKey == null)
				cb_retrieveItemKey = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_RetrieveItemKey);
			return cb_retrieveItemKey;
		}

		static IntPtr n_RetrieveItemKey (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed result into a new Java string and returns its local reference
			// to the Java caller.
			return JNIEnv.NewString (__this.RetrieveItemKey ());
		}

		IntPtr id_retrieveItemKey;
		public unsafe string RetrieveItemKey ()
		{
			if (id_retrieveItemKey == IntPtr.Zero)
				id_retrieveItemKey = JNIEnv.GetMethodID (class_ref, "retrieveItemKey", "()Ljava/lang/String;");
			// TransferLocalRef lets GetString delete the returned local reference after it copies
			// the text, so each call leaves no reference behind.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_retrieveItemKey), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable 0169

		static Delegate cb_setAutoHover_Z;
#pragma warning restore 0169

		static Delegate GetSetAutoHover_ZHandler ()
		{
			if (cb_setAutoHover_Z == null)
				cb_setAutoHover_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetAutoHover_Z);
			return cb_setAutoHover_Z;
		}

		static void n_SetAutoHover_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetAutoHover (p0);
		}

		IntPtr id_setAutoHover_Z;
		public unsafe void SetAutoHover (bool p0)
		{
			if (id_setAutoHover_Z == IntPtr.Zero)
				id_setAutoHover_Z = JNIEnv.GetMethodID (class_ref, "setAutoHover", "(Z)V");
			// The boolean goes straight into a one-element JValue array. No reference is created,
			// so none needs releasing.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_setAutoHover_Z, __args);
		}

#pragma warning disable 0169

		static Delegate cb_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_;
#pragma warning restore 0169

		static Delegate GetSetHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_Handler ()
		{
			if (cb_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_ == null)
				cb_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_);
			return cb_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_;
		}

		static void n_SetHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The enum value arrives as a Java object and is wrapped as a BrandBoostAPIPosition
			// peer without taking ownership of the handle.
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetHoverPosition (p0);
		}

		IntPtr id_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_;
		public unsafe void SetHoverPosition (global::Com.Valdefen.Brandboost.BrandBoostAPIPosition p0)
		{
			if (id_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_ == IntPtr.Zero)
				id_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_ = JNIEnv.GetMethodID (class_ref, "setHoverPosition", "(Lcom/valdefen/brandboost/BrandBoostAPI$Position;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_setHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_, __args);
		}

#pragma warning disable 0169

		static Delegate cb_showHover_Z;
#pragma warning restore 0169

		static Delegate GetShowHover_ZHandler ()
		{
			if (cb_showHover_Z == null)
				cb_showHover_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ShowHover_Z);
			return cb_showHover_Z;
		}

		static void n_ShowHover_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowHover (p0);
		}

		IntPtr id_showHover_Z;
		public unsafe void ShowHover (bool p0)
		{
			if (id_showHover_Z == IntPtr.Zero)
				id_showHover_Z = JNIEnv.GetMethodID (class_ref, "showHover", "(Z)V");
			// Same single-boolean argument pattern as SetAutoHover, with the (Z)V signature.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_showHover_Z, __args);
		}

#pragma warning disable 0169

		static Delegate cb_shutdown;
#pragma warning restore 0169

		static Delegate GetShutdownHandler ()
		{
			if (cb_shutdown == null)
				cb_shutdown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Shutdown);
			return cb_shutdown;
		}

		static void n_Shutdown (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Brandboost.IBrandBoostAPI __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.IBrandBoostAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Shutdown ();
		}

		IntPtr id_shutdown;
		public unsafe void Shutdown ()
		{
			if (id_shutdown == IntPtr.Zero)
				id_shutdown = JNIEnv.GetMethodID (class_ref, "shutdown", "()V");
			// Calls shutdown on the wrapped Java object. Any state change it makes happens on the
			// Java side only.
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_shutdown);
		}

	}
}
