/*
 * Adapts a Java object implementing the Games EventsClient interface to the managed IEventsClient
 * interface, in both directions. Managed calls to Increment, Load and LoadByIds resolve and cache
 * a JNI method ID against class_ref, pack arguments into a stack-allocated JValue buffer and
 * invoke the Java method. Calls arriving from Java go through the static n_ methods, which look up
 * the managed IEventsClient for the Java peer and forward to it; the delegates wrapping them are
 * built once and kept in static fields. The constructor checks the handle's type and holds a
 * global reference to its class until Dispose.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games']/interface[@name='EventsClient']"
	[global::Android.Runtime.Register ("com/google/android/gms/games/EventsClient", DoNotGenerateAcw=true)]
	internal class IEventsClientInvoker : global::Java.Lang.Object, global::Android.Gms.Games.IEventsClient {
		/// <summary>
		/// Binds the Java interface name to this managed type; java_class_ref and JniPeerMembers
		/// both read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/EventsClient", typeof (IEventsClientInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Runtime class of this particular Java instance rather than the interface; method IDs are
		/// looked up on it, it is set by the constructor and zeroed by Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new global::Android.Gms.Games.IEventsClient? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IEventsClient> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs inside the base constructor call, so a handle of the wrong Java type throws
			// InvalidCastException before any wrapper state is built.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.EventsClient"));
			return handle;
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
	#pragma warning disable 0649
	#pragma warning restore 0649

		public IEventsClientInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that is only valid in the current JNI frame,
			// so it is promoted to a global reference for class_ref and the local one is released.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override void Dispose (bool disposing)
		{
			// The check and the reset below make a second Dispose skip DeleteGlobalRef instead of
			// freeing the same reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		static Delegate? cb_increment_Ljava_lang_String_I;
		static Delegate GetIncrement_Ljava_lang_String_IHandler ()
		{
			// The delegate is built on the first request and the same instance is returned
			// afterwards.
			if (cb_increment_Ljava_lang_String_I == null)
				cb_increment_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_Increment_Ljava_lang_String_I);
			return cb_increment_Ljava_lang_String_I;
		}

		static void n_Increment_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_eventId, int incrementAmount)
		{
			global::Android.Gms.Games.IEventsClient? __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IEventsClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string? eventId = JNIEnv.GetString (native_eventId, JniHandleOwnership.DoNotTransfer);
			// eventId may be null when Java passed a null string; the null-forgiving operator
			// forwards it unchanged.
			__this.Increment (eventId!, incrementAmount);
		}
		static Delegate? cb_load_Z;
		static Delegate GetLoad_ZHandler ()
		{
			if (cb_load_Z == null)
				cb_load_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_Load_Z);
			return cb_load_Z;
		}

		static IntPtr n_Load_Z (IntPtr jnienv, IntPtr native__this, bool forceReload)
		{
			global::Android.Gms.Games.IEventsClient? __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IEventsClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Task returned by the managed implementation goes back to Java as a new local JNI
			// handle.
			return JNIEnv.ToLocalJniHandle (__this.Load (forceReload));
		}
		static Delegate? cb_loadByIds_ZarrayLjava_lang_String_;
		static Delegate GetLoadByIds_ZarrayLjava_lang_String_Handler ()
		{
			if (cb_loadByIds_ZarrayLjava_lang_String_ == null)
				cb_loadByIds_ZarrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZL_L) n_LoadByIds_ZarrayLjava_lang_String_);
			return cb_loadByIds_ZarrayLjava_lang_String_;
		}

		static IntPtr n_LoadByIds_ZarrayLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, bool forceReload, IntPtr native_eventIds)
		{
			global::Android.Gms.Games.IEventsClient? __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IEventsClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string[]? eventIds = (string[]?) JNIEnv.GetArray (native_eventIds, JniHandleOwnership.DoNotTransfer, typeof (string));
			global::System.IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LoadByIds (forceReload, eventIds!));
			// Copies the managed array back into the Java array after the call, so changes the
			// implementation made to its elements reach the Java caller.
			if (eventIds != null)
				JNIEnv.CopyArray (eventIds, native_eventIds);
			return __ret;
		}

		/// <summary>
		/// Per-instance caches of JNI method IDs; zero means not looked up yet, and each is filled
		/// on the first call of its method.
		/// </summary>
		IntPtr id_increment_Ljava_lang_String_I;
		IntPtr id_load_Z;
		IntPtr id_loadByIds_ZarrayLjava_lang_String_;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.gms.games']/interface[@name='EventsClient']/method[@name='increment' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		public unsafe void Increment (string? eventId, int incrementAmount)
		{
			if (id_increment_Ljava_lang_String_I == IntPtr.Zero)
				id_increment_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "increment", "(Ljava/lang/String;I)V");
			// NewString creates a Java string as a local reference, which is deleted once the call
			// returns.
			IntPtr native_eventId = JNIEnv.NewString (eventId);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_eventId);
			__args [1] = new JValue (incrementAmount);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_increment_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_eventId);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.gms.games']/interface[@name='EventsClient']/method[@name='load' and count(parameter)=1 and parameter[1][@type='boolean']]"
		public unsafe global::Android.Gms.Tasks.Task? Load (bool forceReload)
		{
			if (id_load_Z == IntPtr.Zero)
				id_load_Z = JNIEnv.GetMethodID (class_ref, "load", "(Z)Lcom/google/android/gms/tasks/Task;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (forceReload);
			// TransferLocalRef gives the returned local reference to the managed Task wrapper,
			// which takes ownership of it.
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_load_Z, __args), JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.gms.games']/interface[@name='EventsClient']/method[@name='loadByIds' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='java.lang.String...']]"
		public unsafe global::Android.Gms.Tasks.Task? LoadByIds (bool forceReload, params string[]? eventIds)
		{
			if (id_loadByIds_ZarrayLjava_lang_String_ == IntPtr.Zero)
				id_loadByIds_ZarrayLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadByIds", "(Z[Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;");
			// NewArray copies the managed strings into a new Java String array passed as the
			// varargs parameter.
			IntPtr native_eventIds = JNIEnv.NewArray (eventIds);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (forceReload);
			__args [1] = new JValue (native_eventIds);
			var __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_loadByIds_ZarrayLjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			if (eventIds != null) {
				// Copies the Java array back into eventIds, so any element changes made on the
				// Java side are visible to the caller.
				JNIEnv.CopyArray (native_eventIds, eventIds);
				JNIEnv.DeleteLocalRef (native_eventIds);
			}
			return __ret;
		}

	}
}
