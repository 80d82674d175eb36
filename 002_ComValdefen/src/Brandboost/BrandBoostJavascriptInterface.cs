/*
 * Lets managed code call the methods of a Java class, and lets managed subclasses override those
 * methods so that Java calls land in C#. Each Java method has three parts here: a cached method ID
 * for calls from managed code into Java, a static callback for calls from Java into managed code,
 * and a delegate built on first use that the runtime registers as that callback. A call on a plain
 * instance dispatches virtually into Java. A call made through a managed subclass goes
 * non-virtually to the Java class, so it reaches the Java body instead of coming back into the
 * override. Strings passed to Java become JNI local references that each method frees after the
 * call. All members share one class reference, obtained through class_ref.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace Com.Valdefen.Brandboost
{
	/// <summary>
	/// The Register attribute binds this type to the named Java class. DoNotGenerateAcw=true means
	/// no Java wrapper class is produced for it, so the Java class itself must exist in the app for
	/// class_ref's lookup to succeed.
	/// </summary>
	[Register ("com/valdefen/brandboost/BrandBoostJavascriptInterface", DoNotGenerateAcw=true)]
	public class BrandBoostJavascriptInterface : Java.Lang.Object
	{
		/// <summary>
		/// Each KEY_ string mirrors the Java static field named in its Register attribute. A C#
		/// const is copied into calling code at compile time, so if the Java value changes, callers
		/// keep the old value until this line is edited and they are rebuilt.
		/// </summary>
		[Register ("KEY_CALLBACK")]
		public const string KeyCallback = "KEY_CALLBACK";
		/// <summary>
		/// Same as the other KEY_ constants: the value is inlined into callers and is not read from
		/// Java at run time.
		/// </summary>
		[Register ("KEY_MSG_TXT")]
		public const string KeyMsgTxt = "KEY_MSG_TXT";
		[Register ("KEY_NO_BUTTON")]
		public const string KeyNoButton = "KEY_NO_BUTTON";
		[Register ("KEY_OK_BUTTON")]
		public const string KeyOkButton = "KEY_OK_BUTTON";
		/// <summary>
		/// The string value repeats the Java field name exactly, as every KEY_ constant here does.
		/// </summary>
		[Register ("KEY_TITLE_TEXT")]
		public const string KeyTitleText = "KEY_TITLE_TEXT";
		[Register ("KEY_URL")]
		public const string KeyUrl = "KEY_URL";
		[Register ("KEY_YES_BUTTON")]
		public const string KeyYesButton = "KEY_YES_BUTTON";
		/// <summary>
		/// The WHAT_ integers run from 1 to 4 and are all distinct, so any code that switches on
		/// them can tell the four cases apart. Like the KEY_ strings, they are compile-time copies
		/// of the Java fields named in their Register attributes.
		/// </summary>
		[Register ("WHAT_PAGE_LOAD_COMPLETE")]
		public const int WhatPageLoadComplete = 1;
		[Register ("WHAT_SHOW_ALERT")]
		public const int WhatShowAlert = 2;
		[Register ("WHAT_SHOW_CONFIRM")]
		public const int WhatShowConfirm = 3;
		[Register ("WHAT_SPAWN_EXTERNAL_BROWSER")]
		public const int WhatSpawnExternalBrowser = 4;

		/// <summary>
		/// Holds the JNI class reference once it has been found. It is IntPtr.Zero until class_ref
		/// is first read, and every member of this class shares it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every method-ID lookup reads this property, so the first member used on any instance is
		/// the one that triggers the class lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// FindClass receives the cache field by ref. It searches for the class only while
				// the field is still zero, stores what it finds, and returns the stored reference
				// on later reads.
				return JNIEnv.FindClass ("com/valdefen/brandboost/BrandBoostJavascriptInterface", ref java_class_handle);
			}
		}

		/// <summary>
		/// The base Java.Lang.Object uses this, and so does each member's non-virtual branch. It
		/// names the Java class whose own method bodies are called when the instance is a managed
		/// subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each member compares this against GetType(). They match only when the runtime type is
		/// exactly this class, and that match chooses virtual dispatch into Java.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (BrandBoostJavascriptInterface); }
		}

		/// <summary>
		/// This is the only constructor, and it is protected. It wraps a Java object that already
		/// exists rather than creating one. The transfer argument says whether the wrapper takes
		/// over the passed reference or leaves it with the caller.
		/// </summary>
		protected BrandBoostJavascriptInterface (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached callback delegate. It stays null until the runtime asks for the handler, and is
		/// then built once and reused.
		/// </summary>
		static Delegate cb_GetDistributionPartner;
		/// <summary>
		/// The getter's Register attribute names this method as its handler. When a managed
		/// subclass is registered with Java, the delegate returned here becomes the native body of
		/// the Java GetDistributionPartner, so Java calls on that object run
		/// n_GetDistributionPartner.
		/// </summary>
		static Delegate GetGetDistributionPartnerHandler ()
		{
			if (cb_GetDistributionPartner == null)
				cb_GetDistributionPartner = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDistributionPartner);
			return cb_GetDistributionPartner;
		}

		/// <summary>
		/// Entry point for calls coming from Java. It turns the raw object handle back into the
		/// managed instance and reads the property, which runs any managed override.
		/// </summary>
		static IntPtr n_GetDistributionPartner (IntPtr jnienv, IntPtr native__this)
		{
			// GetObject finds or creates the managed object for native__this. DoNotTransfer is
			// used because the handle belongs to the JNI call frame and must not be released here.
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is copied into a new Java string, and its handle becomes the
			// value Java receives from the call.
			return JNIEnv.NewString (__this.DistributionPartner);
		}

		/// <summary>
		/// Method ID for managed-to-Java calls. It is zero until the getter first runs, then reused
		/// for every later call on plain instances.
		/// </summary>
		static IntPtr id_GetDistributionPartner;
		public virtual string DistributionPartner {
			// The attribute gives the Java method name, its JNI signature (no arguments, returns
			// String) and the handler the runtime looks up for overrides.
			[Register ("GetDistributionPartner", "()Ljava/lang/String;", "GetGetDistributionPartnerHandler")]
			get {
				// The ID is looked up through class_ref, so reading this property also resolves
				// the class if nothing else has yet.
				if (id_GetDistributionPartner == IntPtr.Zero)
					id_GetDistributionPartner = JNIEnv.GetMethodID (class_ref, "GetDistributionPartner", "()Ljava/lang/String;");
				// Example: on a plain instance, GetType() equals ThresholdType and the call
				// dispatches virtually to Java's own method. On an instance of a managed subclass
				// the types differ and the next branch is taken instead.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_GetDistributionPartner), JniHandleOwnership.TransferLocalRef);
				// A virtual call here would run the Java method that n_GetDistributionPartner
				// replaced, calling back into the managed override. If that override calls base,
				// the two would recurse without end. The non-virtual call on ThresholdClass
				// reaches the Java body directly. On this path the method ID is looked up on every
				// call rather than taken from the cache.
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "GetDistributionPartner", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for the boolean query, built on first request from the runtime.
		/// </summary>
		static Delegate cb_IsMobileNetworkConnection;
		static Delegate GetIsMobileNetworkConnectionHandler ()
		{
			if (cb_IsMobileNetworkConnection == null)
				cb_IsMobileNetworkConnection = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsMobileNetworkConnection);
			return cb_IsMobileNetworkConnection;
		}

		/// <summary>
		/// Java-side entry point. It resolves the managed peer without taking ownership of the
		/// handle and returns the property's value unchanged.
		/// </summary>
		static bool n_IsMobileNetworkConnection (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsMobileNetworkConnection;
		}

		/// <summary>
		/// Method ID for the "()Z" signature, filled in on the first managed read.
		/// </summary>
		static IntPtr id_IsMobileNetworkConnection;
		public virtual bool IsMobileNetworkConnection {
			[Register ("IsMobileNetworkConnection", "()Z", "GetIsMobileNetworkConnectionHandler")]
			get {
				if (id_IsMobileNetworkConnection == IntPtr.Zero)
					id_IsMobileNetworkConnection = JNIEnv.GetMethodID (class_ref, "IsMobileNetworkConnection", "()Z");
				// A boolean result involves no local reference, so this getter has nothing to free
				// on either path.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_IsMobileNetworkConnection);
				// Managed subclasses go through the Java class's own body here, the same way the
				// other members avoid re-entering their override.
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "IsMobileNetworkConnection", "()Z"));
			}
		}

		/// <summary>
		/// Cached delegate for the integer getter. VideoHeight and VideoWidth below use the same
		/// int-returning pattern.
		/// </summary>
		static Delegate cb_GetVideoDuration;
		static Delegate GetGetVideoDurationHandler ()
		{
			if (cb_GetVideoDuration == null)
				cb_GetVideoDuration = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetVideoDuration);
			return cb_GetVideoDuration;
		}

		/// <summary>
		/// Called from Java. It returns the managed property's int as is, with no conversion or
		/// range check.
		/// </summary>
		static int n_GetVideoDuration (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.VideoDuration;
		}

		/// <summary>
		/// Cached ID for the Java method GetVideoDuration with signature "()I".
		/// </summary>
		static IntPtr id_GetVideoDuration;
		public virtual int VideoDuration {
			[Register ("GetVideoDuration", "()I", "GetGetVideoDurationHandler")]
			get {
				if (id_GetVideoDuration == IntPtr.Zero)
					id_GetVideoDuration = JNIEnv.GetMethodID (class_ref, "GetVideoDuration", "()I");
				// CallIntMethod returns a primitive, so unlike the string-returning members there
				// is no reference to hand to GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_GetVideoDuration);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "GetVideoDuration", "()I"));
			}
		}

		/// <summary>
		/// Cached callback for the height getter, following the same pattern as the duration
		/// getter.
		/// </summary>
		static Delegate cb_GetVideoHeight;
		static Delegate GetGetVideoHeightHandler ()
		{
			if (cb_GetVideoHeight == null)
				cb_GetVideoHeight = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetVideoHeight);
			return cb_GetVideoHeight;
		}

		static int n_GetVideoHeight (IntPtr jnienv, IntPtr native__this)
		{
			// Looks up the managed peer so that a subclass override of VideoHeight supplies the
			// value Java sees.
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.VideoHeight;
		}

		/// <summary>
		/// Cached ID for the Java method GetVideoHeight.
		/// </summary>
		static IntPtr id_GetVideoHeight;
		public virtual int VideoHeight {
			[Register ("GetVideoHeight", "()I", "GetGetVideoHeightHandler")]
			get {
				if (id_GetVideoHeight == IntPtr.Zero)
					id_GetVideoHeight = JNIEnv.GetMethodID (class_ref, "GetVideoHeight", "()I");
				// The exact-type check decides between a virtual call and a non-virtual one, as in
				// the other getters.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_GetVideoHeight);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "GetVideoHeight", "()I"));
			}
		}

		/// <summary>
		/// Cached callback for the width getter.
		/// </summary>
		static Delegate cb_GetVideoWidth;
		static Delegate GetGetVideoWidthHandler ()
		{
			if (cb_GetVideoWidth == null)
				cb_GetVideoWidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetVideoWidth);
			return cb_GetVideoWidth;
		}

		static int n_GetVideoWidth (IntPtr jnienv, IntPtr native__this)
		{
			// Returns whatever the managed VideoWidth yields, including any override on the
			// subclass.
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.VideoWidth;
		}

		/// <summary>
		/// Cached ID for the Java method GetVideoWidth.
		/// </summary>
		static IntPtr id_GetVideoWidth;
		public virtual int VideoWidth {
			[Register ("GetVideoWidth", "()I", "GetGetVideoWidthHandler")]
			get {
				if (id_GetVideoWidth == IntPtr.Zero)
					id_GetVideoWidth = JNIEnv.GetMethodID (class_ref, "GetVideoWidth", "()I");
				// A plain instance reaches the Java implementation through normal virtual
				// dispatch.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_GetVideoWidth);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "GetVideoWidth", "()I"));
			}
		}

		/// <summary>
		/// ConsoleVersion is bound as a method rather than a property, but it marshals its String
		/// result the same way DistributionPartner does.
		/// </summary>
		static Delegate cb_ConsoleVersion;
		static Delegate GetConsoleVersionHandler ()
		{
			if (cb_ConsoleVersion == null)
				cb_ConsoleVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ConsoleVersion);
			return cb_ConsoleVersion;
		}

		/// <summary>
		/// Java-side entry point. It calls the managed method and wraps the returned text in a new
		/// Java string for the caller.
		/// </summary>
		static IntPtr n_ConsoleVersion (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ConsoleVersion ());
		}

		/// <summary>
		/// Cached ID for "ConsoleVersion" with signature "()Ljava/lang/String;".
		/// </summary>
		static IntPtr id_ConsoleVersion;
		[Register ("ConsoleVersion", "()Ljava/lang/String;", "GetConsoleVersionHandler")]
		public virtual string ConsoleVersion ()
		{
			if (id_ConsoleVersion == IntPtr.Zero)
				id_ConsoleVersion = JNIEnv.GetMethodID (class_ref, "ConsoleVersion", "()Ljava/lang/String;");
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_ConsoleVersion), JniHandleOwnership.TransferLocalRef);
			return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ConsoleVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached callback for DisplayHeight, an int-returning method with no arguments.
		/// </summary>
		static Delegate cb_DisplayHeight;
		static Delegate GetDisplayHeightHandler ()
		{
			if (cb_DisplayHeight == null)
				cb_DisplayHeight = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_DisplayHeight);
			return cb_DisplayHeight;
		}

		/// <summary>
		/// Java calls land here when a managed subclass overrides DisplayHeight.
		/// </summary>
		static int n_DisplayHeight (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DisplayHeight ();
		}

		/// <summary>
		/// Cached ID for the Java DisplayHeight method.
		/// </summary>
		static IntPtr id_DisplayHeight;
		[Register ("DisplayHeight", "()I", "GetDisplayHeightHandler")]
		public virtual int DisplayHeight ()
		{
			if (id_DisplayHeight == IntPtr.Zero)
				id_DisplayHeight = JNIEnv.GetMethodID (class_ref, "DisplayHeight", "()I");
			// The exact-type test again picks virtual dispatch for a plain instance and a
			// non-virtual call for a subclass.
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_DisplayHeight);
			return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "DisplayHeight", "()I"));
		}

		/// <summary>
		/// Cached callback for DisplayWidth, the counterpart of DisplayHeight.
		/// </summary>
		static Delegate cb_DisplayWidth;
		static Delegate GetDisplayWidthHandler ()
		{
			if (cb_DisplayWidth == null)
				cb_DisplayWidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_DisplayWidth);
			return cb_DisplayWidth;
		}

		/// <summary>
		/// Resolves the peer and returns the managed DisplayWidth result to Java.
		/// </summary>
		static int n_DisplayWidth (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DisplayWidth ();
		}

		/// <summary>
		/// Cached ID for the Java DisplayWidth method.
		/// </summary>
		static IntPtr id_DisplayWidth;
		[Register ("DisplayWidth", "()I", "GetDisplayWidthHandler")]
		public virtual int DisplayWidth ()
		{
			if (id_DisplayWidth == IntPtr.Zero)
				id_DisplayWidth = JNIEnv.GetMethodID (class_ref, "DisplayWidth", "()I");
			// No arguments and a primitive result, so nothing needs freeing afterwards.
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_DisplayWidth);
			return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "DisplayWidth", "()I"));
		}

		/// <summary>
		/// The field name carries the JNI signature so that it stays distinct from any overload
		/// with other parameters. This one takes a single String and returns nothing.
		/// </summary>
		static Delegate cb_FinishWebView_Ljava_lang_String_;
		static Delegate GetFinishWebView_Ljava_lang_String_Handler ()
		{
			if (cb_FinishWebView_Ljava_lang_String_ == null)
				cb_FinishWebView_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_FinishWebView_Ljava_lang_String_);
			return cb_FinishWebView_Ljava_lang_String_;
		}

		/// <summary>
		/// Java passes the argument as a jstring handle. It is copied into a managed string before
		/// the managed FinishWebView runs.
		/// </summary>
		static void n_FinishWebView_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer because the argument reference belongs to the Java caller's frame, so
			// this code must not delete it.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FinishWebView (p0);
		}

		/// <summary>
		/// Cached ID for "FinishWebView" with signature "(Ljava/lang/String;)V".
		/// </summary>
		static IntPtr id_FinishWebView_Ljava_lang_String_;
		[Register ("FinishWebView", "(Ljava/lang/String;)V", "GetFinishWebView_Ljava_lang_String_Handler")]
		public virtual void FinishWebView (string p0)
		{
			if (id_FinishWebView_Ljava_lang_String_ == IntPtr.Zero)
				id_FinishWebView_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "FinishWebView", "(Ljava/lang/String;)V");
			// NewString creates a local reference that lives until it is deleted or the thread
			// returns to Java. It has to outlive the call below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Either branch passes the same JValue-wrapped handle, so the argument is the same on
			// both dispatch paths.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_FinishWebView_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "FinishWebView", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// The local reference is deleted only after the call returns. Deleting it earlier
			// would hand Java an invalid handle, and leaving it out would use up local-reference
			// slots when this is called repeatedly from a managed loop.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for LogD. The four logging members (LogD, LogE, LogI, LogW) have the
		/// same shape: one String in, nothing out.
		/// </summary>
		static Delegate cb_LogD_Ljava_lang_String_;
		static Delegate GetLogD_Ljava_lang_String_Handler ()
		{
			if (cb_LogD_Ljava_lang_String_ == null)
				cb_LogD_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogD_Ljava_lang_String_);
			return cb_LogD_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for LogD. It copies the message text and hands it to the managed method,
		/// which may be overridden.
		/// </summary>
		static void n_LogD_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LogD (p0);
		}

		/// <summary>
		/// Cached ID for the Java LogD method.
		/// </summary>
		static IntPtr id_LogD_Ljava_lang_String_;
		[Register ("LogD", "(Ljava/lang/String;)V", "GetLogD_Ljava_lang_String_Handler")]
		public virtual void LogD (string p0)
		{
			if (id_LogD_Ljava_lang_String_ == IntPtr.Zero)
				id_LogD_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "LogD", "(Ljava/lang/String;)V");
			// The message becomes a Java string only for the duration of this call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_LogD_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "LogD", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Frees the message's local reference once Java has finished with it.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for LogE, built the same way as LogD's.
		/// </summary>
		static Delegate cb_LogE_Ljava_lang_String_;
		static Delegate GetLogE_Ljava_lang_String_Handler ()
		{
			if (cb_LogE_Ljava_lang_String_ == null)
				cb_LogE_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogE_Ljava_lang_String_);
			return cb_LogE_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for LogE. The incoming string reference stays owned by Java.
		/// </summary>
		static void n_LogE_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LogE (p0);
		}

		/// <summary>
		/// Cached ID for the Java LogE method.
		/// </summary>
		static IntPtr id_LogE_Ljava_lang_String_;
		[Register ("LogE", "(Ljava/lang/String;)V", "GetLogE_Ljava_lang_String_Handler")]
		public virtual void LogE (string p0)
		{
			if (id_LogE_Ljava_lang_String_ == IntPtr.Zero)
				id_LogE_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "LogE", "(Ljava/lang/String;)V");
			// Creates the local reference for the message. The same pattern is followed by every
			// other member that passes a String.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_LogE_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "LogE", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the reference after either the virtual or the non-virtual call.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for LogI.
		/// </summary>
		static Delegate cb_LogI_Ljava_lang_String_;
		static Delegate GetLogI_Ljava_lang_String_Handler ()
		{
			if (cb_LogI_Ljava_lang_String_ == null)
				cb_LogI_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogI_Ljava_lang_String_);
			return cb_LogI_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for LogI. It converts the jstring and forwards it.
		/// </summary>
		static void n_LogI_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LogI (p0);
		}

		/// <summary>
		/// Cached ID for the Java LogI method.
		/// </summary>
		static IntPtr id_LogI_Ljava_lang_String_;
		[Register ("LogI", "(Ljava/lang/String;)V", "GetLogI_Ljava_lang_String_Handler")]
		public virtual void LogI (string p0)
		{
			if (id_LogI_Ljava_lang_String_ == IntPtr.Zero)
				id_LogI_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "LogI", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_LogI_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "LogI", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// The one reference created above is the one released here.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for LogW, the last of the logging members.
		/// </summary>
		static Delegate cb_LogW_Ljava_lang_String_;
		static Delegate GetLogW_Ljava_lang_String_Handler ()
		{
			if (cb_LogW_Ljava_lang_String_ == null)
				cb_LogW_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LogW_Ljava_lang_String_);
			return cb_LogW_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for LogW.
		/// </summary>
		static void n_LogW_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LogW (p0);
		}

		/// <summary>
		/// Cached ID for the Java LogW method.
		/// </summary>
		static IntPtr id_LogW_Ljava_lang_String_;
		[Register ("LogW", "(Ljava/lang/String;)V", "GetLogW_Ljava_lang_String_Handler")]
		public virtual void LogW (string p0)
		{
			if (id_LogW_Ljava_lang_String_ == IntPtr.Zero)
				id_LogW_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "LogW", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_LogW_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "LogW", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the message reference so that repeated logging from managed code does not
			// build up local references.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for PageLoadComplete, which has no arguments and no result.
		/// </summary>
		static Delegate cb_PageLoadComplete;
		static Delegate GetPageLoadCompleteHandler ()
		{
			if (cb_PageLoadComplete == null)
				cb_PageLoadComplete = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PageLoadComplete);
			return cb_PageLoadComplete;
		}

		/// <summary>
		/// Java-side entry. Only the object handle arrives, so the method just resolves the peer
		/// and calls the managed method.
		/// </summary>
		static void n_PageLoadComplete (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PageLoadComplete ();
		}

		/// <summary>
		/// Cached ID for "PageLoadComplete" with signature "()V".
		/// </summary>
		static IntPtr id_PageLoadComplete;
		[Register ("PageLoadComplete", "()V", "GetPageLoadCompleteHandler")]
		public virtual void PageLoadComplete ()
		{
			if (id_PageLoadComplete == IntPtr.Zero)
				id_PageLoadComplete = JNIEnv.GetMethodID (class_ref, "PageLoadComplete", "()V");
			// With no arguments there are no references to create or free on either dispatch path.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_PageLoadComplete);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "PageLoadComplete", "()V"));
		}

		/// <summary>
		/// Cached callback for RedeemVexCode, which takes two Strings.
		/// </summary>
		static Delegate cb_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetRedeemVexCode_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_);
			return cb_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both arguments are copied to managed strings before the managed RedeemVexCode is called,
		/// and neither Java reference is released here.
		/// </summary>
		static void n_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.RedeemVexCode (p0, p1);
		}

		/// <summary>
		/// Cached ID for "RedeemVexCode" with signature "(Ljava/lang/String;Ljava/lang/String;)V".
		/// </summary>
		static IntPtr id_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_;
		[Register ("RedeemVexCode", "(Ljava/lang/String;Ljava/lang/String;)V", "GetRedeemVexCode_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void RedeemVexCode (string p0, string p1)
		{
			if (id_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "RedeemVexCode", "(Ljava/lang/String;Ljava/lang/String;)V");
			// One local reference is created per argument, in the order they are passed. Two
			// reference slots are held until the call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_RedeemVexCode_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "RedeemVexCode", "(Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1));
			// Both references are deleted after the call, so the count freed matches the count
			// created above.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached callback for ShowAlert, which takes four Strings.
		/// </summary>
		static Delegate cb_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies all four jstring arguments in order. The managed ShowAlert therefore sees p0
		/// through p3 in the same positions as in the Java signature.
		/// </summary>
		static void n_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			__this.ShowAlert (p0, p1, p2, p3);
		}

		/// <summary>
		/// Cached ID for ShowAlert with its four-String, void signature.
		/// </summary>
		static IntPtr id_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		[Register ("ShowAlert", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void ShowAlert (string p0, string p1, string p2, string p3)
		{
			if (id_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "ShowAlert", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Each argument gets its own local reference. Their order must match the JValue order
			// below and the JNI signature.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			// The four JValues are passed positionally, so swapping any two here would swap the
			// corresponding Java parameters.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_ShowAlert_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ShowAlert", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3));
			// All four references are released once the call is done.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
		}

		/// <summary>
		/// Cached callback for ShowConfirm, the five-String counterpart of ShowAlert.
		/// </summary>
		static Delegate cb_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives five jstring handles from Java and copies each one to a managed string before
		/// calling the managed method.
		/// </summary>
		static void n_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			__this.ShowConfirm (p0, p1, p2, p3, p4);
		}

		/// <summary>
		/// Cached ID for ShowConfirm with its five-String, void signature.
		/// </summary>
		static IntPtr id_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		[Register ("ShowConfirm", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void ShowConfirm (string p0, string p1, string p2, string p3, string p4)
		{
			if (id_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "ShowConfirm", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Creates five local references, one per argument in order. All stay alive until after
			// the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			// Arguments are passed in the same positions as the parameters, p0 through p4.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_ShowConfirm_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ShowConfirm", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4));
			// Each of the five references is deleted, matching the five created above.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
		}

		/// <summary>
		/// Cached callback for SpawnExternalBrowser, which takes a single String.
		/// </summary>
		static Delegate cb_SpawnExternalBrowser_Ljava_lang_String_;
		static Delegate GetSpawnExternalBrowser_Ljava_lang_String_Handler ()
		{
			if (cb_SpawnExternalBrowser_Ljava_lang_String_ == null)
				cb_SpawnExternalBrowser_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SpawnExternalBrowser_Ljava_lang_String_);
			return cb_SpawnExternalBrowser_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry. It copies the string argument and forwards it to the managed method.
		/// </summary>
		static void n_SpawnExternalBrowser_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SpawnExternalBrowser (p0);
		}

		/// <summary>
		/// Cached ID for "SpawnExternalBrowser" with signature "(Ljava/lang/String;)V".
		/// </summary>
		static IntPtr id_SpawnExternalBrowser_Ljava_lang_String_;
		[Register ("SpawnExternalBrowser", "(Ljava/lang/String;)V", "GetSpawnExternalBrowser_Ljava_lang_String_Handler")]
		public virtual void SpawnExternalBrowser (string p0)
		{
			if (id_SpawnExternalBrowser_Ljava_lang_String_ == IntPtr.Zero)
				id_SpawnExternalBrowser_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "SpawnExternalBrowser", "(Ljava/lang/String;)V");
			// The argument exists as a Java string only for this call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_SpawnExternalBrowser_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "SpawnExternalBrowser", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the argument's reference after Java returns.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for VastSetup, which takes three Strings.
		/// </summary>
		static Delegate cb_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetVastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the three incoming jstrings in order and passes them to the managed VastSetup.
		/// </summary>
		static void n_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.VastSetup (p0, p1, p2);
		}

		/// <summary>
		/// Cached ID for VastSetup with its three-String, void signature.
		/// </summary>
		static IntPtr id_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		[Register ("VastSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetVastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void VastSetup (string p0, string p1, string p2)
		{
			if (id_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "VastSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Three local references are created here and must all be deleted after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			// The same three handles are passed on whichever dispatch path is taken.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VastSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VastSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			// Frees the three references in the order they were created.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

		/// <summary>
		/// Cached callback for VideoPause. VideoPause, VideoResume and VideoStop all take no
		/// arguments and return nothing.
		/// </summary>
		static Delegate cb_VideoPause;
		static Delegate GetVideoPauseHandler ()
		{
			if (cb_VideoPause == null)
				cb_VideoPause = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_VideoPause);
			return cb_VideoPause;
		}

		/// <summary>
		/// Java-side entry. It resolves the peer and calls the managed VideoPause.
		/// </summary>
		static void n_VideoPause (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.VideoPause ();
		}

		/// <summary>
		/// Cached ID for "VideoPause" with signature "()V".
		/// </summary>
		static IntPtr id_VideoPause;
		[Register ("VideoPause", "()V", "GetVideoPauseHandler")]
		public virtual void VideoPause ()
		{
			if (id_VideoPause == IntPtr.Zero)
				id_VideoPause = JNIEnv.GetMethodID (class_ref, "VideoPause", "()V");
			// No argument references are involved, so nothing follows the call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VideoPause);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VideoPause", "()V"));
		}

		/// <summary>
		/// Cached callback for VideoResume.
		/// </summary>
		static Delegate cb_VideoResume;
		static Delegate GetVideoResumeHandler ()
		{
			if (cb_VideoResume == null)
				cb_VideoResume = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_VideoResume);
			return cb_VideoResume;
		}

		/// <summary>
		/// Java-side entry for VideoResume.
		/// </summary>
		static void n_VideoResume (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.VideoResume ();
		}

		/// <summary>
		/// Cached ID for the Java VideoResume method.
		/// </summary>
		static IntPtr id_VideoResume;
		[Register ("VideoResume", "()V", "GetVideoResumeHandler")]
		public virtual void VideoResume ()
		{
			if (id_VideoResume == IntPtr.Zero)
				id_VideoResume = JNIEnv.GetMethodID (class_ref, "VideoResume", "()V");
			// Chooses between virtual and non-virtual dispatch exactly as VideoPause does.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VideoResume);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VideoResume", "()V"));
		}

		/// <summary>
		/// Cached callback for VideoSetup, which has the same three-String shape as VastSetup.
		/// </summary>
		static Delegate cb_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetVideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies three jstring handles to managed strings before calling the managed VideoSetup.
		/// </summary>
		static void n_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.VideoSetup (p0, p1, p2);
		}

		/// <summary>
		/// Cached ID for VideoSetup with its three-String, void signature.
		/// </summary>
		static IntPtr id_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		[Register ("VideoSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetVideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual void VideoSetup (string p0, string p1, string p2)
		{
			if (id_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "VideoSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Creates one local reference per argument, in parameter order.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VideoSetup_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VideoSetup", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			// Each of the three references is deleted after the call.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

		/// <summary>
		/// Cached callback for VideoStart. The IIII suffix mirrors the JNI signature of four ints.
		/// </summary>
		static Delegate cb_VideoStart_IIII;
		static Delegate GetVideoStart_IIIIHandler ()
		{
			if (cb_VideoStart_IIII == null)
				cb_VideoStart_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int>) n_VideoStart_IIII);
			return cb_VideoStart_IIII;
		}

		/// <summary>
		/// The int arguments arrive as plain values and are forwarded unchanged, with no range
		/// checks.
		/// </summary>
		static void n_VideoStart_IIII (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.VideoStart (p0, p1, p2, p3);
		}

		/// <summary>
		/// Cached ID for "VideoStart" with signature "(IIII)V".
		/// </summary>
		static IntPtr id_VideoStart_IIII;
		[Register ("VideoStart", "(IIII)V", "GetVideoStart_IIIIHandler")]
		public virtual void VideoStart (int p0, int p1, int p2, int p3)
		{
			if (id_VideoStart_IIII == IntPtr.Zero)
				id_VideoStart_IIII = JNIEnv.GetMethodID (class_ref, "VideoStart", "(IIII)V");
			// Ints are wrapped in JValue by value, so there are no local references to free after
			// this call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VideoStart_IIII, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VideoStart", "(IIII)V"), new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
		}

		/// <summary>
		/// Cached callback for VideoStop.
		/// </summary>
		static Delegate cb_VideoStop;
		static Delegate GetVideoStopHandler ()
		{
			if (cb_VideoStop == null)
				cb_VideoStop = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_VideoStop);
			return cb_VideoStop;
		}

		/// <summary>
		/// Java-side entry for VideoStop.
		/// </summary>
		static void n_VideoStop (IntPtr jnienv, IntPtr native__this)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.VideoStop ();
		}

		/// <summary>
		/// Cached ID for the Java VideoStop method.
		/// </summary>
		static IntPtr id_VideoStop;
		[Register ("VideoStop", "()V", "GetVideoStopHandler")]
		public virtual void VideoStop ()
		{
			if (id_VideoStop == IntPtr.Zero)
				id_VideoStop = JNIEnv.GetMethodID (class_ref, "VideoStop", "()V");
			// Same dispatch choice as the other no-argument void methods.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_VideoStop);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "VideoStop", "()V"));
		}

		/// <summary>
		/// The Java method name starts in lower case ("appInstall") while the C# member is
		/// AppInstall. The string passed to GetMethodID must keep the Java spelling.
		/// </summary>
		static Delegate cb_appInstall_Ljava_lang_String_;
		static Delegate GetAppInstall_Ljava_lang_String_Handler ()
		{
			if (cb_appInstall_Ljava_lang_String_ == null)
				cb_appInstall_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AppInstall_Ljava_lang_String_);
			return cb_appInstall_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry for appInstall. It copies the string argument and calls the managed
		/// AppInstall.
		/// </summary>
		static void n_AppInstall_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.AppInstall (p0);
		}

		/// <summary>
		/// Cached ID for "appInstall" with signature "(Ljava/lang/String;)V".
		/// </summary>
		static IntPtr id_appInstall_Ljava_lang_String_;
		[Register ("appInstall", "(Ljava/lang/String;)V", "GetAppInstall_Ljava_lang_String_Handler")]
		public virtual void AppInstall (string p0)
		{
			// The lookup uses the lower-case Java name, so renaming the C# method leaves the
			// binding intact, but changing this string would make the lookup fail.
			if (id_appInstall_Ljava_lang_String_ == IntPtr.Zero)
				id_appInstall_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "appInstall", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_appInstall_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "appInstall", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the argument's local reference after the call.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for the lower-case Java method brandBoostStateChanged, exposed in C# as
		/// BrandBoostStateChanged.
		/// </summary>
		static Delegate cb_brandBoostStateChanged_Ljava_lang_String_;
		static Delegate GetBrandBoostStateChanged_Ljava_lang_String_Handler ()
		{
			if (cb_brandBoostStateChanged_Ljava_lang_String_ == null)
				cb_brandBoostStateChanged_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_BrandBoostStateChanged_Ljava_lang_String_);
			return cb_brandBoostStateChanged_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry. The string is copied, and a managed override receives it.
		/// </summary>
		static void n_BrandBoostStateChanged_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BrandBoostStateChanged (p0);
		}

		/// <summary>
		/// Cached ID for brandBoostStateChanged with a single String parameter.
		/// </summary>
		static IntPtr id_brandBoostStateChanged_Ljava_lang_String_;
		[Register ("brandBoostStateChanged", "(Ljava/lang/String;)V", "GetBrandBoostStateChanged_Ljava_lang_String_Handler")]
		public virtual void BrandBoostStateChanged (string p0)
		{
			if (id_brandBoostStateChanged_Ljava_lang_String_ == IntPtr.Zero)
				id_brandBoostStateChanged_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "brandBoostStateChanged", "(Ljava/lang/String;)V");
			// Creates the argument's local reference just before the call that uses it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_brandBoostStateChanged_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "brandBoostStateChanged", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Frees that reference once the call has returned.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for setWebParams, bound in C# as SetWebParams.
		/// </summary>
		static Delegate cb_setWebParams_Ljava_lang_String_;
		static Delegate GetSetWebParams_Ljava_lang_String_Handler ()
		{
			if (cb_setWebParams_Ljava_lang_String_ == null)
				cb_setWebParams_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetWebParams_Ljava_lang_String_);
			return cb_setWebParams_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-side entry. It converts the single jstring without taking ownership of it.
		/// </summary>
		static void n_SetWebParams_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetWebParams (p0);
		}

		/// <summary>
		/// Cached ID for "setWebParams" with signature "(Ljava/lang/String;)V".
		/// </summary>
		static IntPtr id_setWebParams_Ljava_lang_String_;
		[Register ("setWebParams", "(Ljava/lang/String;)V", "GetSetWebParams_Ljava_lang_String_Handler")]
		public virtual void SetWebParams (string p0)
		{
			if (id_setWebParams_Ljava_lang_String_ == IntPtr.Zero)
				id_setWebParams_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setWebParams", "(Ljava/lang/String;)V");
			// The argument's Java string lives only until the DeleteLocalRef below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setWebParams_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setWebParams", "(Ljava/lang/String;)V"), new JValue (native_p0));
			// Releases the argument's reference.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached callback for setWidthAndHeight, which takes two ints. The II suffix mirrors its
		/// JNI signature.
		/// </summary>
		static Delegate cb_setWidthAndHeight_II;
		static Delegate GetSetWidthAndHeight_IIHandler ()
		{
			if (cb_setWidthAndHeight_II == null)
				cb_setWidthAndHeight_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_SetWidthAndHeight_II);
			return cb_setWidthAndHeight_II;
		}

		/// <summary>
		/// Forwards both ints from Java unchanged, in order.
		/// </summary>
		static void n_SetWidthAndHeight_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			BrandBoostJavascriptInterface __this = Java.Lang.Object.GetObject<BrandBoostJavascriptInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetWidthAndHeight (p0, p1);
		}

		/// <summary>
		/// Cached ID for "setWidthAndHeight" with signature "(II)V".
		/// </summary>
		static IntPtr id_setWidthAndHeight_II;
		[Register ("setWidthAndHeight", "(II)V", "GetSetWidthAndHeight_IIHandler")]
		public virtual void SetWidthAndHeight (int p0, int p1)
		{
			if (id_setWidthAndHeight_II == IntPtr.Zero)
				id_setWidthAndHeight_II = JNIEnv.GetMethodID (class_ref, "setWidthAndHeight", "(II)V");
			// Both ints go by value in positional order, so nothing needs freeing. Swapping them
			// would swap the two Java parameters.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setWidthAndHeight_II, new JValue (p0), new JValue (p1));
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setWidthAndHeight", "(II)V"), new JValue (p0), new JValue (p1));
		}
	}
}
