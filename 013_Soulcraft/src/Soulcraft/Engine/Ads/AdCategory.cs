using Delta.Utilities;

namespace Soulcraft.Engine.Ads
{
    /// <summary>
    /// Specifies different categories of ads.
    /// </summary>
    public enum AdCategory
    {
        /// <summary>
        /// Interstitial video. Non-Blocking.
        /// </summary>
        AdmobInterstitial = 1,
        /// <summary>
        /// Banner video. Blocking.
        /// </summary>
        AdmobBanner = 2
    }
}
