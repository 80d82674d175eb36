/*
 * Bridges a Java listener interface with two parameterless callbacks, video started and video
 * finished. IAdColonyVideoListenerInvoker wraps a Java object implementing the interface and calls
 * its methods through method IDs cached per instance. Its static n_ methods route Java calls into
 * a managed implementation, reached through the cached delegates the Get...Handler methods return.
 * IAdColonyVideoListenerImplementor is a Java-visible object that raises a separate EventHandler
 * for each callback, passing the sender given at construction.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyVideoListener']"
	[Register ("com/privato/adcolony/AdColonyVideoListener", "", "Com.Privato.Adcolony.IAdColonyVideoListenerInvoker")]
	interface IAdColonyVideoListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyVideoListener']/method[@name='onAdColonyVideoFinished' and count(parameter)=0]"
		[Register ("onAdColonyVideoFinished", "()V", "GetOnAdColonyVideoFinishedHandler:Com.Privato.Adcolony.IAdColonyVideoListenerInvoker, AdColonyBinding")]
		void OnAdColonyVideoFinished ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyVideoListener']/method[@name='onAdColonyVideoStarted' and count(parameter)=0]"
		[Register ("onAdColonyVideoStarted", "()V", "GetOnAdColonyVideoStartedHandler:Com.Privato.Adcolony.IAdColonyVideoListenerInvoker, AdColonyBinding")]
		void OnAdColonyVideoStarted ();

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyVideoListener']"
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyVideoListener", DoNotGenerateAcw=true)]
	class IAdColonyVideoListenerInvoker : global::Java.Lang.Object, IAdColonyVideoListener {
		/// <summary>
		/// Global reference to the wrapped object's own Java class, used for method lookup and as
		/// ThresholdClass. It lives until Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new IAdColonyVideoListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAdColonyVideoListener> (handle, transfer);
		}

		/// <summary>
		/// Checks the handle before the base constructor stores it. It throws InvalidCastException
		/// naming the real Java class when the object does not implement the listener interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.privato.adcolony.AdColonyVideoListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Frees the global class reference and zeroes it before base disposal, so a second
			// Dispose does not free it again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IAdColonyVideoListenerInvoker (IntPtr handle, JniHandleOwnership transfer)
			: base (Validate (handle), transfer)
		{
			// The local class reference from GetObjectClass is promoted to a global one so it
			// stays valid across calls, then freed.
			IntPtr cls = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (cls);
			JNIEnv.DeleteLocalRef (cls);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAdColonyVideoListenerInvoker); }
		}

		/// <summary>
		/// Interface class looked up once at type initialization. Only Validate uses it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/privato/adcolony/AdColonyVideoListener");

		static Delegate cb_onAdColonyVideoFinished;
#pragma warning disable 0169
		/// <summary>
		/// Creates the marshaling delegate on the first request and returns the same instance
		/// afterwards.
		/// </summary>
		static Delegate GetOnAdColonyVideoFinishedHandler ()
		{
			if (cb_onAdColonyVideoFinished == null)
				cb_onAdColonyVideoFinished = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAdColonyVideoFinished);
			return cb_onAdColonyVideoFinished;
		}

		/// <summary>
		/// Called from Java. It finds the managed implementation without taking ownership of the
		/// reference and invokes it.
		/// </summary>
		static void n_OnAdColonyVideoFinished (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Privato.Adcolony.IAdColonyVideoListener __this = global::Java.Lang.Object.GetObject<global::Com.Privato.Adcolony.IAdColonyVideoListener> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAdColonyVideoFinished ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance because it is resolved against this instance's class_ref.
		/// </summary>
		IntPtr id_onAdColonyVideoFinished;
		public unsafe void OnAdColonyVideoFinished ()
		{
			if (id_onAdColonyVideoFinished == IntPtr.Zero)
				id_onAdColonyVideoFinished = JNIEnv.GetMethodID (class_ref, "onAdColonyVideoFinished", "()V");
			// Calls the Java object's onAdColonyVideoFinished with no arguments.
			JNIEnv.CallVoidMethod (Handle, id_onAdColonyVideoFinished);
		}

		static Delegate cb_onAdColonyVideoStarted;
#pragma warning disable 0169
		/// <summary>
		/// Same caching as the finished handler, for the started callback.
		/// </summary>
		static Delegate GetOnAdColonyVideoStartedHandler ()
		{
			if (cb_onAdColonyVideoStarted == null)
				cb_onAdColonyVideoStarted = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAdColonyVideoStarted);
			return cb_onAdColonyVideoStarted;
		}

		/// <summary>
		/// Java-to-managed path for the started callback, mirroring n_OnAdColonyVideoFinished.
		/// </summary>
		static void n_OnAdColonyVideoStarted (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Privato.Adcolony.IAdColonyVideoListener __this = global::Java.Lang.Object.GetObject<global::Com.Privato.Adcolony.IAdColonyVideoListener> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAdColonyVideoStarted ();
		}
#pragma warning restore 0169

		IntPtr id_onAdColonyVideoStarted;
		public unsafe void OnAdColonyVideoStarted ()
		{
			if (id_onAdColonyVideoStarted == IntPtr.Zero)
				id_onAdColonyVideoStarted = JNIEnv.GetMethodID (class_ref, "onAdColonyVideoStarted", "()V");
			// Resolves the method ID on first call, then calls the Java object's
			// onAdColonyVideoStarted.
			JNIEnv.CallVoidMethod (Handle, id_onAdColonyVideoStarted);
		}

	}

	[global::Android.Runtime.Register ("mono/com/privato/adcolony/AdColonyVideoListenerImplementor")]
	sealed class IAdColonyVideoListenerImplementor : global::Java.Lang.Object, global::Com.Privato.Adcolony.IAdColonyVideoListener {
		object sender;

		/// <summary>
		/// Creates the Java peer object first. The base constructor takes ownership of its local
		/// reference, and the sender is then stored to pass to handlers.
		/// </summary>
		public IAdColonyVideoListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.CreateInstance ("mono/com/privato/adcolony/AdColonyVideoListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			this.sender = sender;
		}

		/// <summary>
		/// Each callback has its own handler field. One can be null while the other is set.
		/// </summary>
		public System.EventHandler OnAdColonyVideoFinishedHandler;
		public void OnAdColonyVideoFinished ()
		{
			var __h = OnAdColonyVideoFinishedHandler;
			// A callback with no handler attached does nothing. A new EventArgs is passed on each
			// call.
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}

		public System.EventHandler OnAdColonyVideoStartedHandler;
		public void OnAdColonyVideoStarted ()
		{
			var __h = OnAdColonyVideoStartedHandler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}

		/// <summary>
		/// True only when both handler fields are null.
		/// </summary>
		internal static bool __IsEmpty (IAdColonyVideoListenerImplementor value)
		{
			return value.OnAdColonyVideoFinishedHandler == null && value.OnAdColonyVideoStartedHandler == null;
		}
	}

}
