/*
 * Managed view of the Java Players interface, where every call takes a connected GoogleApiClient
 * as its first argument. Some calls return their answer directly: an Intent, a player or an id.
 * Loads return a PendingResult that is resolved later, and every parameter and result is marked
 * nullable.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// Finds and loads players through a connected client.
	/// </summary>
	[Register ("com/google/android/gms/games/Players", "", "Android.Gms.Games.IPlayersInvoker")]
	public interface IPlayers : IJavaObject, IJavaPeerable
	{
		/// <summary>
		/// Returns an Intent directly instead of a pending result; other is the player to compare
		/// with.
		/// </summary>
		[Register ("getCompareProfileIntent", "(Lcom/google/android/gms/common/api/GoogleApiClient;Lcom/google/android/gms/games/Player;)Landroid/content/Intent;", "GetGetCompareProfileIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Lcom_google_android_gms_games_Player_Handler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Content.Intent? GetCompareProfileIntent (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, global::Android.Gms.Games.IPlayer? other);

		/// <summary>
		/// Gives the player back synchronously as an IPlayer, not through a PendingResult.
		/// </summary>
		[Register ("getCurrentPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Lcom/google/android/gms/games/Player;", "GetGetCurrentPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Handler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Games.IPlayer? GetCurrentPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient);

		/// <summary>
		/// Returns only the id string of the current player.
		/// </summary>
		[Register ("getCurrentPlayerId", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Ljava/lang/String;", "GetGetCurrentPlayerId_Lcom_google_android_gms_common_api_GoogleApiClient_Handler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		string? GetCurrentPlayerId (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient);

		/// <summary>
		/// Like GetCompareProfileIntent, this gives back an Intent straight away.
		/// </summary>
		[Register ("getPlayerSearchIntent", "(Lcom/google/android/gms/common/api/GoogleApiClient;)Landroid/content/Intent;", "GetGetPlayerSearchIntent_Lcom_google_android_gms_common_api_GoogleApiClient_Handler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Content.Intent? GetPlayerSearchIntent (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient);

		/// <summary>
		/// The signature (client, Z) returns a PendingResult, with forceReload as the boolean.
		/// </summary>
		[Register ("loadConnectedPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadConnectedPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_ZHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadConnectedPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, bool forceReload);

		/// <summary>
		/// The order is page size then forceReload, matching IZ in the JNI signature.
		/// </summary>
		[Register ("loadInvitablePlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;IZ)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadInvitablePlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize, bool forceReload);

		/// <summary>
		/// The "more" calls take only a page size and no reload flag, so they continue an earlier
		/// load instead of starting one.
		/// </summary>
		[Register ("loadMoreInvitablePlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;I)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadMoreInvitablePlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadMoreInvitablePlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize);

		/// <summary>
		/// Takes the same page-size-only form as LoadMoreInvitablePlayers.
		/// </summary>
		[Register ("loadMoreRecentlyPlayedWithPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;I)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadMoreRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadMoreRecentlyPlayedWithPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize);

		/// <summary>
		/// The two LoadPlayer overloads share a Java name and differ only by the trailing Z in
		/// their signatures, which is why each has its own handler.
		/// </summary>
		[Register ("loadPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_Handler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, string? playerId);

		/// <summary>
		/// This overload adds forceReload, the trailing Z of its signature.
		/// </summary>
		[Register ("loadPlayer", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;Z)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadPlayer_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_ZHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadPlayer (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, string? playerId, bool forceReload);

		/// <summary>
		/// Starts the recently-played list with the same page size and reload arguments as
		/// LoadInvitablePlayers.
		/// </summary>
		[Register ("loadRecentlyPlayedWithPlayers", "(Lcom/google/android/gms/common/api/GoogleApiClient;IZ)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadRecentlyPlayedWithPlayers_Lcom_google_android_gms_common_api_GoogleApiClient_IZHandler:Android.Gms.Games.IPlayersInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult? LoadRecentlyPlayedWithPlayers (global::Android.Gms.Common.Apis.GoogleApiClient? apiClient, int pageSize, bool forceReload);
	}
}
