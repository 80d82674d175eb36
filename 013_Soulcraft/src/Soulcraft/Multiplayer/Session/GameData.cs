using System;
using System.IO;
using System.Net;
using Soulcraft.Campaign;
using Soulcraft.Level;

namespace Soulcraft.Multiplayer.Session
{
    /// <summary>
    /// Describes a game session: the game version, the session's name and level, and the address
    /// of the host. The host answers LAN queries with it; the address is not sent, the finder takes
    /// it from where the answer came from.
    /// </summary>
    public class GameData : INetworkData, IComparable<GameData>
    {
        public int GameVersion { get; private set; }

        /// <summary>
        /// IPv4 address of the host, four bytes.
        /// </summary>
        public byte[] RemoteIp { get; set; }

        public string GameName { get; private set; }

        /// <summary>
        /// The hosted level; null for the data a client joins with.
        /// </summary>
        public UniqueLevelIdentifier LevelIdentifier { get; private set; }

        public GameData()
            : this(0, new byte[4], "")
        {
        }

        public GameData(int gameVersion, byte[] remoteIp, string gameName)
        {
            this.GameVersion = gameVersion;
            this.RemoteIp = remoteIp;
            this.GameName = gameName;
        }

        /// <summary>
        /// Data of a hosted session; for a campaign level the level may be null and the campaign
        /// level's own is used.
        /// </summary>
        public GameData(int gameVersion, byte[] remoteIp, string gameName, MetaLevel level, CampaignLevel campaignLevel)
            : this(gameVersion, remoteIp, gameName)
        {
            this.LevelIdentifier = new UniqueLevelIdentifier(level ?? campaignLevel.MetaLevel, campaignLevel);
        }

        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            writer.Write(this.GameVersion);
            writer.Write(this.GameName);
            writer.Write(this.LevelIdentifier != null);
            if (this.LevelIdentifier != null)
            {
                this.LevelIdentifier.WriteToStream(writer, mode);
            }
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            this.GameVersion = reader.ReadInt32();
            this.GameName = reader.ReadString();
            this.LevelIdentifier = null;
            if (reader.ReadBoolean())
            {
                this.LevelIdentifier = new UniqueLevelIdentifier();
                this.LevelIdentifier.ReadFromStream(reader, mode);
            }
        }

        public override bool Equals(object obj)
        {
            GameData other = obj as GameData;
            return other != null && this.GameVersion == other.GameVersion && this.GameName == other.GameName &&
                new IPAddress(this.RemoteIp).Equals(new IPAddress(other.RemoteIp)) &&
                Equals(this.LevelIdentifier, other.LevelIdentifier);
        }

        public override int GetHashCode()
        {
            return this.GameName.GetHashCode() ^ new IPAddress(this.RemoteIp).GetHashCode();
        }

        /// <summary>
        /// Orders by name, then by host address.
        /// </summary>
        public int CompareTo(GameData other)
        {
            int difference = string.CompareOrdinal(this.GameName, other.GameName);
            return difference != 0
                ? difference
                : string.CompareOrdinal(new IPAddress(this.RemoteIp).ToString(), new IPAddress(other.RemoteIp).ToString());
        }

        public override string ToString()
        {
            return this.GameName + " (" + new IPAddress(this.RemoteIp) + ", version " + this.GameVersion + ")";
        }
    }
}
