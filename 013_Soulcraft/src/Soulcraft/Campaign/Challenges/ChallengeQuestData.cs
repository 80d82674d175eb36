/*
 * Holds the settings of one challenge step (state, location id, game-mode id, difficulty level and
 * difficulty type) and saves them as a single XML node with one attribute each; UpgradeData raises
 * the level and recomputes the type from it.
 */
using System;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Campaign.Challenges
{
    public class ChallengeQuestData : IXmlSavable
    {
        public const string QuestDataKeyword = "ChallengeQuestData";

        /// <summary>
        /// Attribute names of the saved node; LoadFromXml finds the values only under these exact
        /// names.
        /// </summary>
        private const string StateKeyword = "State";
        private const string LocationKeyword = "LocationId";
        private const string GameModeKeyword = "GameModeId";
        private const string DifficultyLevelKeyword = "DifficultyLevel";
        private const string DifficultyKeyword = "DifficultType";

        public ChallengeQuestState State { get; set; }

        public int Location { get; set; }

        public int GameMode { get; set; }

        public int DifficultyLevel { get; set; }

        public DifficultyType Difficulty { get; set; }

        /// <summary>
        /// Leaves every property at its default until LoadFromXml or a caller sets it.
        /// </summary>
        public ChallengeQuestData() { }

        public ChallengeQuestData(int location, int gameMode, int difficultyLevel, DifficultyType difficulty)
        {
            State = ChallengeQuestState.Initial;
            Location = location;
            GameMode = gameMode;
            DifficultyLevel = difficultyLevel;
            Difficulty = difficulty;
        }

        /// <summary>
        /// Adds upgradeLevels to the difficulty level, then derives the type from the player level
        /// and the new level; for example, level 10 with 2 upgrades becomes 12 before the type is
        /// chosen, and a negative count lowers it.
        /// </summary>
        public void UpgradeData(int upgradeLevels, int playerLevel)
        {
            DifficultyLevel += upgradeLevels;
            Difficulty = UnitHelper.DetermineDifficultyType(playerLevel, DifficultyLevel);
        }

        public void SetIdentifier(int identifier) { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Enums are written by name and numbers in invariant culture so that Enum.Parse and
        /// int.Parse in LoadFromXml can read them back; Enum.Parse throws on a name the enum no
        /// longer has.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, QuestDataKeyword, this);
            node.AddAttribute(StateKeyword, State.ToString());
            node.AddAttribute(LocationKeyword, Location.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(GameModeKeyword, GameMode.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(DifficultyLevelKeyword, DifficultyLevel.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(DifficultyKeyword, Difficulty.ToString());
            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            State = (ChallengeQuestState)Enum.Parse(typeof(ChallengeQuestState), node.GetAttribute(StateKeyword));
            Location = int.Parse(node.GetAttribute(LocationKeyword), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            GameMode = int.Parse(node.GetAttribute(GameModeKeyword), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            DifficultyLevel = int.Parse(node.GetAttribute(DifficultyLevelKeyword), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            Difficulty = (DifficultyType)Enum.Parse(typeof(DifficultyType), node.GetAttribute(DifficultyKeyword));
        }
    }
}
