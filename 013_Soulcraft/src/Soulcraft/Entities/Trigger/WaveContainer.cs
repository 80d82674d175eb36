/*
 * Builds the enemy groups, or "blocks", that a trigger entity releases one at a time.
 * GetPreloadData runs first: it fills an empty wave list with sixty default RandomWave entries,
 * records that it did so, and preloads every enemy the waves can produce. GenerateRandomBlocks
 * runs only off the client. It clears the blocks and picks a start index into the wave list. It
 * then either makes one block per wave or lets a per-type generator consume runs of waves, whose
 * layout depends on a randomly shifted difficulty. GetEnemiesFromBlock hands the blocks out in
 * order. Blocks travel to clients through the binary stream, while the wave list is kept in XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Entity that turns its wave list into an ordered list of enemy blocks. The shared state is
/// enemyBlocks, filled by GenerateRandomBlocks or ReadFromStream, plus currentBlock, the read
/// cursor moved by GetEnemiesFromBlock. GenerateRandomBlocks reads waveListWasEmpty, which only
/// GetPreloadData sets, so generation depends on preload having run on the same instance.
/// </summary>
[Android.Runtime.Preserve(AllMembers = true)]
public class WaveContainer : BaseEntity
{
    /// <summary>
    /// Name of the XML element under which SaveToXml writes the wave list and from which
    /// LoadFromXml reads it back; both must use the same name or saved levels lose their waves.
    /// </summary>
    private const string WaveListProperty = "WaveList";
    // Not "Type": XmlInfo keeps the class there, and a level loads its entities by that class.
    private const string WaveContainerTypeProperty = "ContainerType";

    /// <summary>
    /// Chooses the branch GenerateRandomBlocks takes. It is written to XML as its enum name and to
    /// the binary stream as its integer value, so renaming members breaks saved XML and reordering
    /// them breaks streamed data.
    /// </summary>
    [Browsable(true)]
    [Category("Trigger")]
    [Description("Type of the Waver container for blocks")]
    public WaveContainerType WaveContainerType
    {
        get { return waveContainerType; }
        set { waveContainerType = value; }
    }

    /// <summary>
    /// Source waves for block generation. The setter replaces the whole list, as LoadFromXml does.
    /// If the list is empty at preload time, GetPreloadData fills it with default random waves.
    /// </summary>
    [Browsable(true)]
    [Category("Trigger")]
    [Description("List of spawned enemy waves")]
    public IList<IWave> WaveList
    {
        get { return waveList; }
        set { waveList = value; }
    }

    /// <summary>
    /// Number of blocks currently built; it is zero until GenerateRandomBlocks or ReadFromStream
    /// has filled enemyBlocks.
    /// </summary>
    [Browsable(false)]
    public int BlockCount
    {
        get { return enemyBlocks.Count; }
    }

    /// <summary>
    /// True once the cursor has reached or passed the block count. With two blocks it becomes true
    /// after the second call to GetEnemiesFromBlock, and it is true from the start when there are
    /// no blocks.
    /// </summary>
    [Browsable(false)]
    [Category("Trigger")]
    public bool LastBlock
    {
        get { return currentBlock >= enemyBlocks.Count; }
    }

    /// <summary>
    /// Number of GetEnemiesFromBlock calls made so far. It is not clamped, so it can exceed
    /// BlockCount once calls continue past the last block.
    /// </summary>
    [Browsable(false)]
    [Category("Trigger")]
    public int CurrentBlock
    {
        get { return currentBlock; }
    }

    /// <summary>
    /// One group of enemies that is released together. It can be sent over the network because it
    /// writes and reads only its enemy list.
    /// </summary>
    private class Block : INetworkData
    {
        private IList<BaseEnemy> enemyList;

        public IList<BaseEnemy> EnemyList
        {
            get { return enemyList; }
            set { enemyList = value; }
        }

        /// <summary>
        /// Starts with an empty list; ReadFromStream replaces it with the streamed one.
        /// </summary>
        public Block()
        {
            enemyList = new List<BaseEnemy>();
        }

        /// <summary>
        /// Keeps the given list reference instead of copying it, so later changes to that list show
        /// up in the block.
        /// </summary>
        public Block(IList<BaseEnemy> setEnemyList)
        {
            enemyList = setEnemyList;
        }

        /// <summary>
        /// Pools the enemies of all given waves and keeps at most maxEnemyCount of them, picked at
        /// random without repeats. Example: waves yielding 2, 3 and 4 enemies make a pool of 9. A
        /// maximum of 5 keeps 5 random ones, a maximum of 9 keeps all 9 in pool order, and a
        /// maximum of 12 also ends with all 9, because the loop runs out of pool first. A maximum
        /// of zero or less gives an empty block.
        /// </summary>
        public Block(IWave[] waves, int maxEnemyCount)
        {
            this.enemyList = new List<BaseEnemy>();
            // This local pool shadows the field of the same name; picks move from the pool into
            // this.enemyList.
            var enemyList = new List<BaseEnemy>();
            foreach (IWave wave in waves)
            {
                enemyList.AddRange(wave.GetEnemies());
            }

            // When the cap equals the pool size, random picking would only reorder the same
            // enemies, so the whole pool is taken in wave order.
            if (maxEnemyCount == enemyList.Count)
            {
                this.AddEnemiesToList(enemyList);
                return;
            }

            // Each pass takes one pick; the loop counts down the cap rather than the pool, so it
            // also ends when the cap exceeds the pool.
            while (maxEnemyCount > 0)
            {
                if (enemyList.Count > 0)
                {
                    // The picked enemy is removed from the pool right away so no enemy can be
                    // chosen twice.
                    var randomIndex = RandomHelper.RandomInt(0, enemyList.Count - 1);
                    this.enemyList.Add(enemyList[randomIndex]);
                    enemyList.RemoveAt(randomIndex);
                }

                // The counter drops even when the pool is already empty, which is what ends the
                // loop when the cap is larger than the pool.
                maxEnemyCount--;
            }
        }

        /// <summary>
        /// The cast works because only the wave-pooling constructor calls this, and that
        /// constructor has just set the field to a List.
        /// </summary>
        private void AddEnemiesToList(IList<BaseEnemy> enemies)
        {
            (this.enemyList as List<BaseEnemy>)!.AddRange(enemies);
        }

        /// <summary>
        /// Writes only the enemy list; ReadFromStream must read it back with the same mode for the
        /// stream to line up.
        /// </summary>
        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            ObjectHelper.ListToStream(writer, mode, this.EnemyList);
        }

        /// <summary>
        /// Replaces the enemy list with a new one read from the stream, dropping whatever the block
        /// held before.
        /// </summary>
        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            this.EnemyList = ObjectHelper.ListFromStream<BaseEnemy>(reader, mode);
        }
    }


    /// <summary>
    /// Built blocks in release order; GetEnemiesFromBlock indexes into this with currentBlock.
    /// </summary>
    private IList<Block> enemyBlocks;
    /// <summary>
    /// Count of blocks already handed out; starts at 0 and is never reset by regeneration.
    /// </summary>
    private int currentBlock;
    /// <summary>
    /// Set by GetPreloadData when it had to supply the default sixty waves. GenerateRandomBlocks
    /// then limits the usable wave count by difficulty.
    /// </summary>
    private bool waveListWasEmpty;
    private WaveContainerType waveContainerType;
    private IList<IWave> waveList;

    public WaveContainer() : this(Vector.Zero)
    {
    }

    /// <summary>
    /// Starts with no blocks, an empty wave list and the cursor at zero.
    /// </summary>
    public WaveContainer(Vector setPosition) : base(setPosition)
    {
        this.enemyBlocks = new List<Block>();
        this.waveList = new List<IWave>();
        this.currentBlock = 0;
        // Sync mode for this entity, set once here at construction.
        this.Sync = SyncMode.OnlyCreate;
    }

    /// <summary>
    /// Rebuilds enemyBlocks from the wave list on the host side. A client keeps whatever blocks it
    /// received through ReadFromStream. The Arena, Run, Hellgate and Defense types draw runs of
    /// consecutive waves from a start index onward. WaveLogic and OneWavePerBlock give each wave
    /// its own uncapped block. Any other type leaves the block list empty.
    /// </summary>
    public void GenerateRandomBlocks()
    {
        // Clients return before clearing, so blocks streamed from the host are not overwritten by
        // locally random ones.
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
        {
            return;
        }

        // Old blocks are dropped, but currentBlock is left as it is, so regenerating after blocks
        // were handed out continues from the old cursor position.
        this.enemyBlocks.Clear();
        // With the sixty default waves, the usable count grows with difficulty: difficulty 4 gives
        // min(5, 60) = 5. With a level-supplied list the whole list counts, for example 25.
        var count = this.waveListWasEmpty ? MathHelper.Min(this.ParentLevel.DifficultyLevel + 1, this.WaveList.Count) : this.WaveList.Count;
        // Start sits ten waves below the usable count, floored at zero. Count 5 gives start 0,
        // count 15 (difficulty 14 on defaults) gives start 5, and a 25-wave list gives start 15.
        // Generators read forward from there.
        var start = MathHelper.Max(0, count - 10);
        // Each generator advances start by reference as it consumes waves; the final value is not
        // used after the switch.
        switch (this.waveContainerType)
        {
            case WaveContainerType.Arena:
                this.GenerateRandomBlocksForArena(ref start);
                break;
            case WaveContainerType.Run:
                this.GenerateRandomBlocksForRun(ref start);
                break;
            case WaveContainerType.Hellgate:
                this.GenerateRandomBlocksForHellgate(ref start);
                break;
            case WaveContainerType.Defense:
                this.GenerateRandomBlocksForDefense(ref start);
                break;
            // These types ignore start and difficulty and give every wave its own block with all
            // of its enemies. Blocks keep the list returned by GetEnemies instead of a copy.
            case WaveContainerType.WaveLogic:
            case WaveContainerType.OneWavePerBlock:
                {
                    foreach (var wave in this.waveList)
                    {
                        this.enemyBlocks.Add(new Block(wave.GetEnemies()));
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Returns the next block's enemies and advances the cursor, or an empty list once every block
    /// has been handed out. Example with two blocks: calls return block 0 and block 1, leaving the
    /// cursor at 2, and every later call returns a new empty list while the cursor keeps rising.
    /// </summary>
    public IList<BaseEnemy> GetEnemiesFromBlock()
    {
        // The cursor moves before the bounds check, so it advances even on calls that only get an
        // empty list.
        this.currentBlock++;
        if (this.currentBlock - 1 >= this.enemyBlocks.Count)
        {
            return new List<BaseEnemy>();
        }

        return this.enemyBlocks[this.currentBlock - 1].EnemyList;
    }

    /// <summary>
    /// Collects preload data for every enemy this container can spawn: explicit enemy waves, the
    /// enemies a random wave yields for the parent level, and enemies already placed in blocks. It
    /// also fills an empty wave list with defaults first, so generation and preloading see the same
    /// waves.
    /// </summary>
    public override void GetPreloadData(PreloadData data)
    {
        base.GetPreloadData(data);
        // A level that defines no waves gets a fixed sequence of sixty random waves mixing the
        // group types. GenerateRandomBlocks later uses only a difficulty-sized prefix of these,
        // plus up to ten waves below its end.
        if (this.WaveList.Count <= 0)
        {
            this.waveListWasEmpty = true;
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Suicide, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Suicide, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Suicide, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Creeps, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Melee, false));
            this.WaveList.Add(new RandomWave(GroupType.Mixed, false));
            this.WaveList.Add(new RandomWave(GroupType.Ranged, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Suicide, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
            this.WaveList.Add(new RandomWave(GroupType.Insane, false));
        }
        else
        {
            // Cleared on every call, so a list that was filled earlier is treated as
            // level-supplied on a second preload. Generation then no longer limits the count by
            // difficulty.
            this.waveListWasEmpty = false;
        }

        // Only EnemyWave and RandomWave entries are preloaded; other IWave implementations are
        // passed over.
        foreach (var item in this.WaveList)
        {
            switch (item)
            {
                case EnemyWave enemyWave:
                    {
                        foreach (var entity in enemyWave.EnemyList)
                        {
                            entity.GetPreloadData(data);
                        }

                        break;
                    }
                // The enemies a random wave yields here come from its Preload call with the parent
                // level. Only those that are BaseUnit instances contribute preload data.
                case RandomWave randomWave:
                    {
                        var enemies = randomWave.Preload(this.ParentLevel);
                        foreach (var entity in enemies)
                        {
                            if (entity is BaseUnit baseUnit)
                            {
                                baseUnit.GetPreloadData(data);
                            }
                        }

                        break;
                    }
            }
        }

        // On a client these are blocks read from the stream, so their enemies are preloaded as
        // well; on a fresh host container the list is still empty here.
        if (this.enemyBlocks != null)
        {
            foreach (var block in this.enemyBlocks)
            {
                foreach (var enemy in block.EnemyList)
                {
                    enemy.GetPreloadData(data);
                }
            }
        }
    }

    /// <summary>
    /// Takes count consecutive waves starting at start, moves start past them, and builds a block
    /// capped at maxEnemies. Example: start 5 and count 3 use waves 5, 6 and 7 and leave start at 8
    /// for the next block. Calls in sequence therefore use disjoint, adjacent runs of waves.
    /// </summary>
    private Block CreateRandomBlock(int count, int maxEnemies, ref int start)
    {
        var waves = new List<IWave>();
        var counter = start;
        // Counter keeps the original start, so the loop stops after exactly count waves even
        // though start itself is moving.
        while (start < counter + count)
        {
            waves.Add(this.waveList[start]);
            start++;
        }

        return new Block(waves.ToArray(), maxEnemies);
    }

    /// <summary>
    /// Returns the parent level's difficulty, randomly nudged by up to two steps and floored at 1.
    /// It picks from weights 40, 15, 15, 15, 15. Results 1 to 4 shift the level by -1, +1, -2 and
    /// +2, and any other result leaves it unchanged. Example: difficulty 5 with result 3 gives 3;
    /// difficulty 2 with result 3 gives 0, which becomes 1.
    /// </summary>
    private int GetModifiedLevel()
    {
        var modifiedLevel = this.ParentLevel.DifficultyLevel;
        var factor = RandomHelper.GetRandomValueWithFactors(new List<int>
        {
            40,
            15,
            15,
            15,
            15
        });

        switch (factor)
        {
            case 1:
                modifiedLevel--;
                break;
            case 2:
                modifiedLevel++;
                break;
            case 3:
                modifiedLevel -= 2;
                break;
            case 4:
                modifiedLevel += 2;
                break;
        }

        // The floor means generators never see a level below 1, so their default branches are
        // reached only by levels above 12.
        if (modifiedLevel < 1)
        {
            modifiedLevel = 1;
        }

        return modifiedLevel;
    }

    /// <summary>
    /// Builds arena blocks from the nudged difficulty. Levels 1 to 12 each have one fixed layout of
    /// two or three blocks. Higher levels pick one of fourteen layouts at random. Each
    /// CreateRandomBlock call gives the number of waves to pool and the enemy cap. For level 9 that
    /// means waves start to start+3 capped at 11, then the next four capped at 13, leaving start
    /// eight higher.
    /// </summary>
    private void GenerateRandomBlocksForArena(ref int start)
    {
        switch (this.GetModifiedLevel())
        {
            case 1:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                break;
            case 2:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                    break;
                }
            case 3:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 4:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 5:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 6:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 7:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 8:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                break;
            case 9:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 11, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                    break;
                }
            case 10:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 11:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 10, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 12:
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                break;
            // For levels above 12 the layout is chosen at random instead of by level. The options
            // range from two large blocks, such as 6 waves capped at 21, to three mid-sized ones.
            default:
                {
                    var random = RandomHelper.RandomInt(0, 13);
                    switch (random)
                    {
                        case 0:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 14, ref start));
                            break;
                        case 1:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            break;
                        case 2:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            break;
                        case 3:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            break;
                        case 4:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 5:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                            break;
                        case 6:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 7:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 8:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            break;
                        case 9:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(6, 21, ref start));
                            break;
                        case 10:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(5, 18, ref start));
                            break;
                        case 11:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                            break;
                        case 12:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 15, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 15, ref start));
                            break;
                        case 13:
                            this.enemyBlocks.Add(this.CreateRandomBlock(5, 17, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            break;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Builds run blocks with the same per-level table for levels 1 to 12 as the arena. Above level
    /// 12 it picks among nine layouts, several of them four blocks long, so a high level can
    /// consume up to ten consecutive waves.
    /// </summary>
    private void GenerateRandomBlocksForRun(ref int start)
    {
        switch (this.GetModifiedLevel())
        {
            case 1:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                break;
            case 2:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                    break;
                }
            case 3:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 4:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 5:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 6:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 7:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 8:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                break;
            case 9:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 11, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                    break;
                }
            case 10:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 11:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 10, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 12:
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                break;
            // For levels above 12, one of the layouts listed as cases 0 to 8 is applied. Case 3,
            // for instance, consumes 4 + 2 + 1 + 2 = 9 waves in four blocks.
            default:
                {
                    var random = RandomHelper.RandomInt(0, 8);
                    switch (random)
                    {
                        case 0:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 1:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 12, ref start));
                            break;
                        case 2:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 12, ref start));
                            break;
                        case 3:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(1, 3, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            break;
                        case 4:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            break;
                        case 5:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                            break;
                        case 6:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 7:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 8:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 12, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            break;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Builds hellgate blocks with the same per-level table for levels 1 to 12. Above level 12 it
    /// chooses among four layouts of three or four blocks, each using eight to ten waves.
    /// </summary>
    private void GenerateRandomBlocksForHellgate(ref int start)
    {
        switch (this.GetModifiedLevel())
        {
            case 1:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                break;
            case 2:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                    break;
                }
            case 3:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 4:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 5:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 6:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 7:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 8:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                break;
            case 9:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 11, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                    break;
                }
            case 10:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 11:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 10, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 12:
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                break;
            // Cases 0 and 1 use the same blocks in different order, 3 and 2 waves capped at 10 and
            // 5, so the run differs only in when the larger groups arrive.
            default:
                {
                    var random = RandomHelper.RandomInt(0, 3);
                    switch (random)
                    {
                        case 0:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 1:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 2:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 3:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Builds defense blocks with the same per-level table for levels 1 to 12. The layouts for
    /// higher levels match the arena's fourteen options case for case.
    /// </summary>
    private void GenerateRandomBlocksForDefense(ref int start)
    {
        switch (this.GetModifiedLevel())
        {
            case 1:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                break;
            case 2:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                    break;
                }
            case 3:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 4:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 5:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 5, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 6:
                this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                break;
            case 7:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                break;
            case 8:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                break;
            case 9:
                {
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 11, ref start));
                    this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                    break;
                }
            case 10:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 11:
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(2, 10, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                break;
            case 12:
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                break;
            // For levels above 12 one of fourteen layouts is applied. Case 9, for example, pools 3
            // waves capped at 9 and then 6 waves capped at 21, consuming nine waves.
            default:
                {
                    var random = RandomHelper.RandomInt(0, 13);
                    switch (random)
                    {
                        case 0:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 14, ref start));
                            break;
                        case 1:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 7, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            break;
                        case 2:
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            break;
                        case 3:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            break;
                        case 4:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            break;
                        case 5:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(1, 4, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                            break;
                        case 6:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 10, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 7:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 8, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 11, ref start));
                            break;
                        case 8:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(2, 6, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            break;
                        case 9:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 9, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(6, 21, ref start));
                            break;
                        case 10:
                            this.enemyBlocks.Add(this.CreateRandomBlock(3, 12, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(5, 18, ref start));
                            break;
                        case 11:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 14, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 16, ref start));
                            break;
                        case 12:
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 15, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 15, ref start));
                            break;
                        case 13:
                            this.enemyBlocks.Add(this.CreateRandomBlock(5, 17, ref start));
                            this.enemyBlocks.Add(this.CreateRandomBlock(4, 13, ref start));
                            break;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Saves the container type as an attribute and the wave list as a child list. Generated blocks
    /// are not saved, so a loaded level regenerates them.
    /// </summary>
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        var node = base.SaveToXml(parentNode, info);
        // Stored by enum name under "ContainerType"; LoadFromXml parses it back from the same
        // attribute.
        node.AddAttribute(WaveContainerTypeProperty, this.WaveContainerType.ToString());
        info.ListToXml(node, WaveListProperty, this.WaveList);
        return node;
    }

    /// <summary>
    /// Restores the container type and replaces the wave list with the saved one. Enum.Parse throws
    /// if the attribute holds a name that is not a member of WaveContainerType.
    /// </summary>
    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
        base.LoadFromXml(node, info);
        this.WaveContainerType = (WaveContainerType)Enum.Parse(typeof(WaveContainerType), node.GetAttribute(WaveContainerTypeProperty, false));
        this.WaveList = info.ListFromXml<IWave>(node, WaveListProperty);
    }

    /// <summary>
    /// Sends the container type and the generated blocks, but only in Full mode; other modes carry
    /// just the base entity data. The wave list is never streamed, so clients rely on these blocks
    /// instead of generating their own.
    /// </summary>
    public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
    {
        base.WriteToStream(writer, mode);
        if (mode == ReadWriteMode.Full)
        {
            // Written as an int before the block list; ReadFromStream reads in exactly this order,
            // so the two methods must change together.
            writer.Write((int)this.WaveContainerType);
            ObjectHelper.ListToStream(writer, mode, this.enemyBlocks);
        }
    }

    /// <summary>
    /// Mirrors WriteToStream: in Full mode reads the type as an int and then the block list,
    /// replacing any blocks this instance held. The cursor is left unchanged.
    /// </summary>
    public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
    {
        base.ReadFromStream(reader, mode);
        if (mode == ReadWriteMode.Full)
        {
            this.WaveContainerType = (WaveContainerType)reader.ReadInt32();
            this.enemyBlocks = ObjectHelper.ListFromStream<Block>(reader, mode);
        }
    }
}
