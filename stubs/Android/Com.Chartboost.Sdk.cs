// Stands in for the Android host: the Chartboost ad SDK, which never has an ad to show.
namespace Com.Chartboost.Sdk
{
	public static class Chartboost
	{
		public static bool IsAnyViewVisible { get { return false; } }

		public static bool HasInterstitial(string location) { return false; }

		public static void CacheInterstitial(string location) { }

		public static void ShowInterstitial(string location) { }
	}
}
