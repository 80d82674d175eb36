// Stand-in for the licence verification library's ApkExpansionPolicy: allows access only after a "licensed" answer.
using Android.Content;
using LicenseVerificationLibrary.Obfuscator;

namespace LicenseVerificationLibrary.Policy
{
	public class ApkExpansionPolicy : IPolicy
	{
		private PolicyServerResponse lastResponse = PolicyServerResponse.Retry;

		public ApkExpansionPolicy(Context context, IObfuscator obfuscator)
		{
		}

		public void ResetPolicy()
		{
			lastResponse = PolicyServerResponse.Retry;
		}

		public bool AllowAccess()
		{
			return lastResponse == PolicyServerResponse.Licensed;
		}

		public void ProcessServerResponse(PolicyServerResponse response, ResponseData rawData)
		{
			lastResponse = response;
		}
	}
}
