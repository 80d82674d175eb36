/*
 * Lets managed code call the three no-argument callbacks on a Java object that implements the
 * delegate interface, and lets Java call back into managed implementations of it. The constructor
 * checks the handle against the cached interface class, then holds a global reference to the
 * object's runtime class. Each managed call looks up its method ID on that class once per instance
 * and then invokes it. For calls from Java, each static handler getter builds its delegate once,
 * and the matching n_ method finds the managed peer from the raw handle and forwards the call.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixDelegate']"
	[global::Android.Runtime.Register ("com/valdefen/braritix/BrariTixDelegate", DoNotGenerateAcw=true)]
	internal class IWTAdsDelegateInvoker : global::Java.Lang.Object, global::Com.Valdefen.Braritix.IWTAdsDelegate {


		/// <summary>
		/// Looked up once when the type is initialised; Validate tests every incoming handle
		/// against this interface class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/valdefen/braritix/BrariTixDelegate");

		/// <summary>
		/// Global reference to the wrapped object's concrete class rather than the interface, so
		/// method lookups resolve on the real implementation; this instance owns it until Dispose.
		/// </summary>
		IntPtr class_ref;

		public static global::Com.Valdefen.Braritix.IWTAdsDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IWTAdsDelegate> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.valdefen.braritix.BrariTixDelegate"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing after deletion means a second Dispose skips DeleteGlobalRef instead of
			// freeing the same reference twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs before the base constructor. A handle whose object is not a BrariTixDelegate
		/// throws InvalidCastException before any wrapper is built.
		/// </summary>
		public IWTAdsDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is released once promoted to a global one, so it does not pile
			// up in the current JNI local frame.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IWTAdsDelegateInvoker); }
		}

		static Delegate cb_appShouldPause;
#pragma warning disable 0169
		static Delegate GetAppShouldPauseHandler ()
		{
			// The delegate is cached in a static field, so every later call returns the same
			// instance.
			if (cb_appShouldPause == null)
				cb_appShouldPause = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_AppShouldPause);
			return cb_appShouldPause;
		}

		static void n_AppShouldPause (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the handle owned by the JNI caller, so the wrapper neither
			// takes nor releases that reference.
			global::Com.Valdefen.Braritix.IWTAdsDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IWTAdsDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AppShouldPause ();
		}
#pragma warning restore 0169

		IntPtr id_appShouldPause;
		public void AppShouldPause ()
		{
			// The ID is cached per instance against class_ref; the signature "()V" means no
			// arguments and a void return.
			if (id_appShouldPause == IntPtr.Zero)
				id_appShouldPause = JNIEnv.GetMethodID (class_ref, "appShouldPause", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_appShouldPause);
		}

		static Delegate cb_appShouldResume;
#pragma warning disable 0169
		static Delegate GetAppShouldResumeHandler ()
		{
			if (cb_appShouldResume == null)
				cb_appShouldResume = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_AppShouldResume);
			return cb_appShouldResume;
		}

		static void n_AppShouldResume (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Braritix.IWTAdsDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IWTAdsDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AppShouldResume ();
		}
#pragma warning restore 0169

		IntPtr id_appShouldResume;
		public void AppShouldResume ()
		{
			if (id_appShouldResume == IntPtr.Zero)
				id_appShouldResume = JNIEnv.GetMethodID (class_ref, "appShouldResume", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_appShouldResume);
		}

		static Delegate cb_braritixReady;
#pragma warning disable 0169
		static Delegate GetBraritixReadyHandler ()
		{
			if (cb_braritixReady == null)
				cb_braritixReady = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BraritixReady);
			return cb_braritixReady;
		}

		static void n_BraritixReady (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Valdefen.Braritix.IWTAdsDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Braritix.IWTAdsDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BraritixReady ();
		}
#pragma warning restore 0169

		IntPtr id_braritixReady;
		public void BraritixReady ()
		{
			// Same lazy lookup as the other two calls: only the first call pays for GetMethodID.
			if (id_braritixReady == IntPtr.Zero)
				id_braritixReady = JNIEnv.GetMethodID (class_ref, "braritixReady", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_braritixReady);
		}

	}

}
