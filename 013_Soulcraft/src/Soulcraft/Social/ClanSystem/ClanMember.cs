using System;
using System.IO;
using Delta.Utilities.Friends;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.Social.ClanSystem
{
    public class ClanMember
    {
        /// <summary>Identification for universal picture</summary>
        public long UserId;

        /// <summary>Identification for universal picture</summary>
        public int CharacterId;

        /// <summary>For display</summary>
        public int Shape;

        /// <summary>For display</summary>
        public int PlayerLevel;

        /// <summary>
        /// An identifier that states how well he protects his clan.
        /// On up to on +5% chance to have more points each.
        /// </summary>
        public int DefenseLevel; 

        /// <summary>For display</summary>
        public int Score;

        /// <summary>For display</summary>
        public string PlayerName;

        /// <summary>Playerpicture </summary>
        public ProfilePictureData PictureData;

        /// <summary>When this person has joined the clan. Null is join-request</summary>
        public DateTime JoinTime;

        /// <summary>
        /// Important: to send PlayerData to other person's. WILL NOT BE SAVED OR SERIALIZED!!!
        /// </summary>
        public BasePlayer PlayerData { get; set; }

        public ClanMember()
        {
            PictureData = new ProfilePictureData();
        }

        /// <summary>
        /// Write to stream for serialization.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(UserId);
            // CharacterId, Shape, PlayerLevel and DefenseLevel are each truncated to one byte, so
            // values above 255 wrap, e.g. level 260 reads back as 4.
            writer.Write((byte)CharacterId);
            writer.Write((byte)Shape);
            writer.Write((byte)PlayerLevel);
            writer.Write((byte)DefenseLevel);
            writer.Write(Score);
            // BinaryWriter throws on a null string, so PlayerName must be set before writing.
            writer.Write(PlayerName);
            PictureData.WriteToStream(writer);
            // Only the ticks are stored; ReadFromStream marks the time as UTC whatever its kind
            // was when written.
            writer.Write(JoinTime.Ticks);
        }

        /// <summary>
        /// Read in for serialization.
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            UserId = reader.ReadInt64();
            CharacterId = reader.ReadByte();
            Shape = reader.ReadByte();
            PlayerLevel = reader.ReadByte();
            DefenseLevel = reader.ReadByte();
            Score = reader.ReadInt32();
            PlayerName = reader.ReadString();
            PictureData.ReadFromStream(reader);
            JoinTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
        }
    }
}
