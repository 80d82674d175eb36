/*
 * Lets managed code call a Java object that implements com.google.android.gms.games.PlayersClient,
 * and lets Java call into a managed implementation of the same interface. Each outgoing method
 * lazily looks up and caches a JNI method ID on class_ref, packs its arguments into a
 * stack-allocated JValue array, calls CallObjectMethod on the wrapped handle and wraps the
 * returned Java task as a managed Task. Each incoming n_ method resolves the managed peer for the
 * Java this, converts its arguments and returns the managed result as a new local JNI reference,
 * while its handler getter caches the delegate once in a static field. Every method ID lookup
 * depends on class_ref, which the constructor sets and Dispose clears.
 */
using System;
using Android.Runtime;

namespace Android.Gms.Games;

[global::Android.Runtime.Register("com/google/android/gms/games/PlayersClient", DoNotGenerateAcw=true)]
internal class IPlayersClientInvoker : global::Java.Lang.Object, global::Android.Gms.Games.IPlayersClient {
	/// <summary>
	/// Keyed by the Java interface name; java_class_ref resolves through it to that interface
	/// class, which is what Validate tests instances against.
	/// </summary>
	static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/PlayersClient", typeof (IPlayersClientInvoker));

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

	public static new global::Android.Gms.Games.IPlayersClient? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
	{
		return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (handle, transfer);
	}

	static IntPtr Validate (IntPtr handle)
	{
		// Called from the base-constructor call, so the type check happens before the base class
		// takes ownership of the handle; a mismatch throws InvalidCastException carrying the
		// instance's actual Java class name.
		if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.games.PlayersClient"));
		return handle;
	}

	public IPlayersClientInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
		// Method IDs are looked up on the instance's own class, which may be a concrete
		// implementing class rather than the interface; it is held as a global reference so it
		// outlives this call, and the temporary local reference is deleted immediately.
		var __c = JNIEnv.GetObjectClass (Handle);
		class_ref = JNIEnv.NewGlobalRef (__c);
		JNIEnv.DeleteLocalRef (__c);
	}

	protected override void Dispose (bool disposing)
	{
		// The zero check together with the reset to zero means a repeated Dispose releases the
		// global class reference at most once.
		if (this.class_ref != IntPtr.Zero)
			JNIEnv.DeleteGlobalRef (this.class_ref);
		this.class_ref = IntPtr.Zero;
		base.Dispose (disposing);
	}

	static Delegate? cb_getCompareProfileIntent_Lcom_google_android_gms_games_Player_;
#pragma warning disable 0169
	static Delegate GetGetCompareProfileIntent_Lcom_google_android_gms_games_Player_Handler ()
	{
		// The delegate is created on first request and kept in a static field, so later requests
		// return the same instance.
		if (cb_getCompareProfileIntent_Lcom_google_android_gms_games_Player_ == null)
			cb_getCompareProfileIntent_Lcom_google_android_gms_games_Player_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetCompareProfileIntent_Lcom_google_android_gms_games_Player_);
		return cb_getCompareProfileIntent_Lcom_google_android_gms_games_Player_;
	}

	static IntPtr n_GetCompareProfileIntent_Lcom_google_android_gms_games_Player_ (IntPtr jnienv, IntPtr native__this, IntPtr native_player)
	{
		// The Java caller owns the incoming handles for the duration of the call, so DoNotTransfer
		// wraps them without taking that ownership.
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// player is nullable and is handed to GetCompareProfileIntent exactly as resolved.
		global::Android.Gms.Games.IPlayer? player = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayer> (native_player, JniHandleOwnership.DoNotTransfer);
		// ToLocalJniHandle produces a new local reference to the resulting Java task, which
		// becomes the JNI return value.
		return JNIEnv.ToLocalJniHandle (__this.GetCompareProfileIntent (player));
	}
#pragma warning restore 0169

	IntPtr id_getCompareProfileIntent_Lcom_google_android_gms_games_Player_;
	public unsafe global::Android.Gms.Tasks.Task GetCompareProfileIntent (global::Android.Gms.Games.IPlayer? player)
	{
		// Two overloads share the Java name getCompareProfileIntent, so the descriptor, here the
		// one taking a Player, is what selects this method; the ID is cached in its own field.
		if (id_getCompareProfileIntent_Lcom_google_android_gms_games_Player_ == IntPtr.Zero)
			id_getCompareProfileIntent_Lcom_google_android_gms_games_Player_ = JNIEnv.GetMethodID (class_ref, "getCompareProfileIntent", "(Lcom/google/android/gms/games/Player;)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [1];
		// A null player becomes IntPtr.Zero, which Java receives as null; otherwise the wrapper's
		// existing handle is passed without creating a new reference.
		__args [0] = new JValue (player == null ? IntPtr.Zero : ((global::Java.Lang.Object) player).Handle);
		// TransferLocalRef hands the returned local reference to the new Task wrapper, so nothing
		// here deletes it.
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCompareProfileIntent_Lcom_google_android_gms_games_Player_, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_getCompareProfileIntent_Ljava_lang_String_;
#pragma warning disable 0169
	static Delegate GetGetCompareProfileIntent_Ljava_lang_String_Handler ()
	{
		if (cb_getCompareProfileIntent_Ljava_lang_String_ == null)
			cb_getCompareProfileIntent_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetCompareProfileIntent_Ljava_lang_String_);
		return cb_getCompareProfileIntent_Ljava_lang_String_;
	}

	static IntPtr n_GetCompareProfileIntent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_playerId)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// The Java string is copied into a managed string without taking over the caller's
		// reference; the result is nullable.
		string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.ToLocalJniHandle (__this.GetCompareProfileIntent (playerId));
	}
#pragma warning restore 0169

	IntPtr id_getCompareProfileIntent_Ljava_lang_String_;
	public unsafe global::Android.Gms.Tasks.Task GetCompareProfileIntent (string? playerId)
	{
		if (id_getCompareProfileIntent_Ljava_lang_String_ == IntPtr.Zero)
			id_getCompareProfileIntent_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCompareProfileIntent", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;");
		// NewString creates a local Java string reference that this method owns, so it must be
		// deleted once the call is done, since a native frame can hold only a limited number of
		// local references.
		IntPtr native_playerId = JNIEnv.NewString (playerId);
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (native_playerId);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCompareProfileIntent_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
		// Deleted only after CallObjectMethod returns, because Java reads the string during the
		// call.
		JNIEnv.DeleteLocalRef (native_playerId);
		return __ret;
	}

	static Delegate? cb_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
	static Delegate GetGetCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
	{
		if (cb_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
			cb_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_L) n_GetCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
		return cb_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
	}

	static IntPtr n_GetCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_playerId, IntPtr native_playerName, IntPtr native_playerIconImageUrl)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Each of the three Java strings is converted separately and each result is nullable, so
		// one missing hint does not affect the other two.
		string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer);
		string? playerName = JNIEnv.GetString (native_playerName, JniHandleOwnership.DoNotTransfer);
		string? playerIconImageUrl = JNIEnv.GetString (native_playerIconImageUrl, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.ToLocalJniHandle (__this.GetCompareProfileIntentWithAlternativeNameHints (playerId, playerName, playerIconImageUrl));
	}
#pragma warning restore 0169

	IntPtr id_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
	public unsafe global::Android.Gms.Tasks.Task GetCompareProfileIntentWithAlternativeNameHints (string? playerId, string? playerName, string? playerIconImageUrl)
	{
		// The descriptor lists three String parameters, and the JValue slots below must follow the
		// same order: playerId, playerName, playerIconImageUrl.
		if (id_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
			id_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCompareProfileIntentWithAlternativeNameHints", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;");
		IntPtr native_playerId = JNIEnv.NewString (playerId);
		IntPtr native_playerName = JNIEnv.NewString (playerName);
		IntPtr native_playerIconImageUrl = JNIEnv.NewString (playerIconImageUrl);
		// One JValue slot per Java parameter; a call with three strings fills slots 0, 1 and 2
		// with three separate local references, all freed after the call.
		JValue* __args = stackalloc JValue [3];
		__args [0] = new JValue (native_playerId);
		__args [1] = new JValue (native_playerName);
		__args [2] = new JValue (native_playerIconImageUrl);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
		// All three local string references are released, in creation order, after the Java call
		// has returned.
		JNIEnv.DeleteLocalRef (native_playerId);
		JNIEnv.DeleteLocalRef (native_playerName);
		JNIEnv.DeleteLocalRef (native_playerIconImageUrl);
		return __ret;
	}

	static Delegate? cb_getCurrentPlayer;
#pragma warning disable 0169
	static Delegate GetGetCurrentPlayerHandler ()
	{
		if (cb_getCurrentPlayer == null)
			cb_getCurrentPlayer = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCurrentPlayer);
		return cb_getCurrentPlayer;
	}

	/// <summary>
	/// Takes nothing beyond the JNI environment and the Java this, so there is no argument to
	/// convert.
	/// </summary>
	static IntPtr n_GetCurrentPlayer (IntPtr jnienv, IntPtr native__this)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.GetCurrentPlayer ());
	}
#pragma warning restore 0169

	IntPtr id_getCurrentPlayer;
	public unsafe global::Android.Gms.Tasks.Task GetCurrentPlayer ()
	{
		// The descriptor declares no parameters, so CallObjectMethod is called without an argument
		// array.
		if (id_getCurrentPlayer == IntPtr.Zero)
			id_getCurrentPlayer = JNIEnv.GetMethodID (class_ref, "getCurrentPlayer", "()Lcom/google/android/gms/tasks/Task;");
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCurrentPlayer), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_getCurrentPlayer_Z;
#pragma warning disable 0169
	static Delegate GetGetCurrentPlayer_ZHandler ()
	{
		if (cb_getCurrentPlayer_Z == null)
			cb_getCurrentPlayer_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_GetCurrentPlayer_Z);
		return cb_getCurrentPlayer_Z;
	}

	static IntPtr n_GetCurrentPlayer_Z (IntPtr jnienv, IntPtr native__this, bool forceReload)
	{
		// forceReload arrives as a plain JNI boolean, so it needs no conversion or ownership
		// handling.
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.GetCurrentPlayer (forceReload));
	}
#pragma warning restore 0169

	IntPtr id_getCurrentPlayer_Z;
	public unsafe global::Android.Gms.Tasks.Task GetCurrentPlayer (bool forceReload)
	{
		// The (Z) descriptor distinguishes this overload from the parameterless getCurrentPlayer;
		// each overload caches its ID in a separate field.
		if (id_getCurrentPlayer_Z == IntPtr.Zero)
			id_getCurrentPlayer_Z = JNIEnv.GetMethodID (class_ref, "getCurrentPlayer", "(Z)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [1];
		// The single slot holds the boolean; for example GetCurrentPlayer(true) sends one JValue
		// holding true.
		__args [0] = new JValue (forceReload);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCurrentPlayer_Z, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_getCurrentPlayerId;
#pragma warning disable 0169
	static Delegate GetGetCurrentPlayerIdHandler ()
	{
		if (cb_getCurrentPlayerId == null)
			cb_getCurrentPlayerId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCurrentPlayerId);
		return cb_getCurrentPlayerId;
	}

	static IntPtr n_GetCurrentPlayerId (IntPtr jnienv, IntPtr native__this)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.GetCurrentPlayerId ());
	}
#pragma warning restore 0169

	IntPtr id_getCurrentPlayerId;
	public unsafe global::Android.Gms.Tasks.Task GetCurrentPlayerId ()
	{
		// Shares its descriptor with getCurrentPlayer and getPlayerSearchIntent; only the Java
		// name tells them apart, which is why each has its own cached ID.
		if (id_getCurrentPlayerId == IntPtr.Zero)
			id_getCurrentPlayerId = JNIEnv.GetMethodID (class_ref, "getCurrentPlayerId", "()Lcom/google/android/gms/tasks/Task;");
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getCurrentPlayerId), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_getPlayerSearchIntent;
#pragma warning disable 0169
	static Delegate GetGetPlayerSearchIntentHandler ()
	{
		if (cb_getPlayerSearchIntent == null)
			cb_getPlayerSearchIntent = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPlayerSearchIntent);
		return cb_getPlayerSearchIntent;
	}

	static IntPtr n_GetPlayerSearchIntent (IntPtr jnienv, IntPtr native__this)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.GetPlayerSearchIntent ());
	}
#pragma warning restore 0169

	IntPtr id_getPlayerSearchIntent;
	public unsafe global::Android.Gms.Tasks.Task GetPlayerSearchIntent ()
	{
		// Parameterless like getCurrentPlayerId, so only the looked-up name differs and no
		// argument array is built.
		if (id_getPlayerSearchIntent == IntPtr.Zero)
			id_getPlayerSearchIntent = JNIEnv.GetMethodID (class_ref, "getPlayerSearchIntent", "()Lcom/google/android/gms/tasks/Task;");
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_getPlayerSearchIntent), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_loadFriends_IZ;
#pragma warning disable 0169
	static Delegate GetLoadFriends_IZHandler ()
	{
		if (cb_loadFriends_IZ == null)
			cb_loadFriends_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIZ_L) n_LoadFriends_IZ);
		return cb_loadFriends_IZ;
	}

	/// <summary>
	/// pageSize and forceReload arrive as plain JNI int and boolean values and are forwarded
	/// unchanged.
	/// </summary>
	static IntPtr n_LoadFriends_IZ (IntPtr jnienv, IntPtr native__this, int pageSize, bool forceReload)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.LoadFriends (pageSize, forceReload));
	}
#pragma warning restore 0169

	IntPtr id_loadFriends_IZ;
	public unsafe global::Android.Gms.Tasks.Task LoadFriends (int pageSize, bool forceReload)
	{
		// (IZ) declares an int followed by a boolean, so slot 0 must be pageSize and slot 1
		// forceReload.
		if (id_loadFriends_IZ == IntPtr.Zero)
			id_loadFriends_IZ = JNIEnv.GetMethodID (class_ref, "loadFriends", "(IZ)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [2];
		// For example LoadFriends(25, false) fills slot 0 with the int 25 and slot 1 with false;
		// pageSize is not range-checked here, so zero or a negative value reaches Java as given.
		__args [0] = new JValue (pageSize);
		__args [1] = new JValue (forceReload);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadFriends_IZ, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_loadMoreFriends_I;
#pragma warning disable 0169
	static Delegate GetLoadMoreFriends_IHandler ()
	{
		if (cb_loadMoreFriends_I == null)
			cb_loadMoreFriends_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_LoadMoreFriends_I);
		return cb_loadMoreFriends_I;
	}

	static IntPtr n_LoadMoreFriends_I (IntPtr jnienv, IntPtr native__this, int pageSize)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.LoadMoreFriends (pageSize));
	}
#pragma warning restore 0169

	IntPtr id_loadMoreFriends_I;
	public unsafe global::Android.Gms.Tasks.Task LoadMoreFriends (int pageSize)
	{
		// (I) declares a single int: loadMoreFriends takes only the page size and has no reload
		// flag.
		if (id_loadMoreFriends_I == IntPtr.Zero)
			id_loadMoreFriends_I = JNIEnv.GetMethodID (class_ref, "loadMoreFriends", "(I)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [1];
		// pageSize is copied into the only slot unchanged; for example LoadMoreFriends(10) sends
		// the int 10.
		__args [0] = new JValue (pageSize);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadMoreFriends_I, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_loadMoreRecentlyPlayedWithPlayers_I;
#pragma warning disable 0169
	static Delegate GetLoadMoreRecentlyPlayedWithPlayers_IHandler ()
	{
		if (cb_loadMoreRecentlyPlayedWithPlayers_I == null)
			cb_loadMoreRecentlyPlayedWithPlayers_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_LoadMoreRecentlyPlayedWithPlayers_I);
		return cb_loadMoreRecentlyPlayedWithPlayers_I;
	}

	static IntPtr n_LoadMoreRecentlyPlayedWithPlayers_I (IntPtr jnienv, IntPtr native__this, int pageSize)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// The managed implementation's Task is passed back to Java as a new local reference.
		return JNIEnv.ToLocalJniHandle (__this.LoadMoreRecentlyPlayedWithPlayers (pageSize));
	}
#pragma warning restore 0169

	IntPtr id_loadMoreRecentlyPlayedWithPlayers_I;
	public unsafe global::Android.Gms.Tasks.Task LoadMoreRecentlyPlayedWithPlayers (int pageSize)
	{
		// Same (I) shape as loadMoreFriends but looked up under its own name and cached in its own
		// field.
		if (id_loadMoreRecentlyPlayedWithPlayers_I == IntPtr.Zero)
			id_loadMoreRecentlyPlayedWithPlayers_I = JNIEnv.GetMethodID (class_ref, "loadMoreRecentlyPlayedWithPlayers", "(I)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (pageSize);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadMoreRecentlyPlayedWithPlayers_I, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

	static Delegate? cb_loadPlayer_Ljava_lang_String_;
#pragma warning disable 0169
	static Delegate GetLoadPlayer_Ljava_lang_String_Handler ()
	{
		if (cb_loadPlayer_Ljava_lang_String_ == null)
			cb_loadPlayer_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadPlayer_Ljava_lang_String_);
		return cb_loadPlayer_Ljava_lang_String_;
	}

	static IntPtr n_LoadPlayer_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_playerId)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// playerId is converted without taking ownership of the caller's string reference; a null
		// Java string yields null.
		string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.ToLocalJniHandle (__this.LoadPlayer (playerId));
	}
#pragma warning restore 0169

	IntPtr id_loadPlayer_Ljava_lang_String_;
	public unsafe global::Android.Gms.Tasks.Task LoadPlayer (string? playerId)
	{
		// The descriptor with a String as its only parameter keeps this overload apart from the
		// String-plus-boolean overload of loadPlayer that follows.
		if (id_loadPlayer_Ljava_lang_String_ == IntPtr.Zero)
			id_loadPlayer_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadPlayer", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;");
		// The local string reference exists only across the Java call and is deleted right after
		// it.
		IntPtr native_playerId = JNIEnv.NewString (playerId);
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (native_playerId);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadPlayer_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
		JNIEnv.DeleteLocalRef (native_playerId);
		return __ret;
	}

	static Delegate? cb_loadPlayer_Ljava_lang_String_Z;
#pragma warning disable 0169
	static Delegate GetLoadPlayer_Ljava_lang_String_ZHandler ()
	{
		if (cb_loadPlayer_Ljava_lang_String_Z == null)
			cb_loadPlayer_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_L) n_LoadPlayer_Ljava_lang_String_Z);
		return cb_loadPlayer_Ljava_lang_String_Z;
	}

	/// <summary>
	/// Mixed arguments: the string handle needs conversion to a managed string, while forceReload
	/// arrives directly as a boolean.
	/// </summary>
	static IntPtr n_LoadPlayer_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_playerId, bool forceReload)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		string? playerId = JNIEnv.GetString (native_playerId, JniHandleOwnership.DoNotTransfer);
		return JNIEnv.ToLocalJniHandle (__this.LoadPlayer (playerId, forceReload));
	}
#pragma warning restore 0169

	IntPtr id_loadPlayer_Ljava_lang_String_Z;
	public unsafe global::Android.Gms.Tasks.Task LoadPlayer (string? playerId, bool forceReload)
	{
		// (Ljava/lang/String;Z) declares a String followed by a boolean, which fixes the slot
		// order below.
		if (id_loadPlayer_Ljava_lang_String_Z == IntPtr.Zero)
			id_loadPlayer_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "loadPlayer", "(Ljava/lang/String;Z)Lcom/google/android/gms/tasks/Task;");
		IntPtr native_playerId = JNIEnv.NewString (playerId);
		// Slot 0 holds the string's local reference and slot 1 the boolean; for example
		// LoadPlayer(id, true) sends the reference for id and then true.
		JValue* __args = stackalloc JValue [2];
		__args [0] = new JValue (native_playerId);
		__args [1] = new JValue (forceReload);
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadPlayer_Ljava_lang_String_Z, __args), JniHandleOwnership.TransferLocalRef)!;
		// Only the string reference needs releasing; the boolean was passed by value.
		JNIEnv.DeleteLocalRef (native_playerId);
		return __ret;
	}

	static Delegate? cb_loadRecentlyPlayedWithPlayers_IZ;
#pragma warning disable 0169
	static Delegate GetLoadRecentlyPlayedWithPlayers_IZHandler ()
	{
		if (cb_loadRecentlyPlayedWithPlayers_IZ == null)
			cb_loadRecentlyPlayedWithPlayers_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIZ_L) n_LoadRecentlyPlayedWithPlayers_IZ);
		return cb_loadRecentlyPlayedWithPlayers_IZ;
	}

	static IntPtr n_LoadRecentlyPlayedWithPlayers_IZ (IntPtr jnienv, IntPtr native__this, int pageSize, bool forceReload)
	{
		global::Android.Gms.Games.IPlayersClient __this = global::Java.Lang.Object.GetObject<global::Android.Gms.Games.IPlayersClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		// Both values are forwarded unchanged to the managed implementation.
		return JNIEnv.ToLocalJniHandle (__this.LoadRecentlyPlayedWithPlayers (pageSize, forceReload));
	}
#pragma warning restore 0169

	IntPtr id_loadRecentlyPlayedWithPlayers_IZ;
	public unsafe global::Android.Gms.Tasks.Task LoadRecentlyPlayedWithPlayers (int pageSize, bool forceReload)
	{
		// Same (IZ) descriptor as loadFriends; the Java name selects the method and the ID is
		// cached separately.
		if (id_loadRecentlyPlayedWithPlayers_IZ == IntPtr.Zero)
			id_loadRecentlyPlayedWithPlayers_IZ = JNIEnv.GetMethodID (class_ref, "loadRecentlyPlayedWithPlayers", "(IZ)Lcom/google/android/gms/tasks/Task;");
		JValue* __args = stackalloc JValue [2];
		// Order follows the descriptor: pageSize in slot 0, forceReload in slot 1.
		__args [0] = new JValue (pageSize);
		__args [1] = new JValue (forceReload);
		// As with every outgoing call in this class, the returned local reference becomes owned by
		// the Task wrapper.
		global::Android.Gms.Tasks.Task __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (JNIEnv.CallObjectMethod  (Handle, id_loadRecentlyPlayedWithPlayers_IZ, __args), JniHandleOwnership.TransferLocalRef)!;
		return __ret;
	}

}
