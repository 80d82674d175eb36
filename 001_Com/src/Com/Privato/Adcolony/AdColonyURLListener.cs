/*
 * Bridges a Java callback interface whose single method takes a URL string and returns whether it
 * was handled. IAdColonyURLListenerInvoker wraps a Java object implementing the interface so
 * managed code can call it. Its n_HandleAdColonyURL routes Java calls back into a managed
 * implementation. IAdColonyURLListenerImplementor is a Java-visible object that turns each
 * callback into an EventHandler call with AdColonyURLEventArgs. It returns to Java the Handled
 * flag the handlers leave behind.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyURLListener']"
	[Register ("com/privato/adcolony/AdColonyURLListener", "", "Com.Privato.Adcolony.IAdColonyURLListenerInvoker")]
	interface IAdColonyURLListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyURLListener']/method[@name='handleAdColonyURL' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("handleAdColonyURL", "(Ljava/lang/String;)Z", "GetHandleAdColonyURL_Ljava_lang_String_Handler:Com.Privato.Adcolony.IAdColonyURLListenerInvoker, AdColonyBinding")]
		bool HandleAdColonyURL (string p0);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.privato.adcolony']/interface[@name='AdColonyURLListener']"
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyURLListener", DoNotGenerateAcw=true)]
	class IAdColonyURLListenerInvoker : global::Java.Lang.Object, IAdColonyURLListener {
		/// <summary>
		/// Per-instance global reference to the wrapped object's actual Java class, not the
		/// interface, so method IDs resolve on the implementing class. Released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the runtime's wrapper for the handle typed as the interface, rather than a
		/// Java.Lang.Object.
		/// </summary>
		public static new IAdColonyURLListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAdColonyURLListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. It throws InvalidCastException,
		/// naming the object's real Java class, when the object does not implement the interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.privato.adcolony.AdColonyURLListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The global reference is deleted before base disposal and reset to zero, so a
			// repeated Dispose does not delete it twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IAdColonyURLListenerInvoker (IntPtr handle, JniHandleOwnership transfer)
			: base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference. Promoting it to a global one keeps it valid
			// after the current JNI frame, and the local reference is then freed.
			IntPtr cls = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (cls);
			JNIEnv.DeleteLocalRef (cls);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAdColonyURLListenerInvoker); }
		}

		/// <summary>
		/// Resolved once when the type is initialized. Only Validate uses it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/privato/adcolony/AdColonyURLListener");

		static Delegate cb_handleAdColonyURL_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetHandleAdColonyURL_Ljava_lang_String_Handler ()
		{
			if (cb_handleAdColonyURL_Ljava_lang_String_ == null)
				cb_handleAdColonyURL_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_HandleAdColonyURL_Ljava_lang_String_);
			return cb_handleAdColonyURL_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path. It reads the string without taking ownership of Java's reference
		/// and returns the managed result to Java unchanged.
		/// </summary>
		static bool n_HandleAdColonyURL_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Privato.Adcolony.IAdColonyURLListener __this = global::Java.Lang.Object.GetObject<global::Com.Privato.Adcolony.IAdColonyURLListener> (native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HandleAdColonyURL (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Kept per instance rather than static because class_ref can be a different class for each
		/// wrapped object.
		/// </summary>
		IntPtr id_handleAdColonyURL_Ljava_lang_String_;
		public unsafe bool HandleAdColonyURL (string p0)
		{
			if (id_handleAdColonyURL_Ljava_lang_String_ == IntPtr.Zero)
				id_handleAdColonyURL_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "handleAdColonyURL", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The string's local reference is deleted after the Java call returns.
			bool __ret = JNIEnv.CallBooleanMethod (Handle, id_handleAdColonyURL_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

	}

	/// <summary>
	/// Carries the URL to managed handlers. Handled starts as true when built by the implementor,
	/// and a handler sets it to false to tell Java the URL was not handled.
	/// </summary>
	public class AdColonyURLEventArgs : global::System.EventArgs { 

		public AdColonyURLEventArgs (bool handled, string p0)
		{
			this.handled = handled;
			this.p0 = p0;
		}

		bool handled;
		public bool Handled {
			get { return handled; }
			set { handled = value; }
		}

		string p0;
		public string P0 { 
			get { return p0; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/privato/adcolony/AdColonyURLListenerImplementor")]
	sealed class IAdColonyURLListenerImplementor : global::Java.Lang.Object, global::Com.Privato.Adcolony.IAdColonyURLListener {
		object sender;

		public IAdColonyURLListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.CreateInstance ("mono/com/privato/adcolony/AdColonyURLListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			this.sender = sender;
		}

		/// <summary>
		/// Public delegate field that may hold several handlers. They all share one args object, so
		/// the Handled value left by the last handler to run is the one returned.
		/// </summary>
		public EventHandler<AdColonyURLEventArgs> Handler;
		public bool HandleAdColonyURL (string p0)
		{
			var __h = Handler;
			// With no handler attached, Java is told the URL was not handled.
			if (__h == null) return false;
			var __e = new AdColonyURLEventArgs (true, p0);
			__h (sender, __e);
			return __e.Handled;
		}

		/// <summary>
		/// True when no handler is attached.
		/// </summary>
		internal static bool __IsEmpty (IAdColonyURLListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

}
