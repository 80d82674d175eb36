/*
 * Checks the LAN multiplayer path over real sockets on the local machine. A host session
 * advertises a game and a finder discovers it by broadcast. A client of the same version joins
 * while one of another version is not listed, and a custom event travels from client to host and
 * back. A second test checks that a server can be made and disposed while its port is held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Multiplayer.Session;
using SoulcraftVersionInfo;
using Xunit;

namespace Soulcraft.Tests.Services
{
	public class GreetingEvent : BaseNetworkEvent
	{
		/// <summary>
		/// Static, so events run by either session end up in one list the test reads.
		/// </summary>
		public static readonly List<GreetingEvent> Executed = new List<GreetingEvent>();

		public string Text;

		public override void Execute()
		{
			lock (Executed)
				Executed.Add(this);
		}

		/// <summary>
		/// Writes only the text; ReadFromStream must read the same fields in the same order.
		/// </summary>
		public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			writer.Write(Text);
		}

		public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			Text = reader.ReadString();
		}
	}

	[Collection("Library clients")]
	public class MultiplayerTests
	{
		/// <summary>
		/// Ticks each given session every 10 ms until the condition holds or 10 seconds pass. It
		/// then returns the condition's last value, so a timeout shows as false.
		/// </summary>
		private static bool TickUntil(Func<bool> done, params MultiplayerSystem[] sessions)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (!done() && DateTime.UtcNow < end)
			{
				foreach (MultiplayerSystem session in sessions)
					session.Tick();
				Thread.Sleep(10);
			}
			return done();
		}

		[Fact]
		public void LanGameIsFoundJoinedAndCarriesEventsBothWays()
		{
			int version = VersionHelper.ToShortInt(SoulcraftVersion.CurrentVersion);
			MultiplayerSystem host = new MultiplayerSystem(MultiplayerMode.Host, new GameData(version, new byte[4], "Arena"));
			MultiplayerSystem stranger = null, client = null;
			GameFinder finder = new GameFinder(MultiplayerSystem.BroadcastQueryBytes, MultiplayerSystem.BroadcastResultBytes,
				MultiplayerSystem.BroadcastListenPort, MultiplayerSystem.BroadcastResponsePort);
			try
			{
				host.ReadyForClientConnections();
				// Queries go to the loopback address so the finder reaches the host on this
				// machine. The setting is static, so finally restores the broadcast address.
				GameFinder.BroadcastAddress = IPAddress.Loopback;
				ManualResetEventSlim queried = new ManualResetEventSlim();
				finder.QueryServers(queried.Set, 1000);
				Assert.True(queried.Wait(5000));
				GameData game = Assert.Single(finder.GetGameList());
				Assert.Equal("Arena", game.GameName);

				// Another version is turned away; the same version joins.
				stranger = new MultiplayerSystem(MultiplayerMode.Client, new GameData(version + 1, game.RemoteIp, "Stranger"));
				client = new MultiplayerSystem(MultiplayerMode.Client, new GameData(version, game.RemoteIp, "Guest"));
				Assert.True(TickUntil(() => host.GetClientList().Count == 1, host));
				// Waits past the guest's join so that a late join by the stranger would show up as
				// a second client.
				Thread.Sleep(200);
				Assert.Equal("Guest", Assert.Single(host.GetClientList()).Username);

				client.EventManager.AddSendEvent(new GreetingEvent { Text = "hello" });
				Assert.True(TickUntil(() => GreetingEvent.Executed.Count == 1, client, host));
				// Run on the host, the event carries the client it came from.
				Assert.Equal("Guest", GreetingEvent.Executed[0].Client.Username);
				host.EventManager.AddSendEvent(new GreetingEvent { Text = "welcome" });
				Assert.True(TickUntil(() => GreetingEvent.Executed.Count == 2, host, client));
				Assert.Equal("welcome", GreetingEvent.Executed[1].Text);
			}
			finally
			{
				GameFinder.BroadcastAddress = IPAddress.Broadcast;
				finder.Dispose();
				stranger?.Dispose();
				client?.Dispose();
				host.Dispose();
			}
		}

		private class QuietServer : BaseServer
		{
			public QuietServer() : base(MultiplayerSystem.SessionPort, 1) { }

			protected override void OnMessageReceived(ClientData client, byte messageType, BinaryReader data) { }
		}

		[Fact]
		public void AServerWhosePortIsTakenKeepsTheGameRunning()
		{
			// Holds the session port so the server cannot listen on it. The test passes if
			// building and disposing the server throws nothing.
			TcpListener taken = new TcpListener(IPAddress.Any, MultiplayerSystem.SessionPort);
			taken.Start();
			try
			{
				using (new QuietServer())
				{
					Thread.Sleep(200);
				}
			}
			finally
			{
				taken.Stop();
			}
		}
	}
}
