using System.Net.Sockets;
using Obledex.Utilities.Helpers;
using Obledex.Utilities.Helpers.Networking;

namespace Obledex.Utilities.Authentication
{
	public static class LoginHelper
	{
		public static class Tests
		{
			public static void ApiDesignTest()
			{

			}
		}
	}
}
