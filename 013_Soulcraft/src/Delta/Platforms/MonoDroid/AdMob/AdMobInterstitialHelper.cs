using Android.App;

namespace Delta.Platforms.MonoDroid.AdMob
{
	/// <summary>
	/// Full screen AdMob ads of the activity, shown from the given ad unit.
	/// </summary>
	internal static class AdMobInterstitialHelper
	{
		public static Activity Activity { get; private set; }

		public static string AdUnitId { get; private set; }

		public static void Create(Activity setActivity, string setAdUnitId)
		{
			Activity = setActivity;
			AdUnitId = setAdUnitId;
		}
	}
}
