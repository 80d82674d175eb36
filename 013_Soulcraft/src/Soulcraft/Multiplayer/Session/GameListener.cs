/*
 * Answers UDP broadcast discovery queries. StartListening binds a broadcast-enabled socket and
 * starts an asynchronous receive. When a datagram begins with the query bytes, the listener
 * replies to the sender's address on a separate port. The reply holds the result bytes followed by
 * the fully serialized local game data. Each receive callback starts the next receive, so
 * listening goes on until Dispose closes the socket. Socket errors are swallowed throughout.
 */
using Delta.Utilities.Helpers;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Soulcraft.Multiplayer.Session
{
    public class GameListener
    {
        /// <summary>
        /// Size of the single shared receive buffer in bytes: 1152 * 10 = 11520.
        /// </summary>
        public const int ReceiveBufferSize = 1152 * 10;

        private readonly byte[] broadcastQueryBytes;
        private readonly byte[] broadcastResultBytes;

        private int broadcastListenPort;
        private int responseDestinationPort;
        private GameData localData;
        private byte[] receiveBuffer;
        private Socket listenSocket;

        public GameListener(byte[] broadcastQueryBytes, byte[] broadcastResultBytes,
            int broadcastListenPort, int responseDestinationPort, GameData localData)
        {
            this.broadcastQueryBytes = broadcastQueryBytes;
            this.broadcastResultBytes = broadcastResultBytes;
            this.broadcastListenPort = broadcastListenPort;
            this.responseDestinationPort = responseDestinationPort;
            this.localData = localData;

            receiveBuffer = new byte[ReceiveBufferSize];
        }
        //-------------------------------------
        public void StartListening()
        {
            listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            listenSocket.EnableBroadcast = true;
            // Binding to IPAddress.Any lets broadcasts on every local interface reach this socket.
            listenSocket.Bind(new IPEndPoint(IPAddress.Any, broadcastListenPort));

            SetupReceiveCallback();
        }
        //-------------------------------------
        private void SetupReceiveCallback()
        {
            try
            {
                // This endpoint is a placeholder that the socket fills with the sender's address.
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

                listenSocket.BeginReceiveFrom(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None,
                    ref ep, ReceiveCallback, listenSocket);
            }
            catch (Exception)
            {
            }
        }
        //-------------------------------------
        private void ReceiveCallback(IAsyncResult result)
        {
            Socket socket = (Socket)result.AsyncState;
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                int len = socket.EndReceiveFrom(result, ref ep);

                // Only the first broadcastQueryBytes.Length bytes of the buffer are compared, so
                // any datagram that starts with the query matches, whatever follows it.
                if (ArrayHelper.Equals(broadcastQueryBytes, 0, receiveBuffer, 0, broadcastQueryBytes.Length))
                {
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(memoryStream);

                    writer.Write(broadcastResultBytes, 0, broadcastResultBytes.Length);
                    localData.WriteToStream(writer, ReadWriteMode.Full);
                    writer.Flush();

                    try
                    {
                        // The reply goes to the querying host's address but on
                        // responseDestinationPort, not on the port the query came from.
                        EndPoint destinationEndpoint = new IPEndPoint(((IPEndPoint)ep).Address, responseDestinationPort);
                        // GetBuffer returns the whole underlying array, so only
                        // memoryStream.Length bytes are sent, which is exactly what the writer
                        // produced.
                        listenSocket.BeginSendTo(memoryStream.GetBuffer(), 0, (int)memoryStream.Length, SocketFlags.None,
                            destinationEndpoint, SendCallback, listenSocket);
                    }
                    catch
                    {
                    }

                    memoryStream.Close();
                }
            }
            catch
            {
            }

            // The next receive is started after every datagram, whether it was handled or failed.
            // This keeps one receive pending and the shared buffer in use by one receive at a
            // time.
            SetupReceiveCallback();
        }
        //-------------------------------------
        private void SendCallback(IAsyncResult result)
        {
            Socket socket = (Socket)result.AsyncState;

            try
            {
                // Completing the send releases the asynchronous operation. The byte count is not
                // checked.
                int sent = socket.EndSendTo(result);
            }
            catch
            {
            }
        }
        //-------------------------------------
        public void Dispose()
        {
            // Errors from Shutdown and Close are ignored. Clearing the field afterwards makes a
            // second Dispose call do nothing.
            if (listenSocket != null)
            {
                try
                {
                    listenSocket.Shutdown(SocketShutdown.Both);
                    listenSocket.Close();
                }
                catch
                {
                }
            }
            listenSocket = null;
        }
        //-------------------------------------
    }
}
