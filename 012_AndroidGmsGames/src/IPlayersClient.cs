/*
 * Managed view of the Java PlayersClient interface, which needs no client argument. Every call,
 * including the ones that build an Intent, returns a Tasks Task whose result arrives later, so
 * callers always wait on the Task for their answer. Overloads share a Java name and are kept apart
 * by their JNI signatures and handlers.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// Finds and loads players: the signed-in one, friends and players met in the game.
	/// </summary>
	[Register ("com/google/android/gms/games/PlayersClient", "", "Android.Gms.Games.IPlayersClientInvoker")]
	public interface IPlayersClient : IJavaObject, IJavaPeerable
	{
		/// <summary>
		/// This overload and the next both map to getCompareProfileIntent, one with a Player object
		/// and one with an id string.
		/// </summary>
		[Register ("getCompareProfileIntent", "(Lcom/google/android/gms/games/Player;)Lcom/google/android/gms/tasks/Task;", "GetGetCompareProfileIntent_Lcom_google_android_gms_games_Player_Handler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCompareProfileIntent (global::Android.Gms.Games.IPlayer? player);

		/// <summary>
		/// Takes a player id instead of a Player object.
		/// </summary>
		[Register ("getCompareProfileIntent", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetGetCompareProfileIntent_Ljava_lang_String_Handler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCompareProfileIntent (string? playerId);

		/// <summary>
		/// Takes the player's name and icon URL as hints alongside the id.
		/// </summary>
		[Register ("getCompareProfileIntentWithAlternativeNameHints", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetGetCompareProfileIntentWithAlternativeNameHints_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCompareProfileIntentWithAlternativeNameHints (string? playerId, string? playerName, string? playerIconImageUrl);

		/// <summary>
		/// The parameterless overload has the signature ()Task, with no reload flag.
		/// </summary>
		[Register ("getCurrentPlayer", "()Lcom/google/android/gms/tasks/Task;", "GetGetCurrentPlayerHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCurrentPlayer ();

		/// <summary>
		/// Adds forceReload as its only argument, Z in the signature.
		/// </summary>
		[Register ("getCurrentPlayer", "(Z)Lcom/google/android/gms/tasks/Task;", "GetGetCurrentPlayer_ZHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCurrentPlayer (bool forceReload);

		/// <summary>
		/// Even the id arrives through a Task rather than as a string.
		/// </summary>
		[Register ("getCurrentPlayerId", "()Lcom/google/android/gms/tasks/Task;", "GetGetCurrentPlayerIdHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetCurrentPlayerId ();

		/// <summary>
		/// The search Intent is likewise delivered through a Task.
		/// </summary>
		[Register ("getPlayerSearchIntent", "()Lcom/google/android/gms/tasks/Task;", "GetGetPlayerSearchIntentHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task GetPlayerSearchIntent ();

		/// <summary>
		/// Friends are paged: this call starts the list, and LoadMoreFriends continues it with the
		/// same page size.
		/// </summary>
		[Register ("loadFriends", "(IZ)Lcom/google/android/gms/tasks/Task;", "GetLoadFriends_IZHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadFriends (int pageSize, bool forceReload);

		[Register ("loadMoreFriends", "(I)Lcom/google/android/gms/tasks/Task;", "GetLoadMoreFriends_IHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadMoreFriends (int pageSize);

		/// <summary>
		/// Continues a list started by LoadRecentlyPlayedWithPlayers.
		/// </summary>
		[Register ("loadMoreRecentlyPlayedWithPlayers", "(I)Lcom/google/android/gms/tasks/Task;", "GetLoadMoreRecentlyPlayedWithPlayers_IHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadMoreRecentlyPlayedWithPlayers (int pageSize);

		/// <summary>
		/// Two overloads share the name loadPlayer; this one has no reload flag.
		/// </summary>
		[Register ("loadPlayer", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetLoadPlayer_Ljava_lang_String_Handler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadPlayer (string? playerId);

		/// <summary>
		/// The trailing Z adds forceReload to the lookup by id.
		/// </summary>
		[Register ("loadPlayer", "(Ljava/lang/String;Z)Lcom/google/android/gms/tasks/Task;", "GetLoadPlayer_Ljava_lang_String_ZHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadPlayer (string? playerId, bool forceReload);

		/// <summary>
		/// The arguments are page size then forceReload, following the IZ order.
		/// </summary>
		[Register ("loadRecentlyPlayedWithPlayers", "(IZ)Lcom/google/android/gms/tasks/Task;", "GetLoadRecentlyPlayedWithPlayers_IZHandler:Android.Gms.Games.IPlayersClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadRecentlyPlayedWithPlayers (int pageSize, bool forceReload);
	}
}
