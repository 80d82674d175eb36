/*
 * Wraps a Java class exposing a no-argument constructor and a static sign method that takes two
 * strings and returns a string. Both look up their JNI method IDs on first use and cache them in
 * static fields. The class handle is cached through class_ref.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Privato.Adcolony {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.privato.adcolony']/class[@name='URLSigner']"
	[global::Android.Runtime.Register ("com/privato/adcolony/URLSigner", DoNotGenerateAcw=true)]
	public class URLSigner : global::Java.Lang.Object {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/privato/adcolony/URLSigner", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (URLSigner); }
		}

		protected URLSigner (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.privato.adcolony']/class[@name='URLSigner']/constructor[@name='URLSigner' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public URLSigner () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java peer is already attached, so no second object is created.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass gets an instance of its own registered Java type, not URLSigner
			// itself.
			if (GetType () != typeof (URLSigner)) {
				SetHandle (JNIEnv.CreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Exact type: the constructor runs directly, and the wrapper takes ownership of the
			// returned local reference.
			SetHandle (JNIEnv.NewObject (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_sign_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='URLSigner']/method[@name='sign' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("sign", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string Sign (string p0, string p1)
		{
			if (id_sign_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_sign_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "sign", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			// Both arguments become Java local references, which are deleted after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// TransferLocalRef lets GetString take and release Java's returned string reference
			// after reading it.
			string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_sign_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

	}
}
