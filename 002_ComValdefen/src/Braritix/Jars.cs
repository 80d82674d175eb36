/*
 * Lets managed code call two Java interfaces through JNI, and gives Java native entry points for
 * calling back into managed implementations of them. Each invoker checks an incoming handle
 * against its Java interface class, which is looked up once per type. It then keeps a global
 * reference to the object's actual class and resolves each Java method ID on first use, caching it
 * per instance. Static cb_ fields hold delegates built once from the n_ methods. Disposal releases
 * the class reference before the base releases the object. A constants class mirrors the Java
 * closing-reason fields.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix {
	
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']"
	[global::Android.Runtime.Register ("com/valdefen/braritix/GamesAppInterstitialDelegate", DoNotGenerateAcw=true)]
	internal class IGamesAppInterstitialDelegateInvoker : global::Java.Lang.Object, IGamesAppInterstitialDelegate {
			
		/// <summary>
		/// Resolved once, when the type is initialized, and shared by every instance. Only Validate
		/// reads it, to test whether an incoming handle implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/braritix/GamesAppInterstitialDelegate");
	
		/// <summary>
		/// Global reference to the wrapped object's runtime class, not to the interface, so method
		/// IDs resolve against the concrete implementation. Unlike a local reference, it stays
		/// valid across JNI calls until Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base static GetObject with one typed to this interface. It returns the
		/// runtime's managed peer for the handle, and transfer tells whether ownership of the JNI
		/// reference passes to that peer.
		/// </summary>
		public static new IGamesAppInterstitialDelegate GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base(...) argument, so it executes before the base constructor. A handle
		/// whose Java object does not implement the interface therefore throws
		/// InvalidCastException, naming its real Java class, before any peer is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
				                                               JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.braritix.GamesAppInterstitialDelegate"));
			return handle;
		}
		
		/// <summary>
		/// Deletes the class reference before base.Dispose releases the object handle. Zeroing the
		/// field afterwards means a second Dispose skips DeleteGlobalRef instead of deleting the
		/// same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGamesAppInterstitialDelegateInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current native
			// frame. It is promoted to a global reference for later method lookups, then freed so
			// the local reference table does not grow.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		/// <summary>
		/// Gives the base class the stored concrete class and this invoker type as the class and
		/// type that its JNI calls resolve against.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}
		
		protected override global::System.Type ThresholdType {
			get { return typeof (IGamesAppInterstitialDelegateInvoker); }
		}
		
		/// <summary>
		/// Cached for the whole process after the first call. There is no lock, so concurrent first
		/// calls may each build a delegate and the last assignment wins.
		/// </summary>
		static Delegate cb_appInstall_Ljava_lang_String_;
		static Delegate GetAppInstall_Ljava_lang_String_Handler ()
		{
			if (cb_appInstall_Ljava_lang_String_ == null)
				cb_appInstall_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AppInstall_Ljava_lang_String_);
			return cb_appInstall_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry point. It finds the managed peer for the Java receiver, copies the
		/// Java string into a managed string, and forwards the call. DoNotTransfer leaves both
		/// references owned by the calling JNI frame.
		/// </summary>
		static void n_AppInstall_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.AppInstall (p0);
		}

		/// <summary>
		/// Per-instance cache of the Java method ID. IntPtr.Zero means it has not been looked up
		/// yet.
		/// </summary>
		IntPtr id_appInstall_Ljava_lang_String_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='appInstall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("appInstall", "(Ljava/lang/String;)V", "")]
		public void AppInstall (string p0)
		{
			// The first call looks up the ID on class_ref using the JNI signature taking one
			// String and returning void. Later calls reuse the cached value.
			if (id_appInstall_Ljava_lang_String_ == IntPtr.Zero)
				id_appInstall_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "appInstall", "(Ljava/lang/String;)V");
			// Builds a Java string holding a local reference to p0's text. The reference is
			// deleted right after the call, so calling this repeatedly in a loop does not exhaust
			// the local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_appInstall_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}
		
		/// <summary>
		/// Same lazy, cached delegate pattern as the appInstall handler, using the two-argument
		/// shape for a Java method with no parameters.
		/// </summary>
		static Delegate cb_browserDidHide;
		static Delegate GetBrowserDidHideHandler ()
		{
			if (cb_browserDidHide == null)
				cb_browserDidHide = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BrowserDidHide);
			return cb_browserDidHide;
		}

		/// <summary>
		/// Forwards a parameterless Java callback to the managed peer. There are no arguments to
		/// convert and no references to release.
		/// </summary>
		static void n_BrowserDidHide (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BrowserDidHide ();
		}

		IntPtr id_browserDidHide;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='browserDidHide' and count(parameter)=0]"
		[Register ("browserDidHide", "()V", "")]
		public void BrowserDidHide ()
		{
			// Resolves the "()V" method on the object's concrete class on first use. The call
			// passes no JValue arguments.
			if (id_browserDidHide == IntPtr.Zero)
				id_browserDidHide = JNIEnv.GetMethodID (class_ref, "browserDidHide", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_browserDidHide);
		}
		
		/// <summary>
		/// Delegate cache for the browserWillDisplay entry point, following the same
		/// null-check-then-create order as the others.
		/// </summary>
		static Delegate cb_browserWillDisplay;
		static Delegate GetBrowserWillDisplayHandler ()
		{
			if (cb_browserWillDisplay == null)
				cb_browserWillDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BrowserWillDisplay);
			return cb_browserWillDisplay;
		}

		/// <summary>
		/// Looks up the peer without taking ownership of native__this, because Java still owns that
		/// reference during the callback.
		/// </summary>
		static void n_BrowserWillDisplay (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BrowserWillDisplay ();
		}

		IntPtr id_browserWillDisplay;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='browserWillDisplay' and count(parameter)=0]"
		[Register ("browserWillDisplay", "()V", "")]
		public void BrowserWillDisplay ()
		{
			// Uses the same lazy ID lookup as BrowserDidHide, keyed to a different Java method
			// name.
			if (id_browserWillDisplay == IntPtr.Zero)
				id_browserWillDisplay = JNIEnv.GetMethodID (class_ref, "browserWillDisplay", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_browserWillDisplay);
		}
		
		/// <summary>
		/// Built once from n_InterstitialAdNotAvailable and wrapped by JNINativeWrapper before
		/// being handed to the runtime.
		/// </summary>
		static Delegate cb_interstitialAdNotAvailable;
		static Delegate GetInterstitialAdNotAvailableHandler ()
		{
			if (cb_interstitialAdNotAvailable == null)
				cb_interstitialAdNotAvailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialAdNotAvailable);
			return cb_interstitialAdNotAvailable;
		}

		/// <summary>
		/// A parameterless callback, so the only conversion is finding the managed peer for the
		/// receiver.
		/// </summary>
		static void n_InterstitialAdNotAvailable (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialAdNotAvailable ();
		}

		IntPtr id_interstitialAdNotAvailable;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='interstitialAdNotAvailable' and count(parameter)=0]"
		[Register ("interstitialAdNotAvailable", "()V", "")]
		public void InterstitialAdNotAvailable ()
		{
			// The ID is cached on this instance, so another invoker wrapping a different concrete
			// class resolves its own ID.
			if (id_interstitialAdNotAvailable == IntPtr.Zero)
				id_interstitialAdNotAvailable = JNIEnv.GetMethodID (class_ref, "interstitialAdNotAvailable", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_interstitialAdNotAvailable);
		}
		
		/// <summary>
		/// This delegate shape carries an int as its third argument, because the Java method takes
		/// a primitive int.
		/// </summary>
		static Delegate cb_interstitialClosing_I;
		static Delegate GetInterstitialClosing_IHandler ()
		{
			if (cb_interstitialClosing_I == null)
				cb_interstitialClosing_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_InterstitialClosing_I);
			return cb_interstitialClosing_I;
		}

		/// <summary>
		/// The int arrives by value and goes straight to InterstitialClosing unchanged. There is no
		/// handle lookup for it and nothing to release.
		/// </summary>
		static void n_InterstitialClosing_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialClosing (p0);
		}

		IntPtr id_interstitialClosing_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='interstitialClosing' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("interstitialClosing", "(I)V", "")]
		public void InterstitialClosing (int p0)
		{
			// Resolved with signature "(I)V", meaning one int parameter and a void return. A wrong
			// signature here would make GetMethodID fail to find the method.
			if (id_interstitialClosing_I == IntPtr.Zero)
				id_interstitialClosing_I = JNIEnv.GetMethodID (class_ref, "interstitialClosing", "(I)V");
			// A JValue built from an int carries the primitive directly. Unlike AppInstall's
			// string, it creates no JNI reference that needs deleting.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_interstitialClosing_I, new JValue (p0));
		}
		
		/// <summary>
		/// Same cached delegate pattern, used for the interstitialDidHide entry point.
		/// </summary>
		static Delegate cb_interstitialDidHide;
		static Delegate GetInterstitialDidHideHandler ()
		{
			if (cb_interstitialDidHide == null)
				cb_interstitialDidHide = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialDidHide);
			return cb_interstitialDidHide;
		}

		/// <summary>
		/// Forwards the hide notification to whatever managed object the runtime maps to
		/// native__this.
		/// </summary>
		static void n_InterstitialDidHide (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialDidHide ();
		}

		IntPtr id_interstitialDidHide;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='interstitialDidHide' and count(parameter)=0]"
		[Register ("interstitialDidHide", "()V", "")]
		public void InterstitialDidHide ()
		{
			// Lazy lookup, then a void call with no arguments on the wrapped Java object.
			if (id_interstitialDidHide == IntPtr.Zero)
				id_interstitialDidHide = JNIEnv.GetMethodID (class_ref, "interstitialDidHide", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_interstitialDidHide);
		}
		
		/// <summary>
		/// Delegate for the interstitialReady callback, created on the first request and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_interstitialReady;
		static Delegate GetInterstitialReadyHandler ()
		{
			if (cb_interstitialReady == null)
				cb_interstitialReady = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialReady);
			return cb_interstitialReady;
		}

		/// <summary>
		/// Converts only the receiver handle, because the Java method takes no arguments.
		/// </summary>
		static void n_InterstitialReady (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialReady ();
		}

		IntPtr id_interstitialReady;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='interstitialReady' and count(parameter)=0]"
		[Register ("interstitialReady", "()V", "")]
		public void InterstitialReady ()
		{
			// Resolves and caches the interstitialReady method ID before the first call.
			if (id_interstitialReady == IntPtr.Zero)
				id_interstitialReady = JNIEnv.GetMethodID (class_ref, "interstitialReady", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_interstitialReady);
		}
		
		/// <summary>
		/// This is the last delegate cache in this invoker, and it follows the same pattern as the
		/// others.
		/// </summary>
		static Delegate cb_interstitialWillDisplay;
		static Delegate GetInterstitialWillDisplayHandler ()
		{
			if (cb_interstitialWillDisplay == null)
				cb_interstitialWillDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InterstitialWillDisplay);
			return cb_interstitialWillDisplay;
		}

		/// <summary>
		/// Java calls this entry point, and it dispatches to the managed InterstitialWillDisplay.
		/// </summary>
		static void n_InterstitialWillDisplay (IntPtr jnienv, IntPtr native__this)
		{
			IGamesAppInterstitialDelegate __this = global::Java.Lang.Object.GetObject<IGamesAppInterstitialDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InterstitialWillDisplay ();
		}

		IntPtr id_interstitialWillDisplay;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='interstitialWillDisplay' and count(parameter)=0]"
		[Register ("interstitialWillDisplay", "()V", "")]
		public void InterstitialWillDisplay ()
		{
			// Resolves the ID on first use against class_ref, which the constructor set and which
			// stays non-zero until Dispose.
			if (id_interstitialWillDisplay == IntPtr.Zero)
				id_interstitialWillDisplay = JNIEnv.GetMethodID (class_ref, "interstitialWillDisplay", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_interstitialWillDisplay);
		}
		
	}
	
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']"
	[global::Android.Runtime.Register ("com/valdefen/braritix/Interstitial", DoNotGenerateAcw=true)]
	internal class IInterstitialInvoker : global::Java.Lang.Object, IInterstitial {
			
		/// <summary>
		/// Resolved once for the Interstitial interface; Validate tests incoming handles against
		/// it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/braritix/Interstitial");
	
		/// <summary>
		/// Concrete-class global reference used for every method ID lookup in this invoker, and
		/// released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Typed peer lookup for the Interstitial interface, with the same ownership rules as the
		/// delegate invoker.
		/// </summary>
		public static new IInterstitial GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IInterstitial> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong Java type throws
		/// InvalidCastException before any peer exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
				                                               JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.braritix.Interstitial"));
			return handle;
		}
		
		/// <summary>
		/// Releases class_ref first and clears it, so a repeated Dispose does not delete it again,
		/// then defers to the base.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInterstitialInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Promotes the temporary class reference to a global one and immediately frees the
			// local reference.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		/// <summary>
		/// Reports the concrete class and this invoker type to the base as the class and type its
		/// calls resolve against.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}
		
		protected override global::System.Type ThresholdType {
			get { return typeof (IInterstitialInvoker); }
		}
		
		/// <summary>
		/// The delegate is a Func because the Java getter returns an object handle.
		/// </summary>
		static Delegate cb_getActivity;
		static Delegate GetGetActivityHandler ()
		{
			if (cb_getActivity == null)
				cb_getActivity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActivity);
			return cb_getActivity;
		}

		/// <summary>
		/// ToLocalJniHandle hands back a new local reference to the managed Activity, which the
		/// calling Java frame then owns.
		/// </summary>
		static IntPtr n_GetActivity (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Activity);
		}

		static Delegate cb_setActivity_Landroid_content_Context_;
		static Delegate GetSetActivity_Landroid_content_Context_Handler ()
		{
			if (cb_setActivity_Landroid_content_Context_ == null)
				cb_setActivity_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActivity_Landroid_content_Context_);
			return cb_setActivity_Landroid_content_Context_;
		}

		/// <summary>
		/// Wraps the incoming Java Context without taking ownership, then assigns it through the
		/// managed setter.
		/// </summary>
		static void n_SetActivity_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Activity = p0;
		}

		/// <summary>
		/// Separate caches for the getter and setter IDs, each filled independently on its first
		/// use.
		/// </summary>
		IntPtr id_getActivity;
		IntPtr id_setActivity_Landroid_content_Context_;

		// Dalvik field reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/field[@name='activity' and @type='android.content.Context']"
		public global::Android.Content.Context Activity {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/field[@name='activity' and @type='android.content.Context']"
			[Register ("getActivity", "()Landroid/content/Context;", "GetGetActivityHandler")]
			get {
				if (id_getActivity == IntPtr.Zero)
					id_getActivity = JNIEnv.GetMethodID (class_ref, "getActivity", "()Landroid/content/Context;");
				// CallObjectMethod returns a local reference, and TransferLocalRef passes its
				// ownership to GetObject. That is why this getter has no DeleteLocalRef.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getActivity), JniHandleOwnership.TransferLocalRef);
			}
			
			// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/field[@name='activity' and @type='android.content.Context']"
			[Register ("setActivity", "(Landroid/content/Context;)V", "GetSetActivity_Landroid_content_Context_Handler")]
			set {
				if (id_setActivity_Landroid_content_Context_ == IntPtr.Zero)
					id_setActivity_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "setActivity", "(Landroid/content/Context;)V");
				// The JValue wraps the Context's existing handle, so no new reference is created
				// and there is nothing to delete after the call.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setActivity_Landroid_content_Context_, new JValue (value));
			}
		}

		/// <summary>
		/// Func returning bool matches the Java getter's boolean result.
		/// </summary>
		static Delegate cb_getAutoLaunch;
		static Delegate GetGetAutoLaunchHandler ()
		{
			if (cb_getAutoLaunch == null)
				cb_getAutoLaunch = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetAutoLaunch);
			return cb_getAutoLaunch;
		}

		/// <summary>
		/// Returns the managed AutoLaunch value directly as the Java boolean result.
		/// </summary>
		static bool n_GetAutoLaunch (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AutoLaunch;
		}

		static Delegate cb_setAutoLaunch_Z;
		static Delegate GetSetAutoLaunch_ZHandler ()
		{
			if (cb_setAutoLaunch_Z == null)
				cb_setAutoLaunch_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetAutoLaunch_Z);
			return cb_setAutoLaunch_Z;
		}

		/// <summary>
		/// The boolean arrives by value and is assigned to AutoLaunch on the managed peer.
		/// </summary>
		static void n_SetAutoLaunch_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AutoLaunch = p0;
		}

		/// <summary>
		/// Getter and setter IDs for the getAutoLaunch/setAutoLaunch pair, each cached per
		/// instance.
		/// </summary>
		IntPtr id_getAutoLaunch;
		IntPtr id_setAutoLaunch_Z;
		
		// Dalvik property reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getAutoLaunch' and count(parameter)=0]" source-method="path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getAutoLaunch' and count(parameter)=0]""
		public bool AutoLaunch {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getAutoLaunch' and count(parameter)=0]"
			[Register ("getAutoLaunch", "()Z", "GetGetAutoLaunchHandler")]
			get {
				if (id_getAutoLaunch == IntPtr.Zero)
					id_getAutoLaunch = JNIEnv.GetMethodID (class_ref, "getAutoLaunch", "()Z");
				// CallBooleanMethod returns the Java boolean as a managed bool, so no reference
				// handling is needed.
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getAutoLaunch);
			}
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='setAutoLaunch' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setAutoLaunch", "(Z)V", "GetSetAutoLaunch_ZHandler")]
			set {
				if (id_setAutoLaunch_Z == IntPtr.Zero)
					id_setAutoLaunch_Z = JNIEnv.GetMethodID (class_ref, "setAutoLaunch", "(Z)V");
				// Resolved with signature "(Z)V", meaning one boolean parameter and a void return.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAutoLaunch_Z, new JValue (value));
			}
		}
		
		/// <summary>
		/// Delegate cache for the getPlayFromUrl entry point.
		/// </summary>
		static Delegate cb_getPlayFromUrl;
		static Delegate GetGetPlayFromUrlHandler ()
		{
			if (cb_getPlayFromUrl == null)
				cb_getPlayFromUrl = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetPlayFromUrl);
			return cb_getPlayFromUrl;
		}

		/// <summary>
		/// Reads the managed PlayFromUrl value and returns it to the Java caller.
		/// </summary>
		static bool n_GetPlayFromUrl (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PlayFromUrl;
		}

		static Delegate cb_setPlayFromUrl_Z;
		static Delegate GetSetPlayFromUrl_ZHandler ()
		{
			if (cb_setPlayFromUrl_Z == null)
				cb_setPlayFromUrl_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetPlayFromUrl_Z);
			return cb_setPlayFromUrl_Z;
		}

		/// <summary>
		/// Assigns the incoming boolean to the managed PlayFromUrl property.
		/// </summary>
		static void n_SetPlayFromUrl_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PlayFromUrl = p0;
		}

		/// <summary>
		/// Getter and setter IDs for PlayFromUrl, filled the first time each accessor runs.
		/// </summary>
		IntPtr id_getPlayFromUrl;
		IntPtr id_setPlayFromUrl_Z;
		
		// Dalvik property reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getPlayFromUrl' and count(parameter)=0]" source-method="path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getPlayFromUrl' and count(parameter)=0]""
		public bool PlayFromUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getPlayFromUrl' and count(parameter)=0]"
			[Register ("getPlayFromUrl", "()Z", "GetGetPlayFromUrlHandler")]
			get {
				if (id_getPlayFromUrl == IntPtr.Zero)
					id_getPlayFromUrl = JNIEnv.GetMethodID (class_ref, "getPlayFromUrl", "()Z");
				// Plain boolean round trip through JNI, with no references to manage.
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getPlayFromUrl);
			}
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='setPlayFromUrl' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setPlayFromUrl", "(Z)V", "GetSetPlayFromUrl_ZHandler")]
			set {
				if (id_setPlayFromUrl_Z == IntPtr.Zero)
					id_setPlayFromUrl_Z = JNIEnv.GetMethodID (class_ref, "setPlayFromUrl", "(Z)V");
				// The bool travels as a primitive JValue.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setPlayFromUrl_Z, new JValue (value));
			}
		}

		/// <summary>
		/// Delegate cache for the parameterless launch entry point.
		/// </summary>
		static Delegate cb_launch;
		static Delegate GetLaunchHandler ()
		{
			if (cb_launch == null)
				cb_launch = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Launch);
			return cb_launch;
		}

		/// <summary>
		/// Forwards the Java launch call to the managed Launch.
		/// </summary>
		static void n_Launch (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Launch ();
		}

		IntPtr id_launch;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='launch' and count(parameter)=0]"
		[Register ("launch", "()V", "GetLaunchHandler")]
		public void Launch ()
		{
			// Resolves "launch" with signature "()V" on first use, then invokes it on the wrapped
			// object.
			if (id_launch == IntPtr.Zero)
				id_launch = JNIEnv.GetMethodID (class_ref, "launch", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_launch);
		}
		
		/// <summary>
		/// This entry point takes an object argument, so the delegate carries a third IntPtr for
		/// the Java delegate handle.
		/// </summary>
		static Delegate cb_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_;
		static Delegate GetSetDelegate_Lcom_valdefen_braritix_InterstitialDelegate_Handler ()
		{
			if (cb_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_ == null)
				cb_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDelegate_Lcom_valdefen_braritix_InterstitialDelegate_);
			return cb_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_;
		}

		/// <summary>
		/// Converts the argument to the managed InterstitialDelegate interface without taking
		/// ownership, then forwards it to SetDelegate.
		/// </summary>
		static void n_SetDelegate_Lcom_valdefen_braritix_InterstitialDelegate_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			IInterstitialDelegate p0 = global::Java.Lang.Object.GetObject<IInterstitialDelegate> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetDelegate (p0);
		}

		IntPtr id_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='setDelegate' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.InterstitialDelegate']]"
		[Register ("setDelegate", "(Lcom/valdefen/braritix/InterstitialDelegate;)V", "GetSetDelegate_Lcom_valdefen_braritix_InterstitialDelegate_Handler")]
		public void SetDelegate (IInterstitialDelegate p0)
		{
			// The signature names the InterstitialDelegate interface, not
			// GamesAppInterstitialDelegate, so only objects of that Java type match the parameter.
			if (id_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_ == IntPtr.Zero)
				id_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_ = JNIEnv.GetMethodID (class_ref, "setDelegate", "(Lcom/valdefen/braritix/InterstitialDelegate;)V");
			// The JValue carries p0's existing handle, so no reference is created for this
			// argument.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setDelegate_Lcom_valdefen_braritix_InterstitialDelegate_, new JValue (p0));
		}
		
		/// <summary>
		/// Delegate cache for the shutdown entry point.
		/// </summary>
		static Delegate cb_shutdown;
		static Delegate GetShutdownHandler ()
		{
			if (cb_shutdown == null)
				cb_shutdown = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Shutdown);
			return cb_shutdown;
		}

		/// <summary>
		/// Looks up the managed peer and calls its Shutdown.
		/// </summary>
		static void n_Shutdown (IntPtr jnienv, IntPtr native__this)
		{
			IInterstitial __this = global::Java.Lang.Object.GetObject<IInterstitial> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Shutdown ();
		}

		IntPtr id_shutdown;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='shutdown' and count(parameter)=0]"
		[Register ("shutdown", "()V", "GetShutdownHandler")]
		public void Shutdown ()
		{
			// Resolves "shutdown" on first use and then calls it with no arguments.
			if (id_shutdown == IntPtr.Zero)
				id_shutdown = JNIEnv.GetMethodID (class_ref, "shutdown", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_shutdown);
		}
		
	}
	
	/// <summary>
	/// Holds only the Java interface's int constants. The internal constructor prevents it from
	/// being created or subclassed outside this assembly.
	/// </summary>
	[global::Android.Runtime.Register ("com/valdefen/braritix/InterstitialDelegate")]
	public abstract class InterstitialDelegate {
		/// <summary>
		/// Each Register attribute ties its constant to the Java field of the same name. Here
		/// Abandoned is 1, Error is 2 and Success is 0.
		/// </summary>
		[global::Android.Runtime.Register ("InterstitialClosedReasonAbandoned")]
	public const int InterstitialClosedReasonAbandoned = (int) 1;

		[global::Android.Runtime.Register ("InterstitialClosedReasonError")]
		public const int InterstitialClosedReasonError = (int) 2;

		[global::Android.Runtime.Register ("InterstitialClosedReasonSuccess")]
		public const int InterstitialClosedReasonSuccess = (int) 0;

		internal InterstitialDelegate () {}
	}
	
	/// <summary>
	/// Derives from InterstitialDelegate, so existing references to this name still see the same
	/// constants. Its private constructor means it can never be instantiated or extended.
	/// </summary>
	[global::System.ObsoleteAttribute ("Use the 'InterstitialDelegate' type. This type will be removed in Mono for Android 5.0.")]
	public abstract class InterstitialDelegateConsts : global::Com.Valdefen.Braritix.InterstitialDelegate {
		InterstitialDelegateConsts () {}
	}
}
