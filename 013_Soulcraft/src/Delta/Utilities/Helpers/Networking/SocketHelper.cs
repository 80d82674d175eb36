/*
 * Frames TCP messages as a type byte, a four-byte little-endian payload length and then the
 * payload; sending is synchronous, while receiving runs as an asynchronous loop for each client.
 * SetupReceiveCallback starts a read into the client's buffer. OnReceivedDataAsyncCallback joins
 * those bytes with any partial message kept from the last read, hands every complete message to
 * the client, stores what is left and then starts the next read. The client's rememberLastData is
 * the state carried from one callback to the next. Failures are logged, not thrown.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;

namespace Delta.Utilities.Helpers.Networking
{
    /// <summary>
    /// TCP messages as used by Client, ClientData and BaseServer. Each message is its type byte,
    /// the payload length as a 32-bit little-endian integer and then the payload.
    /// </summary>
    public static class SocketHelper
    {
        /// <summary>
        /// One type byte plus four length bytes come before every payload.
        /// </summary>
        public const int MessageHeaderLength = 5;

        /// <summary>
        /// Returns the connected socket, or null when the server cannot be reached.
        /// </summary>
        public static Socket ConnectTcpSocket(string serverAddress, int serverPort)
        {
            // On failure the socket is closed so it is not left open, and null is returned, so
            // callers must check for null.
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(serverAddress, serverPort);
                return socket;
            }
            catch (Exception ex)
            {
                socket.Close();
                Log.Warning("Failed to connect to " + serverAddress + ":" + serverPort + ": " + ex.Message, false);
                return null;
            }
        }

        public static void SendMessageBytes(Socket socket, byte messageType, byte[] data)
        {
            // Without a connected socket nothing is sent, and the caller learns of it only through
            // the log.
            if (socket == null || !socket.Connected)
            {
                Log.Warning("Unable to send message " + messageType + " because the socket is not connected", false);
                return;
            }

            // A null payload is sent as a header with length zero. For example, type 7 with a
            // 3-byte payload gives 8 bytes: 07, then 03 00 00 00, then the payload.
            int dataLength = data != null ? data.Length : 0;
            byte[] message = new byte[MessageHeaderLength + dataLength];
            message[0] = messageType;
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(message, 1, 4), dataLength);
            if (dataLength > 0)
            {
                Buffer.BlockCopy(data, 0, message, MessageHeaderLength, dataLength);
            }

            try
            {
                // The whole frame is built first and passed in a single Send call; an exception is
                // logged and not rethrown.
                socket.Send(message);
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to send message " + messageType + ": " + ex.Message, false);
            }
        }

        public static void SetupReceiveCallback(Socket socket, byte[] buffer, AsyncCallback callback, ClientData client)
        {
            try
            {
                // The client is passed as the async state, because OnReceivedDataAsyncCallback
                // casts AsyncState back to ClientData.
                socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, callback, client);
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to receive from " + client + ": " + ex.Message, false);
            }
        }

        /// <summary>
        /// Hands each complete message to the client. The bytes of a message that has not fully
        /// arrived are kept in rememberLastData until the rest comes in; a connection closed by the
        /// other side disposes the client.
        /// </summary>
        public static void OnReceivedDataAsyncCallback(IAsyncResult ar)
        {
            ClientData client = (ClientData)ar.AsyncState;
            Socket socket = client.Socket;
            if (socket == null)
            {
                return;
            }

            int receivedLength;
            try
            {
                // An exception from EndReceive counts as a closed connection.
                receivedLength = socket.EndReceive(ar);
            }
            catch (Exception)
            {
                receivedLength = 0;
            }
            // Zero bytes means the other side closed the connection. The client is disposed and no
            // new read is started, which ends the loop.
            if (receivedLength <= 0)
            {
                client.Dispose();
                return;
            }

            // Leftover bytes come first, then the new ones. For example, 3 remembered bytes and 10
            // received bytes give a 13-byte array.
            int rememberedLength = client.rememberLastData != null ? client.rememberLastData.Length : 0;
            byte[] data = new byte[rememberedLength + receivedLength];
            if (rememberedLength > 0)
            {
                Buffer.BlockCopy(client.rememberLastData, 0, data, 0, rememberedLength);
            }
            Buffer.BlockCopy(client.clientBufferData, 0, data, rememberedLength, receivedLength);

            int offset = 0;
            // The loop needs a full header. Fewer than five bytes at the end are kept as leftover
            // for the next read.
            while (data.Length - offset >= MessageHeaderLength)
            {
                byte messageType = data[offset];
                int messageLength = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(data, offset + 1, 4));
                int availableLength = data.Length - offset - MessageHeaderLength;
                // The payload is not complete yet, so progress is reported and parsing stops. For
                // example, 40 of 100 bytes gives 0.4. Here messageLength is above availableLength,
                // which is never negative, so the division cannot be by zero.
                if (availableLength < messageLength)
                {
                    client.OnPreCheckMessage(messageType, availableLength / (float)messageLength);
                    break;
                }

                // Types at or above maxNumOfMessageTypes are logged and skipped. The offset still
                // moves past their payload, so the next header is read from the right place.
                if (messageType >= client.maxNumOfMessageTypes)
                {
                    Log.Warning("Invalid message type " + messageType + " received from " + client, false);
                }
                else
                {
                    // The reader covers only this message's payload. A handler that reads too far
                    // hits the end of the stream, and that exception is caught and logged like any
                    // other.
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(data, offset + MessageHeaderLength, messageLength)))
                    {
                        try
                        {
                            client.OnMessageReceived(messageType, reader);
                        }
                        catch (Exception ex)
                        {
                            Log.Warning("Failed to handle message " + messageType + " from " + client + ": " + ex, false);
                        }
                    }
                }
                // Moves to the next header. A zero-length message still takes up five bytes.
                offset += MessageHeaderLength + messageLength;
            }

            // Cleared first, so a buffer that was used up completely leaves no old leftover
            // behind.
            client.rememberLastData = null;
            if (offset < data.Length)
            {
                client.rememberLastData = new byte[data.Length - offset];
                Buffer.BlockCopy(data, offset, client.rememberLastData, 0, client.rememberLastData.Length);
            }

            // The next read starts only after this one has been fully processed, so callbacks for
            // one client do not overlap.
            SetupReceiveCallback(socket, client.clientBufferData, OnReceivedDataAsyncCallback, client);
        }

        /// <summary>
        /// Text for log lines: the remote endpoint, "not connected" for no socket or no endpoint,
        /// and "closed" once the socket has been disposed.
        /// </summary>
        public static string WriteClientInfo(Socket socket)
        {
            if (socket == null)
            {
                return "not connected";
            }
            try
            {
                return socket.RemoteEndPoint != null ? socket.RemoteEndPoint.ToString() : "not connected";
            }
            catch (ObjectDisposedException)
            {
                return "closed";
            }
        }
    }
}
