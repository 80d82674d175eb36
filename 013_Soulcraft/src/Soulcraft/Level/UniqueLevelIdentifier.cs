/*
 * Identifies one playable level by location, level number, difficulty and an optional campaign
 * level. It can be compared, hashed, sent over the network and turned back into the level objects.
 * Equality and hashing use all five fields; ordering uses only three.
 */
using System;
using System.IO;
using Soulcraft.Campaign;
using Soulcraft.Multiplayer;

namespace Soulcraft.Level
{
    public class UniqueLevelIdentifier : INetworkData, IComparable<UniqueLevelIdentifier>
    {
        public int LocationId;
        public int LevelId;
        public DifficultyType Difficulty;
        public int DifficultyLevel;
        /// <summary>
        /// -1 means the level belongs to no campaign, and GetCampaignLevel then returns null.
        /// </summary>
        public int CampaignLevelId;

        public UniqueLevelIdentifier()
        {
            CampaignLevelId = -1;
        }

        public UniqueLevelIdentifier(MetaLevel level, CampaignLevel campaignLevel) : this()
        {
            LocationId = level.LocationId;
            LevelId = level.LevelId;
            Difficulty = level.Difficulty;
            DifficultyLevel = level.DifficultyLevel;
            if (campaignLevel != null)
            {
                CampaignLevelId = campaignLevel.LevelId;
            }
        }

        public CampaignLevel GetCampaignLevel()
        {
            if (CampaignLevelId >= 0)
            {
                return CampaignManager.Instance.GetLevelDataById(CampaignLevelId);
            }
            return null;
        }

        /// <summary>
        /// Fetches the level data by location and level id, then stamps this identifier's two
        /// difficulty values onto the returned object before handing it back.
        /// </summary>
        public MetaLevel GetMetaLevel()
        {
            MetaLevel level = MetaLevelData.Get(LocationId, LevelId);
            level.Difficulty = this.Difficulty;
            level.DifficultyLevel = this.DifficultyLevel;
            return level;
        }

        #region Overriden methods
        public override bool Equals(object obj)
        {
            UniqueLevelIdentifier other = obj as UniqueLevelIdentifier;
            if (other == null) return false;

            return (LocationId == other.LocationId) &&
                   (LevelId == other.LevelId) &&
                   (DifficultyLevel == other.DifficultyLevel) &&
                   (CampaignLevelId == other.CampaignLevelId) &&
                   (Difficulty == other.Difficulty);
        }

        public override int GetHashCode()
        {
            // The XOR of all five fields keeps the hash consistent with Equals; e.g. LocationId 3,
            // LevelId 5 and the rest 0 give 6, while CampaignLevelId -1 flips every bit, giving
            // -7.
            int hash = LocationId ^
                       LevelId ^
                       DifficultyLevel ^
                       CampaignLevelId ^
                       (int)Difficulty;

            return hash;
        }
        #endregion Overriden methods

        #region INetworkData Members
        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            // Five Int32 values, 20 bytes in total; ReadFromStream reads them back in exactly this
            // order, so both methods must change together.
            writer.Write(LocationId);
            writer.Write(LevelId);
            writer.Write((int)Difficulty);
            writer.Write(DifficultyLevel);
            writer.Write(CampaignLevelId);
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            LocationId = reader.ReadInt32();
            LevelId = reader.ReadInt32();
            Difficulty = (DifficultyType)reader.ReadInt32();
            DifficultyLevel = reader.ReadInt32();
            CampaignLevelId = reader.ReadInt32();
        }
        #endregion

        /// <summary>
        /// Orders by LocationId, then LevelId, then DifficultyLevel; Difficulty and CampaignLevelId
        /// are ignored, so two identifiers can compare as 0 while Equals returns false.
        /// </summary>
        public int CompareTo(UniqueLevelIdentifier other)
        {
            int difference = LocationId.CompareTo(other.LocationId);
            if (difference == 0)
            {
                difference = LevelId.CompareTo(other.LevelId);
                if (difference == 0)
                {
                    return DifficultyLevel.CompareTo(other.DifficultyLevel);
                }
            }
            return difference;
        }
    }
}
