using AdColonyDelta;
using Com.Privato.Adcolony;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Shows AdColony video ads. The listener hears when an ad starts and when the attempt ends,
	/// also at once when no ad is ready.
	/// </summary>
	public static class AdColonyHelper
	{
		public static void Show(IAdColonyAdListener listener)
		{
			AdColonyV4VCAd ad = new AdColonyV4VCAd();
			if (ad.IsReady)
			{
				ad.WithListener(listener);
				ad.Show();
			}
			else
			{
				listener.OnAdColonyAdAttemptFinished(ad);
			}
		}
	}
}
