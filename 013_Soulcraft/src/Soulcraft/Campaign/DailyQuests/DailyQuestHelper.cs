/*
 * Builds a player's daily quests and their gold reward from fixed tables. CreateDailyQuests picks
 * a difficulty row by the player's level plus a modifier. For each positive slot in that row it
 * takes a random location, a meta level id drawn by GetLevelId from factor lists, and a difficulty
 * type found by comparing the slot value with the player's thresholds from UnitHelper. The gold
 * reward comes from a separate table keyed by player level. Both tables are created on first read
 * and then shared by all callers, and UpdateQuestLevels later raises every stored quest by the
 * same amount.
 */
using System.Collections.Generic;

using Delta.Utilities.Helpers;

using Delta.Utilities.Datatypes.AntiHack;

using Soulcraft.Entities.Units.Player;

using Soulcraft.Helpers;
using Soulcraft.Level;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Campaign.DailyQuests
{
    public static class DailyQuestHelper
    {
        /// <summary>
        /// Filled on first access through the properties below and kept for all later calls.
        /// </summary>
        private static int[] goldRewards;
        private static int[][] dailyQuestDifficulties;

        /// <summary>
        /// Gold per player level, read by GetGoldReward at index level - 5: level 5 gives 20, level
        /// 10 gives 45, and level 38, the last level covered, gives 98.
        /// </summary>
        public static int[] GoldRewards
        {
            get
            {
                if (goldRewards == null)
                {
                    goldRewards = new int[]
                    {
                        20, 25, 30, 35, 40, 45, 47, 49, 52, 54, 56, 57, 59, 61, 62, 64, 66, 67, 69, 71, 73, 75, 77, 78,
                        80, 82, 84, 86, 88, 90, 92, 94, 96, 98
                    };
                }

                return goldRewards;
            }
        }

        /// <summary>
        /// One row per quest level, indexed by that level directly, with five slots for quest
        /// numbers 1 to 5; a positive slot is that quest's difficulty and -1 means no quest. Rows 0
        /// to 4 are all -1, row 5 {4, 5, 6, -1, -1} yields three quests, row 10 yields four, and
        /// rows from 13 onward yield five.
        /// </summary>
        public static int[][] DailyQuestDifficulties
        {
            get
            {
                if (dailyQuestDifficulties == null)
                {
                    dailyQuestDifficulties = new int[][]
                    {
                        new int[] { -1, -1, -1, -1, -1 },
                        new int[] { -1, -1, -1, -1, -1 },
                        new int[] { -1, -1, -1, -1, -1 },
                        new int[] { -1, -1, -1, -1, -1 },
                        new int[] { -1, -1, -1, -1, -1 },
                        new int[] { 4, 5, 6, -1, -1 },
                        new int[] { 5, 6, 7, -1, -1 },
                        new int[] { 5, 6, 8, -1, -1 },
                        new int[] { 6, 7, 9, -1, -1 },
                        new int[] { 7, 8, 10, -1, -1 },
                        new int[] { 8, 9, 10, 11, -1 },
                        new int[] { 8, 10, 11, 12, -1 },
                        new int[] { 9, 10, 12, 13, -1 },
                        new int[] { 9, 11, 12, 13, 14 },
                        new int[] { 10, 12, 13, 14, 15 },
                        new int[] { 11, 13, 14, 15, 16 },
                        new int[] { 12, 14, 15, 16, 17 },
                        new int[] { 12, 15, 16, 17, 18 },
                        new int[] { 13, 16, 17, 18, 19 },
                        new int[] { 13, 16, 17, 18, 19 },
                        new int[] { 14, 17, 18, 19, 20 },
                        new int[] { 15, 18, 19, 20, 21 },
                        new int[] { 15, 18, 20, 21, 22 },
                        new int[] { 16, 19, 21, 22, 23 },
                        new int[] { 17, 19, 21, 23, 24 },
                        new int[] { 18, 20, 22, 24, 25 },
                        new int[] { 19, 21, 23, 24, 25 },
                        new int[] { 20, 22, 24, 25, 26 },
                        new int[] { 21, 23, 25, 26, 27 },
                        new int[] { 22, 23, 25, 27, 28 },
                        new int[] { 22, 24, 26, 28, 29 },
                        new int[] { 23, 25, 27, 29, 30 },
                        new int[] { 24, 26, 28, 30, 31 },
                        new int[] { 25, 27, 29, 31, 32 },
                        new int[] { 26, 28, 30, 32, 33 },
                        new int[] { 26, 29, 31, 33, 34 },
                        new int[] { 27, 30, 32, 34, 35 },
                        new int[] { 28, 31, 33, 35, 36 },
                        new int[] { 29, 32, 34, 36, 37 },
                        new int[] { 30, 33, 35, 37, 38 },
                        new int[] { 30, 33, 36, 38, 39 },
                        new int[] { 31, 34, 37, 39, 40 },
                        new int[] { 32, 35, 38, 40, 41 },
                        new int[] { 33, 36, 39, 41, 42 },
                        new int[] { 34, 37, 40, 42, 43 },
                        new int[] { 34, 37, 40, 43, 44 },
                        new int[] { 35, 38, 41, 44, 45 },
                        new int[] { 36, 39, 42, 45, 46 },
                        new int[] { 37, 40, 43, 46, 47 },
                        new int[] { 38, 41, 44, 47, 48 },
                        new int[] { 38, 41, 45, 48, 49 },
                        new int[] { 39, 42, 46, 49, 50 },
                        new int[] { 40, 43, 47, 50, 51 },
                        new int[] { 41, 44, 48, 51, 52 },
                        new int[] { 42, 45, 49, 52, 53 },
                        new int[] { 42, 46, 50, 53, 54 },
                        new int[] { 43, 47, 51, 54, 55 },
                        new int[] { 44, 48, 52, 55, 56 },
                        new int[] { 45, 49, 53, 56, 57 },
                        new int[] { 46, 50, 54, 57, 58 },
                        new int[] { 46, 51, 55, 58, 59 },
                        new int[] { 47, 52, 56, 59, 60 },
                        new int[] { 48, 53, 57, 60, 61 },
                        new int[] { 49, 54, 58, 61, 62 },
                        new int[] { 50, 55, 59, 62, 63 },
                        new int[] { 51, 56, 60, 63, 64 },
                        new int[] { 52, 57, 61, 64, 65 },
                        new int[] { 53, 58, 62, 65, 66 },
                        new int[] { 54, 59, 63, 66, 67 },
                        new int[] { 55, 60, 64, 67, 68 },
                        new int[] { 56, 61, 65, 68, 69 },
                        new int[] { 57, 62, 66, 69, 70 },
                        new int[] { 58, 63, 67, 70, 71 },
                        new int[] { 59, 64, 68, 71, 72 },
                        new int[] { 60, 65, 69, 72, 73 },
                        new int[] { 61, 66, 70, 73, 74 },
                        new int[] { 62, 67, 71, 74, 75 },
                        new int[] { 63, 68, 72, 75, 76 },
                        new int[] { 64, 69, 73, 76, 77 },
                        new int[] { 65, 70, 74, 77, 78 },
                        new int[] { 66, 71, 75, 78, 79 },
                        new int[] { 67, 72, 76, 79, 80 },
                        new int[] { 68, 73, 77, 80, 81 },
                        new int[] { 69, 74, 78, 81, 82 },
                        new int[] { 70, 75, 79, 82, 83 },
                        new int[] { 71, 76, 80, 83, 84 },
                        new int[] { 72, 77, 81, 84, 85 },
                        new int[] { 73, 78, 82, 85, 86 },
                        new int[] { 74, 79, 83, 86, 87 },
                        new int[] { 75, 80, 84, 87, 88 },
                        new int[] { 76, 81, 85, 88, 89 },
                        new int[] { 77, 82, 86, 89, 90 }
                    };
                }

                return dailyQuestDifficulties;
            }
        }

        /// <summary>
        /// Below level 5 there is no gold, levels 5 to 38 read the table, and from level 39 on the
        /// reward is a flat 100; for example, level 4 gives 0 and level 39 gives 100 without
        /// touching the table.
        /// </summary>
        public static SecureLong GetGoldReward(int level)
        {
            if (level < 5)
            {
                return new SecureLong(0);
            }

            if (level < 39)
            {
                long goldReward = GoldRewards[level - 5];
                return new SecureLong(goldReward);
            }

            return new SecureLong(100);
        }

        /// <summary>
        /// Replaces dailyQuestList with a fresh list and sets goldReward, returning true only when
        /// at least one quest was made. playerLevelModifier shifts only the row taken from
        /// DailyQuestDifficulties; the level ids, the difficulty thresholds and the gold all use
        /// player.Level itself. A quest level below 0 or beyond the last row throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static bool CreateDailyQuests(BasePlayer player, int playerLevelModifier, ref List<DailyQuestData> dailyQuestList, ref SecureLong goldReward)
        {
            int questLevel = player.Level + playerLevelModifier;

            dailyQuestList = new List<DailyQuestData>();
            // The quest level indexes the row directly, so a level 10 player with a modifier of +2
            // reads row 12, {9, 10, 12, 13, -1}, and gets four quests.
            int[] questDifficulties = DailyQuestDifficulties[questLevel];
            // Thresholds are indexed from 0 while levels start at 1, so level 1 reads row 0; each
            // position j in this row is cast to DifficultyType below.
            int[] playerDifficultyTable = UnitHelper.LevelToDifficultyTable[player.Level - 1];

            for (int i = 0; i < questDifficulties.Length; i++)
            {
                // Slots holding -1 are skipped, and the slot position plus 1 is the quest number
                // passed to GetLevelId, so slots 0 to 4 become quest numbers 1 to 5.
                if (questDifficulties[i] > 0)
                {
                    // The location is drawn per quest, so the quests made in one call can lie in
                    // different locations.
                    int locationId = MetaLevelData.GetRandomLocationId(player);
                    int metaLevelId = GetLevelId(player.Level, i + 1);
                    MetaLevel level = MetaLevelData.Get(locationId, metaLevelId);
                    // Easy is kept when no threshold in the row is at or below the quest's
                    // difficulty.
                    level.Difficulty = DifficultyType.Easy;

                    // Every passing position overwrites the type, so the last passing j wins; with
                    // a row {1, 4, 7} and a quest difficulty of 5, positions 0 and 1 pass and the
                    // type becomes (DifficultyType)1. Entries of -1 never count.
                    for (int j = 0; j < playerDifficultyTable.Length; j++)
                    {
                        if (playerDifficultyTable[j] != -1 && questDifficulties[i] >= playerDifficultyTable[j])
                        {
                            level.Difficulty = (DifficultyType)j;
                        }
                    }

                    // The quest keeps its own difficulty number alongside the chosen level.
                    dailyQuestList.Add(new DailyQuestData(level, questDifficulties[i]));
                }
            }

            // Gold follows the actual player level, not the shifted quest level.
            goldReward = GetGoldReward(player.Level);

            // False when the row has no positive slot, as for quest levels 0 to 4; the empty list
            // is still handed back through the ref argument.
            return dailyQuestList.Count > 0;
        }

        /// <summary>
        /// Applies the same upgrade to every quest already in the player's daily quest list,
        /// without adding or removing any.
        /// </summary>
        public static void UpdateQuestLevels(BasePlayer player, int upgradeLevel)
        {
            foreach (DailyQuestData dailyQuest in player.DailyQuests.DailyQuestList)
            {
                dailyQuest.UpgradeData(upgradeLevel);
            }
        }

        /// <summary>
        /// Chooses a meta level id for one quest by filling factors with one list and returning the
        /// random helper's result plus 1. Above 12, one of four list sets is drawn at random; at 12
        /// and below, the set is fixed by level, for levels 5 to 12. The caller passes the player's
        /// level here. A level below 5, or a quest number without a case, leaves factors empty.
        /// </summary>
        private static int GetLevelId(int questLevel, int questNumber)
        {
            List<int> factors = new List<int>();

            if (questLevel > 12)
            {
                // Cases 1 to 4 are the results handled; within each, quest numbers 1 to 5 get
                // lists whose nonzero factors sit at different positions.
                switch (RandomHelper.RandomInt(4) + 1)
                {
                    // Lists differ in length and in where their nonzero factors sit: {0, 100} puts
                    // all of it at the second position, while {50, 0, 50} splits it between the
                    // first and third. The zeros hold the later factors at their positions.
                    case 1:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 0, 100 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 50, 0, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 0, 50, 0, 0, 50 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 0, 0, 50, 50 });
                                break;

                            case 5:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    case 2:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 50, 0, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 0, 50, 0, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 100 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 0, 0, 50, 50 });
                                break;

                            case 5:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    // In this draw, quest 5 has a nonzero factor only at the fifth position.
                    case 3:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 0, 50, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 100 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 0, 0, 50, 50 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 50, 50 });
                                break;

                            case 5:
                                factors.AddRange(new[] { 0, 0, 0, 0, 100 });
                                break;
                        }
                        break;
                    case 4:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 100 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 0, 50, 50 });
                                break;
                            case 3:
                                factors.AddRange(new[] { 0, 0, 0, 50, 50 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 50, 0, 50 });
                                break;

                            case 5:
                                factors.AddRange(new[] { 0, 50, 0, 0, 50 });
                                break;
                        }
                        break;
                }
            }
            else
            {
                // Levels 5 and 6 define lists for quest numbers 1 and 2, levels 7 to 9 for 1 to 3,
                // and levels 10 to 12 for 1 to 4; any other quest number at these levels adds
                // nothing.
                switch (questLevel)
                {
                    case 12:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 100 });
                                break;
                            case 2:
                                factors.AddRange(new[] { 0, 100 });
                                break;
                            case 3:
                                factors.AddRange(new[] { 50, 0, 0, 50 });
                                break;
                            case 4:
                                factors.AddRange(new[] { 0, 0, 0, 0, 100 });
                                break;
                        }
                        break;

                    case 11:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 0, 100 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 50, 0, 0, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 0, 0, 100 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    case 10:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 0, 0, 100 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 50, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 0, 0, 50, 50 });
                                break;

                            case 4:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    case 9:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 0, 50, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 50, 0, 0, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 0, 0, 50, 0, 50 });
                                break;
                        }
                        break;

                    case 8:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 50, 0, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 0, 100 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    case 7:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 50, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 0, 0, 50, 50 });
                                break;

                            case 3:
                                factors.AddRange(new[] { 50, 0, 0, 0, 50 });
                                break;
                        }
                        break;

                    case 6:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 50, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 50, 0, 50 });
                                break;
                        }
                        break;

                    // Level 5 is the lowest level handled; below it no case matches.
                    case 5:
                        switch (questNumber)
                        {
                            case 1:
                                factors.AddRange(new[] { 50, 50 });
                                break;

                            case 2:
                                factors.AddRange(new[] { 0, 0, 100 });
                                break;
                        }
                        break;
                }
            }

            // The helper's result is shifted by 1 before CreateDailyQuests passes it to
            // MetaLevelData.Get as the meta level id.
            return RandomHelper.GetRandomValueWithFactors(factors) + 1;
        }
    }
}
