using System;
using Android.Runtime;

namespace Android.Gms.Games.Event
{
	/// <summary>
	/// <para>Interface for accessing and manipulating event data.</para>
	/// </summary>
	/// <remarks>
	/// <para>Interface for accessing and manipulating event data.</para>
	/// </remarks>
	/// <since version="Added in 12.3.0 of the Google Play services SDK." />
	/// <eav name="See Also" />
	/// <eav ref="c#com.google.android.gms.games.event.Event" />
	[global::Android.Runtime.Register ("com/google/android/gms/games/event/Events", DoNotGenerateAcw=true)]
	internal class IEventsInvoker : global::Java.Lang.Object, global::Android.Gms.Games.Event.IEvents {
		/// <summary>
		/// One member table is shared by all instances and bound to the Java interface name.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/event/Events", typeof (IEventsInvoker));

		private IntPtr class_ref;
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// This exposes the instance's class reference that is captured in the constructor.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Android.Gms.Games.Event.IEvents GetObject (IntPtr handle, JniHandleOwnership transfer) {
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Event.IEvents> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// This runs before the base constructor, so a handle of the wrong Java type throws
			// before any wrapper is built around it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.event.Events"));
			return handle;
		}

		public IEventsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Method ids are looked up on the object's own runtime class rather than on the
			// interface type. The class is kept as a global reference so it stays valid beyond
			// this constructor, and the temporary local reference is released straight away.
			var lref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		static Delegate cb_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetIncrement_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_IHandler ()
		{
			// The delegate is built once and kept in a static field, so the same instance stays
			// reachable for as long as native code may call it.
			if (cb_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I == null)
				cb_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_Increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I);
			return cb_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I;
		}

		static void n_Increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			// Callback arguments are borrowed from the Java caller. DoNotTransfer leaves their
			// release to that caller.
			global::Android.Gms.Games.Event.IEvents __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Event.IEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient p0 = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Increment (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I;
		/// <summary>
		/// <para>Increments an event identified by the given id by the specified number of steps. This is a fire-and-forget method: it may return before the event is actually incremented in local storage. However, this operation is guaranteed to succeed (eventually), if the game is logged in and the amount of the increment is positive.</para>
		/// </summary>
		/// <param name="p0">A connected GoogleApiClient.</param>
		/// <param name="p1">The ID of the event to increment.</param>
		/// <param name="p2">The amount to increment.</param>
		/// <returns>None</returns>
		/// <since version="Added in 12.3.0 of the Google Play services SDK." />
		public unsafe void Increment (global::Android.Gms.Common.Apis.GoogleApiClient p0, string p1, int p2)
		{
			// The method id is resolved on first use and cached per instance. Zero means it has
			// not been looked up yet.
			if (id_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I == IntPtr.Zero)
				id_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "increment", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;I)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [3];
			// A null client is passed to Java as a null reference rather than failing here.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_increment_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_I, __args);
			// The Java string is freed only after the call returns, because the callee reads it
			// during the call.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
#pragma warning disable 0169
		static Delegate GetLoad_Lcom_google_android_gms_common_api_GoogleApiClient_ZHandler ()
		{
			if (cb_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z == null)
				cb_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_L) n_Load_Lcom_google_android_gms_common_api_GoogleApiClient_Z);
			return cb_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
		}

		static IntPtr n_Load_Lcom_google_android_gms_common_api_GoogleApiClient_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Android.Gms.Games.Event.IEvents __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Event.IEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient p0 = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_p0, JniHandleOwnership.DoNotTransfer);
			// A fresh local reference is handed back, and the Java caller takes ownership of it.
			return JNIEnv.ToLocalJniHandle (__this.Load (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
		/// <summary>
		/// <para>Asynchronously loads the signed-in user's events.</para>
		/// </summary>
		/// <param name="p0">A connected GoogleApiClient.</param>
		/// <param name="p1">A flag whether to force a reload.</param>
		/// <returns>
		/// <para>A PendingResult which will resolve with a EventBuffer</para>
		/// </returns>
		/// <since version="Added in 12.3.0 of the Google Play services SDK." />
		public unsafe global::Android.Gms.Common.Apis.PendingResult Load (global::Android.Gms.Common.Apis.GoogleApiClient p0, bool p1)
		{
			if (id_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z == IntPtr.Zero)
				id_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z = JNIEnv.GetMethodID (class_ref, "load", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			// The wrapper takes ownership of the returned local reference, so the caller must not
			// free it.
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_load_Lcom_google_android_gms_common_api_GoogleApiClient_Z, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_Handler ()
		{
			if (cb_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_ == null)
				cb_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZL_L) n_LoadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_);
			return cb_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_;
		}

		static IntPtr n_LoadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, IntPtr native_p2)
		{
			global::Android.Gms.Games.Event.IEvents __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Event.IEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient p0 = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The array is borrowed from the Java caller. This managed copy is what the
			// implementation receives.
			string[] p2 = (string[]) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (string));
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LoadByIds (p0, p1, p2));
			// The managed implementation may have changed elements of the array it was given.
			// Copying back keeps the Java caller's array in step, and it is skipped for a null
			// array.
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_;
		/// <summary>
		/// <para>Asynchronously loads signed-in user's list of events.</para>
		/// </summary>
		/// <param name="p0">A connected GoogleApiClient.</param>
		/// <param name="p1">A flag whether to force a reload.</param>
		/// <param name="p2">A list of ids to include, empty array or null is valid and returns all events.</param>
		/// <returns>
		/// <para>A PendingResult which will resolve with a EventBuffer</para>
		/// </returns>
		/// <since version="Added in 12.3.0 of the Google Play services SDK." />
		public unsafe global::Android.Gms.Common.Apis.PendingResult LoadByIds (global::Android.Gms.Common.Apis.GoogleApiClient p0, bool p1, params string[]? p2)
		{
			if (id_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_ == IntPtr.Zero)
				id_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadByIds", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z[Ljava/lang/String;)Lcom/google/android/gms/common/api/PendingResult;");
			// The id array is converted before the call. The parameter notes that a null or empty
			// array loads all events.
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (native_p2);
			global::Android.Gms.Common.Apis.PendingResult __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_loadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// A null array is never converted, so this only runs when ids were passed. Copying
			// back after the call carries any element changes the Java side made into the caller's
			// array, and the local array reference is released only once the copy is done.
			if (p2 != null) {
				JNIEnv.CopyArray (native_p2, p2);
				JNIEnv.DeleteLocalRef (native_p2);
			}
			return __ret;
		}

	}
}
