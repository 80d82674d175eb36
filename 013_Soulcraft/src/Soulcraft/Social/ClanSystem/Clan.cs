using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Soulcraft.Social.ClanSystem;
using System.IO;

namespace Soulcraft.Social.ClanSystem
{
	public class Clan
	{
		#region Variables
		// members
		public int ClanId = 0;
		public string Name = "";
		public string Description = "";
		public int PictureIndex = 0;
		public int LeagueWins = 0;
		public bool Open = false;

		/// <summary>
		/// Members of the clan, in the order they are read and written
		/// </summary>
		public List<ClanMember> ClanMembers;

		public int AverageDefenseLevel { get; private set; }

		public int AveragePlayerLevel { get; private set; }

		/// <summary>
		/// "Tournament score" of the group
		/// </summary>
		public int Score { get; private set; }

		/// <summary>
		/// Contains reference to the first member after sorting
		/// </summary>
		public ClanMember Leader;

		/// <summary>
		/// To avoid multiple sorting of <see cref="ClanMembers"/>
		/// </summary>
		private bool isSorted = false;
		#endregion

		#region Constructors
		public Clan()
		{
			ClanMembers = new List<ClanMember>();
			Name = "";
			Description = "";
		}
		#endregion

		/// <summary>
		/// Writes all serializable data into the binary stream.
		/// </summary>
		/// <param name="writer">Binary writer over the required data stream.</param>
		public void WriteToStream(BinaryWriter writer)
		{
			writer.Write(ClanId);
			writer.Write(Name);
			writer.Write(Description);
			// PictureIndex is written as a byte, so only 0 to 255 survive a save and load.
			writer.Write((byte)PictureIndex);
			writer.Write(LeagueWins);
			writer.Write(Open);

			writer.Write(ClanMembers.Count);
			foreach (ClanMember member in ClanMembers)
			{
				member.WriteToStream(writer);
			}
		}

		/// <summary>
		/// Reads the data from the stream. The data need to be serialized in the same order as presented within <see cref="WriteToStream"/>.
		/// </summary>
		/// <param name="reader">Binary reader over the required data stream.</param>
		public void ReadFromStream(BinaryReader reader)
		{
			ClanId = reader.ReadInt32();
			Name = reader.ReadString();
			Description = reader.ReadString();
			PictureIndex = reader.ReadByte();
			LeagueWins = reader.ReadInt32();
			Open = reader.ReadBoolean();

			// Reading replaces the members instead of adding to them.
			ClanMembers.Clear();
			int itemCount = reader.ReadInt32();
			for (int i = 0; i < itemCount; i++)
			{
				ClanMember member = new ClanMember();
				member.ReadFromStream(reader);
				ClanMembers.Add(member);
			}

			// Averages, score and leader are not stored and are recomputed after every read.
			UpdateCalculatedProperties();
		}

		/// <summary>
		/// Updates the average levels, the score and sorts the contained <see cref="ClanMembers"/>.
		/// </summary>
		public void UpdateCalculatedProperties()
		{
			AverageDefenseLevel = 0;
			AveragePlayerLevel = 0;

			if (ClanMembers.Count > 0)
			{
				foreach (var member in ClanMembers)
				{
					AverageDefenseLevel += member.DefenseLevel;
					AveragePlayerLevel += member.PlayerLevel;
				}

				// Averages round toward zero: levels 3 and 4 give 3.
				AverageDefenseLevel = (int)(AverageDefenseLevel / (float)ClanMembers.Count);
				AveragePlayerLevel = (int)(AveragePlayerLevel / (float)ClanMembers.Count);
			}

			// Score is the average defense level plus each member's score; an empty clan scores 0.
			Score = AverageDefenseLevel;
			foreach (var member in ClanMembers)
			{
				Score += member.Score;
			}

			// Sorting runs only once per Clan object, so members added by a later read keep their
			// stream order.
			if (!isSorted)
			{
				// Sorted by ascending player level, so the lowest-level member becomes Leader.
				ClanMembers.Sort((a, b) => a.PlayerLevel.CompareTo(b.PlayerLevel));
				isSorted = true;
			}

			if (ClanMembers.Count > 0)
			{
				Leader = ClanMembers[0];
			}
		}
	}
}
