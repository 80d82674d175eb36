using System.IO;
using Delta;

namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Provides a default interface for all network data objects.
    /// </summary>
    public interface INetworkData
    {
        /// <summary>
        /// Writes the objects data to a stream.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="mode">The mode of synchronisation.</param>
        void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode);
        /// <summary>
        /// Reads the data of this object from a stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="mode">The mode of synchronisation.</param>
        void ReadFromStream(System.IO.BinaryReader reader, ReadWriteMode mode);
    }
}
