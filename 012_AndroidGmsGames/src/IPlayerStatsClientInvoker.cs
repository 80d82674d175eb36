/*
 * Wraps a Java object that implements com.google.android.gms.games.PlayerStatsClient so managed
 * code can call its one method, and lets Java reach a managed implementation of the same
 * interface. LoadPlayerStats looks up and caches a JNI method ID on class_ref, calls
 * CallObjectMethod on the wrapped handle and wraps the returned Java task as a managed Task. The
 * constructor sets class_ref, which that lookup depends on, and Dispose releases it.
 */
using System;
using Android.Runtime;

namespace Android.Gms.Games;

[global::Android.Runtime.Register("com/google/android/gms/games/PlayerStatsClient", DoNotGenerateAcw=true)]
internal class IPlayerStatsClientInvoker : global::Java.Lang.Object, global::Android.Gms.Games.IPlayerStatsClient {
	static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/PlayerStatsClient", typeof (IPlayerStatsClientInvoker));

	static nint java_class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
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

	IntPtr class_ref;

	public static new global::Android.Gms.Games.IPlayerStatsClient? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
	{
		return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayerStatsClient> (handle, transfer);
	}

	static IntPtr Validate (IntPtr handle)
	{
		// Runs inside the base-constructor call, before the base class takes the handle, so an
		// object of the wrong Java type throws InvalidCastException naming its real class instead
		// of being wrapped.
		if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.PlayerStatsClient"));
		return handle;
	}

	public IPlayerStatsClientInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
		// The instance's own class, which may be a concrete implementing class, is kept as a
		// global reference so it stays valid after this call; the temporary local reference is
		// freed at once.
		var __c = JNIEnv.GetObjectClass (Handle);
		class_ref = JNIEnv.NewGlobalRef (__c);
		JNIEnv.DeleteLocalRef (__c);
	}

	protected override void Dispose (bool disposing)
	{
		if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
		this.class_ref = IntPtr.Zero;
		base.Dispose (disposing);
	}

	static Delegate? cb_loadPlayerStats_Z;
#pragma warning disable 0169
	static Delegate GetLoadPlayerStats_ZHandler ()
	{
		if (cb_loadPlayerStats_Z == null)
			cb_loadPlayerStats_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_LoadPlayerStats_Z);
		return cb_loadPlayerStats_Z;
	}

	static IntPtr n_LoadPlayerStats_Z (IntPtr jnienv, IntPtr native__this, bool forceReload)
	{
		global::Android.Gms.Games.IPlayerStatsClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayerStatsClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.LoadPlayerStats (forceReload));
	}
#pragma warning restore 0169

	IntPtr id_loadPlayerStats_Z;
	public unsafe global::Android.Gms.Tasks.Task LoadPlayerStats (bool forceReload)
	{
		// Looked up once per instance and reused, with zero meaning not yet looked up; the
		// descriptor (Z) declares one Java boolean parameter and a Task return.
		if (id_loadPlayerStats_Z == IntPtr.Zero)
			id_loadPlayerStats_Z = JNIEnv.GetMethodID (class_ref, "loadPlayerStats", "(Z)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (forceReload);
		// TransferLocalRef gives the new wrapper ownership of the returned local reference, so it
		// is not deleted here.
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadPlayerStats_Z, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

}
