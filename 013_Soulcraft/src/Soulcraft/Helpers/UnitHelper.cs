/*
 * Supplies level-scaling numbers and a few unit utilities as static members. Tables for difficulty
 * unlocks, enemy stat and damage multipliers, and cumulative experience thresholds are each built
 * on the first read of their property and kept in a static field, so each table is one array
 * shared by every caller. The difficulty methods read rows of LevelToDifficultyTable by 1-based
 * player level. GetValueForLevel scales stats from the enemy tables or from a player formula, and
 * the experience methods convert between level and total experience over one table. The remaining
 * helpers deal area damage, choose a target among a unit's enemies and pick a display name.
 */
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System;

namespace Soulcraft.Helpers
{
    public static class UnitHelper
    {
        public const float EnemyUpPercentage = 2f;
        public const float PlayerUpPercentage = 1f;
        /// <summary>
        /// In the player formula of GetValueForLevel this is multiplied by a further 0.5, so each
        /// level adds 0.25 times the base value.
        /// </summary>
        public const float PlayerBuffUpPercentage = 0.5f;

        /// <summary>
        /// Backing fields for the lazily built tables below; each stays null until its property is
        /// first read.
        /// </summary>
        private static int[][] levelToDifficultyTable;
        private static float[] enemyScaler;
        private static float[] enemyDamageScaler;

        /// <summary>
        /// Upper clamp in GetExperienceFromLevel, so it must remain a valid index into
        /// XPNeededForLevel.
        /// </summary>
        public const int MaxLevel = 100;
        public const int MaxPlayerLevel = 50;
        /// <summary>
        /// Backing field for XPNeededForLevel, filled on first read.
        /// </summary>
        private static long[] xpNeededForLevel;

        /// <summary>
        /// One row per player level, read at index playerLevel - 1, and one column per difficulty
        /// cast to int. Each entry is the enemy level at which that difficulty starts, and -1 marks
        /// a difficulty not yet open at that level. The first four rows open only column 0. From
        /// the fifth row all five columns are set and values rise left to right, which
        /// DetermineDifficultyType depends on.
        /// </summary>
        public static int[][] LevelToDifficultyTable
        {
            get
            {
                // Built once on first access; later reads return the same jagged array, so a
                // caller that writes into a row changes it for everyone.
                if (levelToDifficultyTable == null)
                    levelToDifficultyTable = new int[][] {
                        new int[] { 1, -1, -1, -1, -1},
                        new int[] { 2, -1, -1, -1, -1},
                        new int[] { 3, -1, -1, -1, -1},
                        new int[]{ 4, -1, -1, -1, -1},
                        new int[]{ 4, 5, 7, 9, 12},
                        new int[]{ 4, 6, 8, 10, 13},
                        new int[]{ 4, 6, 8, 10, 13},
                        new int[]{ 5, 7, 9, 11, 14},
                        new int[]{ 6, 8, 10, 12, 15},
                        new int[]{ 7, 9, 11, 13, 16},
                        new int[]{ 7, 10, 12, 14, 17},
                        new int[]{ 8, 10, 13, 15, 18},
                        new int[]{ 8, 11, 13, 15, 18},
                        new int[]{ 9, 12, 14, 16, 19},
                        new int[]{ 10, 13, 15, 17, 20},
                        new int[]{ 11, 14, 16, 18, 21},
                        new int[]{ 11, 15, 17, 19, 22},
                        new int[]{ 12, 16, 18, 20, 23},
                        new int[]{ 12, 16, 18, 21, 24},
                        new int[]{ 13, 17, 19, 22, 25},
                        new int[]{ 14, 18, 20, 23, 26},
                        new int[]{ 14, 18, 21, 24, 27},
                        new int[]{ 15, 19, 22, 25, 28},
                        new int[]{ 16, 19, 23, 26, 29},
                        new int[]{ 17, 20, 24, 27, 30},
                        new int[]{ 18, 21, 24, 28, 31},
                        new int[]{ 19, 22, 25, 29, 32},
                        new int[]{ 20, 23, 26, 30, 33},
                        new int[]{ 21, 23, 27, 31, 34},
                        new int[]{ 21, 24, 28, 32, 35},
                        new int[]{ 22, 25, 29, 33, 36},
                        new int[]{ 23, 26, 30, 34, 37},
                        new int[]{ 24, 27, 31, 35, 38},
                        new int[]{ 25, 28, 32, 36, 39},
                        new int[]{ 25, 29, 33, 37, 40},
                        new int[]{ 26, 30, 34, 38, 41},
                        new int[]{ 27, 31, 35, 39, 42},
                        new int[]{ 28, 32, 36, 40, 43},
                        new int[]{ 29, 33, 37, 41, 44},
                        new int[]{ 29, 33, 38, 42, 45},
                        new int[]{ 30, 34, 39, 43, 46},
                        new int[]{ 31, 35, 40, 44, 47},
                        new int[]{ 32, 36, 41, 45, 48},
                        new int[]{ 33, 37, 42, 46, 49},
                        new int[]{ 33, 37, 43, 47, 50},
                        new int[]{ 34, 38, 44, 48, 51},
                        new int[]{ 35, 39, 45, 49, 52},
                        new int[]{ 36, 40, 46, 50, 53},
                        new int[]{ 37, 41, 47, 51, 54},
                        new int[]{ 37, 41, 48, 52, 55},
                        new int[]{ 38, 42, 49, 53, 56},
                        new int[]{ 39, 43, 50, 54, 57},
                        new int[]{ 40, 44, 51, 55, 58},
                        new int[]{ 41, 45, 52, 56, 59},
                        new int[]{ 41, 46, 53, 57, 60},
                        new int[]{ 42, 47, 54, 58, 61},
                        new int[]{ 43, 48, 55, 59, 62},
                        new int[]{ 44, 49, 56, 60, 63},
                        new int[]{ 45, 50, 57, 61, 64},
                        new int[]{ 45, 51, 58, 62, 65},
                        new int[]{ 46, 52, 59, 63, 66},
                        new int[]{ 47, 53, 60, 64, 67},
                        new int[]{ 48, 54, 61, 65, 68},
                        new int[]{ 49, 55, 62, 66, 69},
                        new int[]{ 50, 56, 63, 67, 70},
                        new int[]{ 51, 57, 64, 68, 71},
                        new int[]{ 52, 58, 65, 69, 72},
                        new int[]{ 53, 59, 66, 70, 73},
                        new int[]{ 54, 60, 67, 71, 74},
                        new int[]{ 55, 61, 68, 72, 75},
                        new int[]{ 56, 62, 69, 73, 76},
                        new int[]{ 57, 63, 70, 74, 77},
                        new int[]{ 58, 64, 71, 75, 78},
                        new int[]{ 59, 65, 72, 76, 79},
                        new int[]{ 60, 66, 73, 77, 80},
                        new int[]{ 61, 67, 74, 78, 81},
                        new int[]{ 62, 68, 75, 79, 82},
                        new int[]{ 63, 69, 76, 80, 83},
                        new int[]{ 64, 70, 77, 81, 84},
                        new int[]{ 65, 71, 78, 82, 85},
                        new int[]{ 66, 72, 79, 83, 86},
                        new int[]{ 67, 73, 80, 84, 87},
                        new int[]{ 68, 74, 81, 85, 88},
                        new int[]{ 69, 75, 82, 86, 89},
                        new int[]{ 70, 76, 83, 87, 90},
                        new int[]{ 71, 77, 84, 88, 91},
                        new int[]{ 72, 78, 85, 89, 92},
                        new int[]{ 73, 79, 86, 90, 93},
                        new int[]{ 74, 80, 87, 91, 94},
                        new int[]{ 75, 81, 88, 92, 95},
                        new int[]{ 76, 82, 89, 93, 96}
                    };

                return levelToDifficultyTable;
            }

        }


        /// <summary>
        /// Returns the lowest 1-based player level whose row opens the difficulty, by scanning rows
        /// from the top for the first entry other than -1. Column 0 matches at row 0, giving 1. For
        /// column 1 the first four rows hold -1 and row 4 holds 5, giving 5. Values of 5 or more,
        /// and a column that is never opened, give 0.
        /// </summary>
        public static int GetRequiredLevelOfDifficulty(Soulcraft.Level.DifficultyType difficultyType)
        {
            if ((int)difficultyType < 5)
            {
                var indexTable = (int)difficultyType;

                for (var i = 0; i < LevelToDifficultyTable.Length; i++)
                    if (LevelToDifficultyTable[i][indexTable] != -1)
                        return i + 1;
            }

            return 0;
        }

        /// <summary>
        /// The enemy level at which the difficulty begins for the player level, the table's entry;
        /// -1 while the player has not unlocked it. playerLevel is 1-based, as in
        /// DetermineDifficultyType.
        /// </summary>
        public static int GetUnitLevelForDifficulty(int playerLevel, Soulcraft.Level.DifficultyType difficultyType)
        {
            // A playerLevel below 1 or past the last row, or a difficulty beyond column 4, throws
            // IndexOutOfRangeException.
            return LevelToDifficultyTable[playerLevel - 1][(int)difficultyType];
        }

        /// <summary>
        /// Picks the highest column whose entry is open and not above difficultyLevel; later
        /// columns overwrite earlier matches, so the result relies on each row rising left to
        /// right. For playerLevel 5 the row is {4, 5, 7, 9, 12}, so difficultyLevel 8 passes
        /// columns 0 to 2 and yields (DifficultyType)2. Below the row's first entry nothing matches
        /// and Easy is returned.
        /// </summary>
        public static Soulcraft.Level.DifficultyType DetermineDifficultyType(int playerLevel, int difficultyLevel)
        {
            var difficultType = Soulcraft.Level.DifficultyType.Easy;
            var table = LevelToDifficultyTable[playerLevel - 1];

            for (int i = 0; i < table.Length; i++)
                if (table[i] != -1 && difficultyLevel >= table[i])
                    difficultType = (Soulcraft.Level.DifficultyType)i;

            return difficultType;
        }
        /// <summary>
        /// Enemies multiply baseValue by an entry of EnemyDamageScaler or EnemyScaler indexed
        /// directly by level, so level 0 yields 0 and a level past the table end throws. Players
        /// use a formula instead, and isDamage is ignored for them.
        /// </summary>
        public static float GetValueForLevel(float baseValue, int level, bool isEnemy = false, bool isDamage = false)
        {
            if (isEnemy)
            {
                if (isDamage)
                {
                    return baseValue * EnemyDamageScaler[level];
                }
                else
                {
                    return baseValue * EnemyScaler[level];
                }
            }
            else
            {
                float exponentialFactor = 2f;
                float linearFactor = 0.5f;
                float intial = 0.18f;

                // The player factor is 2^(level/5) plus 0.25 per level plus 0.18. Level 5 gives 2
                // + 1.25 + 0.18 = 3.43 times baseValue, and level 10 gives 4 + 2.5 + 0.18 = 6.68
                // times. The exponential term dominates later, reaching 2^20 at level 100.
                return (float)((Math.Pow(exponentialFactor, level * 0.2f) + (level * PlayerBuffUpPercentage * linearFactor) + intial) * baseValue);
            }                         
        }

        /// <summary>
        /// Enemy stat multiplier indexed by level, with 0 at index 0 and rising steeply; built on
        /// first read and shared from then on.
        /// </summary>
        public static float[] EnemyScaler
        {
            get
            {
                if (enemyScaler == null)
                {
                    // Integer literals in this initializer convert implicitly to float, which
                    // holds about seven significant digits, so the largest entries are stored
                    // rounded.
                    enemyScaler = new float[]
                        {
                           0 , 

                           2.78f, // -4
                           4.05f, // -3
                           5.43f, // -2
                           6.95f, // -1
                           7.26f,

                           10f,
                           14.56f,
                           17.45f,
                           20.82f,
                           24.78f,
                           29.62f,
                           34.89f,
                           42.19f,
                           49.38f,
                           60.59f,
                           70.58f, // based on level 1
                           87.97f,
                           102.04f,
                           128.59f,
                           150,
                           179.58f,
                           199.18f,
                           240.21f,
                           269.25f,
                           327,
                           370.28f,
                           450.75f,
                           513.39f,
                           626.49f,
                           720.19f,
                           883.69f,
                           1021.08f,
                           1254.99f,
                           1457.32f,
                           1793.75f,
                           2092.83f,
                           2579.10f,
                           3022.63f,
                           3728.57f,
                           4388.24f,
                           5427.23f,
                           6422.70f,
                           7946.41f,
                           9435.11f,
                           11676.65f,
                           13926.70f,
                           17261.38f,
                           20641.76f,
                           25583.59f,
                           30671.04f,
                           38053.10f,
                           45771.85f,
                           56777.76f,
                           68435.84f,
                           84876.50f,
                           102508.92f,
                           127115.23f,
                           153819.33f,
                           190716.34f,
                           231211.06f,
                           286639.53f,
                           348120.94f,
                           431536.38f,
                           524987.3f,
                           650735.5f,
                           792930.94f,
                           982805.4f,
                           1199385.1f,
                           1486531.8f,
                           1816709.6f,
                           2251596.2f,
                           2755380.2f,
                           3414924f,
                           4184190f,
                           5185726f,
                           6361205.5f,
                           7883872f,
                           9681220f,
                           11998715f,
                           14748518f,
                           18279294f,
                           22488484,
           27872694f,
           34318850,
           42536324,
           52412444,
           64963692,
           80100580,
           99284420,
           122492184,
           151831817,
           187424510,
           231128270,
           284475500f,
           351464700f,
           433683600f,
           536470720f,
           663075100f,
           820895100f,
           1015733700f

                        };


                }


                return enemyScaler;
            }
        }

        /// <summary>
        /// Enemy damage multiplier indexed by level, read by GetValueForLevel when isDamage is set;
        /// like EnemyScaler it holds 0 at index 0 and is cached after the first read.
        /// </summary>
        public static float[] EnemyDamageScaler
        {
            get
            {
                if (enemyDamageScaler == null)
                {
                    enemyDamageScaler = new float[]

                    {
                        0,

                        0.3f, // -4
                0.5f, // -3
                1f, // -2
                1.5f, // -1
                1.84f, // 1

                3f,
                5f,
                6.08f,
                7.01f,
                8.03f,
                9.28f,
                10.4f,
                12.24f,
                13.46f,
                16.21f,
                17.54f, // based on level 1
                21.66f,
                23.11f,
                29.04f,
                31.22f,
                41.22f,
                42.95f,
                52.91f,
                55.56f,
                68.97f,
                72.99f,
                90.72f,
                96.17f,
                119.74f,
                127.88f,
                160.39f,
                171.54f,
                215.45f,
                230.74f,
                290.2f,
                311.17f, // lv 32
                391.8f,
                420.55f,
                530.02f,
                569.38f,
                721.17f,
                778.43f,
                986.23f,
                1064.76f,
                1349.19f,
                1462.43f,
                1860.15f,
                2015.74f,
                2563.15f,
                2776.59f,
                3542f,
                3848.85f,
                4906.84f,
                5328.6f,
                6789.06f,
                7367.86f,
                9381.16f,
                10174.36f,
                12946.15f,
                14031.68f,
                17842.84f,
                19326.63f,
                24560.42f,
                26586.22f,
                33765.16f,
                36528,
                46363.75f,
                50128.02f,
                63589.1f,
                68712.99f,
                87116.41f,
                94084.93f,
                119220.24f,
                128689.7f,
                162986.75f,
                175844.81f,
                222600.61f,
                240047.2f,
                303732.47f,
                327388.88f,
                414062f,
                446117.7f,
                563983.8f,
                607394.25f,
                767559.5f,
                826312.5f,
                1043801.2f,
                1123275.1f,
                1418402.4f,
                1525847.8f,
                1926067.5f,
                2071255.6f,
                2243860.2f,
                2071255.6f,
                2243860.2f,
                2071255.6f,
                2243860.2f,
                2071255.6f,
                2243860.2f,
                2071255.6f
                    };


                }


                return enemyDamageScaler;
            }
        }

        /// <summary>
        /// Cumulative experience needed to reach each level, indexed by level; entries 0 and 1 are
        /// both 0, and each later entry is larger than the one before it.
        /// </summary>
        public static long[] XPNeededForLevel
        {
            get
            {
                if (xpNeededForLevel == null)
                {
                    xpNeededForLevel = new long[]
                    {

                        0,
                        0,
                        77,
                        400,
                        850,
                        1900,
                        2150,
                        3004,
                        4727,
                        7407,
                        11402,
                        16884,
                        23775,
                        32026,
                        41697,
                        52999,
                        66177,
                        81512,
                        99326,
                        119990,
                        143933,
                        171391,
                        202853,
                        238882,
                        280117,
                        327294,
                        380245,
                        439666,
                        506343,
                        581161,
                        665119,
                        759345,
                        862093,
                        974160,
                        1096423,
                        1229852,
                        1375517,
                        1534599,
                        1708401,
                        1898365,
                        2106081,
                        2333308,
                        2581990,
                        2854276,
                        3152543,
                        3479417,
                        3837807,
                        4230927,
                        4662336,
                        5135972,
                        5656191,
                        6227818,
                        6856190,
                        7547219,
                        8307448,
                        9144124,
                        10065270,
                        11079773,
                        12197474,
                        13429272,
                        14787240,
                        16284753,
                        17936625,
                        19759267,
                        21770861,
                        23991552,
                        26443657,
                        29151905,
                        32143695,
                        35449387,
                        39102623,
                        43140679,
                        47604867,
                        52540963,
                        57999697,
                        64037289,
                        70716043,
                        78105005,
                        86280700,
                        95327934,
                        105340699,
                        116423169,
                        128690798,
                        142271547,
                        157307243,
                        173955076,
                        192389272,
                        212802934,
                        235410094,
                        260447979,
                        288179531,
                        318896190,
                        352920989,
                        390611980,
                        432366030,
                        478623030,
                        529870566,
                        586649087,
                        649557640,
                        719260227,
                        796492846

                    };
                }


                return xpNeededForLevel;
            }
        }

        /// <summary>
        /// Clamps level into 0 to MaxLevel so that any int stays a valid index, then returns that
        /// entry: level 3 returns 400, and level 250 returns the MaxLevel entry.
        /// </summary>
        public static long GetExperienceFromLevel(int level)
        {
            if (level < 0)
            {
                level = 0;
            }
            else if (level > MaxLevel)
            {
                level = MaxLevel;
            }

            return XPNeededForLevel[level];
        }

        /// <summary>
        /// Estimates the experience of a victory: the kill experience of the given number of
        /// enemies of that level, each with the default base kill experience, grown with the level
        /// as a unit's kill experience grows.
        /// </summary>
        public static long GetEstimatedVictoryXp(int level, int enemyCount)
        {
            // level * 0.12 is computed as a double, and the final cast truncates toward zero. At
            // level 0 the factor is 1, giving enemyCount times DefaultKillXP; at level 10 it is
            // 2^1.2 + 2, about 4.30.
            return (long)(enemyCount * BaseUnit.DefaultKillXP * (Math.Pow(2, level * 0.12) + level * 0.2));
        }

        /// <summary>
        /// Inverse of GetExperienceFromLevel over the same table. Since the first two entries are
        /// 0, experience 0 ends the scan at i = 2 and returns level 1, while a negative amount ends
        /// it at i = 0 and returns -1.
        /// </summary>
        public static int GetLevelFromExperience(long experience)
        {
            int i = 0;

            // Relies on XPNeededForLevel being ascending, since the scan stops at the first entry
            // above experience.
            for (; i < XPNeededForLevel.Length && XPNeededForLevel[i] <= experience; i++)
            {
            }

            // i counts the thresholds reached, so reaching a threshold exactly promotes, as
            // BasePlayer does: 76 xp gives level 1 and 77 gives level 2, and anything from the last
            // entry on gives 100.
            return i - 1;
        }

        /// <summary>
        /// Passes the level a callback with the centre and radius, and every entity the walk yields
        /// that is a BaseUnit takes damage from dealer. No team or self check happens here, so
        /// which units are hit depends only on what ForEachEntity2D visits. dealer must belong to a
        /// level, because ParentLevel is dereferenced without a check.
        /// </summary>
        public static void AreaDamage(Soulcraft.Entities.Units.BaseUnit dealer, Vector position, float radius, Soulcraft.Engine.Damage damage)
        {
            dealer.ParentLevel.ForEachEntity2D(entity =>
            {
                if (entity is Soulcraft.Entities.Units.BaseUnit)
                    (entity as Soulcraft.Entities.Units.BaseUnit).TakeDamage(dealer, damage, true);

                // The callback returns true for every entity, whether or not it was damaged.
                return true;
            }, position, radius);
        }

        [Obsolete("This method should not be used anymore since using Exponential values")]
        public static float GetLevelDifferenceMultiplier(int targetLevel, int sourceLevel)
        {
            // Adds 15% for each level the source is above the target and removes 15% for each
            // level below. Source 12 against target 10 gives 1.3, and source 10 against 12 gives
            // 0.7. From seven levels below, the raw value goes negative and Max clamps it to 0.
            float result = 1 + (sourceLevel - targetLevel) * 0.15f;

            return MathHelper.Max(0, result);
        }


        /// <summary>
        /// Every five chapters raise the base by 3 through integer division of chapterLevel - 1,
        /// and relativeChapterLevel above 2 and above 4 each add 1. Chapters 1 to 5 give 0 to 2,
        /// and chapter 7 with relative level 3 gives 6 / 5 * 3 + 1 = 4.
        /// </summary>
        public static int GetUnitBaseLevel(int chapterLevel, int relativeChapterLevel)
        {
            var add = 0;

            if (relativeChapterLevel > 2)
                add++;

            if (relativeChapterLevel > 4)
                add++;

            return ((chapterLevel - 1) / 5 * 3) + add;
        }

        public static Soulcraft.Entities.Units.BaseUnit GetRandomEnemy(Soulcraft.Entities.Units.BaseUnit unit)
        {
            // A unit with no level gets null.
            if (unit.ParentLevel != null)
            {
                var enemies = unit.ParentLevel.TeamManager.GetEnemies(unit.Team);

                // Aggro-immune units skip the random pick and take the first enemy in list order
                // that is not a Crystal, so their choice repeats. If every enemy is a Crystal, or
                // the list is empty, null falls through.
                if (unit.ImmuneToAggro)
                {
                    foreach (var enemy in enemies)
                    {
                        if (!(enemy is Crystal))
                            return enemy;
                    }
                }
                else
                {

                    if (enemies.Count > 0)
                    {
                        // One enemy is drawn with RandomHelper. An invisible draw returns null
                        // rather than drawing again, so callers can get null while visible enemies
                        // remain.
                        var enemy = enemies[RandomHelper.RandomInt(enemies.Count)];
                        return enemy.BuffProperties.Invisible ? null : enemy;
                    }
                }
            }

            return null;
        }


        public static string GetRandomPlayerName(UnitRace race)
        {
            var index = 0;
            var names = new string[] { "Suriel", "Zarall", "Cassiel", "Azriel", "Elyon", "Bethor", "Eiael", "Nakir", "Ezekiel", "Zohar" };

            // Only Angel draws a random name. Demon, Human and any other race keep index 0 and
            // always get the first name in the list.
            switch (race)
            {
                case UnitRace.Angel:
                    index = RandomHelper.RandomInt(0, names.Length);

                    break;
                case UnitRace.Demon:
                    break;
                case UnitRace.Human:
                    break;
            }

            return names[index];
        }


        /// <summary>
        /// Console helpers for viewing the scaling values by hand; they print output and assert
        /// nothing.
        /// </summary>
        public class Tests
        {
            public static void EpToLvl()
            {
                var MaxXp = UnitHelper.GetExperienceFromLevel(MaxLevel);

                for (int i = 1; i <= MaxLevel; i++)
                {
                    // Prints the player factor for base value 5 at each level from 1 to MaxLevel.
                    // The invariant culture makes the decimal separator a period on every machine.
                    Console.WriteLine(GetValueForLevel(5,i, false, false).ToString(System.Globalization.CultureInfo.InvariantCulture));


                    
                }
            }

            public static void GetLevelDifferenceMultiplierTest()
            {
                int OwnLevel = 20;

                Console.WriteLine("OwnLevel: " + OwnLevel);

                for (int i = 1; i < 40; i++)
                {
                    
                }
            }
        }
    }
}
