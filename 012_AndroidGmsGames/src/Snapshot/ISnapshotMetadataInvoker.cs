/*
 * Lets managed code call a Java object of the snapshot metadata type through JNI, and lets Java
 * call back into a managed implementation of the same interface. The constructor checks that the
 * handle is an instance of the Java type, then keeps a global reference to the object's actual
 * runtime class. Each property or method looks up its JNI method ID against that class on first
 * use, caches it in a per-instance field, and calls it on Handle. The static n_ methods go the
 * other way: they find the managed peer for the incoming Java object, read its member, and convert
 * the result to a JNI value. Dispose releases the class reference and then runs the base disposal.
 */
using Android.OS;
using Android.Runtime;
using Java.Interop;
using System;
using _Java = Java;

namespace Android.Gms.Games.Snapshot
{
    /// <summary>
    /// Binds this managed class to the existing Java type name; DoNotGenerateAcw stops a Java
    /// wrapper class from being generated for it.
    /// </summary>
    [global::Android.Runtime.Register ("com/google/android/gms/games/snapshot/SnapshotMetadata", DoNotGenerateAcw=true)]
    internal class ISnapshotMetadataInvoker : global::Java.Lang.Object, global::Android.Gms.Games.Snapshot.ISnapshotMetadata, global::Android.OS.IParcelable, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable, global::Android.Gms.Common.Data.IFreezable
	{
		/// <summary>
		/// Shared member table for the Java interface type; java_class_ref reads its class handle,
		/// and Validate checks incoming handles against that handle.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/snapshot/SnapshotMetadata", typeof (ISnapshotMetadataInvoker));

		/// <summary>
		/// Global reference to the wrapped object's concrete runtime class, owned by this instance;
		/// every method ID below is resolved against it and it is freed in Dispose.
		/// </summary>
		IntPtr class_ref;
		/// <summary>
		/// Handle of the interface class itself, as opposed to class_ref, which is the implementing
		/// class; `new` hides the base member of the same name.
		/// </summary>
		static new IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base object the concrete class reference held by this wrapper rather than the
		/// interface class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed wrapper for a Java handle; transfer says whether the caller's
		/// reference is taken over or left with the caller.
		/// </summary>
		public static global::Android.Gms.Games.Snapshot.ISnapshotMetadata GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata>  (handle, transfer);
		}
		/// <summary>
		/// Runs inside the base-constructor argument list, so a handle of the wrong Java type
		/// throws InvalidCastException before any wrapper state exists; the message names the
		/// object's real Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.snapshot.SnapshotMetadata"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference only when one is held and zeroes it afterwards, so a second
		/// Dispose call does not delete the same global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		/// <summary>
		/// GetObjectClass returns a local reference that is only valid in the current JNI frame, so
		/// it is promoted to a global reference for class_ref and the local one is released
		/// straight away.
		/// </summary>
		public ISnapshotMetadataInvoker(IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}



		/// <summary>
		/// Lazily created, statically cached delegate that wraps n_GetCoverImageAspectRatio; one
		/// instance is shared by all wrappers.
		/// </summary>
		static Delegate cb_getCoverImageAspectRatio;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate only on the first call and returns the cached one afterwards; the
		/// cast to a marshal type taking (env, this) and returning float matches
		/// n_GetCoverImageAspectRatio's signature.
		/// </summary>
		static Delegate GetGetCoverImageAspectRatioHandler ()
		{
			if (cb_getCoverImageAspectRatio == null)
				cb_getCoverImageAspectRatio = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_F) n_GetCoverImageAspectRatio);
			return cb_getCoverImageAspectRatio;
		}

		/// <summary>
		/// Java-to-managed path: the incoming object reference belongs to the caller, hence
		/// DoNotTransfer, and the float goes back to Java unchanged.
		/// </summary>
		static float n_GetCoverImageAspectRatio (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CoverImageAspectRatio;
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first read of CoverImageAspectRatio, after which it holds the method ID
		/// for reuse by this instance.
		/// </summary>
		IntPtr id_getCoverImageAspectRatio;
		/// <summary>
		/// The JNI signature "()F" means no arguments and a float result, so CallFloatMethod is the
		/// matching call.
		/// </summary>
		public float CoverImageAspectRatio {
			get {
				if (id_getCoverImageAspectRatio == IntPtr.Zero)
					id_getCoverImageAspectRatio = JNIEnv.GetMethodID (class_ref, "getCoverImageAspectRatio", "()F");
				return JNIEnv.CallFloatMethod (Handle, id_getCoverImageAspectRatio);
			}
		}

		static Delegate cb_getCoverImageUri;
#pragma warning disable 0169
		static Delegate GetGetCoverImageUriHandler ()
		{
			if (cb_getCoverImageUri == null)
				cb_getCoverImageUri = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCoverImageUri);
			return cb_getCoverImageUri;
		}

		/// <summary>
		/// Returns Java an object reference: ToLocalJniHandle turns the managed Uri into a new
		/// local JNI handle for the caller.
		/// </summary>
		static IntPtr n_GetCoverImageUri (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CoverImageUri);
		}
#pragma warning restore 0169

		IntPtr id_getCoverImageUri;
		public global::Android.Net.Uri CoverImageUri {
			get {
				if (id_getCoverImageUri == IntPtr.Zero)
					id_getCoverImageUri = JNIEnv.GetMethodID (class_ref, "getCoverImageUri", "()Landroid/net/Uri;");
				// CallObjectMethod returns a local reference; TransferLocalRef hands it to the Uri
				// wrapper, so it is not deleted here.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (JNIEnv.CallObjectMethod  (Handle, id_getCoverImageUri), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCoverImageUrl;
#pragma warning disable 0169
		static Delegate GetGetCoverImageUrlHandler ()
		{
			if (cb_getCoverImageUrl == null)
				cb_getCoverImageUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCoverImageUrl);
			return cb_getCoverImageUrl;
		}

		/// <summary>
		/// Strings are copied into a new Java string with NewString rather than passed as a managed
		/// object.
		/// </summary>
		static IntPtr n_GetCoverImageUrl (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CoverImageUrl);
		}
#pragma warning restore 0169

		IntPtr id_getCoverImageUrl;
		public string CoverImageUrl {
			get {
				if (id_getCoverImageUrl == IntPtr.Zero)
					id_getCoverImageUrl = JNIEnv.GetMethodID (class_ref, "getCoverImageUrl", "()Ljava/lang/String;");
				// GetString converts the returned Java string to a managed string and, with
				// TransferLocalRef, takes over its local reference.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getCoverImageUrl), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getDescription;
#pragma warning disable 0169
		static Delegate GetGetDescriptionHandler ()
		{
			if (cb_getDescription == null)
				cb_getDescription = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDescription);
			return cb_getDescription;
		}

		static IntPtr n_GetDescription (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Description);
		}
#pragma warning restore 0169

		IntPtr id_getDescription;
		/// <summary>
		/// Same lookup-then-call pattern as the other string getters; its ID field is separate from
		/// the CharArrayBuffer overload further down because the two share a Java name but have
		/// different signatures.
		/// </summary>
		public string Description {
			get {
				if (id_getDescription == IntPtr.Zero)
					id_getDescription = JNIEnv.GetMethodID (class_ref, "getDescription", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDescription), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getDeviceName;
#pragma warning disable 0169
		static Delegate GetGetDeviceNameHandler ()
		{
			if (cb_getDeviceName == null)
				cb_getDeviceName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDeviceName);
			return cb_getDeviceName;
		}

		static IntPtr n_GetDeviceName (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DeviceName);
		}
#pragma warning restore 0169

		IntPtr id_getDeviceName;
		public string DeviceName {
			get {
				if (id_getDeviceName == IntPtr.Zero)
					id_getDeviceName = JNIEnv.GetMethodID (class_ref, "getDeviceName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDeviceName), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The game and owner callbacks return objects, so they use ToLocalJniHandle in the same
		/// way as the cover image Uri.
		/// </summary>
		static Delegate cb_getGame;
#pragma warning disable 0169
		static Delegate GetGetGameHandler ()
		{
			if (cb_getGame == null)
				cb_getGame = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetGame);
			return cb_getGame;
		}

		static IntPtr n_GetGame (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Game);
		}
#pragma warning restore 0169

		IntPtr id_getGame;
		public global::Android.Gms.Games.IGame Game {
			get {
				if (id_getGame == IntPtr.Zero)
					id_getGame = JNIEnv.GetMethodID (class_ref, "getGame", "()Lcom/google/android/gms/games/Game;");
				// Wraps the returned reference as the managed IGame interface; the wrapper takes
				// ownership through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IGame> (JNIEnv.CallObjectMethod  (Handle, id_getGame), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_hasChangePending;
#pragma warning disable 0169
		static Delegate GetHasChangePendingHandler ()
		{
			if (cb_hasChangePending == null)
				cb_hasChangePending = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_HasChangePending);
			return cb_hasChangePending;
		}

		/// <summary>
		/// Boolean results pass straight through as bool on both paths; "()Z" is the JNI form of a
		/// method with no arguments returning boolean.
		/// </summary>
		static bool n_HasChangePending (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasChangePending;
		}
#pragma warning restore 0169

		IntPtr id_hasChangePending;
		public bool HasChangePending {
			get {
				if (id_hasChangePending == IntPtr.Zero)
					id_hasChangePending = JNIEnv.GetMethodID (class_ref, "hasChangePending", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_hasChangePending);
			}
		}

		static Delegate cb_getLastModifiedTimestamp;
#pragma warning disable 0169
		static Delegate GetGetLastModifiedTimestampHandler ()
		{
			if (cb_getLastModifiedTimestamp == null)
				cb_getLastModifiedTimestamp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetLastModifiedTimestamp);
			return cb_getLastModifiedTimestamp;
		}

		/// <summary>
		/// Long results use the marshal type ending in J and CallLongMethod on the outgoing path,
		/// matching the "()J" signature.
		/// </summary>
		static long n_GetLastModifiedTimestamp (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LastModifiedTimestamp;
		}
#pragma warning restore 0169

		IntPtr id_getLastModifiedTimestamp;
		public long LastModifiedTimestamp {
			get {
				if (id_getLastModifiedTimestamp == IntPtr.Zero)
					id_getLastModifiedTimestamp = JNIEnv.GetMethodID (class_ref, "getLastModifiedTimestamp", "()J");
				return JNIEnv.CallLongMethod (Handle, id_getLastModifiedTimestamp);
			}
		}

		static Delegate cb_getOwner;
#pragma warning disable 0169
		static Delegate GetGetOwnerHandler ()
		{
			if (cb_getOwner == null)
				cb_getOwner = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetOwner);
			return cb_getOwner;
		}

		static IntPtr n_GetOwner (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Owner);
		}
#pragma warning restore 0169

		IntPtr id_getOwner;
		public global::Android.Gms.Games.IPlayer Owner {
			get {
				if (id_getOwner == IntPtr.Zero)
					id_getOwner = JNIEnv.GetMethodID (class_ref, "getOwner", "()Lcom/google/android/gms/games/Player;");
				// Same object pattern as Game, typed as IPlayer and resolved against "getOwner"
				// with a Player return signature.
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayer> (JNIEnv.CallObjectMethod  (Handle, id_getOwner), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPlayedTime;
#pragma warning disable 0169
		static Delegate GetGetPlayedTimeHandler ()
		{
			if (cb_getPlayedTime == null)
				cb_getPlayedTime = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetPlayedTime);
			return cb_getPlayedTime;
		}

		static long n_GetPlayedTime (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PlayedTime;
		}
#pragma warning restore 0169

		IntPtr id_getPlayedTime;
		/// <summary>
		/// Played time is fetched as a primitive long with "()J", so unlike the nullable Long in
		/// the change interface, null cannot be returned here.
		/// </summary>
		public long PlayedTime {
			get {
				if (id_getPlayedTime == IntPtr.Zero)
					id_getPlayedTime = JNIEnv.GetMethodID (class_ref, "getPlayedTime", "()J");
				return JNIEnv.CallLongMethod (Handle, id_getPlayedTime);
			}
		}

		static Delegate cb_getProgressValue;
#pragma warning disable 0169
		static Delegate GetGetProgressValueHandler ()
		{
			if (cb_getProgressValue == null)
				cb_getProgressValue = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetProgressValue);
			return cb_getProgressValue;
		}

		static long n_GetProgressValue (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ProgressValue;
		}
#pragma warning restore 0169

		IntPtr id_getProgressValue;
		/// <summary>
		/// Also a primitive long from "()J"; the value comes directly from CallLongMethod with no
		/// wrapping.
		/// </summary>
		public long ProgressValue {
			get {
				if (id_getProgressValue == IntPtr.Zero)
					id_getProgressValue = JNIEnv.GetMethodID (class_ref, "getProgressValue", "()J");
				return JNIEnv.CallLongMethod (Handle, id_getProgressValue);
			}
		}

		static Delegate cb_getSnapshotId;
#pragma warning disable 0169
		static Delegate GetGetSnapshotIdHandler ()
		{
			if (cb_getSnapshotId == null)
				cb_getSnapshotId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSnapshotId);
			return cb_getSnapshotId;
		}

		static IntPtr n_GetSnapshotId (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SnapshotId);
		}
#pragma warning restore 0169

		IntPtr id_getSnapshotId;
		public string SnapshotId {
			get {
				if (id_getSnapshotId == IntPtr.Zero)
					id_getSnapshotId = JNIEnv.GetMethodID (class_ref, "getSnapshotId", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getSnapshotId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getUniqueName;
#pragma warning disable 0169
		static Delegate GetGetUniqueNameHandler ()
		{
			if (cb_getUniqueName == null)
				cb_getUniqueName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUniqueName);
			return cb_getUniqueName;
		}

		static IntPtr n_GetUniqueName (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UniqueName);
		}
#pragma warning restore 0169

		IntPtr id_getUniqueName;
		public string UniqueName {
			get {
				if (id_getUniqueName == IntPtr.Zero)
					id_getUniqueName = JNIEnv.GetMethodID (class_ref, "getUniqueName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getUniqueName), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The field name carries the Java parameter type so this overload's cache stays separate
		/// from cb_getDescription, which serves the no-argument getter.
		/// </summary>
		static Delegate cb_getDescription_Landroid_database_CharArrayBuffer_;
#pragma warning disable 0169
		/// <summary>
		/// The marshal type here takes (env, this, object) and returns void, matching
		/// n_GetDescription_Landroid_database_CharArrayBuffer_'s three pointer parameters.
		/// </summary>
		static Delegate GetGetDescription_Landroid_database_CharArrayBuffer_Handler ()
		{
			if (cb_getDescription_Landroid_database_CharArrayBuffer_ == null)
				cb_getDescription_Landroid_database_CharArrayBuffer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_GetDescription_Landroid_database_CharArrayBuffer_);
			return cb_getDescription_Landroid_database_CharArrayBuffer_;
		}

		static void n_GetDescription_Landroid_database_CharArrayBuffer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_buffer)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The buffer argument is also borrowed from the Java caller, so it is wrapped with
			// DoNotTransfer; the managed implementation fills it in and nothing is returned.
			global::Android.Database.CharArrayBuffer buffer = global::Java.Lang.Object.GetObject<global::Android.Database.CharArrayBuffer> (native_buffer, JniHandleOwnership.DoNotTransfer);
			__this.GetDescription (buffer);
		}
#pragma warning restore 0169

		IntPtr id_getDescription_Landroid_database_CharArrayBuffer_;
		/// <summary>
		/// Writes the description into the caller's buffer instead of returning a string;
		/// "(Landroid/database/CharArrayBuffer;)V" means one buffer argument and a void result.
		/// </summary>
		public unsafe void GetDescription (global::Android.Database.CharArrayBuffer buffer)
		{
			if (id_getDescription_Landroid_database_CharArrayBuffer_ == IntPtr.Zero)
				id_getDescription_Landroid_database_CharArrayBuffer_ = JNIEnv.GetMethodID (class_ref, "getDescription", "(Landroid/database/CharArrayBuffer;)V");
			// A one-slot JValue array on the stack holds the single argument; passing it by
			// pointer is why the method is unsafe.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (buffer);
			JNIEnv.CallVoidMethod (Handle, id_getDescription_Landroid_database_CharArrayBuffer_, __args);
		}

		static Delegate cb_describeContents;
#pragma warning disable 0169
		static Delegate GetDescribeContentsHandler ()
		{
			if (cb_describeContents == null)
				cb_describeContents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_DescribeContents);
			return cb_describeContents;
		}

		static int n_DescribeContents (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The explicit IParcelable cast routes the call through the parcelable interface
			// member on the managed peer.
			return ((global::Android.OS.IParcelable) __this).DescribeContents ();
		}
#pragma warning restore 0169

		IntPtr id_describeContents;
		/// <summary>
		/// Looks up "describeContents" with "()I" and returns the Java int unchanged.
		/// </summary>
		public int DescribeContents ()
		{
			if (id_describeContents == IntPtr.Zero)
				id_describeContents = JNIEnv.GetMethodID (class_ref, "describeContents", "()I");
			return JNIEnv.CallIntMethod (Handle, id_describeContents);
		}

		static Delegate cb_writeToParcel_Landroid_os_Parcel_I;
#pragma warning disable 0169
		static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler ()
		{
			if (cb_writeToParcel_Landroid_os_Parcel_I == null)
				cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_WriteToParcel_Landroid_os_Parcel_I);
			return cb_writeToParcel_Landroid_os_Parcel_I;
		}

		/// <summary>
		/// The marshal name follows the parameter list shown: env and this pointers, an object (L)
		/// for the Parcel, an int (I) for the flags, and a void (V) result.
		/// </summary>
		static void n_WriteToParcel_Landroid_os_Parcel_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Parcel p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Parcel> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Java passes the flags as a plain int; casting to ParcelableWriteFlags keeps the same
			// bits. For example, 1 arrives as the enum member whose value is 1.
			global::Android.OS.ParcelableWriteFlags p1_parsed = (global::Android.OS.ParcelableWriteFlags) p1;
			((global::Android.OS.IParcelable) __this).WriteToParcel (p0, p1_parsed);
		}
#pragma warning restore 0169

		IntPtr id_writeToParcel_Landroid_os_Parcel_I;
		public unsafe void WriteToParcel (global::Android.OS.Parcel p0, global::Android.OS.ParcelableWriteFlags p1)
		{
			if (id_writeToParcel_Landroid_os_Parcel_I == IntPtr.Zero)
				id_writeToParcel_Landroid_os_Parcel_I = JNIEnv.GetMethodID (class_ref, "writeToParcel", "(Landroid/os/Parcel;I)V");
			// Two argument slots, in Java parameter order: the Parcel object first, then the flags
			// converted back to int, matching "(Landroid/os/Parcel;I)V".
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue ((int) p1);
			JNIEnv.CallVoidMethod (Handle, id_writeToParcel_Landroid_os_Parcel_I, __args);
		}

		static Delegate cb_isDataValid;
#pragma warning disable 0169
		static Delegate GetIsDataValidHandler ()
		{
			if (cb_isDataValid == null)
				cb_isDataValid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsDataValid);
			return cb_isDataValid;
		}

		/// <summary>
		/// IsDataValid comes from the IFreezable side of the interface, so the callback reads it
		/// through an IFreezable cast.
		/// </summary>
		static bool n_IsDataValid (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return ((global::Android.Gms.Common.Data.IFreezable) __this).IsDataValid;
		}
#pragma warning restore 0169

		IntPtr id_isDataValid;
		/// <summary>
		/// Same boolean pattern as HasChangePending, resolved against "isDataValid" with "()Z".
		/// </summary>
		public bool IsDataValid {
			get {
				if (id_isDataValid == IntPtr.Zero)
					id_isDataValid = JNIEnv.GetMethodID (class_ref, "isDataValid", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isDataValid);
			}
		}

		static Delegate cb_freeze;
#pragma warning disable 0169
		static Delegate GetFreezeHandler ()
		{
			if (cb_freeze == null)
				cb_freeze = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Freeze);
			return cb_freeze;
		}

		/// <summary>
		/// Freeze on the managed peer returns a managed object, which is converted to a new local
		/// handle for the Java caller.
		/// </summary>
		static IntPtr n_Freeze (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadata __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadata> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (((global::Android.Gms.Common.Data.IFreezable) __this).Freeze ());
		}
#pragma warning restore 0169

		IntPtr id_freeze;
		/// <summary>
		/// The Java signature returns Object, so the result comes back as a plain Java.Lang.Object;
		/// callers cast it to the type they expect.
		/// </summary>
		public global::Java.Lang.Object Freeze ()
		{
			if (id_freeze == IntPtr.Zero)
				id_freeze = JNIEnv.GetMethodID (class_ref, "freeze", "()Ljava/lang/Object;");
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (Handle, id_freeze), JniHandleOwnership.TransferLocalRef);
		}
		
	}
}
