/*
 * Holds only an empty Tests.ApiDesignTest method, which performs no work.
 */
using System.Net.Sockets;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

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
