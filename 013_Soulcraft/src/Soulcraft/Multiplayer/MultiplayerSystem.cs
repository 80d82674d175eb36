using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Soulcraft.Campaign;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Multiplayer.Messages;
using Soulcraft.Multiplayer.Session;
using Soulcraft.Skills;
using SoulcraftVersionInfo;

namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// The current game session: single player, local co-op on one device, or a LAN game between a
    /// host and one client. A host answers LAN queries and accepts the client over TCP once its
    /// level is ready; objects and events then travel between the two, and Tick handles what came
    /// in and sends what is queued.
    /// </summary>
    public class MultiplayerSystem
    {
        #region Constants
        /// <summary>
        /// Ports of the LAN query, its answers and the TCP session.
        /// </summary>
        public const int BroadcastListenPort = 2013;
        public const int BroadcastResponsePort = 2014;
        public const int SessionPort = 2015;

        public static readonly byte[] BroadcastQueryBytes = Encoding.ASCII.GetBytes("SoulcraftQuery");
        public static readonly byte[] BroadcastResultBytes = Encoding.ASCII.GetBytes("SoulcraftGame");
        #endregion

        #region Members
        private static MultiplayerSystem instance;

        private readonly GameData sessionData;
        private readonly List<ClientData> clients = new List<ClientData>();
        private SessionServer server;
        private GameListener listener;
        private Client client;
        #endregion

        #region Properties
        /// <summary>
        /// The running session; a single player one if none was started.
        /// </summary>
        public static MultiplayerSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MultiplayerSystem(MultiplayerMode.Single, null);
                }
                return instance;
            }
        }

        public MultiplayerMode Mode { get; private set; }

        public ObjectManager ObjectManager { get; private set; }

        public EventManager EventManager { get; private set; }

        /// <summary>
        /// The caster this device's input controls.
        /// </summary>
        public ICaster ControlledCaster { get; private set; }

        /// <summary>
        /// Set when the client has prepared the level and the game can begin.
        /// </summary>
        public bool ClientsReady { get; set; }

        public UniqueLevelIdentifier HostedLevel { get; private set; }

        /// <summary>
        /// The character the host sent for this client to play with.
        /// </summary>
        public BasePlayer MultiplayerCharacter { get; private set; }
        #endregion

        #region Construction
        /// <summary>
        /// A client connects to the host named by sessionData at once; a host waits for
        /// ReadyForClientConnections.
        /// </summary>
        public MultiplayerSystem(MultiplayerMode mode, GameData sessionData)
        {
            this.Mode = mode;
            this.sessionData = sessionData;
            this.ObjectManager = new ObjectManager();
            this.EventManager = new EventManager(this);

            if (mode == MultiplayerMode.Client)
            {
                this.client = new Client(new IPAddress(sessionData.RemoteIp).ToString(), SessionPort,
                    sessionData.GameVersion, (byte)BaseAuthenticationMode.UsernameOnly,
                    new PlayerName(sessionData.GameName), (byte)EnumHelper.GetCount<MultiplayerMessage>(), 0);
                this.client.Connection.MessageReceived = this.OnMessageReceived;
                this.clients.Add(this.client.Connection);
            }
        }

        /// <summary>
        /// Ends the running session and starts a new one.
        /// </summary>
        public static void StartMultiplayerSession(MultiplayerMode mode, GameData sessionData = null)
        {
            if (instance != null)
            {
                instance.Dispose();
            }
            instance = new MultiplayerSystem(mode, sessionData);
        }
        #endregion

        #region Methods
        public void SetControlledCaster(ICaster caster)
        {
            this.ControlledCaster = caster;
        }

        public void SetLevelInfo(MetaLevel level, CampaignLevel campaignLevel)
        {
            this.HostedLevel = new UniqueLevelIdentifier(level, campaignLevel);
        }

        public void SetMultiplayerCharacter(BasePlayer player)
        {
            this.MultiplayerCharacter = player;
        }

        /// <summary>
        /// A host's level is ready: from now on it answers LAN queries and accepts the client.
        /// </summary>
        public void ReadyForClientConnections()
        {
            if (this.Mode != MultiplayerMode.Host || this.server != null)
            {
                return;
            }

            this.server = new SessionServer(this);
            this.listener = new GameListener(BroadcastQueryBytes, BroadcastResultBytes,
                BroadcastListenPort, BroadcastResponsePort, this.sessionData);
            this.listener.StartListening();
        }

        /// <summary>
        /// The client joined: the game is full, so LAN queries are no longer answered.
        /// </summary>
        public void ClientConnected()
        {
            if (this.listener != null)
            {
                this.listener.Dispose();
                this.listener = null;
            }
        }

        /// <summary>
        /// The peers of this session: a host's client, or a client's host.
        /// </summary>
        public List<ClientData> GetClientList()
        {
            lock (this.clients)
            {
                return new List<ClientData>(this.clients);
            }
        }

        /// <summary>
        /// Handles what arrived and sends what is queued; called once per frame.
        /// </summary>
        public void Tick()
        {
            this.ObjectManager.Process();
            this.EventManager.Process();
            if (this.Mode == MultiplayerMode.Host || this.Mode == MultiplayerMode.Client)
            {
                this.ObjectManager.Send();
                this.EventManager.Send();
            }
        }

        public void SendCreateObjects(ClientData peer, IList<INetworkObject> networkObjects)
        {
            this.SendObjects(peer, networkObjects, true);
        }

        public void SendUpdateObjects(ClientData peer, IList<INetworkObject> networkObjects)
        {
            this.SendObjects(peer, networkObjects, false);
        }

        /// <summary>
        /// One ServerUpdateObjects message: the count, then per object its network id, its update
        /// mode and its data, with the type name for objects to create.
        /// </summary>
        private void SendObjects(ClientData peer, IList<INetworkObject> networkObjects, bool create)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(networkObjects.Count);
                foreach (INetworkObject networkObject in networkObjects)
                {
                    this.ObjectManager.Register(networkObject);
                    writer.Write(networkObject.NetworkId);
                    if (create)
                    {
                        writer.Write((byte)UpdateMode.Create);
                        ObjectHelper.WriteToStream(writer, ReadWriteMode.Full, networkObject);
                    }
                    else
                    {
                        bool full = networkObject.Sync == SyncMode.Full;
                        writer.Write((byte)(full ? UpdateMode.UpdateFull : UpdateMode.UpdatePartial));
                        networkObject.WriteToStream(writer, full ? ReadWriteMode.Full : ReadWriteMode.Partial);
                    }
                }
                writer.Flush();
                SocketHelper.SendMessageBytes(peer.Socket, (byte)MultiplayerMessage.ServerUpdateObjects, stream.ToArray());
            }
        }

        /// <summary>
        /// Runs on the network thread.
        /// </summary>
        private void OnMessageReceived(ClientData peer, byte messageType, BinaryReader data)
        {
            switch ((MultiplayerMessage)messageType)
            {
                case MultiplayerMessage.ServerUpdateObjects:
                    this.ObjectManager.StoreUpdateObjects(data);
                    break;
                case MultiplayerMessage.Event:
                    this.EventManager.StoreReceivedEvent(peer, data);
                    break;
                case MultiplayerMessage.TextMessage:
                    Log.Info("Multiplayer message from " + peer.Username + ": " + data.ReadString());
                    break;
            }
        }

        /// <summary>
        /// A peer announced itself: a host takes the first client of its version, and tells any
        /// other one why it is turned away.
        /// </summary>
        private void OnPeerConnected(ClientData peer)
        {
            int version = VersionHelper.ToShortInt(SoulcraftVersion.CurrentVersion);
            BaseNetworkEvent refusal = null;
            lock (this.clients)
            {
                if (peer.protocolVersion != version)
                {
                    refusal = new WrongVersionEvent(version);
                }
                else if (this.clients.Count > 0)
                {
                    refusal = new GameFullEvent();
                }
                else
                {
                    this.clients.Add(peer);
                }
            }

            if (refusal != null)
            {
                SocketHelper.SendMessageBytes(peer.Socket, (byte)MultiplayerMessage.Event, EventManager.ToBytes(refusal));
                return;
            }
            this.EventManager.AddReceivedEvent(new ClientConnectedEvent(peer.Username));
        }

        private void OnPeerDisconnected(ClientData peer)
        {
            lock (this.clients)
            {
                this.clients.Remove(peer);
            }
        }

        public void Dispose()
        {
            if (this.listener != null)
            {
                this.listener.Dispose();
                this.listener = null;
            }
            if (this.server != null)
            {
                this.server.Dispose();
                this.server = null;
            }
            if (this.client != null)
            {
                this.client.Dispose();
                this.client = null;
            }
            lock (this.clients)
            {
                this.clients.Clear();
            }
            this.ObjectManager.Dispose();
            this.EventManager.Dispose();
            if (instance == this)
            {
                instance = null;
            }
        }
        #endregion

        #region Nested types
        /// <summary>
        /// The host's TCP side of the session.
        /// </summary>
        private class SessionServer : BaseServer
        {
            private readonly MultiplayerSystem session;

            public SessionServer(MultiplayerSystem session)
                : base(SessionPort, (byte)EnumHelper.GetCount<MultiplayerMessage>())
            {
                this.session = session;
            }

            protected override void OnClientConnected(ClientData peer)
            {
                peer.OnPostConnected = this.session.OnPeerConnected;
            }

            protected override void OnClientDisconnected(ClientData peer)
            {
                this.session.OnPeerDisconnected(peer);
            }

            protected override void OnMessageReceived(ClientData peer, byte messageType, BinaryReader data)
            {
                this.session.OnMessageReceived(peer, messageType, data);
            }
        }

        /// <summary>
        /// Connects a client under its player's name.
        /// </summary>
        private class PlayerName : BaseAuthenticationData
        {
            private readonly string name;

            public PlayerName(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return this.name;
            }
        }
        #endregion
    }
}
