/*
 * Exposes a Java rewarded-ad class to C# through JNI. Each constructor, property and method finds
 * its JNI method ID on first use, keeps it in a static field, and then calls it on the Java object
 * that Handle refers to. Both constructors work the same way: they build a Java instance and bind
 * this wrapper to it, but use the managed subclass's own Java type when one is being constructed.
 * The With* methods send their setting to Java and wrap whatever object Java returns. Property
 * values are never stored on the managed side, so each read goes to Java again.
 */
using System;
using Android.Runtime;

namespace AdColonyDelta
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']"
	[global::Android.Runtime.Register ("com/privato/adcolony/AdColonyV4VCAd", DoNotGenerateAcw=true)]
	public sealed class AdColonyV4VCAd : global::AdColonyDelta.AdColonyAd {
		/// <summary>
		/// Starts as zero; FindClass fills it on the first read of class_ref, and later reads reuse
		/// it through the ref parameter.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every method ID lookup below resolves against this class, so the IDs belong to this Java
		/// class and not to a subclass.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/privato/adcolony/AdColonyV4VCAd", ref java_class_handle);
			}
		}

		/// <summary>
		/// Gives the base type this binding's own Java class, kept apart from the runtime type of a
		/// subclass instance.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AdColonyV4VCAd); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the JNI reference it is given.
		/// </summary>
		internal AdColonyV4VCAd (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/constructor[@name='AdColonyV4VCAd' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public AdColonyV4VCAd () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java instance exists, so a second one is not
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the instance is created from the subclass type by signature.
			// The cached ID is not used because it belongs to this class's constructor.
			if (GetType () != typeof (AdColonyV4VCAd)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// The ID is looked up once and shared by all later constructions.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// The object is allocated and bound to this wrapper before FinishCreateInstance runs
			// the Java constructor, so the wrapper owns the handle by the time the constructor
			// executes.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_ctor_Ljava_lang_String_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/constructor[@name='AdColonyV4VCAd' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;)V", "")]
		public AdColonyV4VCAd (string p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Turns the managed string into a Java string local reference, which both creation
			// paths pass as the single constructor argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);

			if (GetType () != typeof (AdColonyV4VCAd)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;)V", new JValue (native_p0)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;)V", new JValue (native_p0));
				// The Java string was only needed for the constructor call; its local reference is
				// released so it does not pile up across calls.
				JNIEnv.DeleteLocalRef (native_p0);
				return;
			}

			// Same lazy caching as the parameterless constructor, with a separate field because
			// the signature differs.
			if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_, new JValue (native_p0)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_, new JValue (native_p0));
			// Released on this path too, after the instance and its handle are fully set up.
			JNIEnv.DeleteLocalRef (native_p0);
		}


		static IntPtr id_isReady;
		// Metadata.xml XPath (base) method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='isReady' and count(parameter)=0]"
		public override bool IsReady {
			// Overrides the base property but calls isReady through an ID found on this class.
			[global::Android.Runtime.Register ("isReady", "()Z", "GetIsReadyHandler")]
			get {
				// The ID is cached on the first read only; the boolean itself is fetched from Java
				// on every read.
				if (id_isReady == IntPtr.Zero)
					id_isReady = JNIEnv.GetMethodID (class_ref, "isReady", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isReady);
			}
		}

		static IntPtr id_getRemainingViewsUntilReward;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='getRemainingViewsUntilReward' and count(parameter)=0]"
		public int RemainingViewsUntilReward {
			[global::Android.Runtime.Register ("getRemainingViewsUntilReward", "()I", "GetGetRemainingViewsUntilRewardHandler")]
			get {
				if (id_getRemainingViewsUntilReward == IntPtr.Zero)
					id_getRemainingViewsUntilReward = JNIEnv.GetMethodID (class_ref, "getRemainingViewsUntilReward", "()I");
				// Returns whatever int the Java method returns. This wrapper applies no range
				// check or default.
				return JNIEnv.CallIntMethod (Handle, id_getRemainingViewsUntilReward);
			}
		}

		static IntPtr id_getRewardAmount;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='getRewardAmount' and count(parameter)=0]"
		public int RewardAmount {
			[global::Android.Runtime.Register ("getRewardAmount", "()I", "GetGetRewardAmountHandler")]
			get {
				if (id_getRewardAmount == IntPtr.Zero)
					id_getRewardAmount = JNIEnv.GetMethodID (class_ref, "getRewardAmount", "()I");
				// The reward amount is read fresh from Java on every access, the same as the view
				// counts.
				return JNIEnv.CallIntMethod (Handle, id_getRewardAmount);
			}
		}

		static IntPtr id_getRewardName;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='getRewardName' and count(parameter)=0]"
		public string RewardName {
			[global::Android.Runtime.Register ("getRewardName", "()Ljava/lang/String;", "GetGetRewardNameHandler")]
			get {
				if (id_getRewardName == IntPtr.Zero)
					id_getRewardName = JNIEnv.GetMethodID (class_ref, "getRewardName", "()Ljava/lang/String;");
				// The returned Java string's local reference is handed to GetString, which
				// converts it to a managed string and takes ownership of that reference.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRewardName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getViewsPerReward;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='getViewsPerReward' and count(parameter)=0]"
		public int ViewsPerReward {
			[global::Android.Runtime.Register ("getViewsPerReward", "()I", "GetGetViewsPerRewardHandler")]
			get {
				if (id_getViewsPerReward == IntPtr.Zero)
					id_getViewsPerReward = JNIEnv.GetMethodID (class_ref, "getViewsPerReward", "()I");
				// Pairs with RemainingViewsUntilReward; both are plain int reads from Java with no
				// managed-side arithmetic.
				return JNIEnv.CallIntMethod (Handle, id_getViewsPerReward);
			}
		}

		static IntPtr id_show;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='show' and count(parameter)=0]"
		[global::Android.Runtime.Register ("show", "()V", "")]
		public void Show ()
		{
			if (id_show == IntPtr.Zero)
				id_show = JNIEnv.GetMethodID (class_ref, "show", "()V");
			// Returns nothing and reports no result here, so any outcome has to come from Java,
			// for example through a listener set with WithListener.
			JNIEnv.CallVoidMethod (Handle, id_show);
		}

		static IntPtr id_withConfirmationDialog;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='withConfirmationDialog' and count(parameter)=0]"
		[global::Android.Runtime.Register ("withConfirmationDialog", "()Lcom/privato/adcolony/AdColonyV4VCAd;", "")]
		public global::AdColonyDelta.AdColonyV4VCAd WithConfirmationDialog ()
		{
			if (id_withConfirmationDialog == IntPtr.Zero)
				id_withConfirmationDialog = JNIEnv.GetMethodID (class_ref, "withConfirmationDialog", "()Lcom/privato/adcolony/AdColonyV4VCAd;");
			// Wraps the Java return value as an AdColonyV4VCAd and takes over its local reference.
			// Chaining calls such as WithConfirmationDialog().Show() works on whatever object Java
			// hands back.
			return global::Java.Lang.Object.GetObject<global::AdColonyDelta.AdColonyV4VCAd> (JNIEnv.CallObjectMethod (Handle, id_withConfirmationDialog), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_withConfirmationDialog_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='withConfirmationDialog' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("withConfirmationDialog", "(Z)Lcom/privato/adcolony/AdColonyV4VCAd;", "")]
		public global::AdColonyDelta.AdColonyV4VCAd WithConfirmationDialog (bool p0)
		{
			if (id_withConfirmationDialog_Z == IntPtr.Zero)
				id_withConfirmationDialog_Z = JNIEnv.GetMethodID (class_ref, "withConfirmationDialog", "(Z)Lcom/privato/adcolony/AdColonyV4VCAd;");
			// The bool is packed into a JValue and passed as the Java boolean argument; this
			// overload and the parameterless one have separate cached IDs.
			return global::Java.Lang.Object.GetObject<global::AdColonyDelta.AdColonyV4VCAd> (JNIEnv.CallObjectMethod (Handle, id_withConfirmationDialog_Z, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_withListener_Lcom_privato_adcolony_AdColonyAdListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='withListener' and count(parameter)=1 and parameter[1][@type='com.privato.adcolony.AdColonyAdListener']]"
		[global::Android.Runtime.Register ("withListener", "(Lcom/privato/adcolony/AdColonyAdListener;)Lcom/privato/adcolony/AdColonyV4VCAd;", "")]
		public global::AdColonyDelta.AdColonyV4VCAd WithListener (global::Com.Privato.Adcolony.IAdColonyAdListener p0)
		{
			if (id_withListener_Lcom_privato_adcolony_AdColonyAdListener_ == IntPtr.Zero)
				id_withListener_Lcom_privato_adcolony_AdColonyAdListener_ = JNIEnv.GetMethodID (class_ref, "withListener", "(Lcom/privato/adcolony/AdColonyAdListener;)Lcom/privato/adcolony/AdColonyV4VCAd;");
			// The listener is passed as a JValue, so it must be an object that has a Java-side
			// counterpart which Java can call back into.
			return global::Java.Lang.Object.GetObject<global::AdColonyDelta.AdColonyV4VCAd> (JNIEnv.CallObjectMethod (Handle, id_withListener_Lcom_privato_adcolony_AdColonyAdListener_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_withResultsDialog;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='withResultsDialog' and count(parameter)=0]"
		[global::Android.Runtime.Register ("withResultsDialog", "()Lcom/privato/adcolony/AdColonyV4VCAd;", "")]
		public global::AdColonyDelta.AdColonyV4VCAd WithResultsDialog ()
		{
			if (id_withResultsDialog == IntPtr.Zero)
				id_withResultsDialog = JNIEnv.GetMethodID (class_ref, "withResultsDialog", "()Lcom/privato/adcolony/AdColonyV4VCAd;");
			// Follows the same pattern as WithConfirmationDialog: one Java call, and the returned
			// object is wrapped with ownership of its local reference.
			return global::Java.Lang.Object.GetObject<global::AdColonyDelta.AdColonyV4VCAd> (JNIEnv.CallObjectMethod (Handle, id_withResultsDialog), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_withResultsDialog_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.privato.adcolony']/class[@name='AdColonyV4VCAd']/method[@name='withResultsDialog' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("withResultsDialog", "(Z)Lcom/privato/adcolony/AdColonyV4VCAd;", "")]
		public global::AdColonyDelta.AdColonyV4VCAd WithResultsDialog (bool p0)
		{
			if (id_withResultsDialog_Z == IntPtr.Zero)
				id_withResultsDialog_Z = JNIEnv.GetMethodID (class_ref, "withResultsDialog", "(Z)Lcom/privato/adcolony/AdColonyV4VCAd;");
			// The overload that takes a bool keeps its own ID field, because a JNI method ID is
			// tied to one exact signature.
			return global::Java.Lang.Object.GetObject<global::AdColonyDelta.AdColonyV4VCAd> (JNIEnv.CallObjectMethod (Handle, id_withResultsDialog_Z, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}

	}
}
