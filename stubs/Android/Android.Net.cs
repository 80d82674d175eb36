// Stands in for the Android host: android.net, answering from this machine's network.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		Wimax = 6,
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(bool isConnected)
		{
			IsConnected = isConnected;
		}

		public bool IsConnected { get; }
	}

	/// <summary>
	/// Tells whether the device is online. This machine's own network counts as the Wi-Fi
	/// connection, its loopback too, where the host points the game's servers; there is no mobile
	/// or WiMAX network.
	/// </summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		private static bool Online
		{
			get { return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up); }
		}

		public NetworkInfo ActiveNetworkInfo { get { return Online ? new NetworkInfo(true) : null; } }

		public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
		{
			return new NetworkInfo(networkType == ConnectivityType.Wifi && Online);
		}
	}

	public sealed class Uri : Java.Lang.Object
	{
		private readonly string uriString;

		private Uri(string uriString)
		{
			this.uriString = uriString;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return uriString;
		}
	}
}

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		public WifiLock CreateWifiLock(string tag)
		{
			return new WifiLock();
		}

		public class WifiLock : Java.Lang.Object
		{
			public void Acquire()
			{
			}

			public void Release()
			{
			}
		}
	}
}
