using Android.Runtime;
using Android.OS;

namespace Soulcraft.Billing
{
	/// <summary>
	/// Market billing service.
	/// </summary>
	public interface IMarketBillingService : IInterface
	{
		/// <summary>
		/// Requests and replies are both passed as Android Bundles.
		/// </summary>
		Bundle SendBillingRequest(Bundle bundle);
	}
}
