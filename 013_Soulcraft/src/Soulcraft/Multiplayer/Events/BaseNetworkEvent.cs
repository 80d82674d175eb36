/*
 * Root of all multiplayer events: subclasses implement Execute and override the stream methods
 * only when they carry data. The empty defaults let a plain event travel with no payload.
 */
using System.IO;
using Delta.Utilities.Helpers.Networking;

namespace Soulcraft.Multiplayer.Events
{
    public abstract class BaseNetworkEvent : INetworkData
    {
        public ClientData Client { get; set; }

        public BaseNetworkEvent()
        {
        }

        public abstract void Execute();

        public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
        }

        public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
        }
    }
}
