using System.IO;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Social.ClanSystem
{
    public class ClanEvent
    {
        /// <summary>Who did the writing (SERVER SIDE ONLY)</summary>
        public long UserId;

        /// <summary>Which Character </summary>
        public int CharacterId;

        /// <summary>Which Clan did we attack</summary>
        public int AttackedClanId;

        /// <summary>How much points did we get</summary>
        public SecureInt Score;

        public ClanEvent()
        {
            Score = 0;
        }

        /// <summary>
        /// Write to stream for serialization.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(UserId);
            // CharacterId is stored as one byte, so only 0 to 255 survive a round trip; 300 is
            // read back as 44.
            writer.Write((byte)CharacterId);
            writer.Write(AttackedClanId);
            // Score is written as a plain Int32 and wrapped in a SecureInt again when read.
            writer.Write((int)Score);
        }

        /// <summary>
        /// Read in for serialization.
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            UserId = reader.ReadInt64();
            CharacterId = reader.ReadByte();
            AttackedClanId = reader.ReadInt32();
            Score = reader.ReadInt32();
        }
    }
}
