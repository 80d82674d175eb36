/*
 * Describes one Survival Mode match: map location, the unit level range, the level step for each
 * wave, the boss queue and spacing, the chest interval, and a hero's level, shape and six items.
 * Static factories fill it either from the shared RandomHelper or from a System.Random seeded with
 * today's date, so the daily challenge repeats the same draws for the same seed. Every constructed
 * instance, including one made for loading, replaces LatestInstance. The match can be written to a
 * binary stream for the network, with each number as one byte, or to XML attributes and lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Utilities.Xml.Wrapper;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Skills.Shapes;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.SurvivalMode
{
    /// <summary>
    /// Stores data that can be shared with the online server for Survival
    /// Mode matches.
    /// </summary>
    public class SurvivalMatchData : INetworkData, IXmlSavable
    {
        #region Enumerations

        /// <summary>
        /// All bosses that exist.
        /// </summary>
        public enum Bosses : int
        {
            AbominationMorrus,
            ToxicistToxurr,
            GladiatorSaevus,
            BatShockWing,
            WarlockShruthar
        }

        #endregion

        #region Constants

        /// <summary>
        /// Inclusive bounds of the hero level; the seeded factory draws with
        /// System.Random.Next(MinHeroLevel, MaxHeroLevel + 1), whose upper bound is exclusive, so
        /// 18 to 35.
        /// </summary>
        private const int MinHeroLevel = 18;
        private const int MaxHeroLevel = 35;

        /// <summary>
        /// Challenge hero items are one level above the hero, while CreateRandomWithPredefinedHero
        /// makes them one level below.
        /// </summary>
        private const int ChallengeHeroItemLevelDifference = 1;

        /// <summary>
        /// Element name used for this object's XML node.
        /// </summary>
        public const string SurvivalMatchDataProperty = "SurvivalMatchData";

        private const string LocationIdProperty = "LocationId";
        private const string InitialUnitLevelProperty = "InitialUnitLevel";
        private const string UnitLevelAdvancesProperty = "UnitLevelAdvances";

        private const string BossWaveDistanceProperty = "BossWaveDistances";
        private const string BossQueueProperty = "BossQueue";
        private const string RuleIterationMaxLevelProperty = "RuleIterationMaxLevel";

        private const string PlayerCharLevelProperty = "PlayerCharacterLevel";
        private const string PlayerCharShapeProperty = "PlayerCharacterShapeId";
        private const string PlayerCharItemsProperty = "PlayerCharacterItems";

        private const string ChestIntervalProperty = "ChestIntervalWaves";

        #endregion

        #region Fields

        public int LocationId { get; set; }

        private int initialLevel;
        public IList<Item> PlayerCharacterItems;
        public IList<int> BossQueue;
        /// <summary>
        /// The factories set this to 2 or 3.
        /// </summary>
        public int BossWaveDistance;
        /// <summary>
        /// One entry per level step from InitialUnitLevel up to RuleIterationMaxLevel; the
        /// factories add 1, 2 or 3 per entry.
        /// </summary>
        public IList<int> UnitLevelAdvances;

        /// <summary>
        /// The constructor assigns this, so creating any instance, even one that is then loaded
        /// from a stream, replaces it.
        /// </summary>
        public static SurvivalMatchData LatestInstance;

        /// <summary>
        /// Only CreateFromLatestSeed sets this.
        /// </summary>
        public static int LatestSeed;

        /// <summary>
        /// Gets or sets the initial level of units. For easy mode, this is
        /// a different value than in Normal, Hard or Insane mode.
        /// </summary>
        public int InitialUnitLevel
        {
            get { return initialLevel; }
            // Values of zero or below are stored as 1, which also applies to values read from a
            // stream or XML.
            set { initialLevel = value > 0 ? value : 1; }
        }

        public int PlayerCharacterLevel { get; set; }

        public int PlayerCharacterShapeId { get; set; }

        public int RuleIterationMaxLevel { get; set; }

        public int ChestIntervalWaves { get; set; }

        #endregion

        #region Constructors

        public SurvivalMatchData()
        {
            UnitLevelAdvances = new List<int>();
            BossQueue = new List<int>();
            PlayerCharacterItems = new List<Item>();
            LatestInstance = this;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Waves from 2 on map onto the list and wrap around. Example: with advances [1, 2, 1],
        /// wave 2 uses index 0 and gives 1, wave 4 uses index 2 and gives 1, and wave 5 wraps to
        /// index 0. Wave 1 and below, or an empty list, give 0.
        /// </summary>
        public int GetLevelAdvance(int nextWave)
        {
            if (UnitLevelAdvances != null && UnitLevelAdvances.Count > 0 && nextWave > 1)
            {
                // The array of level advances gets iterated multiple times, if needed.
                return UnitLevelAdvances[(nextWave - 2) % UnitLevelAdvances.Count];
            }
            else
            {
                return 0;
            }
        }

        public static SurvivalMatchData GetLatest()
        {
            if (LatestInstance == null)
            {
                // Created lazily on first request, with a random hero.
                LatestInstance = CreateRandomWithPredefinedHero();
            }

            return LatestInstance;
        }

        public static SurvivalMatchData CreateFromLatestSeed()
        {
            // The cast keeps the low 32 bits of today's tick count, so every call on the same
            // local date yields the same seed.
            int seed = (int) DateTime.Today.Ticks;
            LatestInstance = CreateChallengeFromSeed(seed);
            LatestSeed = seed;
            return LatestInstance;
        }

        public static SurvivalMatchData CreateRandomWithPredefinedHero()
        {
            int playerLevel = RandomHelper.RandomInt(MinHeroLevel, MaxHeroLevel + 1);

            SurvivalMatchData matchData = CreateRandomForLevel(playerLevel);
            matchData.PlayerCharacterLevel = playerLevel;
            // Six items, one for each EquipmentType value 0 to 5, made one level below the hero.
            matchData.PlayerCharacterShapeId = (byte) ShapeManager.Instance.GetRandomShapeData(true).Type;

            for (int i = 0; i < 6; i++)
            {
                matchData.PlayerCharacterItems.Add(
                    ItemHelper.CreateItem(
                        matchData.PlayerCharacterLevel - 1, matchData.PlayerCharacterLevel - 1,
                        UnitRace.Angel, (EquipmentType) i, true, true));
            }

            return matchData;
        }

        public static SurvivalMatchData CreateRandomForLevel(int playerLevel)
        {
            SurvivalMatchData matchData = new SurvivalMatchData();
            // Zero here; callers that want a hero set the level afterwards, as
            // CreateRandomWithPredefinedHero does.
            matchData.PlayerCharacterLevel = 0;
            matchData.InitialUnitLevel = UnitHelper.GetUnitLevelForDifficulty(playerLevel, DifficultyType.Easy);
            matchData.LocationId = MetaLevelData.GetRandomLocationId();
            matchData.RuleIterationMaxLevel = UnitHelper.GetUnitLevelForDifficulty(playerLevel, DifficultyType.Insane);

            int currentLevel = matchData.InitialUnitLevel;
            // maxAdvance is a tenth of the level span and scales the chance of bigger steps. Types
            // not named in the switch keep a step of 1. The loop stops once the level reaches or
            // passes the maximum, so the last step can overshoot by up to 2, and if the start is
            // already at the maximum no advances are added.
            float maxAdvance = 0.1f * (matchData.RuleIterationMaxLevel - matchData.InitialUnitLevel);
            while (currentLevel < matchData.RuleIterationMaxLevel)
            {
                int advance = 1;
                DifficultyType difficultyType = UnitHelper.DetermineDifficultyType(playerLevel, currentLevel);
                switch (difficultyType)
                {
                    case DifficultyType.Easy:
                        if (RandomHelper.RandomFloat() < maxAdvance)
                        {
                            advance++;
                        }
                        if (RandomHelper.RandomFloat() < MathHelper.Clamp(maxAdvance - 0.5f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.Medium:
                        if (RandomHelper.RandomFloat() < MathHelper.Clamp(maxAdvance - 0.3f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.Hard:
                        if (RandomHelper.RandomFloat() < MathHelper.Clamp(maxAdvance - 0.5f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.VeryHard:
                        if (RandomHelper.RandomFloat() < MathHelper.Clamp(maxAdvance - 0.8f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                }
                currentLevel += advance;
                matchData.UnitLevelAdvances.Add(advance);
            }

            Array bosses = Enum.GetValues(typeof(Bosses));

            for (int i = 0; i < RandomHelper.RandomInt(1, 5); i++)
            {
                matchData.BossQueue.Add((int) bosses.GetValue(
                    RandomHelper.RandomInt(0, bosses.Length)));
            }

            matchData.BossWaveDistance = RandomHelper.RandomInt(2, 4);
            matchData.ChestIntervalWaves = 1;

            return matchData;
        }

        private static SurvivalMatchData CreateChallengeFromSeed(int seed)
        {
            // Every value is drawn from this generator in a fixed order, so reordering, adding or
            // removing a draw changes every challenge produced for a given seed.
            System.Random random = new System.Random(seed);
            SurvivalMatchData matchData = new SurvivalMatchData();

            matchData.PlayerCharacterLevel = random.Next(MinHeroLevel, MaxHeroLevel + 1);
            matchData.InitialUnitLevel = UnitHelper.GetUnitLevelForDifficulty(matchData.PlayerCharacterLevel, DifficultyType.Easy);
            matchData.RuleIterationMaxLevel = UnitHelper.GetUnitLevelForDifficulty(matchData.PlayerCharacterLevel, DifficultyType.Insane);
            IList<ShapeData> enabledShapes = ShapeManager.Instance.GetEnabledShapes();
            // The shape is picked by index from the enabled shapes, so the result also depends on
            // that list's order and length.
            matchData.PlayerCharacterShapeId = (byte) enabledShapes[random.Next(enabledShapes.Count)].Type;

            // Next has an exclusive upper bound, so the id lies between 1 and MetaLevelData.Count
            // - 1.
            matchData.LocationId = random.Next(1, MetaLevelData.Count);

            Array bosses = Enum.GetValues(typeof(Bosses));
            // One to four bosses, each drawn from the enum independently, so the same boss can
            // appear more than once.
            int bosscount = random.Next(1, 5);
            for (int i = 0; i < bosscount; i++)
            {
                matchData.BossQueue.Add((int)bosses.GetValue(random.Next(0, bosses.Length)));
            }

            // Either 2 or 3, because the upper bound is exclusive.
            matchData.BossWaveDistance = random.Next(2, 4);
            matchData.ChestIntervalWaves = 1;

            int currentLevel = matchData.InitialUnitLevel;
            // Example: span 10 to 30 gives maxAdvance 2.0. Easy steps then always take both extra
            // points, because NextDouble is below 1.0 and the second threshold clamps to 1, so the
            // step is 3; Medium clamps 1.7 to 1 and gives 2. With a span of 5, maxAdvance is 0.5:
            // Easy adds a point with 50% chance, Medium with 20%, and Hard and VeryHard never add
            // one.
            float maxAdvance = 0.1f * (matchData.RuleIterationMaxLevel - matchData.InitialUnitLevel);
            while (currentLevel < matchData.RuleIterationMaxLevel)
            {
                int advance = 1;
                DifficultyType difficultyType = UnitHelper.DetermineDifficultyType(matchData.PlayerCharacterLevel, currentLevel);
                switch (difficultyType)
                {
                    case DifficultyType.Easy:
                        if ((float)random.NextDouble() < maxAdvance)
                        {
                            advance++;
                        }
                        if ((float)random.NextDouble() < MathHelper.Clamp(maxAdvance - 0.5f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.Medium:
                        if ((float)random.NextDouble() < MathHelper.Clamp(maxAdvance - 0.3f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.Hard:
                        if ((float)random.NextDouble() < MathHelper.Clamp(maxAdvance - 0.5f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                    case DifficultyType.VeryHard:
                        if ((float)random.NextDouble() < MathHelper.Clamp(maxAdvance - 0.8f, 0, 1))
                        {
                            advance++;
                        }
                        break;
                }
                currentLevel += advance;
                matchData.UnitLevelAdvances.Add(advance);
            }

            // Items here are one level above the hero, and they are not drawn from the seeded
            // generator.
            for (int i = 0; i < 6; i++)
            {
                matchData.PlayerCharacterItems.Add(
                    ItemHelper.CreateItem(
                        matchData.PlayerCharacterLevel + ChallengeHeroItemLevelDifference,
                        matchData.PlayerCharacterLevel + ChallengeHeroItemLevelDifference,
                        UnitRace.Angel, (EquipmentType) i, true, true));
            }

            return matchData;
        }

        #endregion

        #region INetworkData Members

        /// <summary>
        /// Writes only in Full mode. Each number is cast to a single byte, so only 0 to 255
        /// survive. Each list is written as a one-byte count followed by its entries, and the field
        /// order must match ReadFromStream exactly.
        /// </summary>
        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            if (mode == ReadWriteMode.Full)
            {
                writer.Write((byte)LocationId);
                writer.Write((byte)InitialUnitLevel);
                writer.Write((byte)PlayerCharacterLevel);
                writer.Write((byte)PlayerCharacterShapeId);
                writer.Write((byte)BossWaveDistance);
                writer.Write((byte)RuleIterationMaxLevel);
                writer.Write((byte)ChestIntervalWaves);

                writer.Write((byte)UnitLevelAdvances.Count);
                for (int i = 0; i < UnitLevelAdvances.Count; i++)
                {
                    writer.Write((byte)UnitLevelAdvances[i]);
                }

                writer.Write((byte)BossQueue.Count);
                for (int i = 0; i < BossQueue.Count; i++)
                {
                    writer.Write((byte)BossQueue[i]);
                }

                ObjectHelper.ListToStream(writer, mode, PlayerCharacterItems);
            }
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            if (mode == ReadWriteMode.Full)
            {
                LocationId = reader.ReadByte();
                // This goes through the property setter, so a stored 0 is read back as 1.
                InitialUnitLevel = reader.ReadByte();
                PlayerCharacterLevel = reader.ReadByte();
                PlayerCharacterShapeId = reader.ReadByte();
                BossWaveDistance = reader.ReadByte();
                RuleIterationMaxLevel = reader.ReadByte();
                ChestIntervalWaves = reader.ReadByte();

                byte advanceCount = reader.ReadByte();
                // Fresh lists replace the ones already held rather than being appended to.
                UnitLevelAdvances = new List<int>();
                for (int i = 0; i < advanceCount; i++)
                {
                    UnitLevelAdvances.Add((int) reader.ReadByte());
                }
                
                byte bossCount = reader.ReadByte();
                BossQueue = new List<int>();
                for (int i = 0; i < bossCount; i++)
                {
                    BossQueue.Add((int) reader.ReadByte());
                }

                PlayerCharacterItems = ObjectHelper.ListFromStream<Item>(reader, mode);
            }
        }

        private int identifier;

        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }

        /// <summary>
        /// Passing true returns the constant 1 instead of the identifier; passing false returns the
        /// value stored by SetIdentifier.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            if (tellIfIdentifierNeeded)
            {
                return 1;
            }
            else
            {
                return identifier;
            }
        }

        #endregion

        #region IXmlSavable Members

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<SurvivalMatchData>(parentNode, SurvivalMatchDataProperty, this);
            // Numbers are formatted with the invariant culture, so the text does not depend on the
            // machine's locale; LoadFromXml parses them the same way.
            node.AddAttribute(LocationIdProperty, LocationId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(InitialUnitLevelProperty, InitialUnitLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(PlayerCharLevelProperty, PlayerCharacterLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(PlayerCharShapeProperty, PlayerCharacterShapeId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(BossWaveDistanceProperty, BossWaveDistance.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RuleIterationMaxLevelProperty, RuleIterationMaxLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ChestIntervalProperty, ChestIntervalWaves.ToString(CultureInfo.InvariantCulture.NumberFormat));

            // The integer lists are wrapped in IntWrapper items before being passed to ListToXml.
            IList<IntWrapper> unitLevelAdvances = new List<IntWrapper>();
            foreach (int item in UnitLevelAdvances)
            {
                unitLevelAdvances.Add(new IntWrapper() { Value = item });
            }
            info.ListToXml(node, UnitLevelAdvancesProperty, unitLevelAdvances);

            IList<IntWrapper> bossQueue = new List<IntWrapper>();
            foreach (int item in BossQueue)
            {
                bossQueue.Add(new IntWrapper() { Value = item });
            }
            info.ListToXml(node, BossQueueProperty, bossQueue);

            info.ListToXml(node, PlayerCharItemsProperty, PlayerCharacterItems);

            return node;
        }

        /// <summary>
        /// Reads the attribute and list names written by SaveToXml. int.Parse throws a
        /// FormatException on text that is not a number, and the lists are replaced rather than
        /// merged.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            LocationId = int.Parse(node.GetAttribute(LocationIdProperty), CultureInfo.InvariantCulture.NumberFormat);
            InitialUnitLevel = int.Parse(node.GetAttribute(InitialUnitLevelProperty), CultureInfo.InvariantCulture.NumberFormat);
            PlayerCharacterLevel = int.Parse(node.GetAttribute(PlayerCharLevelProperty), CultureInfo.InvariantCulture.NumberFormat);
            PlayerCharacterShapeId = int.Parse(node.GetAttribute(PlayerCharShapeProperty), CultureInfo.InvariantCulture.NumberFormat);
            BossWaveDistance = int.Parse(node.GetAttribute(BossWaveDistanceProperty), CultureInfo.InvariantCulture.NumberFormat);
            RuleIterationMaxLevel = int.Parse(node.GetAttribute(RuleIterationMaxLevelProperty), CultureInfo.InvariantCulture.NumberFormat);
            ChestIntervalWaves = int.Parse(node.GetAttribute(ChestIntervalProperty), CultureInfo.InvariantCulture.NumberFormat);

            UnitLevelAdvances = new List<int>();
            IList<IntWrapper> unitLevelAdvances = info.ListFromXml<IntWrapper>(node, UnitLevelAdvancesProperty);
            foreach (IntWrapper item in unitLevelAdvances)
            {
                UnitLevelAdvances.Add(item.Value);
            }

            BossQueue = new List<int>();
            IList<IntWrapper> bossQueue = info.ListFromXml<IntWrapper>(node, BossQueueProperty);
            foreach (IntWrapper item in bossQueue)
            {
                BossQueue.Add(item.Value);
            }

            PlayerCharacterItems = info.ListFromXml<Item>(node, PlayerCharItemsProperty);
        }

        #endregion
    }
}
