using Com.Chartboost.Sdk;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Shows Chartboost interstitials. While one is on screen the app is paused once; when it is
	/// gone the app goes on. Results: 0 pending, 1 pause the app, 2 continue the app.
	/// </summary>
	public static class ChartboostHelper
	{
		private const string Location = "Default";
		private const int ResultPending = 0;
		private const int ResultPauseApp = 1;
		private const int ResultContinueApp = 2;

		private static bool appPaused;

		/// <summary>
		/// True when an ad was cached and is shown now; otherwise one is cached for next time.
		/// </summary>
		public static bool ShowAd()
		{
			if (!Chartboost.HasInterstitial(Location))
			{
				Chartboost.CacheInterstitial(Location);
				return false;
			}

			appPaused = false;
			Chartboost.ShowInterstitial(Location);
			return true;
		}

		public static int PollAdResult()
		{
			if (Chartboost.IsAnyViewVisible)
			{
				if (appPaused)
				{
					return ResultPending;
				}
				appPaused = true;
				return ResultPauseApp;
			}
			return ResultContinueApp;
		}
	}
}
