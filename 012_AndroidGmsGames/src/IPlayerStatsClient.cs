/*
 * Managed view of the Java PlayerStatsClient interface, whose only call loads player statistics as
 * a Tasks Task.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// Loads the statistics of the signed-in player.
	/// </summary>
	[Register ("com/google/android/gms/games/PlayerStatsClient", "", "Android.Gms.Games.IPlayerStatsClientInvoker")]
	public interface IPlayerStatsClient : IJavaObject, IJavaPeerable
	{
		/// <summary>
		/// Z in the signature is the forceReload flag.
		/// </summary>
		[Register ("loadPlayerStats", "(Z)Lcom/google/android/gms/tasks/Task;", "GetLoadPlayerStats_ZHandler:Android.Gms.Games.IPlayerStatsClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task LoadPlayerStats (bool forceReload);
	}
}
