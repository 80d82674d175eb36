/*
 * Exposes the Java enum BrandBoostAPI$Position to C# as a sealed Java.Lang.Enum subclass. Each of
 * its nine constants is a static property that reads or writes the matching Java static field
 * through JNI. Every accessor resolves the class through class_ref, looks up a field or method ID
 * once and caches it in a static IntPtr, then calls JNIEnv. Java references that come back are
 * wrapped by GetObject with TransferLocalRef. Local references the code creates itself, for setter
 * values and strings, are deleted after use. ValueOf and Values forward to the enum's static
 * valueOf and values methods.
 */
using System;
using Android.Runtime;
using Com.Valdefen.Brandboost;

namespace Com.Valdefen.Brandboost {
	/// <summary>
	/// DoNotGenerateAcw=true maps this type onto the Java class name given here, and no Android
	/// callable wrapper is generated for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/valdefen/brandboost/BrandBoostAPI$Position", DoNotGenerateAcw=true)]
	public sealed class BrandBoostAPIPosition : global::Java.Lang.Enum {

		/// <summary>
		/// Cached JNI field ID for Center, shared by its getter and setter; IntPtr.Zero means not
		/// yet looked up. The check takes no lock, so concurrent first calls may each do the
		/// lookup.
		/// </summary>
		static IntPtr Center_jfieldId;

		/// <summary>
		/// The name passed to Register is the Java field name this property is bound to.
		/// </summary>
		[global::Android.Runtime.Register ("Center")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition Center {
			get {
				// The signature string must match the Java field's type descriptor exactly, or
				// GetStaticFieldID fails.
				if (Center_jfieldId == IntPtr.Zero)
					Center_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Center", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Center_jfieldId);
				// TransferLocalRef hands the local reference from GetStaticObjectField over to
				// GetObject. After this call __ret is owned by the wrapper and must not be deleted
				// here.
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			// Writes the Java static field itself, so every later read of Center from Java or C#
			// sees the new value.
			set {
				if (Center_jfieldId == IntPtr.Zero)
					Center_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Center", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				// ToLocalJniHandle makes a new local reference for the value's Java object. The
				// code therefore owns it, and it is deleted once SetStaticField has stored it.
				// Leaving out the delete would leak one local reference per assignment.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, Center_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for East, filled on first access in the same way as Center.
		/// </summary>
		static IntPtr East_jfieldId;

		[global::Android.Runtime.Register ("East")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition East {
			get {
				if (East_jfieldId == IntPtr.Zero)
					East_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "East", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, East_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (East_jfieldId == IntPtr.Zero)
					East_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "East", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, East_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for North; its getter and setter follow the same lookup, wrap and delete
		/// steps as Center.
		/// </summary>
		static IntPtr North_jfieldId;

		[global::Android.Runtime.Register ("North")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition North {
			get {
				if (North_jfieldId == IntPtr.Zero)
					North_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "North", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, North_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (North_jfieldId == IntPtr.Zero)
					North_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "North", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, North_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for Northeast, same lazy lookup as the other constants.
		/// </summary>
		static IntPtr Northeast_jfieldId;

		[global::Android.Runtime.Register ("Northeast")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition Northeast {
			get {
				if (Northeast_jfieldId == IntPtr.Zero)
					Northeast_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Northeast", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Northeast_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Northeast_jfieldId == IntPtr.Zero)
					Northeast_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Northeast", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, Northeast_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for Northwest, same lazy lookup as the other constants.
		/// </summary>
		static IntPtr Northwest_jfieldId;

		[global::Android.Runtime.Register ("Northwest")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition Northwest {
			get {
				if (Northwest_jfieldId == IntPtr.Zero)
					Northwest_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Northwest", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Northwest_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Northwest_jfieldId == IntPtr.Zero)
					Northwest_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Northwest", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, Northwest_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for South, same lazy lookup as the other constants.
		/// </summary>
		static IntPtr South_jfieldId;

		[global::Android.Runtime.Register ("South")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition South {
			get {
				if (South_jfieldId == IntPtr.Zero)
					South_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "South", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, South_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (South_jfieldId == IntPtr.Zero)
					South_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "South", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, South_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for Southeast, same lazy lookup as the other constants.
		/// </summary>
		static IntPtr Southeast_jfieldId;

		[global::Android.Runtime.Register ("Southeast")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition Southeast {
			get {
				if (Southeast_jfieldId == IntPtr.Zero)
					Southeast_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Southeast", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Southeast_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Southeast_jfieldId == IntPtr.Zero)
					Southeast_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Southeast", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, Southeast_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for Southwest, same lazy lookup as the other constants.
		/// </summary>
		static IntPtr Southwest_jfieldId;

		[global::Android.Runtime.Register ("Southwest")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition Southwest {
			get {
				if (Southwest_jfieldId == IntPtr.Zero)
					Southwest_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Southwest", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Southwest_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (Southwest_jfieldId == IntPtr.Zero)
					Southwest_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Southwest", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, Southwest_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Cached field ID for West, the last of the nine constant properties.
		/// </summary>
		static IntPtr West_jfieldId;

		[global::Android.Runtime.Register ("West")]
		public static global::Com.Valdefen.Brandboost.BrandBoostAPIPosition West {
			get {
				if (West_jfieldId == IntPtr.Zero)
					West_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "West", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, West_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (West_jfieldId == IntPtr.Zero)
					West_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "West", "Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, West_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
				}
		}

		/// <summary>
		/// Holds the class reference that FindClass fills in on first use and reads back through
		/// the ref parameter on later calls.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every JNI call in this type goes through class_ref. As a result, the Java class is
		/// resolved the first time any constant, ValueOf or Values is used.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostAPI$Position", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the Java.Lang.Object base the Java class and C#
		/// type this binding stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BrandBoostAPIPosition); }
		}

		/// <summary>
		/// Called when a Java reference is wrapped as this type; transfer says whether the new
		/// wrapper takes ownership of javaReference.
		/// </summary>
		internal BrandBoostAPIPosition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
		}

		/// <summary>
		/// Cached method ID for the static valueOf(String) method, looked up on first call.
		/// </summary>
		static IntPtr id_valueOf_Ljava_lang_String_;
		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/valdefen/brandboost/BrandBoostAPI$Position;", "")]
		public static unsafe global::Com.Valdefen.Brandboost.BrandBoostAPIPosition ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
			// NewString creates a local Java string for p0, which is deleted once valueOf returns.
			// Java's Enum.valueOf throws when the name matches no constant, for example "Up", and
			// that surfaces in C# as a Java exception.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The returned local reference is handed to GetObject with TransferLocalRef, as in the
			// property getters.
			global::Com.Valdefen.Brandboost.BrandBoostAPIPosition __ret = global::Java.Lang.Object.GetObject<global::Com.Valdefen.Brandboost.BrandBoostAPIPosition> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached method ID for the static values() method, looked up on first call.
		/// </summary>
		static IntPtr id_values;
		[global::Android.Runtime.Register ("values", "()[Lcom/valdefen/brandboost/BrandBoostAPI$Position;", "")]
		public static unsafe global::Com.Valdefen.Brandboost.BrandBoostAPIPosition[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/valdefen/brandboost/BrandBoostAPI$Position;");
			// values() returns a new Java array on each call. GetArray turns it into a C# array of
			// wrappers, one per constant, and TransferLocalRef passes ownership of the Java array
			// reference to it.
			return (global::Com.Valdefen.Brandboost.BrandBoostAPIPosition[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Valdefen.Brandboost.BrandBoostAPIPosition));
		}

	}
}
