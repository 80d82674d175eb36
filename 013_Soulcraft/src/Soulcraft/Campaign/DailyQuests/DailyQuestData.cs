/*
 * A single daily quest: the level to play, its difficulty, its lock state and a background tile
 * name. Saving writes the level's location and level ids. Loading only stores those ids in private
 * fields, so InitializeQuestData must be called next to resolve LevelInfo through MetaLevelData.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Level;
using System;

namespace Soulcraft.Campaign.DailyQuests
{
	public class DailyQuestData : IXmlSavable
	{
		#region Constants
		const string DailyQuestDataKeyword = "QuestData";
		const string LocationIdKeyword = "LocationId";
		const string GameModeKeyword = "GameModeId";
		const string BaseEnemyLevelKeyword = "BaseEnemyLevel";
		#endregion

		#region Properties
		public MetaLevel LevelInfo {
			get;
			private set;
		}

		public int DifficultyLevel {
			get;
			private set;
		}

		public DailyQuestLevelState State {
			get;
			set;
		}

		public String BackgroundMaterialName {
			get;
			set;
		}
		#endregion


		#region Methods
		/// <summary>
		/// Used when loading from XML; the empty MetaLevel and zero difficulty are replaced by
		/// LoadFromXml and InitializeQuestData.
		/// </summary>
		public DailyQuestData()
			: this(new MetaLevel(), 0)
		{
		}


		public DailyQuestData(MetaLevel levelInfo, int difficultyLevel)
		{
			LevelInfo = levelInfo;
			DifficultyLevel = difficultyLevel;
			State = DailyQuestLevelState.Locked;

			// The background name is never saved, so a loaded quest gets a new random pick each
			// time.
			int randomIndex = RandomHelper.RandomInt(5) + 1;
			BackgroundMaterialName = "TilePaper" + randomIndex;
		}


		public void InitializeQuestData()
		{
			LevelInfo = MetaLevelData.Get(setupLocationId, setupLevelId);
		}


		/// <summary>
		/// Adds to the difficulty; a negative value lowers it.
		/// </summary>
		public void UpgradeData(int upgradeLevels)
		{
			DifficultyLevel += upgradeLevels;
		}

		// -----------------
		// --- IXmlSavable --
		// -----------------
		public void SetIdentifier(int identifier)
		{
		}


		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}


		/// <summary>
		/// The level id is written under the GameModeId attribute, and LoadFromXml reads it back
		/// into setupLevelId.
		/// </summary>
		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode dailyQuestDataNode = info.SaveToXml(parentNode, DailyQuestDataKeyword, this);

			// locationId
			dailyQuestDataNode.AddAttribute(LocationIdKeyword, LevelInfo.LocationId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));

			// levelId
			dailyQuestDataNode.AddAttribute(GameModeKeyword, LevelInfo.LevelId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));

			// level
			dailyQuestDataNode.AddAttribute(BaseEnemyLevelKeyword, DifficultyLevel.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));

			return dailyQuestDataNode;
		}

		/// <summary>
		/// Hold the ids read by LoadFromXml until InitializeQuestData looks up the level; both stay
		/// 0 if nothing was loaded.
		/// </summary>
		int setupLocationId;
		int setupLevelId;
		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			// locationId
			setupLocationId = Int32.Parse(node.GetAttribute(LocationIdKeyword, false), System.Globalization.NumberFormatInfo.InvariantInfo);

			// levelId
			setupLevelId = Int32.Parse(node.GetAttribute(GameModeKeyword, false), System.Globalization.NumberFormatInfo.InvariantInfo);

			// level
			DifficultyLevel = Int32.Parse(node.GetAttribute(BaseEnemyLevelKeyword, false), System.Globalization.NumberFormatInfo.InvariantInfo);
		}
		#endregion
	}
}
