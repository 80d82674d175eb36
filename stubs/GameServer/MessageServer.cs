// Stands in for the networking that the login and friend servers share: messages framed as the game's networking base frames them, served on this machine only.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Accepts any number of clients on 127.0.0.1 and hands each of their messages, the type byte
	/// and the payload, to Handle, one at a time over the accounts of the game server.
	/// </summary>
	public abstract class MessageServer : IDisposable
	{
		/// <summary>
		/// One client's connection: its answers go to Writer, and the user it signed in as, 0
		/// before that.
		/// </summary>
		protected class Connection
		{
			public BinaryWriter Writer;
			public long UserId;
		}

		private readonly TcpListener listener;

		protected SoulcraftServer Accounts { get; }

		protected MessageServer(SoulcraftServer accounts, int port)
		{
			Accounts = accounts;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true, Name = GetType().Name }.Start();
		}

		public void Dispose()
		{
			listener.Stop();
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					Socket socket = listener.AcceptSocket();
					new Thread(() => Serve(socket)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(Socket socket)
		{
			using (NetworkStream stream = new NetworkStream(socket, true))
			{
				BinaryReader reader = new BinaryReader(stream);
				Connection connection = new Connection { Writer = new BinaryWriter(stream) };
				try
				{
					while (true)
					{
						byte messageType = reader.ReadByte();
						BinaryReader data = new BinaryReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32())));
						lock (Accounts.accounts)
						{
							Handle(connection, messageType, data);
						}
					}
				}
				catch (IOException)
				{
				}
			}
		}

		protected abstract void Handle(Connection connection, byte messageType, BinaryReader data);

		protected static void Send(Connection connection, byte messageType, Action<BinaryWriter> write)
		{
			MemoryStream payload = new MemoryStream();
			BinaryWriter payloadWriter = new BinaryWriter(payload);
			write(payloadWriter);
			payloadWriter.Flush();
			connection.Writer.Write(messageType);
			connection.Writer.Write((int)payload.Length);
			connection.Writer.Write(payload.ToArray());
			connection.Writer.Flush();
		}
	}
}
