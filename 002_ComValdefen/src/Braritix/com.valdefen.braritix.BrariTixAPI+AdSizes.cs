/*
 * Exposes the constants and the valueOf and values methods of a Java enum to C# through JNI calls.
 * Every member goes through class_ref, which resolves the Java class once and caches its handle in
 * java_class_handle. Each constant property caches its static field ID on first use; its getter
 * wraps the returned Java reference in a managed object, and its setter writes a temporary
 * reference and then frees it. ValueOf and Values use the same pattern: cache the method ID, call
 * the method, then wrap the result.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix
{
	// Metadata.xml XPath enum reference: path="/api/package[@name='com.valdefen.braritix']/class[@name='BrariTixAPI.AdSizes']"
	[global::Android.Runtime.Register ("com/valdefen/braritix/BrariTixAPI$AdSizes", DoNotGenerateAcw=true)]
	public sealed partial class BrariTixAPIAdSizes : global::Java.Lang.Enum {

		/// <summary>
		/// Caches the JNI field ID for AdSize1024x90. IntPtr.Zero means it has not been looked up
		/// yet, so the first get or set fills it and later calls reuse it. Each *_jfieldId field
		/// below works the same way for its own constant.
		/// </summary>
		static IntPtr AdSize1024x90_jfieldId;
		[Register ("AdSize1024x90")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize1024x90 {
			get {
				// The getter and the setter share this lazy lookup, so the field ID is fetched
				// once, whichever of the two runs first.
				if (AdSize1024x90_jfieldId == IntPtr.Zero)
					AdSize1024x90_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize1024x90", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				// GetStaticObjectField returns a JNI local reference. Passing TransferLocalRef
				// hands that reference to the managed wrapper, so this getter must not delete it
				// itself.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize1024x90_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize1024x90_jfieldId == IntPtr.Zero)
					AdSize1024x90_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize1024x90", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				// ToLocalJniHandle creates a local reference for the managed value. SetStaticField
				// stores that reference in the Java static field, so the local one is no longer
				// needed and is deleted two lines down. This keeps repeated sets from piling up
				// local references.
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize1024x90_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		/// <summary>
		/// Uses the same cache-then-access pattern as AdSize1024x90, bound to the Java constant
		/// AdSize160x600.
		/// </summary>
		static IntPtr AdSize160x600_jfieldId;
		[Register ("AdSize160x600")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize160x600 {
			get {
				if (AdSize160x600_jfieldId == IntPtr.Zero)
					AdSize160x600_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize160x600", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize160x600_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize160x600_jfieldId == IntPtr.Zero)
					AdSize160x600_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize160x600", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize160x600_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		static IntPtr AdSize200x200_jfieldId;
		[Register ("AdSize200x200")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize200x200 {
			get {
				if (AdSize200x200_jfieldId == IntPtr.Zero)
					AdSize200x200_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize200x200", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize200x200_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize200x200_jfieldId == IntPtr.Zero)
					AdSize200x200_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize200x200", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize200x200_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		/// <summary>
		/// Uses the same pattern again, here for AdSize250x250. Only the field name passed to
		/// GetStaticFieldID differs between these properties.
		/// </summary>
		static IntPtr AdSize250x250_jfieldId;
		[Register ("AdSize250x250")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize250x250 {
			get {
				if (AdSize250x250_jfieldId == IntPtr.Zero)
					AdSize250x250_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize250x250", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize250x250_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize250x250_jfieldId == IntPtr.Zero)
					AdSize250x250_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize250x250", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize250x250_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		static IntPtr AdSize300x250_jfieldId;
		[Register ("AdSize300x250")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize300x250 {
			get {
				if (AdSize300x250_jfieldId == IntPtr.Zero)
					AdSize300x250_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize300x250", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize300x250_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize300x250_jfieldId == IntPtr.Zero)
					AdSize300x250_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize300x250", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize300x250_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		static IntPtr AdSize300x50_jfieldId;
		[Register ("AdSize300x50")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize300x50 {
			get {
				if (AdSize300x50_jfieldId == IntPtr.Zero)
					AdSize300x50_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize300x50", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize300x50_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize300x50_jfieldId == IntPtr.Zero)
					AdSize300x50_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize300x50", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize300x50_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		static IntPtr AdSize320x50_jfieldId;
		[Register ("AdSize320x50")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize320x50 {
			get {
				if (AdSize320x50_jfieldId == IntPtr.Zero)
					AdSize320x50_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize320x50", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize320x50_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize320x50_jfieldId == IntPtr.Zero)
					AdSize320x50_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize320x50", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize320x50_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		/// <summary>
		/// Uses the same pattern for AdSize728x90. Its field name and signature string must match
		/// the Java declaration exactly, or GetStaticFieldID fails on first access.
		/// </summary>
		static IntPtr AdSize728x90_jfieldId;
		[Register ("AdSize728x90")]
		public static global::Com.Valdefen.Braritix.BrariTixAPIAdSizes AdSize728x90 {
			get {
				if (AdSize728x90_jfieldId == IntPtr.Zero)
					AdSize728x90_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize728x90", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AdSize728x90_jfieldId);
				return global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (AdSize728x90_jfieldId == IntPtr.Zero)
					AdSize728x90_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AdSize728x90", "Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, AdSize728x90_jfieldId, local_value);
				JNIEnv.DeleteLocalRef (local_value);
			}
		}

		/// <summary>
		/// Holds the cached handle for the Java class. JNIEnv.FindClass fills it through the ref
		/// parameter, and it stays zero until class_ref is first read.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every field ID and method ID lookup in this class depends on this handle. FindClass
		/// takes java_class_handle by ref, so the class name is resolved on the first read and the
		/// stored handle is reused after that.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/valdefen/braritix/BrariTixAPI$AdSizes", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this wrapper stands for, using the same
		/// cached handle as the members above.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Pairs with ThresholdClass to name the managed type bound to that Java class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (BrariTixAPIAdSizes); }
		}

		/// <summary>
		/// GetObject uses this constructor to wrap an existing Java reference. The transfer value
		/// decides whether the new wrapper takes over the handle or leaves it with the caller.
		/// </summary>
		internal BrariTixAPIAdSizes (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Caches the method ID for the static valueOf(String); it is looked up on the first call
		/// to ValueOf.
		/// </summary>
		static IntPtr id_valueOf_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/class[@name='BrariTixAPI.AdSizes']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/valdefen/braritix/BrariTixAPI$AdSizes;", "")]
		public static unsafe Com.Valdefen.Braritix.BrariTixAPIAdSizes ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
			// NewString makes a Java string local reference from p0. It is deleted after the call,
			// because the returned constant does not depend on it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// For example, ValueOf("AdSize320x50") yields the same Java object as the AdSize320x50
			// property. A name that matches no constant makes Java's Enum.valueOf throw
			// IllegalArgumentException.
			Com.Valdefen.Braritix.BrariTixAPIAdSizes __ret = global::Java.Lang.Object.GetObject<Com.Valdefen.Braritix.BrariTixAPIAdSizes> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Caches the method ID for the static values(), filled on the first call to Values.
		/// </summary>
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/class[@name='BrariTixAPI.AdSizes']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/valdefen/braritix/BrariTixAPI$AdSizes;", "")]
		public static unsafe Com.Valdefen.Braritix.BrariTixAPIAdSizes[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/valdefen/braritix/BrariTixAPI$AdSizes;");
			// values() returns a new Java array as a local reference. GetArray takes ownership of
			// it and builds a managed array of wrappers, in the order the constants are declared
			// in Java.
			return (Com.Valdefen.Braritix.BrariTixAPIAdSizes[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (Com.Valdefen.Braritix.BrariTixAPIAdSizes));
		}

	}
}
