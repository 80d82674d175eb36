using System;
using System.IO;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.Social.ClanSystem
{
    public class ClanMessage
    {
        /// <summary>To verify chronological order. Also when this message is deprecated (too old)</summary>
        public DateTime Time;

        /// <summary>PlayerId: for the picture (and validation) (Server only)</summary>
        public long FromUserId;

        /// <summary>PlayerId: for the picture (and validation) (Server only)</summary>
        public int FromCharacterId;

        /// <summary>Concatenated Player Name</summary>
        public string FromName;

        /// <summary>Message to write</summary>
        public string Message;

        /// <summary>
        /// The default constructor stamps the current UTC time; ReadFromStream overwrites it.
        /// </summary>
        public ClanMessage() : this( "", "", 0, 0)
        {
        }

        public ClanMessage(string setFromName, string setMessage, long setFromUserId, int setFromCharacterId)
        {
            Time = DateTime.UtcNow;
            FromName = setFromName;
            Message = setMessage;
            FromUserId = setFromUserId;
            FromCharacterId = setFromCharacterId;
        }

        /// <summary>
        /// Write to stream for serialization.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Time.Ticks);
            writer.Write(FromUserId);
            // FromCharacterId is truncated to one byte, like the character ids in ClanMember and
            // ClanEvent.
            writer.Write((byte)FromCharacterId);
            // FromName and Message must not be null here, since BinaryWriter throws on null
            // strings.
            writer.Write(FromName);
            writer.Write(Message);
        }

        /// <summary>
        /// Read in for serialization.
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            Time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            FromUserId = reader.ReadInt64();
            FromCharacterId = reader.ReadByte();
            FromName = reader.ReadString();
            Message = reader.ReadString();
        }
    }
}
