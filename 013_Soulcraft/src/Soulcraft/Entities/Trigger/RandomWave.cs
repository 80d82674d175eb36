using System.Collections.Generic;
using Android.Runtime;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// A wave whose enemies are drawn from the random groups of the given type, for the enemy races
/// and the difficulty of the level it is preloaded for. Once drawn, they spawn as the enemies of
/// an <see cref="EnemyWave"/> do.
/// </summary>
[Preserve(AllMembers = true)]
public class RandomWave : IWave, IXmlSavable
{
    public const string RandomWaveKeyword = "RandomWave";

    private const string GroupTypeProperty = "GroupType";
    private const string EvenlyUseSpawnpointsProperty = "EvenlyUseSpawnpoints";

    private EnemyWave wave;

    public GroupType GroupType { get; set; }

    public bool HasSpawned
    {
        get { return wave.HasSpawned; }
    }

    public RandomWave() : this(GroupType.Creeps, true) { }

    public RandomWave(GroupType setGroupType, bool setEvenlyUseSpawnpoints)
    {
        GroupType = setGroupType;
        wave = new EnemyWave { EvenlyUseSpawnpoints = setEvenlyUseSpawnpoints };
    }

    /// <summary>
    /// Draws the enemies of this wave for the given level and returns them.
    /// </summary>
    public IList<BaseEnemy> Preload(SoulcraftLevel level)
    {
        wave = new EnemyWave(RandomGroup.GetRandomGroup(level.GetEnemyType(), GroupType, level.DifficultyLevel,
            level.DifficultyLevel, level.ElitePercentage)) { EvenlyUseSpawnpoints = wave.EvenlyUseSpawnpoints };
        return wave.EnemyList;
    }

    public void Spawn(SoulcraftLevel level, IList<SpawnPoint> spawnPointList)
    {
        wave.Spawn(level, spawnPointList);
    }

    public IList<BaseEnemy> GetEnemies()
    {
        return wave.GetEnemies();
    }

    public bool IsFinished()
    {
        return wave.IsFinished();
    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        return -1;
    }

    public void SetIdentifier(int identifier)
    {
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
        GroupType = node.GetAttribute(GroupTypeProperty, false).ToEnum<GroupType>();
        wave.EvenlyUseSpawnpoints = bool.Parse(node.GetAttribute(EvenlyUseSpawnpointsProperty, false));
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = info.SaveToXml(parentNode, RandomWaveKeyword, this);
        node.AddAttribute(GroupTypeProperty, GroupType.ToString());
        node.AddAttribute(EvenlyUseSpawnpointsProperty, wave.EvenlyUseSpawnpoints.ToString());
        return node;
    }
}
