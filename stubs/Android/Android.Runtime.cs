// Stands in for the Android host: the Java interop of Android.Runtime, with no Java virtual machine behind it.
using System;

namespace Android.Runtime
{
	/// <summary>
	/// Keeps a type's members from being linked away; nothing is linked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}

	/// <summary>
	/// Names the Java type or member that a binding stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, string signature, string connector)
			: this(name)
		{
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	/// <summary>
	/// One argument of a Java call. Nothing reads it, because no Java is called.
	/// </summary>
	public struct JValue
	{
		private readonly long value;

		public JValue(bool value) { this.value = value ? 1 : 0; }
		public JValue(int value) { this.value = value; }
		public JValue(long value) { this.value = value; }
		public JValue(IntPtr value) { this.value = (long)value; }
		public JValue(IJavaObject value) { this.value = value == null ? 0 : (long)value.Handle; }
	}

	/// <summary>
	/// The Java native interface with no Java behind it: no class is found, no object is made and
	/// every call answers the default value, as a device without the called library would.
	/// </summary>
	public static class JNIEnv
	{
		public static IntPtr FindClass(string classname) { return IntPtr.Zero; }
		/// <summary>
		/// Hands back whatever handle is already cached, zero until something stores one; no class
		/// is looked up as on Android.
		/// </summary>
		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle) { return cachedJniClassHandle; }
		public static IntPtr GetObjectClass(IntPtr jobject) { return IntPtr.Zero; }
		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) { return false; }
		public static string GetClassNameFromInstance(IntPtr jobject) { return null; }
		public static IntPtr GetMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig) { return IntPtr.Zero; }
		public static int GetStaticIntField(IntPtr jclass, IntPtr jfieldID) { return 0; }
		public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) { return IntPtr.Zero; }
		public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, int val) { }
		public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) { }
		/// <summary>
		/// A global reference is the same handle here, and DeleteGlobalRef frees nothing, while
		/// Android makes a new reference that must be deleted.
		/// </summary>
		public static IntPtr NewGlobalRef(IntPtr jobject) { return jobject; }
		public static void DeleteGlobalRef(IntPtr jobject) { }
		public static void DeleteLocalRef(IntPtr jobject) { }
		public static IntPtr ToLocalJniHandle(IJavaObject value) { return value == null ? IntPtr.Zero : value.Handle; }
		/// <summary>
		/// No Java string is made: NewString answers zero and GetString null for any handle, where
		/// Android copies the text across.
		/// </summary>
		public static IntPtr NewString(string text) { return IntPtr.Zero; }
		public static string GetString(IntPtr value, JniHandleOwnership transfer) { return null; }
		public static T[] GetArray<T>(IntPtr array_ptr) { return null; }
		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) { return null; }
		public static IntPtr NewArray(string[] array) { return IntPtr.Zero; }
		public static void CopyArray(string[] src, IntPtr dest) { }
		public static void CopyArray(IntPtr src, string[] dest) { }
		public static IntPtr NewObject(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
		public static IntPtr CreateInstance(Type type, string signature, params JValue[] parms) { return IntPtr.Zero; }
		public static IntPtr CreateInstance(string jniClassName, string signature, params JValue[] parms) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] parms) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, params JValue[] parms) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] parms) { return IntPtr.Zero; }
		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] parms) { }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] parms) { }
		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return false; }
		public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static long CallLongMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static float CallFloatMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }
		public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
		public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return false; }
		public static unsafe int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }
		public static unsafe long CallLongMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }
		public static unsafe float CallFloatMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }
		public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
		public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }
		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
		public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate as it is; Xamarin.Android wraps it so that an exception thrown
		/// inside is handed to Java, which does not happen here.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) { return dlg; }
	}

	public static class Extensions
	{
		/// <summary>
		/// Views a Java object as another Java interface. Only managed peers exist here, so the cast
		/// succeeds when the object implements the interface and gives null otherwise.
		/// </summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			return instance as TResult;
		}
	}
}
