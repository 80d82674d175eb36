/*
 * Holds the server, news and website endpoint settings and timeout values. Answers connectivity
 * questions by asking Android's connectivity service through the current activity context. Both
 * connectivity checks report offline when the service or the queried network info is unavailable.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

using Android.Net;
using Delta.Platforms.MonoDroid;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for handling the network.
	/// </summary>
	public class NetworkHelper
	{
		// Public
		/// <summary>
		/// IP adress of the Soulcraft server.
		/// </summary>
		public static readonly string SoulcraftServerAdress = "server1.game-host.example";
		/// <summary>
		/// Port of the Soulcraft server.
		/// </summary>
		public static readonly int SoulcraftServerPort = 5041;
		/// <summary>
		/// Url of the Soulcraft news.
		/// </summary>
		public static string SoulcraftNewsHttpUrl = "http://news-storage.example/news/NewsAndroid.xml";

		#region Timeouts Padding
		/// <summary>
		/// The timeout values are plain integers with no unit stated, and nothing in this class
		/// reads them.
		/// </summary>
		public static int DefaultTimeout = 12;
		public static int DefaultLongTimeout = 18;
		#endregion
		#region Timeouts Server
		public static long IdleTimeoutMS = 30000;
		#endregion
		
		#region Website
		public static string SoulcraftWebsiteAdress = "http://www.game-site.example/";
		#endregion


		/// <summary>
		/// Pings an adress. Always reports success.
		/// </summary>
		/// <param name="address">Network adress.</param>
		/// <returns>True.</returns>
		public static bool Ping(string address)
		{
			return true;
		}

		/// <summary>
		/// Pings the Soulcraft server.
		/// </summary>
		/// <returns>True = success.</returns>
		public static bool PingServer()
		{
			return Ping(SoulcraftServerAdress);
		}

		/// <summary>
		/// Determines if a fast internet connection is possible.
		/// </summary>
		/// <returns>True = fast connection.</returns>
		public static bool IsOnlineFastConnection()
		{
			NetworkInfo wifiInfo = null;
			NetworkInfo mobileInfo = null;

			// The "connectivity" system service is cast to ConnectivityManager. If it is null,
			// both infos stay null and the method returns false.
			var connectivityManager = (ConnectivityManager)MonoDroidActivity.CurrentContext.GetSystemService("connectivity");
			if(connectivityManager != null)
			{
				wifiInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
				// Only the Wifi and Wimax network types are queried. The result is true when
				// either one reports IsConnected.
				mobileInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wimax);
			}

			return (wifiInfo != null && wifiInfo.IsConnected == true) || (mobileInfo != null && mobileInfo.IsConnected == true);
		}

		/// <summary>
		/// Determines if there is a network conntection.
		/// </summary>
		/// <returns>True = connection.</returns>
		public static bool IsOnline()
		{
			NetworkInfo networkInfo = null;

			var connectivityManager = (ConnectivityManager)MonoDroidActivity.CurrentContext.GetSystemService("connectivity");
			if(connectivityManager != null)
			{
				// ActiveNetworkInfo describes the current default network of any type, so any
				// connected network makes the result true.
				networkInfo = connectivityManager.ActiveNetworkInfo;
			}

			return (networkInfo != null && networkInfo.IsConnected == true);
		}
	}
}
