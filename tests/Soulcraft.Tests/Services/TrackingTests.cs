using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Delta.Utilities.Tracker;
using Soulcraft.Tracking;
using Xunit;

namespace Soulcraft.Tests.Services
{
	public class TrackingTests
	{
		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		[Fact]
		public void TrackedEventReachesTheTrackerAsItsQueryString()
		{
			int port = FreePort();
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				// The tracker is made once per process, so an earlier caller's settings may stay.
				Tracker tracker = Tracker.Create(new Config { UserId = 77, Version = 3, Platform = 2 });
				tracker.Config.TrackerUrl = "http://127.0.0.1:" + port + "/game/newlogevent.ashx?";

				tracker.TrackEvent((int)TrackingEventType.SyncAccount, 4, 0, 1, 0);

				Task<HttpListenerContext> request = listener.GetContextAsync();
				Assert.True(request.Wait(10000), "The tracker sent nothing");
				HttpListenerContext context = request.Result;
				context.Response.Close();
				Assert.Equal("/game/newlogevent.ashx", context.Request.Url.AbsolutePath);
				Config config = tracker.Config;
				Assert.Matches(@"^\?uid=" + config.UserId + @"&td=\d+&ver=" + config.Version + "&pla=" + config.Platform +
					"&et=23&pl=4&amt=0&p1=1&p2=0&p3=$", context.Request.Url.Query);
			}
		}
	}
}
