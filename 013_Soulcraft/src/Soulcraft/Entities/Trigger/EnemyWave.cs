/*
 * Holds one wave of enemies and releases them into the level one at a time, choosing a spawn point
 * for each. The first call to Spawn takes a snapshot of EnemyList into a queue and sets up
 * per-spawn-point counters; each call after that places one enemy, and HasSpawned becomes true
 * once the queue is empty. IsFinished separately reports whether every enemy in EnemyList is dead.
 * The wave's settings and enemies are saved and loaded as XML.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.Runtime;
using Delta.Utilities.Xml;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

[Preserve(AllMembers = true)]
public class EnemyWave : IWave, IXmlSavable
{
    #region Members

    public const string EnemyWaveKeyword = "EnemyWave";
    
    [Browsable(true), Category("General"), Description("Enemies inside this wave")]
    public IList<BaseEnemy> EnemyList
    {
        get => enemyList;
        set => enemyList = value;
    }
    [Browsable(false)]
    public bool HasSpawned { get; private set; }
    [Browsable(true), Category("Wave"), Description("If spawnpoints should be evenly filled up with enemies, or if it should be totally random")]
    public bool EvenlyUseSpawnpoints { get; set; }

    private IList<BaseEnemy> enemyList;

    
    /// <summary>
    /// Filled from EnemyList on the first Spawn call only; enemies added to EnemyList afterwards
    /// are never spawned by this wave.
    /// </summary>
    private Queue<BaseEnemy> enemiesLeftToSpawn;
    private int spawnPointIndex;
    /// <summary>
    /// How many enemies have already been placed at each spawn point. The array is sized from the
    /// spawn point count on the first call, so later calls must pass a list no longer than that
    /// one.
    /// </summary>
    private int[] enemiesSpawnedAtIndex;

    

    #endregion

    #region Properties

    private const string EnemyListProperty = "EnemyList";
    private const string EvenlyUseSpawnpointsProperty = "EvenlyUseSpawnpoints";

    #endregion

    #region Init

    public EnemyWave() : this(new List<BaseEnemy>()) { }

    public EnemyWave(List<BaseEnemy> enemyList)
    {
        EvenlyUseSpawnpoints = true;
        EnemyList = enemyList ?? new List<BaseEnemy>();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Places one enemy per call, so the caller must keep calling until HasSpawned is true; with an
    /// empty EnemyList the first call only sets HasSpawned.
    /// </summary>
    public void Spawn(SoulcraftLevel level, IList<SpawnPoint> spawnPointList)
    {
        int spawnPointMax = spawnPointList.Count;
            
        // Check first time execution on this wave
        if (enemiesSpawnedAtIndex == null)
        {
            spawnPointIndex = 0;
            enemiesSpawnedAtIndex = new int[spawnPointMax];
            enemiesLeftToSpawn = new Queue<BaseEnemy>(this.enemyList);
        }
            
        if (enemiesLeftToSpawn.Count <= 0)
        {
            HasSpawned = true;
            return;
        }

        BaseEnemy enemy = enemiesLeftToSpawn.Dequeue();

        if (spawnPointMax > 0)
        {
            // Choose spawnpoint 
            if (EvenlyUseSpawnpoints)
            {
                // The index is advanced before it is used, so with three points the enemies go to
                // points 1, 2, 0, 1 and so on, and with one point every enemy uses point 0.
                spawnPointIndex++;
                if (spawnPointIndex >= spawnPointMax)
                {
                    spawnPointIndex = 0;
                }
            }
            else
            {
                // Choose spawnpoint randomly
                spawnPointIndex = Delta.Utilities.Helpers.RandomHelper.RandomInt(spawnPointMax);
            }
            
            // The number of enemies already placed at the chosen point is passed to
            // WaveTrigger.GetEnemySpawnOffset, so successive enemies at one point get that
            // function's offset for counts 0, 1, 2 and so on.
            enemy.Position = spawnPointList[spawnPointIndex].Position + WaveTrigger.GetEnemySpawnOffset(enemiesSpawnedAtIndex[spawnPointIndex]);
    
            if (level.Player != null)
            {
                enemy.Direction = level.Player.Position - enemy.Position;
            }

            enemiesSpawnedAtIndex[spawnPointIndex]++;
        }
        else
        {
            // Without spawn points the enemy is still added to the level at whatever position it
            // already had.
            Delta.Utilities.Helpers.Log.Warning("WaveTrigger has no spawnpoints set! Fix this inside levelfile!", false);
        }
            
        level.Add(enemy);

        // Check if we have finished our wave
        if (enemiesLeftToSpawn.Count <= 0)
        {
            HasSpawned = true;
        }
    }

    public IList<BaseEnemy> GetEnemies()
    {
        return EnemyList;
    }

    /// <summary>
    /// An empty enemy list counts as finished.
    /// </summary>
    public bool IsFinished()
    {
        foreach (BaseEnemy enemy in EnemyList)
        {
            if (!enemy.IsDead)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Always reports -1 and ignores the argument.
    /// </summary>
    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        return -1;
    }

    public void SetIdentifier(int identifier)
    {
        // Don't need this here
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
        // Files that fail this version check keep the constructor default of true for
        // EvenlyUseSpawnpoints.
        if (info.CheckVersion(34))
        {
            EvenlyUseSpawnpoints = bool.Parse(node.GetAttribute(EvenlyUseSpawnpointsProperty, false));
        }

        EnemyList = info.ListFromXml<BaseEnemy>(node, EnemyListProperty);
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = info.SaveToXml(parentNode, EnemyWaveKeyword, this);
        node.AddAttribute(EvenlyUseSpawnpointsProperty, EvenlyUseSpawnpoints.ToString());
        info.ListToXml(node, EnemyListProperty, EnemyList);
        return node;
    }

    #endregion
}
