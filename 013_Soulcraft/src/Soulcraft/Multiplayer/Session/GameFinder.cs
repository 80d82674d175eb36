using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Delta.Utilities.Helpers;

namespace Soulcraft.Multiplayer.Session
{
    /// <summary>
    /// Finds the games hosted in the LAN: it broadcasts the query marker to the listen port of the
    /// GameListeners and collects their answers, the result marker followed by the game data, on
    /// the response port.
    /// </summary>
    public class GameFinder
    {
        /// <summary>
        /// Where queries go: the LAN's broadcast address, or for example 127.0.0.1 to find only the
        /// games on this machine.
        /// </summary>
        public static IPAddress BroadcastAddress = IPAddress.Broadcast;

        private readonly byte[] broadcastQueryBytes;
        private readonly byte[] broadcastResultBytes;
        private readonly int broadcastPort;
        private readonly int responsePort;
        private readonly List<GameData> gameList;
        private Socket socket;

        public GameFinder(byte[] broadcastQueryBytes, byte[] broadcastResultBytes, int broadcastPort, int responsePort)
        {
            this.broadcastQueryBytes = broadcastQueryBytes;
            this.broadcastResultBytes = broadcastResultBytes;
            this.broadcastPort = broadcastPort;
            this.responsePort = responsePort;
            this.gameList = new List<GameData>();
        }

        /// <summary>
        /// Sends the query and gathers answers for waitTimeMs on a background thread, then calls
        /// queryFinished; GetGameList holds the games found by this query.
        /// </summary>
        public void QueryServers(QueryFinishedDelegate queryFinished, int waitTimeMs)
        {
            ThreadHelper.Start(() =>
            {
                List<GameData> found = new List<GameData>();
                try
                {
                    this.Open();
                    this.socket.SendTo(this.broadcastQueryBytes, new IPEndPoint(BroadcastAddress, this.broadcastPort));
                    byte[] buffer = new byte[GameListener.ReceiveBufferSize];
                    DateTime endTime = DateTime.UtcNow.AddMilliseconds(waitTimeMs);
                    while (DateTime.UtcNow < endTime)
                    {
                        this.socket.ReceiveTimeout = Math.Max(1, (int)(endTime - DateTime.UtcNow).TotalMilliseconds);
                        EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                        int length;
                        try
                        {
                            length = this.socket.ReceiveFrom(buffer, ref sender);
                        }
                        catch (SocketException)
                        {
                            continue;
                        }
                        GameData game = this.ReadAnswer(buffer, length, (IPEndPoint)sender);
                        if (game != null && !found.Contains(game))
                        {
                            found.Add(game);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning("Game query failed: " + ex.Message, false);
                }

                lock (this.gameList)
                {
                    this.gameList.Clear();
                    this.gameList.AddRange(found);
                }
                if (queryFinished != null)
                {
                    queryFinished();
                }
            });
        }

        public List<GameData> GetGameList()
        {
            lock (this.gameList)
            {
                return new List<GameData>(this.gameList);
            }
        }

        public void Dispose()
        {
            if (this.socket != null)
            {
                this.socket.Close();
                this.socket = null;
            }
        }

        private void Open()
        {
            if (this.socket == null)
            {
                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this.socket.EnableBroadcast = true;
                this.socket.Bind(new IPEndPoint(IPAddress.Any, this.responsePort));
            }
        }

        /// <summary>
        /// The game data of an answer, which must start with the result marker; null otherwise.
        /// </summary>
        private GameData ReadAnswer(byte[] buffer, int length, IPEndPoint sender)
        {
            if (length < this.broadcastResultBytes.Length ||
                !ArrayHelper.Equals(this.broadcastResultBytes, 0, buffer, 0, this.broadcastResultBytes.Length))
            {
                return null;
            }

            try
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(buffer, this.broadcastResultBytes.Length,
                    length - this.broadcastResultBytes.Length));
                GameData game = new GameData();
                game.ReadFromStream(reader, ReadWriteMode.Full);
                game.RemoteIp = sender.Address.GetAddressBytes();
                return game;
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }
    }
}
