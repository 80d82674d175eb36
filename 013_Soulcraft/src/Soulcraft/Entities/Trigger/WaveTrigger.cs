/*
 * Spawns enemies in timed waves and runs its action once they are gone. On the first active Tick
 * it fills enemyList from the WaveContainer's current block and waits WaveDelay. It then spawns
 * one enemy per SpawnDelay at the spawn points while the level holds fewer than MaxEnemiesOnScreen
 * enemies. When all are spawned and dead, or removed from the level, it appends the next block for
 * WaveLogic containers, runs LastBlockAction on the last block, or calls Activate. Only
 * non-clients place enemies themselves, and the host sends each spawn as an event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Runtime;
using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Quests;
using System.ComponentModel;
using System.Globalization;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// WaveTrigger, which spawns enemies on activation and will
    /// be done when all of his enemies are gone.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class WaveTrigger : BaseTrigger
    {
        /// <summary>
        /// Attribute and child names shared by LoadFromXml and SaveToXml;
        /// WaveContainerReferenceProperty is also the property name GetReferenceList answers for.
        /// </summary>
        private const string SpawnPointListProperty = "SpawnPointList";
        private const string EvenlyUseSpawnpointsProperty = "EvenlyUseSpawnpoints";
        private const string WaveDelayProperty = "WaveDelay";
        private const string SpawnDelayProperty = "SpawnDelay";
        private const string ConstantlySpawnProperty = "ConstantlySpawn";
        private const string ArenaModeProperty = "ArenaMode";
        private const string RelativeChildrenProperty = "RelativeChildren";
        private const string MaxEnemiesOnScreenProperty = "MaxEnemiesOnScreen";
        private const string InstantActivateProperty = "InstantActivate";
        private const string WaveContainerReferenceProperty = "WaveContainer";
        private const string LastBlockActionProperty = "LastBlockAction";
        private const string PreLastBlockActionProperty = "PreLastBlockAction";

        [Browsable(true)]
        [Category("Trigger")]
        [Description("Last block action which will be executed when trigger is activated and the last block from waveContainer was used. Note: If this will be executed, the default Action will be ignored!")]
        public TriggerAction LastBlockAction
        {
            get { return lastBlockAction; }
            // The action is tied to this trigger's level. Outside loading it is also moved one
            // unit along +X and +Y from the trigger, so it is drawn apart from it. During loading
            // its saved position is kept.
            set
            {
                lastBlockAction = value;
                if (lastBlockAction != null)
                {
                    lastBlockAction.ParentLevel = ParentLevel;
                    if (!currentlyLoading)
                    {
                        lastBlockAction.Position = Position + Vector.UnitX + Vector.UnitY;
                    }
                }
            }
        }
        private TriggerAction lastBlockAction;

        [Browsable(true)]
        [Category("Trigger")]
        [Description("Pre last block action which will be executed when trigger is activated before the last block from waveContainer will be used. Note: If this will be executed, the default Action will be ignored!")]
        public TriggerAction PreLastBlockAction
        {
            get { return preLastBlockAction; }
            // Mirrors the LastBlockAction setter, with the same level binding and the same +X +Y
            // placement outside loading, so both actions start on the same spot.
            set
            {
                preLastBlockAction = value;
                if (preLastBlockAction != null)
                {
                    preLastBlockAction.ParentLevel = ParentLevel;
                    if (!currentlyLoading)
                    {
                        preLastBlockAction.Position = Position + Vector.UnitX + Vector.UnitY;
                    }
                }
            }
        }
        private TriggerAction preLastBlockAction;


        /// <summary>
        /// How long it takes until the next wave spawns [in seconds]
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("How long it takes until the next wave spawns [in seconds]")]
        public float WaveDelay { get; set; }

        /// <summary>
        /// How long it takes between two enemies inside the same wave [in seconds]
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("How long it takes between two enemies inside the same wave [in seconds]")]
        public float SpawnDelay { get; set; }

        /// <summary>
        /// If spawnpoints should be evenly filled up with enemies. 
        /// This flag is only used for ConstantlySpawn mode.
        /// Other mode respects EvenlySpawnFlag inside the respective wave.
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("If spawnpoints should be evenly filled up with enemies. This flag is only used for ConstantlySpawn mode. Other mode respects EvenlySpawnFlag inside the respective wave.")]
        public bool EvenlyUseSpawnpoints { get; set; }

        /// <summary>
        /// If only up to parentLevel.DifficultyLevel waves should 
        /// be used. Note: You will likely want to enable ConstantlySpawn too.
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("If only up to parentLevel.DifficultyLevel waves should  be used. Note: You will likely want to enable ConstantlySpawn too.")]
        public bool ArenaMode { get; set; }

        /// <summary>
        /// Container of the waves.
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("Container of the waves.")]
        public WaveContainer WaveContainer
        {
            get { return waveContainer; }
            set
            {
                waveContainer = value;
            }
        }
        private WaveContainer waveContainer;

        /// <summary>
        /// List of spawnpoints where enemies from this trigger may spawn
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("List of spawnpoints where enemies from this trigger may spawn")]
        public EventList<SpawnPoint> SpawnPointList
        {
            get
            {
                return spawnPointList;
            }

            // Moves the ItemAddedEvent subscription from the old list to the new one, so only the
            // current list places new spawn points. The value must not be null, which is why the
            // constructor substitutes an empty list.
            set
            {
                if (spawnPointList != null)
                {
                    spawnPointList.ItemAddedEvent -= HandleSpawnPointAdded;
                }
                spawnPointList = value;

                spawnPointList.ItemAddedEvent += HandleSpawnPointAdded;
            }
        }
        private EventList<SpawnPoint> spawnPointList;

        [Browsable(false)]
        public bool IsFinished { get; private set; }

        /// <summary>
        /// If spawnpoints move relative to this wavetrigger 
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("If spawnpoints move relative to this wavetrigger")]
        public bool RelativeChildren { get; set; }
        private int currentWave;
        /// <summary>
        /// Seconds counted toward WaveDelay; reset to 0 whenever a block of enemies is loaded.
        /// </summary>
        protected float timeSinceLastWave;
        /// <summary>
        /// Seconds since the last spawn, compared against SpawnDelay; held at 0 during the wave
        /// delay and zeroed by Spawn.
        /// </summary>
        protected float timeSinceLastSpawn;
        /// <summary>
        /// Every enemy of every block loaded so far, in spawn order. WaveLogic blocks are appended
        /// rather than replacing it, so dead enemies of earlier blocks stay in it.
        /// </summary>
        protected IList<BaseEnemy> enemyList;
        /// <summary>
        /// Index of the next enemy in enemyList to spawn; all entries before it have been spawned.
        /// Only Spawn increases it.
        /// </summary>
        protected int spawnedEnemyCount;
        /// <summary>
        /// Keeps the arena quest to a single creation.
        /// </summary>
        protected bool generatedQuest;
        /// <summary>
        /// Keeps PreLastBlockAction to a single execution per trigger.
        /// </summary>
        public bool preLastBlockActionExecuted;

        /// <summary>
        /// How many enemies are allowed at a time in ConstantlySpawnMode
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("How many enemies are allowed at a time in ConstantlySpawnMode")]
        public int MaxEnemiesOnScreen { get; set; }

        public override Vector Position
        {
            get { return base.Position; }
            // With RelativeChildren, spawn points follow the trigger by the same delta. Moving
            // from (0,0,0) to (2,1,0) shifts every point by (2,1,0); without the flag they stay
            // put.
            set
            {
                Vector delta = value - base.Position;
                base.Position = value;
                if (SpawnPointList != null && RelativeChildren)
                {
                    foreach (SpawnPoint spawnPoint in SpawnPointList)
                    {
                        spawnPoint.Position += delta;
                    }
                }
            }
        }

        [Browsable(false)]
        public bool SpawnOnNearestPathNode { get; set; }
        /// <summary>
        /// Round-robin cursor into spawnPointList.
        /// </summary>
        private int spawnPointIndex;
        /// <summary>
        /// Per spawn point count of enemies placed there, used to choose GetEnemySpawnOffset. It is
        /// sized on the first Spawn to the spawn point count at that moment.
        /// </summary>
        private int[] enemiesSpawnedAtIndex;

        /// <summary>
        /// If Activate action is instantly executed after all enemies 
        /// are dead. Or if it should wait until all have disappeared
        /// </summary>
        [Browsable(true)]
        [Category("Trigger")]
        [Description("If Activate action is instantly executed after all enemies  are dead. Or if it should wait until all have disappeared")]
        public bool InstantActivate { get; set; }

        public WaveTrigger()
            : this(Vector.Zero, null, new EventList<SpawnPoint>())
        { }

        /// <summary>
        /// Starts inactive and global. timeSinceLastSpawn begins at SpawnDelay, though Tick zeroes
        /// it during the wave delay anyway. A null spawn point list is replaced by an empty one so
        /// the setter can subscribe to it.
        /// </summary>
        public WaveTrigger(Vector position, TriggerAction finishAction, EventList<SpawnPoint> spawnPointList)
            : base(position, finishAction)
        {
            IsActive = false;
            IsGlobal = true;
            SpawnOnNearestPathNode = false;
            SpawnPointList = spawnPointList == null ? new EventList<SpawnPoint>() : spawnPointList;
            EvenlyUseSpawnpoints = true;
            WaveDelay = 2;
            SpawnDelay = 0.5f;
            timeSinceLastWave = 0;
            timeSinceLastSpawn = SpawnDelay;
            RelativeChildren = false;
            MaxEnemiesOnScreen = 5;
            InstantActivate = true;
            preLastBlockActionExecuted = false;
        }

        /// <summary>
        /// A new spawn point still at the origin is placed one unit +X and -Y from the trigger, on
        /// the opposite Y side from the block actions. Points added with any other position are
        /// left alone.
        /// </summary>
        private void HandleSpawnPointAdded(SpawnPoint item)
        {
            if (item.Position == Vector.Zero)
            {
                item.Position = Position + Vector.UnitX - Vector.UnitY;
            }
        }

        /// <summary>
        /// For the WaveContainer property it offers every WaveContainer entity in the level, or an
        /// empty list when there is no level. Other properties fall back to the base lookup.
        /// </summary>
        public override List<object> GetReferenceList(string propertyName)
        {
            if (propertyName.Equals(WaveContainerReferenceProperty))
            {
                List<object> refList = new List<object>();
                if (ParentLevel != null)
                {
                    ParentLevel.ForEachEntity((BaseEntity entity) =>
                    {
                        if (entity is WaveContainer)
                        {
                            refList.Add(entity);
                        }
                        return true;
                    });
                }
                return refList;
            }
            else
            {
                return base.GetReferenceList(propertyName);
            }
        }

        /// <summary>
        /// Visits the base pickables, then each spawn point, then LastBlockAction and
        /// PreLastBlockAction. The first false from any of them stops the walk and is returned.
        /// </summary>
        public override bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            if (!base.ForEachPickable(pickableDelegate))
            {
                return false;
            }
            foreach (SpawnPoint spawnPoint in SpawnPointList)
            {
                if (!spawnPoint.ForEachPickable(pickableDelegate))
                {
                    return false;
                }
            }
            if (LastBlockAction != null)
            {
                if (!LastBlockAction.ForEachPickable(pickableDelegate))
                {
                    return false;
                }
            }
            if (PreLastBlockAction != null)
            {
                if (!PreLastBlockAction.ForEachPickable(pickableDelegate))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks only the unspawned tail of enemyList, from spawnedEnemyCount on, and stops early
        /// when the delegate returns false. It does nothing before the first Tick has built the
        /// list.
        /// </summary>
        public void ForEachUnspawnedEnemy(EnemyDelegate enemyDelegate)
        {
            if (enemyList == null)
            {
                return;
            }
            for (int i = spawnedEnemyCount; i < enemyList.Count; ++i)
            {
                if (!enemyDelegate(enemyList[i]))
                {
                    return;
                }
            }
        }

        public override void Tick()
        {
            if (!IsActive || ParentLevel == null)
            {
                return;
            }

            // On the first active tick enemyList is built lazily from the container's current
            // block, the enemies are made visible and the wave delay starts. Without a container
            // the list stays empty, so after the delay the trigger goes straight to Activate.
            if (enemyList == null)
            {
                enemyList = new List<BaseEnemy>();
                if (waveContainer != null)
                {
                    IList<BaseEnemy> blockList = waveContainer.GetEnemiesFromBlock();
                    foreach (BaseEnemy enemy in blockList)
                    {
                        enemy.IsVisible = true;
                        enemyList.Add(enemy);
                    }
                }
                timeSinceLastWave = 0;
            }

            // During the wave delay the spawn timer is held at 0, so the first enemy needs a full
            // SpawnDelay after it. With the defaults WaveDelay 2 and SpawnDelay 0.5, the first
            // spawn comes about 2.5 seconds after the block is loaded.
            if (timeSinceLastWave < WaveDelay)
            {
                timeSinceLastWave += Time.Delta;
                timeSinceLastSpawn = 0;
                return;
            }

            // EnemyCount is level-wide, so enemies from other sources also count against
            // MaxEnemiesOnScreen.
            int activeEnemies = ParentLevel.EnemyCount;

            // Spawn phase. On a client, Spawn returns at once for non-direct calls, so
            // spawnedEnemyCount only moves there through direct spawns.
            if (activeEnemies < MaxEnemiesOnScreen && spawnedEnemyCount < enemyList.Count)
            {
                timeSinceLastSpawn += Time.Delta;
                if (timeSinceLastSpawn >= SpawnDelay)
                {
                    Spawn(enemyList[spawnedEnemyCount], false);
                }

                // Runs PreLastBlockAction once, on the first spawn-phase tick while the container
                // reports its last block, whether or not an enemy spawned in that tick.
                if (waveContainer != null && waveContainer.LastBlock && PreLastBlockAction != null && !preLastBlockActionExecuted)
                {
                    preLastBlockActionExecuted = true;
                    PreLastBlockAction.PrepareExecute(ParentLevel);
                }
            }
            else //wave is over, and next one will be called
            {
                // Reached both when the on-screen cap is full and when every enemy has been
                // spawned; only the latter leads to the completion check.
                timeSinceLastSpawn = 0;

                if (spawnedEnemyCount >= enemyList.Count)
                {
                    // allWaveUnitsDead needs every enemy in enemyList dead.
                    // allWaveUnitsReadyForDeletion also needs each dead enemy to have left the
                    // level, with ParentLevel null. Three dead enemies with one still in the level
                    // give dead true and ready false.
                    bool allWaveUnitsReadyForDeletion = true;
                    bool allWaveUnitsDead = true;
                    int waveEnemiesCount = enemyList.Count;
                    for (int i = waveEnemiesCount - 1; i >= 0; i--)
                    {
                        BaseEnemy enemy = enemyList[i];
                        if (!enemy.IsDead)
                        {
                            allWaveUnitsDead = false;
                        }

                        if (enemy.IsDead)
                        {
                            if (enemy.ParentLevel != null)
                            {
                                allWaveUnitsReadyForDeletion = false;
                            }
                        }
                        else
                        {
                            allWaveUnitsReadyForDeletion = false;
                        }
                    }

                    // IsFinished is set once all are dead and is not cleared when a WaveLogic
                    // container supplies more enemies.
                    if (allWaveUnitsDead)
                    {
                        IsFinished = true;
                    }

                    // With InstantActivate the trigger proceeds as soon as all are dead; otherwise
                    // it waits until all have been removed from the level.
                    if (allWaveUnitsReadyForDeletion || (allWaveUnitsDead && InstantActivate == true))
                    {
                        // On the container's last block, LastBlockAction replaces Activate. The
                        // trigger then deactivates and leaves the level unless IsMultiUse is set.
                        if (waveContainer != null && waveContainer.LastBlock)
                        {
                            if (LastBlockAction != null)
                            {
                                LastBlockAction.PrepareExecute(ParentLevel);
                                IsActive = false;
                                if (!IsMultiUse)
                                {
                                    ParentLevel.Remove(this);
                                }
                            }
                            else
                            {
                                Activate();
                            }
                        }
                        else if (waveContainer != null && waveContainer.WaveContainerType == WaveContainerType.WaveLogic)
                        {
                            IList<BaseEnemy> blockList = waveContainer.GetEnemiesFromBlock();
                            foreach (BaseEnemy enemy in blockList)
                            {
                                enemy.IsVisible = true;
                                enemyList.Add(enemy);
                            }
                            timeSinceLastWave = 0;
                        }
                        else
                        {
                            Activate();
                        }
                    }
                }
            }

            // The arena quest is created on the first tick past the wave delay, because the delay
            // branch returns before reaching here.
            if (!generatedQuest && ArenaMode)
            {
                generatedQuest = true;
                GenerateQuest();
            }
        }

        /// <summary>
        /// Needs a level and a player. The localized name key ends in the container's CurrentBlock
        /// number, or 1 without a container. KillCount is the size of enemyList when this runs.
        /// </summary>
        private void GenerateQuest()
        {
            if (ParentLevel != null && ParentLevel.Player != null)
            {
                KillQuest quest = new KillQuest();
                quest.QuestId = "KillQuestArena";
                quest.QuestName = Localization.Get("quest_arena_wave" + (waveContainer == null ? "1" : waveContainer.CurrentBlock.ToString()));
                quest.RewardBaseLevel = ParentLevel.UnitBaseLevel;
                quest.RewardType = QuestRewardType.Random;
                quest.EndLevel = false;
                quest.RemoveOnLevelEnd = true;
                quest.ReviveDecrease = true;
                quest.ExcludeEnemyName = "Chest";
                quest.KillCount = enemyList.Count;
                ParentLevel.Player.QuestManager.AddQuest(quest);
                ParentLevel.Player.QuestManager.ActivateQuest(quest.QuestId);
            }
        }

        /// <summary>
        /// A direct call keeps the enemy's current position and skips both the client early-out and
        /// the host broadcast.
        /// </summary>
        public void Spawn(BaseEnemy enemy, bool direct)
        {
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && !direct)
            {
                return;
            }

            // Counting happens before placement, so even without spawn points the enemy is
            // consumed and added at its own position after the warning.
            spawnedEnemyCount++;
            timeSinceLastSpawn = 0;
            int spawnPointCount = spawnPointList.Count;
            if (enemiesSpawnedAtIndex == null)
            {
                spawnPointIndex = 0;
                enemiesSpawnedAtIndex = new int[spawnPointCount];
            }
            if (spawnPointCount > 0)
            {
                if (!direct)
                {
                    // Round-robin advances before use, so with three points enemies go to indices
                    // 1, 2, 0, 1 and so on; with one point it wraps straight back to 0. Otherwise
                    // RandomHelper picks the index.
                    if (EvenlyUseSpawnpoints)
                    {
                        spawnPointIndex++;
                        if (spawnPointIndex >= spawnPointCount)
                        {
                            spawnPointIndex = 0;
                        }
                    }
                    else
                    {
                        spawnPointIndex = RandomHelper.RandomInt(spawnPointCount);
                    }
                    // Enemies sharing a spawn point are spread by their count there: the first
                    // lands on the point and the next four 1.5 units off along ±X and ±Y.
                    enemy.Position = spawnPointList[spawnPointIndex].Position + GetEnemySpawnOffset(enemiesSpawnedAtIndex[spawnPointIndex]);
                    // Snapping to the nearest path node replaces the offset position entirely.
                    if (SpawnOnNearestPathNode)
                    {
                        PathNode nearestNode = ParentLevel.Pathfinder.FindNearestNode(enemy.Position);
                        enemy.Position = nearestNode.Position;
                    }
                    // Spawned enemies face the player when there is one.
                    if (ParentLevel.Player != null)
                    {
                        enemy.Direction = ParentLevel.Player.Position - enemy.Position;
                    }
                    enemiesSpawnedAtIndex[spawnPointIndex]++;
                }
            }
            else
            {
                Log.Warning("WaveTrigger has no spawnpoints set! Fix this inside levelfile!");
            }
            ParentLevel.Add(enemy);

            // The host sends which enemy spawned, from which trigger, where, and facing which way,
            // with the direction again taken toward ParentLevel.Player.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !direct)
            {
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new SpawnEnemyFromWaveTriggerEvent(enemy, this, enemy.Position, ParentLevel.Player.Position - enemy.Position));
            }
        }

        /// <summary>
        /// Cycles through five slots by spawnNumber modulo 5: 0 centre, 1 +X, 2 -X, 3 +Y, 4 -Y,
        /// each 1.5 units, so 7 gives -X. A negative input keeps its sign under %, falls to the
        /// default and returns zero.
        /// </summary>
        public static Delta.Utilities.Datatypes.Vector GetEnemySpawnOffset(int spawnNumber)
        {
            spawnNumber %= 5;
            switch (spawnNumber)
            {
                case 1:
                    return Vector.UnitX * 1.5f;
                case 2:
                    return -Vector.UnitX * 1.5f;
                case 3:
                    return Vector.UnitY * 1.5f;
                case 4:
                    return -Vector.UnitY * 1.5f;
                default:
                    return Vector.Zero;
            }
        }

        /// <summary>
        /// Draws only when no debug type filter is set or this type is in it. It links the trigger
        /// with white lines to each spawn point, the container and both block actions, and renders
        /// the points and actions too.
        /// </summary>
        public override void Render()
        {
            if (VisibleDebugTypes != null && !VisibleDebugTypes.Contains(GetType()))
            {
                return;
            }
            if (IsVisible)
            {
                base.Render();
                foreach (SpawnPoint spawnPoint in SpawnPointList)
                {
                    Line.Draw(Position, spawnPoint.Position, Delta.Utilities.Datatypes.Color.White);
                    spawnPoint.Render();
                }
                if (waveContainer != null)
                {
                    Line.Draw(Position, waveContainer.Position, Delta.Utilities.Datatypes.Color.White);
                }
                if (LastBlockAction != null)
                {
                    Line.Draw(Position, LastBlockAction.Position, Delta.Utilities.Datatypes.Color.White);
                    LastBlockAction.Render();
                }
                if (PreLastBlockAction != null)
                {
                    Line.Draw(Position, PreLastBlockAction.Position, Delta.Utilities.Datatypes.Color.White);
                    PreLastBlockAction.Render();
                }
            }
        }

        /// <summary>
        /// Each attribute is read only when info.CheckVersion passes for its number; otherwise the
        /// constructor default stays. SpawnOnNearestPathNode is not part of the XML.
        /// </summary>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.CheckVersion(2))
            {
                EvenlyUseSpawnpoints = bool.Parse(node.GetAttribute(EvenlyUseSpawnpointsProperty));
            }
            if (info.CheckVersion(4))
            {
                WaveDelay = float.Parse(node.GetAttribute(WaveDelayProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
            if (info.CheckVersion(13))
            {
                SpawnDelay = float.Parse(node.GetAttribute(SpawnDelayProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
            if (info.CheckVersion(30))
            {
                ArenaMode = bool.Parse(node.GetAttribute(ArenaModeProperty));
            }
            if (info.CheckVersion(33))
            {
                RelativeChildren = bool.Parse(node.GetAttribute(RelativeChildrenProperty));
            }
            if (info.CheckVersion(37))
            {
                MaxEnemiesOnScreen = Int32.Parse(node.GetAttribute(MaxEnemiesOnScreenProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
            if (info.CheckVersion(46))
            {
                InstantActivate = bool.Parse(node.GetAttribute(InstantActivateProperty));
            }
            if (info.CheckVersion(69))
            {
                // The container is another entity, so its reference is resolved in a callback
                // registered with AddFinishedCallback and looked up through finishedInfo rather
                // than during this call.
                info.AddFinishedCallback((XmlInfo finishedInfo) =>
                {
                    XmlNode waveContainerNode = node.GetChild(WaveContainerReferenceProperty);
                    if (waveContainerNode != null)
                    {
                        WaveContainer = finishedInfo.ReferenceFromXml<WaveContainer>(waveContainerNode);
                    }
                });
                IList<TriggerAction> actionList = info.ListFromXml<TriggerAction>(node, LastBlockActionProperty);
                if (actionList.Count > 0)
                {
                    LastBlockAction = actionList[0];
                }
            }
            // Spawn points are copied into a fresh EventList before it is assigned, so
            // HandleSpawnPointAdded is not yet subscribed and loaded points at the origin keep
            // their saved position.
            IList<SpawnPoint> spawnPointList = info.ListFromXml<SpawnPoint>(node, SpawnPointListProperty);
            EventList<SpawnPoint> blockList = new EventList<SpawnPoint>();
            foreach (SpawnPoint spawnPoint in spawnPointList)
            {
                blockList.Add(spawnPoint);
            }
            SpawnPointList = blockList;
            if (info.CheckVersion(150))
            {
                IList<TriggerAction> actionList = info.ListFromXml<TriggerAction>(node, PreLastBlockActionProperty);
                if (actionList.Count > 0)
                {
                    PreLastBlockAction = actionList[0];
                }
            }
        }

        /// <summary>
        /// Writes every attribute unconditionally, numbers in invariant culture so LoadFromXml
        /// parses them back. Block actions are stored as zero- or one-element lists, with the same
        /// list cleared and reused for the second.
        /// </summary>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            node.AddAttribute(EvenlyUseSpawnpointsProperty, EvenlyUseSpawnpoints.ToString());
            node.AddAttribute(WaveDelayProperty, WaveDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SpawnDelayProperty, SpawnDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(MaxEnemiesOnScreenProperty, MaxEnemiesOnScreen.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ArenaModeProperty, ArenaMode.ToString());
            node.AddAttribute(RelativeChildrenProperty, RelativeChildren.ToString());
            node.AddAttribute(InstantActivateProperty, InstantActivate.ToString());

            IList<TriggerAction> actionList = new List<TriggerAction>();
            if (LastBlockAction != null)
            {
                actionList.Add(LastBlockAction);
            }
            info.ListToXml<TriggerAction>(node, LastBlockActionProperty, actionList);

            // The container reference is written from a finished callback, matching the deferred
            // lookup in LoadFromXml.
            info.AddFinishedCallback((XmlInfo finishedInfo) =>
            {
                if (WaveContainer != null)
                {
                    finishedInfo.ReferenceToXml<WaveContainer>(node, WaveContainerReferenceProperty, WaveContainer);
                }
            });
            info.ListToXml<SpawnPoint>(node, SpawnPointListProperty, SpawnPointList);
            actionList.Clear();
            if (PreLastBlockAction != null)
            {
                actionList.Add(PreLastBlockAction);
            }
            info.ListToXml<TriggerAction>(node, PreLastBlockActionProperty, actionList);
            return node;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
        }

        /// <summary>
        /// Only Full mode carries trigger data. The write order must match ReadFromStream field by
        /// field: two delays, four flags, MaxEnemiesOnScreen, the two action lists, spawn points,
        /// then the container reference list. RelativeChildren is not written.
        /// </summary>
        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(WaveDelay);
                writer.Write(SpawnDelay);
                writer.Write(EvenlyUseSpawnpoints);
                writer.Write(ArenaMode);
                writer.Write(SpawnOnNearestPathNode);
                writer.Write(InstantActivate);
                writer.Write(MaxEnemiesOnScreen);
                IList<TriggerAction> actionList = new List<TriggerAction>();
                if (LastBlockAction != null)
                {
                    actionList.Add(LastBlockAction);
                }
                ObjectHelper.ListToStream<TriggerAction>(writer, mode, actionList);
                actionList.Clear();
                if (PreLastBlockAction != null)
                {
                    actionList.Add(PreLastBlockAction);
                }
                ObjectHelper.ListToStream<TriggerAction>(writer, mode, actionList);
                ObjectHelper.ListToStream<SpawnPoint>(writer, mode, SpawnPointList);
                IList<WaveContainer> containerList = new List<WaveContainer>();
                if (WaveContainer != null)
                {
                    containerList.Add(WaveContainer);
                }
                ObjectHelper.ReferenceListToStream<WaveContainer>(writer, mode, containerList);
            }
        }

        /// <summary>
        /// Reads in exactly the order WriteToStream wrote. An empty action list leaves the current
        /// action untouched, and the container is assigned inside the callback passed to
        /// ReferenceListFromStream.
        /// </summary>
        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);
            if (mode == ReadWriteMode.Full)
            {
                WaveDelay = reader.ReadSingle();
                SpawnDelay = reader.ReadSingle();
                EvenlyUseSpawnpoints = reader.ReadBoolean();
                ArenaMode = reader.ReadBoolean();
                SpawnOnNearestPathNode = reader.ReadBoolean();
                InstantActivate = reader.ReadBoolean();
                MaxEnemiesOnScreen = reader.ReadInt32();
                IList<TriggerAction> lastToBlockAction = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);
                if (lastToBlockAction.Count > 0)
                {
                    LastBlockAction = lastToBlockAction[0];
                }
                lastToBlockAction = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);
                if (lastToBlockAction.Count > 0)
                {
                    PreLastBlockAction = lastToBlockAction[0];
                }
                IList<SpawnPoint> spawnPointList = ObjectHelper.ListFromStream<SpawnPoint>(reader, mode);
                EventList<SpawnPoint> blockList = new EventList<SpawnPoint>();
                foreach (SpawnPoint spawnPoint in spawnPointList)
                {
                    blockList.Add(spawnPoint);
                }
                SpawnPointList = blockList;
                ObjectHelper.ReferenceListFromStream<WaveContainer>(reader, mode, (IList<WaveContainer> waveContainerList) =>
                {
                    if (waveContainerList.Count > 0)
                    {
                        WaveContainer = waveContainerList[0];
                    }
                });
            }
        }
    }
}
