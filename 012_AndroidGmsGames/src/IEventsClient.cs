/*
 * Managed view of the Java EventsClient interface. It works without an explicit client, and loads
 * return a Tasks Task.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// Counts and loads the events of the game.
	/// </summary>
	[Register ("com/google/android/gms/games/EventsClient", "", "Android.Gms.Games.IEventsClientInvoker")]
	public interface IEventsClient : IJavaObject, IJavaPeerable
	{
		/// <summary>
		/// Increment returns nothing, so the call gives no confirmation back to the caller.
		/// </summary>
		[Register ("increment", "(Ljava/lang/String;I)V", "GetIncrement_Ljava_lang_String_IHandler:Android.Gms.Games.IEventsClientInvoker, Xamarin.GooglePlayServices.Games")]
		void Increment (string? eventId, int incrementAmount);

		/// <summary>
		/// The load result arrives in the returned Task, which may be null.
		/// </summary>
		[Register ("load", "(Z)Lcom/google/android/gms/tasks/Task;", "GetLoad_ZHandler:Android.Gms.Games.IEventsClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task? Load (bool forceReload);

		/// <summary>
		/// The ids come last so that they can be a params array mapped to Java String[].
		/// </summary>
		[Register ("loadByIds", "(Z[Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetLoadByIds_ZarrayLjava_lang_String_Handler:Android.Gms.Games.IEventsClientInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Tasks.Task? LoadByIds (bool forceReload, params string[]? eventIds);
	}
}
