/*
 * Holds the fixed description of one playable level: texts, file and icon names, location and
 * level ids, difficulty and level type. It derives unlock state, required player level and reward
 * bonus scale from these fields. The unlock and required-level checks map ModeIconName to a key
 * passed to ProgressManager.Instance. For the boss mode they also map FileName to a key. The bonus
 * scale is looked up in MetaLevelData for the level's Difficulty.
 */
using Soulcraft.Progress;

namespace Soulcraft.Level
{
    public class MetaLevel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the icon name of the mode icon name
        /// </summary>
        public string ModeIconName { get; set; }

        /// <summary>
        /// Gets or sets the icon name of the big icon at the end of a mission.
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// Together with LevelId, identifies where this level sits in the location and level
        /// numbering; -1 means unset.
        /// </summary>
        public int LocationId { get; set; }

        public int LevelId { get; set; }

        /// <summary>
        /// Gets or sets the type of the difficulty.
        /// </summary>
        /// <value>The type of the difficulty. Influences, for example, the reward.</value>
        public DifficultyType Difficulty { get; set; }

        /// <summary>
        /// Gets or sets the difficulty level of the level.
        /// </summary>
        /// <value>The difficulty level of the mission. Mainly used for ui.</value>
        public int DifficultyLevel { get; set; }

        /// <summary>
        /// Drives IsClanFight; defaults to Custom.
        /// </summary>
        public LevelType LevelType { get; set; }

        /// <summary>
        /// True for the levels of a clan war.
        /// </summary>
        public bool IsClanFight
        {
            // Derived on each read from LevelType; it has no stored value of its own.
            get { return LevelType == LevelType.ClanWar; }
        }

        /// <summary>
        /// Strings start empty and both ids at -1. DifficultyLevel starts at 1 and the type at
        /// Custom.
        /// </summary>
        public MetaLevel()
        {
            this.Name = "";
            this.Description = "";
            this.FileName = "";
            this.IconName = "";
            this.ModeIconName = "";

            this.LocationId = -1;
            this.LevelId = -1;

            this.DifficultyLevel = 1;
            this.LevelType = LevelType.Custom;
        }

        //Checks if the selected level mode is unlocked
        public bool Unlocked(int playerLevel)
        {
            // Any ModeIconName outside the five listed cases leaves the result false without
            // asking ProgressManager.
            bool unlocked = false;
            switch (ModeIconName)
            {
                case "Gamemode01":
                    if (ProgressManager.Instance.Unlocked("Arena", playerLevel)) { unlocked = true; }
                    break;
                case "Gamemode02":
                    if (ProgressManager.Instance.Unlocked("Run", playerLevel)) { unlocked = true; }
                    break;
                case "Gamemode03":
                    if (ProgressManager.Instance.Unlocked("Hellgate", playerLevel)) { unlocked = true; }
                    break;
                case "Gamemode04":
                    if (ProgressManager.Instance.Unlocked("Defense", playerLevel)) { unlocked = true; }
                    break;
                case "Gamemode05":
                    if (ProgressManager.Instance.Unlocked("Boss", playerLevel)) { unlocked = true; }
                    break;
            }
            return unlocked;
        }
        //Returns the needed level to unlock the selected level mode
        public int GetRequiredLevel()
        {
            // An unrecognised icon name, or a boss FileName not listed, leaves progressdata null,
            // and the method then returns 0.
            int reqLvl = 0;
            ProgressData progressdata = null;
            switch (ModeIconName)
            {
                case "Gamemode01":
                    progressdata = ProgressManager.Instance.GetProgressData("Arena");
                    break;
                case "Gamemode02":
                    progressdata = ProgressManager.Instance.GetProgressData("Run");
                    break;
                case "Gamemode03":
                    progressdata = ProgressManager.Instance.GetProgressData("Hellgate");
                    break;
                case "Gamemode04":
                    progressdata = ProgressManager.Instance.GetProgressData("Defense");
                    break;
                case "Gamemode05":
                    // Boss mode picks its progress entry by FileName, giving each listed boss file
                    // a distinct key from Boss01 to Boss09.
                    switch (FileName)
                    {
                        case "Egypt_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss01");
                            break;
                        case "China_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss02");
                            break;
                        case "Cambodia_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss03");
                            break;
                        case "Hamburg_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss04");
                            break;
                        case "Venice_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss05");
                            break;
                        case "NY_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss06");
                            break;
                        case "Moscow_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss07");
                            break;
                        case "Rome_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss08");
                            break;
                        case "Tokyo_Boss":
                            progressdata = ProgressManager.Instance.GetProgressData("Boss09");
                            break;
                    }
                    break;
            }
            // A found entry supplies its RequiredLevel; otherwise reqLvl keeps its starting value
            // of 0.
            if (progressdata != null) { reqLvl = progressdata.RequiredLevel; }

            return reqLvl;
        }

        /// <summary>
        /// Gets the level bonus scale based on difficulty.
        /// </summary>
        /// <returns>The level bonus scale.</returns>
        public float GetLevelBonusScales()
        {
            // Each listed difficulty is passed straight through to MetaLevelData; any other
            // DifficultyType value yields 0.
            switch (Difficulty)
            {
                case DifficultyType.Tutorial:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.Tutorial);
                case DifficultyType.Easy:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.Easy);
                case DifficultyType.Medium:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.Medium);
                case DifficultyType.Hard:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.Hard);
                case DifficultyType.VeryHard:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.VeryHard);
                case DifficultyType.Insane:
                    return MetaLevelData.GetLevelBonusScale(DifficultyType.Insane);
                default:
                    return 0;
            }
        }

    }

}
