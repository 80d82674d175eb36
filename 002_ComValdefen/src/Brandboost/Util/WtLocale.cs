/*
 * Wraps a Java locale helper class. Static properties read the country and locale strings from it
 * and write the locale back, each through a static JNI method ID looked up on first use. The class
 * reference is found once and cached in java_class_handle. The constructor builds the backing Java
 * object, either through the Java no-arg constructor or, for a managed subclass, through the
 * subclass's own Java type.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost.Util {
	
	[global::Android.Runtime.Register ("com/valdefen/brandboost/util/WtLocale", DoNotGenerateAcw=true)]
	public class WtLocale : global::Java.Lang.Object {
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// FindClass fills java_class_handle on the first read and returns the cached handle
		/// afterward.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/valdefen/brandboost/util/WtLocale", ref java_class_handle);
			}
		}
		
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (global::Com.Valdefen.Brandboost.Util.WtLocale); }
		}

		protected WtLocale (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.valdefen.brandboost.util']/class[@name='WtLocale']/constructor[@name='WtLocale' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public WtLocale () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object already backs this instance, so no new one is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs an instance of its own Java type, not of WtLocale, so
			// creation goes by the runtime type.
			if (GetType () != typeof (WtLocale)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the new local reference to the wrapper, which takes ownership
			// of it.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_getCountry;
		public static unsafe global::System.String Country {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost.util']/class[@name='WtLocale']/method[@name='getCountry' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCountry", "()Ljava/lang/String;", "GetGetCountryHandler")]
			get {
				if (id_getCountry == IntPtr.Zero)
					id_getCountry = JNIEnv.GetStaticMethodID (class_ref, "getCountry", "()Ljava/lang/String;");
				// The returned string reference is owned here, so TransferLocalRef frees it once
				// it has been copied into a managed string.
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCountry), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getLocale;
		static IntPtr id_setLocale_Ljava_lang_String_;
		public static unsafe global::System.String Locale {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost.util']/class[@name='WtLocale']/method[@name='getLocale' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLocale", "()Ljava/lang/String;", "GetGetLocaleHandler")]
			get {
				if (id_getLocale == IntPtr.Zero)
					id_getLocale = JNIEnv.GetStaticMethodID (class_ref, "getLocale", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getLocale), JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost.util']/class[@name='WtLocale']/method[@name='setLocale' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("setLocale", "(Ljava/lang/String;)V", "GetSetLocale_Ljava_lang_String_Handler")]
			set {
				if (id_setLocale_Ljava_lang_String_ == IntPtr.Zero)
					id_setLocale_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setLocale", "(Ljava/lang/String;)V");

				// The Java copy of value is a local reference, deleted after the call.
				IntPtr native_value = JNIEnv.NewString (value);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setLocale_Ljava_lang_String_, new JValue (native_value));
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

	}
}
