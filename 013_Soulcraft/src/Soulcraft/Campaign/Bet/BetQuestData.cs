/*
 * Holds one fight of a bet chain: location, game mode, base enemy level, difficulty, reward and a
 * randomly chosen background tile name. UpdateData raises the enemy level after the player levels
 * up, stopping before the fight would get harder than its stored difficulty, and then recomputes
 * the difficulty and the reward. SaveToXml writes the fields as attributes and the reward as a
 * child node; LoadFromXml reads them back and rebuilds the material name from the stored number.
 */
namespace Soulcraft.Campaign.Bet
{
    using Delta.Utilities.Xml;

    using Soulcraft.Level;

    public class BetQuestData : IXmlSavable
    {
        #region Constant fields

        private const string BetQuestDataKeyword = "BetQuestData";

        private const string LocationIdKeyword = "LocationId";

        private const string GameModeIdKeyword = "GameModeId";

        private const string BaseEnemyLevelKeyword = "BaseEnemyLevel";

        private const string DifficultyKeyword = "Difficulty";

        private const string BackNumberKeyword = "PaperNumber";

        #endregion

        #region Fields

        /// <summary>
        /// The number is saved and loaded so that a reloaded entry gets the same
        /// BackgroundMaterialName.
        /// </summary>
        private int backNumber;

        #endregion

        #region Properties

        public int LocationId { get; set; }

        public int GameModeId { get; set; }

        public int BaseEnemyLevel { get; set; }

        public DifficultyType Difficulty { get; set; }

        public BetQuestReward Reward { get; private set; }

        public string BackgroundMaterialName { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves Reward and BackgroundMaterialName unset until LoadFromXml fills them.
        /// </summary>
        public BetQuestData()
        {
        }

        public BetQuestData(int locationId, int gameModeId, int baseEnemyLevel, DifficultyType difficulty, BetQuestReward reward)
        {
            this.LocationId = locationId;
            this.GameModeId = gameModeId;
            this.BaseEnemyLevel = baseEnemyLevel;
            this.Reward = reward;
            this.Difficulty = difficulty;

            // Chosen once, at construction; later changes to the level never change it.
            this.backNumber = Delta.Utilities.Helpers.RandomHelper.RandomInt(5) + 1;
            this.BackgroundMaterialName = "TilePaper" + this.backNumber;
        }

        #endregion

        #region Methods

        public void UpdateData(int playerLevel, int levelChange)
        {
            int levelBump = levelChange;
            // Caps the enemy level at 90; for example, a base level of 88 with a change of 5
            // allows a bump of only 2.
            if (this.BaseEnemyLevel + levelChange > 90)
            {
                levelBump = 90 - this.BaseEnemyLevel;
            }

            int currentLevelChange = 0;

            DifficultyType currentDifficulty = DifficultyType.Easy;
            // Raises the level one step at a time and stops at the first level whose difficulty
            // would exceed the stored Difficulty. A bump of zero or less leaves the level
            // unchanged.
            for (int changeIndex = 0; changeIndex < levelBump; changeIndex++)
            {
                currentDifficulty = Soulcraft.Helpers.UnitHelper.DetermineDifficultyType(playerLevel, this.BaseEnemyLevel + currentLevelChange + 1);
                if (currentDifficulty > this.Difficulty)
                {
                    break;
                }

                currentLevelChange++;
            }

            // Continuing the example: if level 89 keeps the difficulty but level 90 raises it,
            // only 1 is added and the level becomes 89.
            this.BaseEnemyLevel += currentLevelChange;
            // The difficulty is recomputed for the new level and the current player level, so it
            // can fall below its old value.
            this.Difficulty = Soulcraft.Helpers.UnitHelper.DetermineDifficultyType(playerLevel, this.BaseEnemyLevel);

            // The reward is scaled by the levels actually applied, not by the requested
            // levelChange.
            this.Reward = BetQuestHelper.UpdateReward(this.Reward, currentLevelChange);
        }

        public void SetIdentifier(int identifier) { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1; // NOT USED
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<BetQuestData>(parentNode, BetQuestData.BetQuestDataKeyword, this);

            node.AddAttribute(BetQuestData.LocationIdKeyword, this.LocationId.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(BetQuestData.GameModeIdKeyword, this.GameModeId.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(BetQuestData.BaseEnemyLevelKeyword, this.BaseEnemyLevel.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(BetQuestData.DifficultyKeyword, this.Difficulty.ToString());
            node.AddAttribute(BetQuestData.BackNumberKeyword, this.backNumber.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

            // The reward is written as a child of this entry's node, and LoadFromXml reads it back
            // from that child.
            this.Reward.SaveToXml(node, info);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            this.LocationId = int.Parse(node.GetAttribute(BetQuestData.LocationIdKeyword, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            this.GameModeId = int.Parse(node.GetAttribute(BetQuestData.GameModeIdKeyword, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            this.BaseEnemyLevel = int.Parse(node.GetAttribute(BetQuestData.BaseEnemyLevelKeyword, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            this.Difficulty = (DifficultyType)System.Enum.Parse(typeof(DifficultyType), node.GetAttribute(BetQuestData.DifficultyKeyword, false));
            this.backNumber = int.Parse(node.GetAttribute(BetQuestData.BackNumberKeyword, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            // Rebuilds the material name from the stored number, the same way the constructor
            // builds it.
            this.BackgroundMaterialName = "TilePaper" + this.backNumber;

            XmlNode rewardNode = node.GetChild("BetQuestReward");
            this.Reward = info.LoadFromXml<BetQuestReward>(rewardNode);
        }
        #endregion
    }
}
