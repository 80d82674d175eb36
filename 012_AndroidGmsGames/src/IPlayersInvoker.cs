/*
 * Wraps a Java object that implements the Java Players interface so managed code can call it
 * through IPlayers, and lets Java call back into managed IPlayers implementations. The constructor
 * checks the handle's Java type, then keeps a global reference to the object's own runtime class
 * in class_ref. Each public method looks up its Java method ID on class_ref the first time it
 * runs, packs its arguments into JValue slots, and converts the returned local reference into a
 * managed object or string. The static n_ methods run the other direction: they turn incoming JNI
 * handles into managed objects, call the IPlayers implementation, and hand a JNI handle back.
 * Dispose releases class_ref, so every method lookup must happen between construction and
 * disposal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games {

	/// <summary>
	/// Binds this managed class to the Java type name used for JNI lookups; DoNotGenerateAcw=true
	/// means no Java callable wrapper class is produced for it, since it only wraps objects that
	/// already exist on the Java side.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/gms/games/Players", DoNotGenerateAcw=true)]
	internal class IPlayersInvoker : global::Java.Lang.Object, global::Android.Gms.Games.IPlayers {

		/// <summary>
		/// Shared by all instances; it resolves the Java class from the registered name and records
		/// this managed type as the peer, giving access to the JNI class reference used by
		/// Validate.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/Players", typeof (IPlayersInvoker));

		/// <summary>
		/// Handle of the Java interface class itself, used only as the right-hand side of the
		/// instance-of test in Validate, unlike class_ref, which is the concrete runtime class of
		/// one wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Exposes the shared static member table so base-class JNI helpers resolve members against
		/// the same Java type as this invoker.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the per-instance runtime class rather than the interface class, so lookups the
		/// base class performs through ThresholdClass see the actual implementation class of the
		/// wrapped object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed type registered with _members, here IPlayersInvoker.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's concrete Java class; set in the constructor,
		/// used by every GetMethodID call below, and deleted and zeroed in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns a managed IPlayers for a raw JNI handle; transfer tells the runtime whether the
		/// caller's reference should be taken over and released or left alone, and the base helper
		/// chooses the wrapper instance.
		/// </summary>
		public static new global::Android.Gms.Games.IPlayers GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the constructor's base(...) argument, so a handle of the wrong Java type is
		/// rejected before any peer state is set up; on success it returns the same handle
		/// unchanged.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// The error message names the handle's real Java class, for example a plain
			// java.lang.Object handle reports that class name as the type that could not be
			// converted to Players.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.Players"));
			return handle;
		}

		/// <summary>
		/// Releases the global class reference before the base class releases the object handle
		/// itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Guards against deleting a reference that was never created or was already deleted by
			// an earlier Dispose call.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing after deletion makes a second Dispose skip the delete above instead of
			// freeing the same global reference twice.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first, so by the time this body executes, Handle is known to implement the
		/// Java Players interface.
		/// </summary>
		public IPlayersInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid until the current JNI
			// frame returns, too short to cache across later calls.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// The global copy stays valid until DeleteGlobalRef in Dispose, so the method-ID
			// lookups in later calls can use it on any thread.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global one exists; dropping it
			// keeps the JNI local-reference table from filling up.
			JNIEnv.DeleteLocalRef (local_ref);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Cached delegate for the Java-to-managed path of getCompareProfileIntent; static, so one
		/// delegate serves all instances once created.
		/// </summary>
		static Delegate cb_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_;
#pragma warning disable Android1001 // Missing synthetic override
		/// <summary>
		/// Creates the native callback delegate on first request and returns the cached one
		/// afterwards; the cast selects the delegate type whose parameters match
		/// n_GetCompareProfileIntent exactly, which CreateDelegate needs to wrap it.
		/// </summary>
		static Delegate GetGetCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_Handler ()
		{
			// Only the first call, or a call after a concurrent one that saw null, reaches
			// CreateDelegate; later calls reuse the stored delegate.
			if (cb_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_ == null)
				cb_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_);
			return cb_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_;
		}

		/// <summary>
		/// Entry point when Java invokes getCompareProfileIntent on an object backed by a managed
		/// IPlayers; the two IntPtr parameters are the Java environment and receiver, followed by
		/// one handle per Java argument.
		/// </summary>
		static IntPtr n_GetCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, IntPtr native_other)
		{
			// DoNotTransfer because the receiver handle belongs to the calling Java frame; the
			// managed wrapper must not release it.
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The trailing ! only silences the nullable warning; it adds no runtime check, so a
			// null Java argument still arrives as whatever GetObject returns for a zero handle.
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Gms.Games.IPlayer? other = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayer> (native_other, JniHandleOwnership.DoNotTransfer)!;
			// ToLocalJniHandle turns the managed Intent into a JNI local reference, which is what
			// the Java caller receives as the method's return value.
			var __ret = JNIEnv.ToLocalJniHandle (__this.GetCompareProfileIntent (apiClient, other));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		/// <summary>
		/// Per-instance cache of the Java method ID, zero until the first call; it is looked up on
		/// this object's class_ref, so it is not shared between invokers.
		/// </summary>
		IntPtr id_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_;
		/// <summary>
		/// Calls getCompareProfileIntent on the wrapped Java object: both arguments are passed by
		/// handle, and the Intent returned by Java is wrapped for managed use.
		/// </summary>
		public unsafe global::Android.Content.Intent? GetCompareProfileIntent (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, global::Android.Gms.Games.IPlayer? other)
		{
			// The JNI signature must match the Java declaration exactly: two object parameters of
			// the named classes, returning android.content.Intent, or GetMethodID finds nothing.
			if (id_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_ == IntPtr.Zero)
				id_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_ = JNIEnv.GetMethodID (class_ref, "getCompareProfileIntent", "(Lcom/google/android/gms/common/api/GoogleApiClient;Lcom/google/android/gms/games/Player;)Landroid/content/Intent;");
			// Two slots, one per Java parameter, in declaration order; stack allocation means
			// nothing needs freeing after the call.
			JValue* __args = stackalloc JValue [2];
			// A null managed argument becomes a zero handle, which Java receives as null;
			// otherwise the existing handle is passed without creating a new reference.
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			__args [1] = new JValue (other == null ? IntPtr.Zero : ((global::Java.Lang.Object) other).Handle);
			// TransferLocalRef hands the returned local reference to the new wrapper, which takes
			// ownership so it is released instead of leaking.
			return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (JNIEnv.CallObjectMethod (Handle, id_getCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for the getCurrentPlayer callback, filled lazily by the handler
		/// below.
		/// </summary>
		static Delegate cb_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_;
#pragma warning disable Android1001 // Missing synthetic override
		/// <summary>
		/// Same lazy pattern as the compare-profile handler, with a delegate type that takes one
		/// Java argument after the environment and receiver.
		/// </summary>
		static Delegate GetGetCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Handler ()
		{
			if (cb_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_ == null)
				cb_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_);
			return cb_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_;
		}

		/// <summary>
		/// Java-side call into a managed IPlayers for getCurrentPlayer; only one argument handle
		/// follows the receiver.
		/// </summary>
		static IntPtr n_GetCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// The returned managed IPlayer is converted back into a local handle for the Java
			// caller.
			var __ret = JNIEnv.ToLocalJniHandle (__this.GetCurrentPlayer (apiClient));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		/// <summary>
		/// Lazily filled method ID for getCurrentPlayer on this instance's class.
		/// </summary>
		IntPtr id_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_;
		/// <summary>
		/// Calls getCurrentPlayer on the Java object and wraps the returned Player object as a
		/// managed IPlayer.
		/// </summary>
		public unsafe global::Android.Gms.Games.IPlayer? GetCurrentPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient)
		{
			// The signature's return type is com/google/android/gms/games/Player; the managed
			// result is typed as the IPlayer interface that binds it.
			if (id_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_ == IntPtr.Zero)
				id_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNIEnv.GetMethodID (class_ref, "getCurrentPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Lcom/google/android/gms/games/Player;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// The returned local reference is owned by the new wrapper through TransferLocalRef.
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayer> (JNIEnv.CallObjectMethod (Handle, id_getCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for the getCurrentPlayerId callback.
		/// </summary>
		static Delegate cb_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetGetCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_Handler ()
		{
			if (cb_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_ == null)
				cb_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_);
			return cb_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_;
		}

		static IntPtr n_GetCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// A string result is not a Java.Lang.Object, so NewString builds a new
			// java.lang.String local reference for the Java caller instead of using
			// ToLocalJniHandle.
			var __ret = JNIEnv.NewString (__this.GetCurrentPlayerId (apiClient));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		/// <summary>
		/// Lazily filled method ID for getCurrentPlayerId.
		/// </summary>
		IntPtr id_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_;
		/// <summary>
		/// Calls getCurrentPlayerId and returns its java.lang.String result as a managed string.
		/// </summary>
		public unsafe string? GetCurrentPlayerId (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient)
		{
			if (id_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_ == IntPtr.Zero)
				id_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNIEnv.GetMethodID (class_ref, "getCurrentPlayerId", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// GetString copies the Java string's text into a managed string and, under
			// TransferLocalRef, releases the local reference returned by CallObjectMethod.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_, __args), JniHandleOwnership.TransferLocalRef)!;
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for the getPlayerSearchIntent callback.
		/// </summary>
		static Delegate cb_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetGetPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Handler ()
		{
			if (cb_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_ == null)
				cb_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_);
			return cb_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_;
		}

		static IntPtr n_GetPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// The Intent produced by the managed implementation goes back to Java as a new local
			// reference.
			var __ret = JNIEnv.ToLocalJniHandle (__this.GetPlayerSearchIntent (apiClient));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		/// <summary>
		/// Lazily filled method ID for getPlayerSearchIntent.
		/// </summary>
		IntPtr id_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_;
		/// <summary>
		/// Calls getPlayerSearchIntent with just the client handle and wraps the Intent that comes
		/// back.
		/// </summary>
		public unsafe global::Android.Content.Intent? GetPlayerSearchIntent (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient)
		{
			if (id_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_ == IntPtr.Zero)
				id_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_ = JNIEnv.GetMethodID (class_ref, "getPlayerSearchIntent", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Landroid/content/Intent;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// Ownership of Java's returned local reference passes to the managed Intent wrapper.
			return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (JNIEnv.CallObjectMethod (Handle, id_getPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for loadConnectedPlayers; the trailing Z in the name mirrors the
		/// JNI boolean parameter in its signature.
		/// </summary>
		static Delegate cb_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_ZHandler ()
		{
			if (cb_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z == null)
				cb_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_L) n_LoadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z);
			return cb_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
		}

		/// <summary>
		/// The boolean arrives as a plain bool and is passed through unchanged; only the object
		/// arguments need handle conversion.
		/// </summary>
		static IntPtr n_LoadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, bool forceReload)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// The managed PendingResult is turned into a local handle for Java to receive.
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadConnectedPlayers (apiClient, forceReload));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		/// <summary>
		/// Lazily filled method ID for loadConnectedPlayers.
		/// </summary>
		IntPtr id_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z;
		/// <summary>
		/// Calls loadConnectedPlayers and wraps the PendingResult that Java returns.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadConnectedPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, bool forceReload)
		{
			if (id_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z == IntPtr.Zero)
				id_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z = JNIEnv.GetMethodID (class_ref, "loadConnectedPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// Primitive arguments go straight into a JValue slot; unlike strings, no JNI reference
			// is created, so nothing has to be freed afterwards.
			__args [1] = new JValue (forceReload);
			// The returned PendingResult is wrapped with TransferLocalRef, so the wrapper owns and
			// frees the local reference.
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_Z, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for loadInvitablePlayers, whose Java signature takes an int and a
		/// boolean after the client.
		/// </summary>
		static Delegate cb_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZHandler ()
		{
			if (cb_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ == null)
				cb_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIZ_L) n_LoadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ);
			return cb_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
		}

		/// <summary>
		/// pageSize and forceReload arrive as plain int and bool values from Java and are passed
		/// straight to the managed implementation.
		/// </summary>
		static IntPtr n_LoadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, int pageSize, bool forceReload)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadInvitablePlayers (apiClient, pageSize, forceReload));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
		/// <summary>
		/// Calls loadInvitablePlayers; for pageSize 25 and forceReload true, the slots below hold
		/// the client handle, 25 and true, in that order.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadInvitablePlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize, bool forceReload)
		{
			if (id_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ == IntPtr.Zero)
				id_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ = JNIEnv.GetMethodID (class_ref, "loadInvitablePlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;IZ)Lcom/google/android/gms/common/api/PendingResult;");
			// Three slots, matching the three parameters in the (…;IZ) signature.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// Slot order must follow the signature: an int goes in slot 1, the boolean in slot 2;
			// swapping them would pass mismatched types to Java.
			__args [1] = new JValue (pageSize);
			__args [2] = new JValue (forceReload);
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for loadMoreInvitablePlayers, which takes only the client and an
		/// int.
		/// </summary>
		static Delegate cb_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IHandler ()
		{
			if (cb_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I == null)
				cb_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_L) n_LoadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I);
			return cb_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
		}

		static IntPtr n_LoadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, int pageSize)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadMoreInvitablePlayers (apiClient, pageSize));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
		/// <summary>
		/// Calls loadMoreInvitablePlayers with a client and page size; the value is not
		/// range-checked here and goes to Java as given.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadMoreInvitablePlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize)
		{
			if (id_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I == IntPtr.Zero)
				id_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I = JNIEnv.GetMethodID (class_ref, "loadMoreInvitablePlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;I)Lcom/google/android/gms/common/api/PendingResult;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// pageSize fills the single int parameter of the (…;I) signature.
			__args [1] = new JValue (pageSize);
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for loadMoreRecentlyPlayedWithPlayers.
		/// </summary>
		static Delegate cb_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IHandler ()
		{
			if (cb_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I == null)
				cb_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_L) n_LoadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I);
			return cb_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
		}

		static IntPtr n_LoadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, int pageSize)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadMoreRecentlyPlayedWithPlayers (apiClient, pageSize));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I;
		/// <summary>
		/// Calls loadMoreRecentlyPlayedWithPlayers with a client and page size and wraps the
		/// PendingResult; it has the same shape as LoadMoreInvitablePlayers, differing only in the
		/// Java method name.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadMoreRecentlyPlayedWithPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize)
		{
			if (id_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I == IntPtr.Zero)
				id_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I = JNIEnv.GetMethodID (class_ref, "loadMoreRecentlyPlayedWithPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;I)Lcom/google/android/gms/common/api/PendingResult;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			__args [1] = new JValue (pageSize);
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_I, __args), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for the two-argument loadPlayer overload, kept separate from the
		/// overload with a boolean because they have different JNI signatures.
		/// </summary>
		static Delegate cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Handler ()
		{
			if (cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ == null)
				cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_LoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_);
			return cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_;
		}

		static IntPtr n_LoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, IntPtr native_playerId)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// The incoming java.lang.String is copied into a managed string; DoNotTransfer leaves
			// the caller's reference for Java to release.
			string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadPlayer (apiClient, playerId));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_;
		/// <summary>
		/// Calls the loadPlayer overload without forceReload; the player ID must be converted into
		/// a Java string for the call.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, string? playerId)
		{
			if (id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ == IntPtr.Zero)
				id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;)Lcom/google/android/gms/common/api/PendingResult;");
			// Creates a new local java.lang.String reference that this method owns and must delete
			// after the call.
			IntPtr native_playerId = JNIEnv.NewString (playerId);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			// The player ID is passed as the handle of the Java string created above, not as
			// managed text.
			__args [1] = new JValue (native_playerId);
			var __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// Deleted only after CallObjectMethod returns, since Java reads the string during the
			// call; the result was already wrapped, so it does not depend on this reference.
			JNIEnv.DeleteLocalRef (native_playerId);
			return __ret;
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for the loadPlayer overload that also takes a boolean.
		/// </summary>
		static Delegate cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ZHandler ()
		{
			if (cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z == null)
				cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLZ_L) n_LoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z);
			return cb_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z;
		}

		static IntPtr n_LoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, IntPtr native_playerId, bool forceReload)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			// Same string conversion as the other loadPlayer callback; forceReload arrives as a
			// plain bool.
			string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadPlayer (apiClient, playerId, forceReload));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z;
		/// <summary>
		/// Calls the loadPlayer overload with forceReload; it has its own method ID because its JNI
		/// signature adds a trailing Z.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, string? playerId, bool forceReload)
		{
			if (id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z == IntPtr.Zero)
				id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "loadPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;Z)Lcom/google/android/gms/common/api/PendingResult;");
			// A local Java string for the player ID, released after the call just as in the other
			// overload.
			IntPtr native_playerId = JNIEnv.NewString (playerId);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			__args [1] = new JValue (native_playerId);
			__args [2] = new JValue (forceReload);
			var __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Z, __args), JniHandleOwnership.TransferLocalRef);
			// Frees the temporary player-ID string once Java has returned.
			JNIEnv.DeleteLocalRef (native_playerId);
			return __ret;
		}

#pragma warning disable Android1001 // Missing synthetic override
#pragma warning disable Android1003 // Missing non-abstract peer type support

		/// <summary>
		/// Static delegate cache for loadRecentlyPlayedWithPlayers, which shares the (…;IZ)
		/// parameter shape with loadInvitablePlayers.
		/// </summary>
		static Delegate cb_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
#pragma warning disable Android1001 // Missing synthetic override
		static Delegate GetLoadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZHandler ()
		{
			if (cb_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ == null)
				cb_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIZ_L) n_LoadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ);
			return cb_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
		}

		/// <summary>
		/// pageSize and forceReload pass through untouched to the managed implementation.
		/// </summary>
		static IntPtr n_LoadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ (IntPtr jnienv, IntPtr native__this, IntPtr native_apiClient, int pageSize, bool forceReload)
		{
			global::Android.Gms.Games.IPlayers __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayers> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Common.Apis.GoogleApiClient? apiClient = global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.GoogleApiClient> (native_apiClient, JniHandleOwnership.DoNotTransfer)!;
			var __ret = JNIEnv.ToLocalJniHandle (__this.LoadRecentlyPlayedWithPlayers (apiClient, pageSize, forceReload));
			return __ret;
		}
#pragma warning restore Android1001 // Missing synthetic override

#pragma warning restore Android1003 // Missing non-abstract peer type support
#pragma warning restore Android1001 // Missing synthetic override
		IntPtr id_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ;
		/// <summary>
		/// Calls loadRecentlyPlayedWithPlayers with a client, page size and reload flag and wraps
		/// the PendingResult Java returns.
		/// </summary>
		public unsafe global::Android.Gms.Common.Apis.PendingResult? LoadRecentlyPlayedWithPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize, bool forceReload)
		{
			if (id_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ == IntPtr.Zero)
				id_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ = JNIEnv.GetMethodID (class_ref, "loadRecentlyPlayedWithPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;IZ)Lcom/google/android/gms/common/api/PendingResult;");
			// Three slots for client, page size and reload flag, filled in the order the signature
			// declares them.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (apiClient == null ? IntPtr.Zero : ((global::Java.Lang.Object) apiClient).Handle);
			__args [1] = new JValue (pageSize);
			__args [2] = new JValue (forceReload);
			return global::Java.Lang.Object.GetObject<global::Android.Gms.Common.Apis.PendingResult> (JNIEnv.CallObjectMethod (Handle, id_loadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZ, __args), JniHandleOwnership.TransferLocalRef);
		}

	}
}
