/*
 * Lets a test act as the server for one client connection by reading each client message and
 * writing replies in the same framing. The socket is accepted on the first Receive, so Send works
 * only after a Receive.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Delta.Utilities.Helpers.Networking;
using Xunit;

namespace Soulcraft.Tests.Libraries
{
	/// <summary>
	/// A server on 127.0.0.1 for one client, speaking the message format of the networking base:
	/// the type byte, the payload length as a 32-bit little-endian integer, then the payload.
	/// </summary>
	public sealed class LoopbackServer : IDisposable
	{
		private readonly TcpListener listener;
		/// <summary>
		/// Null until the first Receive accepts the connection.
		/// </summary>
		private Socket client;
		private NetworkStream stream;

		public LoopbackServer(int port)
		{
			// Set in the constructor, before the test creates its client.
			Client.ServerAddressOverride = "127.0.0.1";
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
		}

		public BinaryReader Receive(byte expectedMessageType)
		{
			if (stream == null)
			{
				Task<Socket> accept = listener.AcceptSocketAsync();
				// A client that never connects fails the test after ten seconds instead of
				// blocking it.
				Assert.True(accept.Wait(10000), "The client did not connect");
				client = accept.Result;
				client.ReceiveTimeout = 10000;
				stream = new NetworkStream(client);
			}
			// leaveOpen keeps the network stream open if this reader is disposed.
			BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true);
			byte messageType = reader.ReadByte();
			// The type byte and the length prefix are read first; the length says how many payload
			// bytes follow.
			byte[] payload = reader.ReadBytes(reader.ReadInt32());
			Assert.Equal(expectedMessageType, messageType);
			// The caller gets a reader over the payload alone, so it cannot read into the next
			// message.
			return new BinaryReader(new MemoryStream(payload));
		}

		public void Send(byte messageType, Action<BinaryWriter> writePayload)
		{
			// The payload is written to memory first, because its length has to be sent ahead of
			// it.
			MemoryStream payload = new MemoryStream();
			BinaryWriter payloadWriter = new BinaryWriter(payload);
			writePayload(payloadWriter);
			payloadWriter.Flush();
			BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true);
			writer.Write(messageType);
			writer.Write((int)payload.Length);
			writer.Write(payload.ToArray());
			writer.Flush();
		}

		public void Dispose()
		{
			stream?.Dispose();
			client?.Dispose();
			listener.Stop();
		}
	}
}
