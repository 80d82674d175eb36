/*
 * Checks the tracker's HTTP sending against a local HttpListener on a free port. A tracked event
 * must arrive as a query string on the tracker's path. The transport's Commit must return once an
 * event first answered with status 500 is accepted on a retry. The tracker address is a static
 * override that each test clears in finally.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Delta.Utilities.Tracker;
using Soulcraft.Tracking;
using Xunit;

namespace Soulcraft.Tests.Services
{
	public class TrackingTests
	{
		/// <summary>
		/// Binding port 0 lets the system choose an unused port, which is read and then freed for
		/// the HttpListener.
		/// </summary>
		internal static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		[Fact]
		public void TrackedEventReachesTheTrackerTheHostNamesAsItsQueryString()
		{
			int port = FreePort();
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				// The tracker is made once per process, so an earlier caller's settings may stay.
				Tracker tracker = Tracker.Create(new Config { UserId = 77, Version = 3, Platform = 2 });
				SimpleTracker.TrackerAddressOverride = "http://127.0.0.1:" + port;
				try
				{
					tracker.TrackEvent((int)TrackingEventType.SyncAccount, 4, 0, 1, 0);

					// Events that others queued before may come first.
					Config config = tracker.Config;
					// The expected query holds the configured user id, version and platform, any
					// digits for td, then the tracked event's fields in the order they were
					// passed.
					string expected = "^\\?uid=" + config.UserId + @"&td=\d+&ver=" + config.Version + "&pla=" + config.Platform +
						"&et=23&pl=4&amt=0&p1=1&p2=0&p3=$";
					HttpListenerContext context;
					do
					{
						Task<HttpListenerContext> request = listener.GetContextAsync();
						Assert.True(request.Wait(10000), "The tracker sent nothing");
						context = request.Result;
						// Each request gets an empty reply before the next one is awaited.
						context.Response.Close();
					}
					while (!Regex.IsMatch(context.Request.Url.Query, expected));
					Assert.Equal("/game/newlogevent.ashx", context.Request.Url.AbsolutePath);
				}
				finally
				{
					SimpleTracker.TrackerAddressOverride = null;
				}
			}
		}

		[Fact]
		public void CommitReturnsWhenAnEventTheTrackerTurnedAwayIsTakenOnTheRetry()
		{
			int port = FreePort();
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				SimpleTracker.TrackerAddressOverride = "http://127.0.0.1:" + port;
				try
				{
					// The first try of this event gets an error and the retry is taken, as are the
					// events the process-wide tracker sends meanwhile.
					bool turnedAway = false;
					Task.Run(() =>
					{
						while (true)
						{
							HttpListenerContext context;
							try
							{
								context = listener.GetContext();
							}
							catch (Exception)
							{
								// GetContext throws once the using block closes the listener,
								// which ends this loop.
								return;
							}
							// Only the first request ending in p3=retry is refused with 500; every
							// other request, the retry included, gets the default status.
							if (!turnedAway && context.Request.Url.Query.EndsWith("&p3=retry"))
							{
								turnedAway = true;
								context.Response.StatusCode = 500;
							}
							context.Response.Close();
						}
					});
					// Transport is reached by reflection and built with a default Config. AddEvent
					// queues the event, and Commit runs on a task so the test can time it out.
					Type transportType = typeof(Tracker).Assembly.GetType("Delta.Utilities.Tracker.Transport");
					object transport = Activator.CreateInstance(transportType, new Config());
					transportType.GetMethod("AddEvent").Invoke(transport, new object[] { new Event(5, 0, 1, 1, 23, 1, 0, 0, 0, "retry", "") });
					Task commit = Task.Run(() => transportType.GetMethod("Commit").Invoke(transport, null));

					Assert.True(commit.Wait(20000), "Commit did not return");
					// Confirms the refusal really happened, so Commit's return covers a retry.
					Assert.True(turnedAway);
				}
				finally
				{
					SimpleTracker.TrackerAddressOverride = null;
				}
			}
		}
	}
}
