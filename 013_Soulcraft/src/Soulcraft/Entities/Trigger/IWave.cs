using BralaVan;
using Delta.Rendering;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Level;
using System.Collections.Generic;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Provides a default interface for all waves.
    /// </summary>
    [global::Android.Runtime.Preserve(AllMembers = true)]
    public interface IWave : IXmlSavable
    {
        /// <summary>
        /// Gets a value indicating whether this wave has already spawned enemies.
        /// </summary>
        bool HasSpawned { get; }

        /// <summary>
        /// Spawns the enemies of this wave.
        /// </summary>
        /// <param name="level">The parent level.</param>
        /// <param name="spawnPointList">The spawn point list.</param>
        void Spawn(SoulcraftLevel level, IList<SpawnPoint> spawnPointList);

        /// <summary>
        /// Gets the enemies of this wave.
        /// </summary>
        /// <returns>A list with enemies.</returns>
        IList<BaseEnemy> GetEnemies();

        /// <summary>
        /// Check if this wave is finished.
        /// </summary>
        /// <returns>True if the wave is finihsed, otherwise false.</returns>
        bool IsFinished();
    }
}
