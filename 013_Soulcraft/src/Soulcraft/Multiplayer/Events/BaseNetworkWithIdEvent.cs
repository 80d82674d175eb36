/*
 * Adds a list of network ids to an event, written as an int count followed by one int per id.
 * Subclasses call the base stream methods first, so the ids always come before their own fields.
 */
using System.Collections.Generic;
using System.IO;

namespace Soulcraft.Multiplayer.Events
{
    public abstract class BaseNetworkWithIdEvent : BaseNetworkEvent
    {
        public List<int> NetworkIdList { get; protected set; }

        public BaseNetworkWithIdEvent()
        {
            NetworkIdList = new List<int>();
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            writer.Write(NetworkIdList.Count);
            for (int i = 0; i < NetworkIdList.Count; i++)
            {
                writer.Write(NetworkIdList[i]);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            // Cleared first, so reading into a reused event replaces the old ids instead of
            // appending to them.
            NetworkIdList.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int networkId = reader.ReadInt32();
                NetworkIdList.Add(networkId);
            }
        }
    }
}
