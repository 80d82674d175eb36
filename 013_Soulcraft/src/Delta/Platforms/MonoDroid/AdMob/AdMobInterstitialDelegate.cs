/*
 * Declares a parameterless void callback type for AdMob interstitial events.
 */
namespace Delta.Platforms.MonoDroid.AdMob
{
    public delegate void AdMobInterstitialDelegate();
}
