/*
 * Lets managed code use a Java object that implements the com/valdefen/braritix/AdViewDelegate
 * interface as an IAdViewDelegate, and routes calls coming from Java into managed implementations
 * of that interface. The constructor checks the handle against the interface class, which is
 * looked up once for the whole type. It then keeps the object's own runtime class in a global
 * reference, and every outgoing call looks up its method ID on that class. Each Java method has a
 * static delegate cache and its getter, an n_ entry point that turns raw JNI handles into managed
 * wrappers before dispatching, and a public method that calls the Java method through JNI. Method
 * IDs are cached per instance on first use, so Dispose only has to release the class reference.
 */
using System;

namespace Com.Valdefen.Braritix {
	
	
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']"
	[Android.Runtime.Register ("com/valdefen/braritix/AdViewDelegate", DoNotGenerateAcw=true)]
	internal class IAdViewDelegateInvoker : Java.Lang.Object, IAdViewDelegate {
		
		/// <summary>
		/// Global JNI reference to the wrapped object's runtime class. The constructor sets it once
		/// and Dispose deletes it. Every method-ID lookup below searches this class, and
		/// ThresholdClass reports it to the base class.
		/// </summary>
		nint class_ref;
	
		/// <summary>
		/// Resolves a raw handle to its managed IAdViewDelegate through the base class lookup. The
		/// transfer flag says whether the caller's JNI reference is handed over or stays with the
		/// caller.
		/// </summary>
		public static IAdViewDelegate GetObject (nint handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IAdViewDelegate> (handle, transfer);
		}
	
		/// <summary>
		/// Runs inside the constructor's base call, so a handle whose object does not implement the
		/// Java interface is rejected before the base class wraps it. The exception message names
		/// both the object's actual Java class and the expected interface name.
		/// </summary>
		static nint Validate (nint handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.braritix.AdViewDelegate"));
			// A handle that passes is returned unchanged, which lets the check sit directly in the
			// base constructor argument.
			return handle;
		}
		
		/// <summary>
		/// Deletes the global class reference first, then lets the base class release the wrapped
		/// object itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != System.IntPtr.Zero) {
				Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			}
			// Zeroing the field makes a second Dispose skip the delete, so the same global
			// reference is never freed twice. After this, ThresholdClass reports zero.
			class_ref = System.IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// Validate runs first, in the base argument. The body reads Handle only after the base
		/// class holds it, and uses it to fetch the object's class.
		/// </summary>
		public IAdViewDelegateInvoker (nint handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Keep a reference to the class, otherwise the GC might collect the class (and unregister the class)
			var __handle = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			// GetObjectClass yields a local reference that is valid only for the current JNI
			// frame. Promoting it to a global one lets it outlive this call. The local reference
			// is deleted right after, so constructing many invokers does not pile up local
			// references.
			class_ref    = Android.Runtime.JNIEnv.NewGlobalRef (__handle);
			Android.Runtime.JNIEnv.DeleteLocalRef (__handle);
		}
	
		/// <summary>
		/// Reports the object's own runtime class held in class_ref, not the interface class in
		/// java_class_ref.
		/// </summary>
		protected override nint ThresholdClass {
			get { return class_ref; }
		}
	
		/// <summary>
		/// Paired with ThresholdClass, this names the invoker as the managed type that the reported
		/// class belongs to.
		/// </summary>
		protected override System.Type ThresholdType {
			get { return typeof (IAdViewDelegateInvoker); }
		}
	
		/// <summary>
		/// One cached delegate per Java method, shared by all instances because the field is
		/// static. It stays null until its getter first runs.
		/// </summary>
		static Delegate cb_adDidCollapse_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on the first call by wrapping the n_ entry point with
		/// JNINativeWrapper.CreateDelegate, then returns that same instance on every later call.
		/// The Action&lt;nint, nint, nint&gt; cast fixes the shape of the call: JNI environment,
		/// receiving object, and one AdView handle.
		/// </summary>
		static Delegate GetAdDidCollapse_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adDidCollapse_Lcom_valdefen_braritix_AdView_ == null)
				cb_adDidCollapse_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdDidCollapse_Lcom_valdefen_braritix_AdView_);
			return cb_adDidCollapse_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Entry point for a call arriving from Java. native__this resolves to its managed
		/// IAdViewDelegate and native_p0 to an IAdView, both with DoNotTransfer so the JNI
		/// references stay owned by the caller. The managed AdDidCollapse then runs.
		/// </summary>
		static void n_AdDidCollapse_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdDidCollapse (p0);
		}
#pragma warning restore 0169
	
		/// <summary>
		/// Method ID for adDidCollapse. It is zero until the first call on this instance and is
		/// reused afterwards.
		/// </summary>
		nint id_adDidCollapse_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adDidCollapse on the wrapped Java object. The signature
		/// (Lcom/valdefen/braritix/AdView;)V means one argument of class
		/// com.valdefen.braritix.AdView and a void return, so CallVoidMethod is the matching
		/// invoke.
		/// </summary>
		public void AdDidCollapse (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adDidCollapse_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adDidCollapse_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adDidCollapse", "(Lcom/valdefen/braritix/AdView;)V");
			// The JValue carries p0's JNI handle as the single argument, in the position the
			// signature lists.
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adDidCollapse_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Same lazy static cache as the collapse delegate, here for adDidDisplay.
		/// </summary>
		static Delegate cb_adDidDisplay_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdDidDisplay_Lcom_valdefen_braritix_AdView_Handler ()
		{
			// The null check means CreateDelegate runs only the first time the getter is reached.
			if (cb_adDidDisplay_Lcom_valdefen_braritix_AdView_ == null)
				cb_adDidDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdDidDisplay_Lcom_valdefen_braritix_AdView_);
			return cb_adDidDisplay_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed path for adDidDisplay. No value flows back, since the Java method
		/// returns void.
		/// </summary>
		static void n_AdDidDisplay_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdDidDisplay (p0);
		}
#pragma warning restore 0169
	
		nint id_adDidDisplay_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Looks up adDidDisplay on class_ref once, then invokes it. JNI resolves a method by name
		/// and signature together, so if the Java parameter list changes, the signature string must
		/// change with it.
		/// </summary>
		public void AdDidDisplay (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adDidDisplay_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adDidDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adDidDisplay", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adDidDisplay_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adDidExpand, filled by the getter below.
		/// </summary>
		static Delegate cb_adDidExpand_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdDidExpand_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adDidExpand_Lcom_valdefen_braritix_AdView_ == null)
				cb_adDidExpand_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdDidExpand_Lcom_valdefen_braritix_AdView_);
			return cb_adDidExpand_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Resolves the receiver and the AdView argument without taking ownership of either
		/// reference, then forwards to the managed AdDidExpand.
		/// </summary>
		static void n_AdDidExpand_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdDidExpand (p0);
		}
#pragma warning restore 0169
	
		nint id_adDidExpand_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// The ID lookup searches the runtime class held in class_ref rather than the interface
		/// class, so it finds the implementation's method.
		/// </summary>
		public void AdDidExpand (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adDidExpand_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adDidExpand_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adDidExpand", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adDidExpand_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adDidHide, null until first requested.
		/// </summary>
		static Delegate cb_adDidHide_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdDidHide_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adDidHide_Lcom_valdefen_braritix_AdView_ == null)
				cb_adDidHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdDidHide_Lcom_valdefen_braritix_AdView_);
			return cb_adDidHide_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Converts both handles to managed wrappers and dispatches to the managed AdDidHide.
		/// </summary>
		static void n_AdDidHide_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdDidHide (p0);
		}
#pragma warning restore 0169
	
		nint id_adDidHide_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Outgoing call to adDidHide. It takes one AdView and returns nothing, as with the other
		/// single-argument callbacks here.
		/// </summary>
		public void AdDidHide (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adDidHide_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adDidHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adDidHide", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adDidHide_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adNotAvailable.
		/// </summary>
		static Delegate cb_adNotAvailable_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdNotAvailable_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adNotAvailable_Lcom_valdefen_braritix_AdView_ == null)
				cb_adNotAvailable_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdNotAvailable_Lcom_valdefen_braritix_AdView_);
			return cb_adNotAvailable_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed path for adNotAvailable, with the same handle conversion as the other
		/// one-argument entry points.
		/// </summary>
		static void n_AdNotAvailable_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdNotAvailable (p0);
		}
#pragma warning restore 0169
	
		nint id_adNotAvailable_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adNotAvailable on the Java object, caching its method ID on this instance after
		/// the first lookup.
		/// </summary>
		public void AdNotAvailable (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adNotAvailable_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adNotAvailable_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adNotAvailable", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adNotAvailable_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// The only delegate here with four parameters, because the extra nint carries a Throwable
		/// handle.
		/// </summary>
		static Delegate cb_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_;
#pragma warning disable 0169
		static Delegate GetAdRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_Handler ()
		{
			if (cb_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_ == null)
				cb_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint, nint>) n_AdRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_);
			return cb_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_;
		}
	
		/// <summary>
		/// Both arguments are wrapped with DoNotTransfer. p1 becomes a managed Java.Lang.Throwable,
		/// so the managed handler receives the failure as a Java exception object, not as a thrown
		/// .NET exception.
		/// </summary>
		static void n_AdRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_ (nint jnienv, nint native__this, nint native_p0, nint native_p1)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Throwable p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable> (native_p1, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdRequestDidFail (p0, p1);
		}
#pragma warning restore 0169
	
		nint id_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_;
		/// <summary>
		/// The signature (Lcom/valdefen/braritix/AdView;Ljava/lang/Throwable;)V means two object
		/// arguments, AdView then Throwable, and a void return.
		/// </summary>
		public void AdRequestDidFail (global::Com.Valdefen.Braritix.IAdView p0, global::Java.Lang.Throwable p1)
		{
			if (id_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_ == IntPtr.Zero)
				id_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adRequestDidFail", "(Lcom/valdefen/braritix/AdView;Ljava/lang/Throwable;)V");
			// The JValues are passed in signature order. Swapping them would hand the Java method
			// an argument of the wrong class in each position.
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_, new Android.Runtime.JValue (p0), new Android.Runtime.JValue (p1));
		}
	
		/// <summary>
		/// Static delegate cache for adRequestDidSucceed.
		/// </summary>
		static Delegate cb_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdRequestDidSucceed_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_ == null)
				cb_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdRequestDidSucceed_Lcom_valdefen_braritix_AdView_);
			return cb_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Entry point for adRequestDidSucceed coming from Java. The receiver is looked up through
		/// the JNI environment pointer, and the argument through its handle alone.
		/// </summary>
		static void n_AdRequestDidSucceed_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdRequestDidSucceed (p0);
		}
#pragma warning restore 0169
	
		nint id_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adRequestDidSucceed. The ID field starts at zero, so only the first call on each
		/// instance pays for GetMethodID.
		/// </summary>
		public void AdRequestDidSucceed (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adRequestDidSucceed", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adRequestDidSucceed_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adRequestWillBegin.
		/// </summary>
		static Delegate cb_adRequestWillBegin_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdRequestWillBegin_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adRequestWillBegin_Lcom_valdefen_braritix_AdView_ == null)
				cb_adRequestWillBegin_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdRequestWillBegin_Lcom_valdefen_braritix_AdView_);
			return cb_adRequestWillBegin_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Forwards adRequestWillBegin from Java to the managed implementation after wrapping both
		/// handles.
		/// </summary>
		static void n_AdRequestWillBegin_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdRequestWillBegin (p0);
		}
#pragma warning restore 0169
	
		nint id_adRequestWillBegin_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Outgoing adRequestWillBegin call with the standard one-AdView, void-return signature.
		/// </summary>
		public void AdRequestWillBegin (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adRequestWillBegin_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adRequestWillBegin_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adRequestWillBegin", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adRequestWillBegin_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adWillCollapse.
		/// </summary>
		static Delegate cb_adWillCollapse_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdWillCollapse_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adWillCollapse_Lcom_valdefen_braritix_AdView_ == null)
				cb_adWillCollapse_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdWillCollapse_Lcom_valdefen_braritix_AdView_);
			return cb_adWillCollapse_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for adWillCollapse.
		/// </summary>
		static void n_AdWillCollapse_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdWillCollapse (p0);
		}
#pragma warning restore 0169
	
		nint id_adWillCollapse_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adWillCollapse on the wrapped object through its cached method ID.
		/// </summary>
		public void AdWillCollapse (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adWillCollapse_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adWillCollapse_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adWillCollapse", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adWillCollapse_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adWillDisplay.
		/// </summary>
		static Delegate cb_adWillDisplay_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdWillDisplay_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adWillDisplay_Lcom_valdefen_braritix_AdView_ == null)
				cb_adWillDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdWillDisplay_Lcom_valdefen_braritix_AdView_);
			return cb_adWillDisplay_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for adWillDisplay, leaving reference ownership with the JNI
		/// caller.
		/// </summary>
		static void n_AdWillDisplay_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdWillDisplay (p0);
		}
#pragma warning restore 0169
	
		nint id_adWillDisplay_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adWillDisplay, looking its ID up on class_ref only when the cached value is still
		/// zero.
		/// </summary>
		public void AdWillDisplay (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adWillDisplay_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adWillDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adWillDisplay", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adWillDisplay_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adWillExpand.
		/// </summary>
		static Delegate cb_adWillExpand_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdWillExpand_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adWillExpand_Lcom_valdefen_braritix_AdView_ == null)
				cb_adWillExpand_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdWillExpand_Lcom_valdefen_braritix_AdView_);
			return cb_adWillExpand_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for adWillExpand.
		/// </summary>
		static void n_AdWillExpand_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdWillExpand (p0);
		}
#pragma warning restore 0169
	
		nint id_adWillExpand_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Outgoing adWillExpand call, with the same lookup-then-invoke steps as the other void
		/// callbacks.
		/// </summary>
		public void AdWillExpand (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adWillExpand_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adWillExpand_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adWillExpand", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adWillExpand_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for adWillHide.
		/// </summary>
		static Delegate cb_adWillHide_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetAdWillHide_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_adWillHide_Lcom_valdefen_braritix_AdView_ == null)
				cb_adWillHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_AdWillHide_Lcom_valdefen_braritix_AdView_);
			return cb_adWillHide_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for adWillHide.
		/// </summary>
		static void n_AdWillHide_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AdWillHide (p0);
		}
#pragma warning restore 0169
	
		nint id_adWillHide_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls adWillHide on the Java object. Its ID is cached in a per-instance field, so
		/// separate invokers each do their own first lookup.
		/// </summary>
		public void AdWillHide (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_adWillHide_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_adWillHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "adWillHide", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_adWillHide_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for browserDidHide. The Java method name here starts with browser
		/// rather than ad, and the string below must match it exactly.
		/// </summary>
		static Delegate cb_browserDidHide_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetBrowserDidHide_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_browserDidHide_Lcom_valdefen_braritix_AdView_ == null)
				cb_browserDidHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_BrowserDidHide_Lcom_valdefen_braritix_AdView_);
			return cb_browserDidHide_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for browserDidHide.
		/// </summary>
		static void n_BrowserDidHide_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.BrowserDidHide (p0);
		}
#pragma warning restore 0169
	
		nint id_browserDidHide_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls browserDidHide, which takes the AdView that owns the browser and returns void.
		/// </summary>
		public void BrowserDidHide (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_browserDidHide_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_browserDidHide_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "browserDidHide", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_browserDidHide_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Static delegate cache for browserWillDisplay, the last callback in this type.
		/// </summary>
		static Delegate cb_browserWillDisplay_Lcom_valdefen_braritix_AdView_;
#pragma warning disable 0169
		static Delegate GetBrowserWillDisplay_Lcom_valdefen_braritix_AdView_Handler ()
		{
			if (cb_browserWillDisplay_Lcom_valdefen_braritix_AdView_ == null)
				cb_browserWillDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<nint, nint, nint>) n_BrowserWillDisplay_Lcom_valdefen_braritix_AdView_);
			return cb_browserWillDisplay_Lcom_valdefen_braritix_AdView_;
		}
	
		/// <summary>
		/// Java-to-managed dispatch for browserWillDisplay, using the same handle conversion as
		/// every other entry point here.
		/// </summary>
		static void n_BrowserWillDisplay_Lcom_valdefen_braritix_AdView_ (nint jnienv, nint native__this, nint native_p0)
		{
			
			global::Com.Valdefen.Braritix.IAdViewDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdViewDelegate> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Valdefen.Braritix.IAdView p0 = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IAdView> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.BrowserWillDisplay (p0);
		}
#pragma warning restore 0169
	
		nint id_browserWillDisplay_Lcom_valdefen_braritix_AdView_;
		/// <summary>
		/// Calls browserWillDisplay on the wrapped Java object through its cached method ID.
		/// </summary>
		public void BrowserWillDisplay (global::Com.Valdefen.Braritix.IAdView p0)
		{
			if (id_browserWillDisplay_Lcom_valdefen_braritix_AdView_ == IntPtr.Zero)
				id_browserWillDisplay_Lcom_valdefen_braritix_AdView_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "browserWillDisplay", "(Lcom/valdefen/braritix/AdView;)V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_browserWillDisplay_Lcom_valdefen_braritix_AdView_, new Android.Runtime.JValue (p0));
		}
	
		/// <summary>
		/// Interface class looked up once for the type, and the handle Validate checks each
		/// incoming object against. Because Validate reads this static field, the field's
		/// initializer has run by the time any constructor reaches the check.
		/// </summary>
		static nint java_class_ref = Android.Runtime.JNIEnv.FindClass ("com/valdefen/braritix/AdViewDelegate");
	}
}
