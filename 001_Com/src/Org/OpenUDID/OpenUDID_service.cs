/*
 * Wraps a Java Service class for .NET. Method IDs and the class reference are looked up once and
 * cached in static fields. When Java calls onBind, the call is routed through n_OnBind to the
 * virtual OnBind, so a .NET subclass can override it. The constructor and OnBind both check
 * whether the runtime type is this exact class to decide how to reach Java.
 */
using System;
using Android.Runtime;

namespace Org.OpenUDID
{
	[global::Android.Runtime.Register ("org/OpenUDID/OpenUDID_service", DoNotGenerateAcw=true)]
	public class OpenUDID_service : global::Android.App.Service {

		/// <summary>
		/// FindClass fills this handle on first use, and later reads reuse the cached value.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return global::Android.Runtime.JNIEnv.FindClass ("org/OpenUDID/OpenUDID_service", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (OpenUDID_service); }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists, according
		/// to the given ownership.
		/// </summary>
		protected OpenUDID_service (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public OpenUDID_service () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when Java created the object first, so no second Java
			// instance is made.
			if (Handle != IntPtr.Zero)
				return;

			// A .NET subclass needs an instance of its own generated Java type, so creation goes
			// by the runtime type instead of this class.
			if (GetType () != typeof (OpenUDID_service)) {
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static Delegate cb_onBind_Landroid_content_Intent_;

		static Delegate GetOnBind_Landroid_content_Intent_Handler ()
		{
			// The delegate is created once and cached, so every registration gets the same
			// instance.
			if (cb_onBind_Landroid_content_Intent_ == null)
				cb_onBind_Landroid_content_Intent_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnBind_Landroid_content_Intent_);
			return cb_onBind_Landroid_content_Intent_;
		}

		/// <summary>
		/// Called from Java: it finds the .NET peer and the Intent, calls the possibly overridden
		/// OnBind, and returns the result as a new local JNI reference.
		/// </summary>
		static IntPtr n_OnBind_Landroid_content_Intent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			OpenUDID_service __this = global::Java.Lang.Object.GetObject<OpenUDID_service> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Intent p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.OnBind (p0));
			return __ret;
		}

		static IntPtr id_onBind_Landroid_content_Intent_;

		[global::Android.Runtime.Register ("onBind", "(Landroid/content/Intent;)Landroid/os/IBinder;", "GetOnBind_Landroid_content_Intent_Handler")]
		public override global::Android.OS.IBinder OnBind (global::Android.Content.Intent p0)
		{
			if (id_onBind_Landroid_content_Intent_ == IntPtr.Zero)
				id_onBind_Landroid_content_Intent_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onBind", "(Landroid/content/Intent;)Landroid/os/IBinder;");

			global::Android.OS.IBinder __ret;
			// For this exact type a normal virtual call is enough. For a subclass, a nonvirtual
			// call to this class's Java method is used instead. A virtual call there would
			// dispatch to the subclass override and come back into .NET, looping without end.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (
					global::Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_onBind_Landroid_content_Intent_, new global::Android.Runtime.JValue [] { new global::Android.Runtime.JValue (p0) }),
					global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (
					global::Android.Runtime.JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, global::Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "onBind", "(Landroid/content/Intent;)Landroid/os/IBinder;"), new global::Android.Runtime.JValue [] { new global::Android.Runtime.JValue (p0) }),
					global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			return __ret;
		}
	}
}
