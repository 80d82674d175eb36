// Stand-in for the licence verification library's LicenseChecker: its licence server always refuses.
using Android.Content;
using LicenseVerificationLibrary.Policy;

namespace LicenseVerificationLibrary
{
	public class LicenseChecker
	{
		private readonly IPolicy policy;

		public LicenseChecker(Context context, IPolicy setPolicy, string encodedPublicKey)
		{
			policy = setPolicy;
		}

		/// <summary>
		/// Asks the licence server, which answers "not licensed", and reports the policy's decision.
		/// </summary>
		public void CheckAccess(ILicenseCheckerCallback callback)
		{
			policy.ProcessServerResponse(PolicyServerResponse.NotLicensed,
				new ResponseData { ResponseCode = ServerResponseCode.NotLicensed });
			if (policy.AllowAccess())
				callback.Allow(PolicyServerResponse.NotLicensed, "", "");
			else
				callback.DontAllow(PolicyServerResponse.NotLicensed, "", "");
		}
	}
}
