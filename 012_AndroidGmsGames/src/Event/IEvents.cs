/*
 * Managed view of the Java Events interface, which counts game events and loads them through a
 * connected GoogleApiClient. Each Register attribute names the Java method, its JNI signature and
 * the invoker handler that connects the call.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games.Event
{
	/// <summary>
	/// Counts and loads the events of the game through a connected client.
	/// </summary>
	[Register ("com/google/android/gms/games/event/Events", "", "Android.Gms.Games.Event.IEventsInvoker")]
	public interface IEvents : IJavaObject, IJavaPeerable
	{
		/// <summary>
		/// The signature (GoogleApiClient, String, int) returning V maps to void Increment(client,
		/// event id, amount).
		/// </summary>
		[Register ("increment", "(Lcom/google/android/gms/common/api/GoogleApiClient;Ljava/lang/String;I)V", "GetIncrement_Lcom_google_android_gms_common_api_GoogleApiClient_Ljava_lang_String_IHandler:Android.Gms.Games.Event.IEventsInvoker, Xamarin.GooglePlayServices.Games")]
		void Increment (global::Android.Gms.Common.Apis.GoogleApiClient p0, string p1, int p2);

		/// <summary>
		/// The boolean argument is Z in the signature, and the result is a PendingResult rather
		/// than loaded data.
		/// </summary>
		[Register ("load", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult;", "GetLoad_Lcom_google_android_gms_common_api_GoogleApiClient_ZHandler:Android.Gms.Games.Event.IEventsInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult Load (global::Android.Gms.Common.Apis.GoogleApiClient p0, bool p1);

		/// <summary>
		/// The params array goes to Java as String[], so with no ids an empty array is passed.
		/// </summary>
		[Register ("loadByIds", "(Lcom/google/android/gms/common/api/GoogleApiClient;Z[Ljava/lang/String;)Lcom/google/android/gms/common/api/PendingResult;", "GetLoadByIds_Lcom_google_android_gms_common_api_GoogleApiClient_ZarrayLjava_lang_String_Handler:Android.Gms.Games.Event.IEventsInvoker, Xamarin.GooglePlayServices.Games")]
		global::Android.Gms.Common.Apis.PendingResult LoadByIds (global::Android.Gms.Common.Apis.GoogleApiClient p0, bool p1, params string[]? p2);
	}
}
