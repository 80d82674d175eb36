/*
 * Exposes a Java enum to C# through JNI. Each static property and method resolves the Java class,
 * caches a field or method ID on first use, then reads, writes or calls through JNIEnv and wraps
 * the returned handle as a managed object. The shared state is the cached class handle and the
 * per-member ID fields. Each starts at IntPtr.Zero and is filled lazily, so members can be called
 * in any order. Local references made for arguments are deleted after each call, while returned
 * local references are handed to the wrapper with TransferLocalRef.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Java.Interop;
using Java.IO;

namespace Com.Valdefen.Brandboost
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']"
	[global::Android.Runtime.Register ("com/valdefen/brandboost/BrandBoostCallbacks$ClosedReason", DoNotGenerateAcw=true)]
	public sealed class BrandBoostCallbacksClosedReason : global::Java.Lang.Enum {
		/// <summary>
		/// Cached JNI field ID for the Abandoned constant, shared by its getter and setter;
		/// IntPtr.Zero means it has not been looked up yet.
		/// </summary>
		static IntPtr Abandoned_jfieldId;

		/// <summary>
		/// Filled through the ref argument of FindClass, so later reads of class_ref reuse the
		/// resolved handle.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Every field and method lookup below passes through this property, so the first access to
		/// any member resolves the Java class for all of them.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostCallbacks$ClosedReason", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports the Java class this wrapper is bound to, which is the same handle the static
		/// members use.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass, naming this wrapper type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (BrandBoostCallbacksClosedReason); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes ownership
		/// of the handle.
		/// </summary>
		internal BrandBoostCallbacksClosedReason (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']/field[@name='Abandoned']"
		[Register ("Abandoned")]
		public static global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason Abandoned {
			get {
				// The lookup runs only while the cached ID is zero, so repeated reads skip
				// GetStaticFieldID.
				if (Abandoned_jfieldId == IntPtr.Zero)
					Abandoned_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Abandoned", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Abandoned_jfieldId);
				// TransferLocalRef gives the wrapper ownership of the local reference returned by
				// GetStaticObjectField, so no separate delete is needed here.
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Abandoned_jfieldId == IntPtr.Zero)
					Abandoned_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Abandoned", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				// The managed value is turned into a local JNI handle only for the duration of the
				// store.
				IntPtr __ptr = JNIEnv.ToLocalJniHandle (value);JNIEnv.SetStaticField (class_ref, Abandoned_jfieldId, __ptr);
				// The static field keeps its own reference, so the temporary local handle is
				// released right after the store.
				JNIEnv.DeleteLocalRef (__ptr);
			}
		}

		/// <summary>
		/// Cached field ID for Error, looked up lazily the same way as Abandoned_jfieldId.
		/// </summary>
		static IntPtr Error_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']/field[@name='Error']"
		[Register ("Error")]
		public static global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason Error {
			get {
				if (Error_jfieldId == IntPtr.Zero)
					Error_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Error", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Error_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Error_jfieldId == IntPtr.Zero)
					Error_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Error", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				IntPtr __ptr = JNIEnv.ToLocalJniHandle (value);JNIEnv.SetStaticField (class_ref, Error_jfieldId, __ptr);
				JNIEnv.DeleteLocalRef (__ptr);
			}
		}

		/// <summary>
		/// Cached field ID for Success, looked up lazily like the other constants.
		/// </summary>
		static IntPtr Success_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']/field[@name='Success']"
		[Register ("Success")]
		public static global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason Success {
			get {
				if (Success_jfieldId == IntPtr.Zero)
					Success_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Success", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Success_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Success_jfieldId == IntPtr.Zero)
					Success_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Success", "Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
				IntPtr __ptr = JNIEnv.ToLocalJniHandle (value);JNIEnv.SetStaticField (class_ref, Success_jfieldId, __ptr);
				JNIEnv.DeleteLocalRef (__ptr);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;", "")]
		public static new global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
			// Creates a Java string from the managed name, since valueOf expects a
			// java.lang.String.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason __ret = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			// The result is already wrapped, so the argument string can be released before
			// returning.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached method IDs for valueOf and values, filled on their first call.
		/// </summary>
		static IntPtr id_valueOf_Ljava_lang_String_;
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/class[@name='BrandBoostCallbacks.ClosedReason']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;", "")]
		public static new global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;");
			// values() returns a Java array; GetArray copies it into a managed array whose element
			// type is given by the typeof argument.
			return (global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason));
		}

	}
}
