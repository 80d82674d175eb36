/*
 * Wraps a Java object that implements com/valdefen/braritix/InterstitialDelegate so .NET code can
 * call its methods through JNI, and lets Java calls reach the managed implementation. The
 * constructor checks the handle's type, then keeps a global reference to the object's runtime
 * class. Each public method looks up its Java method ID against that class the first time it runs,
 * caches the ID, and calls it on Handle. Each static n_ method does the reverse: it finds the
 * managed IInterstitialDelegate for a Java handle and calls the matching method. Dispose releases
 * the class reference.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix
{
	/// <summary>
	/// Register ties this type to the Java interface name, and DoNotGenerateAcw=true stops an
	/// Android callable wrapper from being generated for it.
	/// </summary>
	[Register ("com/valdefen/braritix/InterstitialDelegate", DoNotGenerateAcw=true)]
	internal class IInterstitialDelegateInvoker : Java.Lang.Object, IInterstitialDelegate
	{
		/// <summary>
		/// Resolved once per type. Only Validate uses it, to check instances against the interface
		/// rather than against their concrete class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/braritix/InterstitialDelegate");
		/// <summary>
		/// Global reference to the wrapped object's own class. Every method-ID lookup uses it, so
		/// IDs resolve against the concrete implementation. It is zero once disposed.
		/// </summary>
		IntPtr class_ref;

		public static new IInterstitialDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IInterstitialDelegate> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base call, so a handle whose object does not implement the
		/// interface throws InvalidCastException before any wrapper state is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.braritix.InterstitialDelegate"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deleting it means a second Dispose call skips DeleteGlobalRef
		/// instead of freeing the same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInterstitialDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current JNI
			// frame. It is promoted to a global reference so it outlives this call, and the local
			// one is deleted so it does not take up a local-reference slot.
			IntPtr local_ref = JNIEnv.GetObjectClass (this.Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The binding runtime uses these two overrides to decide which class and managed type to
		/// treat as the boundary for method dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IInterstitialDelegateInvoker); }
		}


		/// <summary>
		/// Cached in a static field, so every request for this handler returns one delegate
		/// instance, which also stays reachable for as long as the type is loaded.
		/// </summary>
		static Delegate cb_browserDidHide;
#pragma warning disable 0169
		static Delegate GetBrowserDidHideHandler ()
		{
			if (cb_browserDidHide == null)
				cb_browserDidHide = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BrowserDidHide);
			return cb_browserDidHide;
		}

		/// <summary>
		/// DoNotTransfer: the handle belongs to the Java caller, so looking up the managed object
		/// must not take ownership of it or release it.
		/// </summary>
		static void n_BrowserDidHide (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BrowserDidHide ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means the ID has not been looked up yet. It is filled on first use and reused
		/// afterwards.
		/// </summary>
		IntPtr id_browserDidHide;
		public void BrowserDidHide ()
		{
			if (id_browserDidHide == IntPtr.Zero)
				id_browserDidHide = JNIEnv.GetMethodID (class_ref, "browserDidHide", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_browserDidHide);
		}

		static Delegate cb_browserWillDisplay;
#pragma warning disable 0169
		static Delegate GetBrowserWillDisplayHandler ()
		{
			if (cb_browserWillDisplay == null)
				cb_browserWillDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BrowserWillDisplay);
			return cb_browserWillDisplay;
		}

		static void n_BrowserWillDisplay (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BrowserWillDisplay ();
		}
#pragma warning restore 0169

		IntPtr id_browserWillDisplay;
		public void BrowserWillDisplay ()
		{
			if (id_browserWillDisplay == IntPtr.Zero)
				id_browserWillDisplay = JNIEnv.GetMethodID (class_ref, "browserWillDisplay", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_browserWillDisplay);
		}

		static Delegate cb_interstitialAdNotAvailable;
#pragma warning disable 0169
		static Delegate GetInterstitialAdNotAvailableHandler ()
		{
			if (cb_interstitialAdNotAvailable == null)
				cb_interstitialAdNotAvailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialAdNotAvailable);
			return cb_interstitialAdNotAvailable;
		}

		static void n_InterstitialAdNotAvailable (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialAdNotAvailable ();
		}
#pragma warning restore 0169

		IntPtr id_interstitialAdNotAvailable;
		public void InterstitialAdNotAvailable ()
		{
			if (id_interstitialAdNotAvailable == IntPtr.Zero)
				id_interstitialAdNotAvailable = JNIEnv.GetMethodID (class_ref, "interstitialAdNotAvailable", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_interstitialAdNotAvailable);
		}

		static Delegate cb_interstitialClosing_I;
#pragma warning disable 0169
		static Delegate GetInterstitialClosing_IHandler ()
		{
			if (cb_interstitialClosing_I == null)
				cb_interstitialClosing_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_InterstitialClosing_I);
			return cb_interstitialClosing_I;
		}

		/// <summary>
		/// p0 is the raw JNI int passed unchanged to the managed InterstitialClosing.
		/// </summary>
		static void n_InterstitialClosing_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialClosing (p0);
		}
#pragma warning restore 0169

		IntPtr id_interstitialClosing_I;
		public void InterstitialClosing (int p0)
		{
			if (id_interstitialClosing_I == IntPtr.Zero)
				id_interstitialClosing_I = JNIEnv.GetMethodID (class_ref, "interstitialClosing", "(I)V");
			// The int is boxed into a JValue because CallVoidMethod takes its arguments as a
			// JValue array.
			JNIEnv.CallVoidMethod  (Handle, id_interstitialClosing_I, new JValue (p0));
		}

		static Delegate cb_interstitialDidHide;
#pragma warning disable 0169
		static Delegate GetInterstitialDidHideHandler ()
		{
			if (cb_interstitialDidHide == null)
				cb_interstitialDidHide = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialDidHide);
			return cb_interstitialDidHide;
		}

		static void n_InterstitialDidHide (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialDidHide ();
		}
#pragma warning restore 0169

		IntPtr id_interstitialDidHide;
		public void InterstitialDidHide ()
		{
			if (id_interstitialDidHide == IntPtr.Zero)
				id_interstitialDidHide = JNIEnv.GetMethodID (class_ref, "interstitialDidHide", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_interstitialDidHide);
		}

		static Delegate cb_interstitialReady;
#pragma warning disable 0169
		static Delegate GetInterstitialReadyHandler ()
		{
			if (cb_interstitialReady == null)
				cb_interstitialReady = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialReady);
			return cb_interstitialReady;
		}

		static void n_InterstitialReady (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialReady ();
		}
#pragma warning restore 0169

		IntPtr id_interstitialReady;
		/// <summary>
		/// Follows the same pattern as the others: a lazy ID lookup against class_ref, then a void
		/// call with no arguments on the wrapped object.
		/// </summary>
		public void InterstitialReady ()
		{
			if (id_interstitialReady == IntPtr.Zero)
				id_interstitialReady = JNIEnv.GetMethodID (class_ref, "interstitialReady", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_interstitialReady);
		}

		static Delegate cb_interstitialWillDisplay;
#pragma warning disable 0169
		static Delegate GetInterstitialWillDisplayHandler ()
		{
			if (cb_interstitialWillDisplay == null)
				cb_interstitialWillDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialWillDisplay);
			return cb_interstitialWillDisplay;
		}

		static void n_InterstitialWillDisplay (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialWillDisplay ();
		}
#pragma warning restore 0169

		IntPtr id_interstitialWillDisplay;
		/// <summary>
		/// If the object has already been disposed, class_ref is zero, so a first-time lookup here
		/// would have no class to resolve against.
		/// </summary>
		public void InterstitialWillDisplay ()
		{
			if (id_interstitialWillDisplay == IntPtr.Zero)
				id_interstitialWillDisplay = JNIEnv.GetMethodID (class_ref, "interstitialWillDisplay", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_interstitialWillDisplay);
		}

	}
}
