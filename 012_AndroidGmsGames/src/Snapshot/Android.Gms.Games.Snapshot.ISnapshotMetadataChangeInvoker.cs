/*
 * Wraps a Java object that implements SnapshotMetadataChange so managed code can read its cover
 * image, description, played time and progress value over JNI. The constructor checks that the
 * handle is an instance of the Java type, then keeps a global reference to the object's runtime
 * class. Each property getter resolves its Java method ID against that class on first use, calls
 * it, and turns the returned local reference into a managed value. The static n_ callbacks work
 * the other way: given a Java this pointer, they find the managed peer, read the property, and
 * return a new JNI local reference. Dispose releases the class reference before base disposal.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games.Snapshot
{
	[global::Android.Runtime.Register ("com/google/android/gms/games/snapshot/SnapshotMetadataChange", DoNotGenerateAcw=true)]
	internal class ISnapshotMetadataChangeInvoker : global::Java.Lang.Object, global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange {

		/// <summary>
		/// Global reference to the wrapped object's own runtime class, which may be a subclass of
		/// the interface type; every method ID lookup uses it, and it is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The callback delegates are static and shared by all instances, but method IDs are
		/// per-instance fields because each is resolved against that instance's class_ref.
		/// </summary>
		static Delegate? cb_getCoverImage;
		IntPtr id_getCoverImage;
		static Delegate? cb_getDescription;
		IntPtr id_getDescription;
		static Delegate? cb_getPlayedTimeMillis;
		IntPtr id_getPlayedTimeMillis;
		static Delegate? cb_getProgressValue;
		IntPtr id_getProgressValue;

		/// <summary>
		/// This is the interface's class from _members and is used only by Validate; it is not the
		/// same reference as class_ref.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange? GetObject (IntPtr a, global::Android.Runtime.JniHandleOwnership b)
		{
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (a, b);
		}

		static IntPtr Validate (IntPtr a)
		{
			// Validate runs inside the base constructor call, so a handle of the wrong Java type
			// throws InvalidCastException, naming its actual class, before the wrapper takes it.
			if (!JNIEnv.IsInstanceOf (a, java_class_ref))
				throw new global::System.InvalidCastException ("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance (a) + "' to type 'com.google.android.gms.games.snapshot.SnapshotMetadataChange'.");
			return a;
		}

		public ISnapshotMetadataChangeInvoker(IntPtr a, JniHandleOwnership b) : base (Validate(a), b)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame, so it is promoted to a global reference and the local one is freed at once.
			var c = JNIEnv.GetObjectClass(Handle);
			class_ref = JNIEnv.NewGlobalRef(c);
			JNIEnv.DeleteLocalRef(c);
		}

		protected override void Dispose (bool disposing)
		{
			// Clearing the field after the zero check means a second Dispose does not delete the
			// global reference again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		static Delegate GetGetCoverImageHandler ()
		{
			if (cb_getCoverImage == null)
				cb_getCoverImage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCoverImage);
			return cb_getCoverImage;
		}

		static IntPtr n_GetCoverImage (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the Java caller still owns native__this; the peer is
			// only looked up, not adopted.
			global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.CoverImage);
		}

		public unsafe global::Android.Graphics.Bitmap? CoverImage {
			get {
				if (id_getCoverImage == IntPtr.Zero)
					id_getCoverImage = JNIEnv.GetMethodID (class_ref, "getCoverImage", "()Landroid/graphics/Bitmap;");
				// TransferLocalRef hands the local reference from CallObjectMethod to the managed
				// wrapper, so no separate DeleteLocalRef is needed.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (JNIEnv.CallObjectMethod  (Handle, id_getCoverImage), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDescriptionHandler ()
		{
			if (cb_getDescription == null)
				cb_getDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDescription);
			return cb_getDescription;
		}

		static IntPtr n_GetDescription (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Unlike the other callbacks, this one builds a new Java string from the managed
			// Description rather than passing an existing object handle.
			return JNIEnv.NewString (__this.Description);
		}

		public unsafe string? Description {
			get {
				if (id_getDescription == IntPtr.Zero)
					id_getDescription = JNIEnv.GetMethodID (class_ref, "getDescription", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDescription), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetPlayedTimeMillisHandler ()
		{
			if (cb_getPlayedTimeMillis == null)
				cb_getPlayedTimeMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlayedTimeMillis);
			return cb_getPlayedTimeMillis;
		}

		static IntPtr n_GetPlayedTimeMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.PlayedTimeMillis);
		}

		/// <summary>
		/// The value comes back as a boxed Java Long object rather than a C# long, so it goes
		/// through the same object-call path as the other getters.
		/// </summary>
		public unsafe global::Java.Lang.Long? PlayedTimeMillis {
			get {
				if (id_getPlayedTimeMillis == IntPtr.Zero)
					id_getPlayedTimeMillis = JNIEnv.GetMethodID (class_ref, "getPlayedTimeMillis", "()Ljava/lang/Long;");
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallObjectMethod  (Handle, id_getPlayedTimeMillis), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetProgressValueHandler ()
		{
			if (cb_getProgressValue == null)
				cb_getProgressValue = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProgressValue);
			return cb_getProgressValue;
		}

		static IntPtr n_GetProgressValue (IntPtr jnienv, IntPtr native__this)
		{
			global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ProgressValue);
		}

		public unsafe global::Java.Lang.Long? ProgressValue {
			get {
				if (id_getProgressValue == IntPtr.Zero)
					id_getProgressValue = JNIEnv.GetMethodID (class_ref, "getProgressValue", "()Ljava/lang/Long;");
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallObjectMethod  (Handle, id_getProgressValue), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// _members pairs the Java type name with this managed type; java_class_ref, JniPeerMembers
		/// and ThresholdType all read from it.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/google/android/gms/games/snapshot/SnapshotMetadataChange", typeof (ISnapshotMetadataChangeInvoker));
	}
}
