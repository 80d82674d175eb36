using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers.Networking;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer.Events;

namespace Soulcraft.Multiplayer.Messages
{
    /// <summary>
    /// Carries network events between the session's peers. Events to send are queued and go out
    /// with Send, each as one Event message with its type name and data; received events are kept
    /// until Process runs them on the game's thread, with Client set to the peer they came from.
    /// </summary>
    public class EventManager : BaseManager
    {
        private readonly MultiplayerSystem session;
        private readonly List<BaseNetworkEvent> sendList = new List<BaseNetworkEvent>();
        private readonly List<BaseNetworkEvent> receivedList = new List<BaseNetworkEvent>();

        public EventManager(MultiplayerSystem session)
        {
            this.session = session;
        }

        public void AddSendEvent(BaseNetworkEvent networkEvent)
        {
            lock (this.sendList)
            {
                this.sendList.Add(networkEvent);
            }
        }

        public void AddSendEvent(IList<BaseNetworkEvent> networkEvents)
        {
            lock (this.sendList)
            {
                this.sendList.AddRange(networkEvents);
            }
        }

        /// <summary>
        /// Queues an event to run here with the received ones, for example one the session made
        /// when a peer connected.
        /// </summary>
        public void AddReceivedEvent(BaseNetworkEvent networkEvent)
        {
            lock (this.receivedList)
            {
                this.receivedList.Add(networkEvent);
            }
        }

        /// <summary>
        /// Reads an Event message on the network thread.
        /// </summary>
        public void StoreReceivedEvent(ClientData client, BinaryReader data)
        {
            BaseNetworkEvent networkEvent = ObjectHelper.ReadFromStream<BaseNetworkEvent>(data, ReadWriteMode.Full);
            if (networkEvent != null)
            {
                networkEvent.Client = client;
                this.AddReceivedEvent(networkEvent);
            }
        }

        public override void Process()
        {
            List<BaseNetworkEvent> events;
            lock (this.receivedList)
            {
                events = new List<BaseNetworkEvent>(this.receivedList);
                this.receivedList.Clear();
            }

            foreach (BaseNetworkEvent networkEvent in events)
            {
                networkEvent.Execute();
            }
        }

        public override void Send()
        {
            List<BaseNetworkEvent> events;
            lock (this.sendList)
            {
                if (this.sendList.Count == 0)
                {
                    return;
                }
                events = new List<BaseNetworkEvent>(this.sendList);
                this.sendList.Clear();
            }

            List<ClientData> clients = this.session.GetClientList();
            foreach (BaseNetworkEvent networkEvent in events)
            {
                byte[] data = ToBytes(networkEvent);
                foreach (ClientData client in clients)
                {
                    SocketHelper.SendMessageBytes(client.Socket, (byte)MultiplayerMessage.Event, data);
                }
            }
        }

        /// <summary>
        /// The payload of an Event message.
        /// </summary>
        public static byte[] ToBytes(BaseNetworkEvent networkEvent)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                ObjectHelper.WriteToStream(writer, ReadWriteMode.Full, networkEvent);
                writer.Flush();
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            lock (this.sendList)
            {
                this.sendList.Clear();
            }
            lock (this.receivedList)
            {
                this.receivedList.Clear();
            }
        }
    }
}
