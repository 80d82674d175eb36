/*
 * Lets .NET code create, draw and query a Java view class, and read or write three of its static
 * int fields. Each member looks up its JNI field or method ID on first use and caches it in a
 * static field. The class itself is found through class_ref, which caches its handle in
 * java_class_handle. OnDraw works in both directions. Managed callers reach Java's onDraw through
 * it, and Java calls to onDraw on a managed subclass come back through the cached delegate and
 * n_OnDraw to the managed override.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyDialog", DoNotGenerateAcw=true)]
	public class AdColonyDialog : global::Android.Views.View
	{

		// Metadata.xml XPath field reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/field[@name='maxed_out']"
		[global::Android.Runtime.Register ("maxed_out")]
		public static int MaxedOut {
			// Looks up the ID of the static field "maxed_out" (JNI type "I", a Java int) only
			// while the cached ID is zero. It then reads the live Java value on every access, so a
			// change made by Java code shows up on the next read.
			get {
				if (maxed_out_jfieldId == IntPtr.Zero) {
					if (maxed_out_jfieldId == IntPtr.Zero)
						maxed_out_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "maxed_out", "I");
				}
				return JNIEnv.GetStaticIntField (class_ref, maxed_out_jfieldId);
			}
			// Writes straight into the Java static field, so Java code and every managed caller
			// see the new value at once.
			set {
				if (maxed_out_jfieldId == IntPtr.Zero) {
					if (maxed_out_jfieldId == IntPtr.Zero)
						maxed_out_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "maxed_out", "I");
				}
				JNIEnv.SetStaticField (class_ref, maxed_out_jfieldId, value);
			}
		}
		/// <summary>
		/// Cached JNI field ID shared by the getter and setter. Zero means it has not been looked
		/// up yet.
		/// </summary>
		static IntPtr maxed_out_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/field[@name='post_popup']"
		[global::Android.Runtime.Register ("post_popup")]
		public static int PostPopup {
			// Same pattern as MaxedOut, for the Java static int "post_popup".
			get {
				if (post_popup_jfieldId == IntPtr.Zero) {
					if (post_popup_jfieldId == IntPtr.Zero)
						post_popup_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "post_popup", "I");
				}
				return JNIEnv.GetStaticIntField (class_ref, post_popup_jfieldId);
			}
			set {
				if (post_popup_jfieldId == IntPtr.Zero) {
					if (post_popup_jfieldId == IntPtr.Zero)
						post_popup_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "post_popup", "I");
				}
				JNIEnv.SetStaticField (class_ref, post_popup_jfieldId, value);
			}
		}
		static IntPtr post_popup_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/field[@name='pre_popup']"
		[global::Android.Runtime.Register ("pre_popup")]
		public static int PrePopup {
			// Same pattern as MaxedOut, for the Java static int "pre_popup".
			get {
				if (pre_popup_jfieldId == IntPtr.Zero) {
					if (pre_popup_jfieldId == IntPtr.Zero)
						pre_popup_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pre_popup", "I");
				}
				return JNIEnv.GetStaticIntField (class_ref, pre_popup_jfieldId);
			}
			set {
				if (pre_popup_jfieldId == IntPtr.Zero) {
					if (pre_popup_jfieldId == IntPtr.Zero)
						pre_popup_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pre_popup", "I");
				}
				JNIEnv.SetStaticField (class_ref, pre_popup_jfieldId, value);
			}
		}
		static IntPtr pre_popup_jfieldId;
		/// <summary>
		/// Filled by FindClass through the ref argument on first use of class_ref and reused
		/// afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/privato/adcolony/AdColonyDialog", ref java_class_handle);
			}
		}
		/// <summary>
		/// OnDraw compares against ThresholdType and ThresholdClass to decide between a virtual and
		/// a nonvirtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyDialog); }
		}

		/// <summary>
		/// Wraps a Java object that already exists. The transfer argument decides whether this
		/// wrapper takes ownership of the reference.
		/// </summary>
		protected AdColonyDialog (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Holds the marshaling delegate, so one instance is created and handed back each time the
		/// runtime asks for the onDraw connector.
		/// </summary>
		static Delegate cb_onDraw_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetOnDraw_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_onDraw_Landroid_graphics_Canvas_ == null)
				cb_onDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDraw_Landroid_graphics_Canvas_);
			return cb_onDraw_Landroid_graphics_Canvas_;
		}

		/// <summary>
		/// Entry point for Java calls to onDraw. It finds the managed wrappers for the object and
		/// the canvas without taking ownership of either reference, then dispatches virtually so
		/// that a managed override runs.
		/// </summary>
		private static void n_OnDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Privato.Adcolony.AdColonyDialog __this = global::Java.Lang.Object.GetObject<global::Com.Privato.Adcolony.AdColonyDialog> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDraw (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the Java constructor taking (String, int, AdColonyVideoAd). It is looked up
		/// only for the exact-type path below.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_ILcom_privato_adcolony_AdColonyVideoAd_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/constructor[@name='AdColonyDialog' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='com.privato.adcolony.AdColonyVideoAd']]"
		[Register (".ctor", "(Ljava/lang/String;ILcom/privato/adcolony/AdColonyVideoAd;)V", "")]
		public AdColonyDialog (string p0, int p1, global::Com.Privato.Adcolony.AdColonyVideoAd p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java peer is already attached, so a second Java object is not
			// created for this wrapper.
			if (Handle != IntPtr.Zero)
				return;

			// The string becomes a Java local reference before the branch. Both paths delete it
			// once the Java object exists.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// For a managed subclass, CreateInstance builds the Java type registered for that
			// subclass instead of AdColonyDialog, so Java can reach the subclass's overrides.
			if (GetType () != typeof (AdColonyDialog)) {
				SetHandle (JNIEnv.CreateInstance (GetType (), "(Ljava/lang/String;ILcom/privato/adcolony/AdColonyVideoAd;)V", new JValue (native_p0), new JValue (p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
				JNIEnv.DeleteLocalRef (native_p0);
				return;
			}

			// Exact type: calls the constructor directly with NewObject. TransferLocalRef hands
			// the returned local reference to this wrapper.
			if (id_ctor_Ljava_lang_String_ILcom_privato_adcolony_AdColonyVideoAd_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_ILcom_privato_adcolony_AdColonyVideoAd_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;ILcom/privato/adcolony/AdColonyVideoAd;)V");
			SetHandle (JNIEnv.NewObject (class_ref, id_ctor_Ljava_lang_String_ILcom_privato_adcolony_AdColonyVideoAd_, new JValue (native_p0), new JValue (p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_isReady;
		public static bool IsReady {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/method[@name='isReady' and count(parameter)=0]"
			[Register ("isReady", "()Z", "GetIsReadyHandler")]
			get {
				// Calls the static Java isReady on every read. The result is never cached, only
				// the method ID.
				if (id_isReady == IntPtr.Zero)
					id_isReady = JNIEnv.GetStaticMethodID (class_ref, "isReady", "()Z");
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isReady);
			}
		}


		static IntPtr id_onDraw_Landroid_graphics_Canvas_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyDialog']/method[@name='onDraw' and count(parameter)=1 and parameter[1][@type='android.graphics.Canvas']]"
		[Register ("onDraw", "(Landroid/graphics/Canvas;)V", "GetOnDraw_Landroid_graphics_Canvas_Handler")]
		public virtual unsafe void OnDraw (global::Android.Graphics.Canvas p0)
		{
			// Resolved against class_ref, the AdColonyDialog class. The nonvirtual branch below
			// depends on this, since it calls exactly that class's onDraw.
			if (id_onDraw_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_onDraw_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "onDraw", "(Landroid/graphics/Canvas;)V");

			// For an exact AdColonyDialog, an ordinary virtual call is made. For a subclass, the
			// nonvirtual call runs the Java base onDraw, so a managed override that calls
			// base.OnDraw does not loop back into itself through Java dispatch.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onDraw_Landroid_graphics_Canvas_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, id_onDraw_Landroid_graphics_Canvas_, new JValue (p0));
		}

	}
}
