// Stand-in for the licence verification library's ResponseData: the licence server's answer.
namespace LicenseVerificationLibrary.Policy
{
	public class ResponseData
	{
		public ServerResponseCode ResponseCode;
	}
}
