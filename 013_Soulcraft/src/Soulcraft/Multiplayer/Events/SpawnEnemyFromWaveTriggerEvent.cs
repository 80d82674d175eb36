/*
 * Replicates a wave trigger spawning an enemy at a given position and direction. The constructor
 * registers both objects and stores their ids in a fixed order: enemy first, trigger second.
 * Execute depends on that order. Position and direction travel as two vectors after the base data
 * and are read back in the same order. Execute applies them to the enemy before asking the trigger
 * to spawn it.
 */
using System.IO;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Enemies;
using Vector = Delta.Utilities.Datatypes.Vector;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class SpawnEnemyFromWaveTriggerEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private BaseEnemy enemy;

        private WaveTrigger waveTrigger;

        private Vector position;

        private Vector direction;

        #endregion


        #region Public Constructors

        public SpawnEnemyFromWaveTriggerEvent()
            : this(null, null, Vector.Zero, Vector.Zero)
        {
        }

        public SpawnEnemyFromWaveTriggerEvent(BaseEnemy enemy, WaveTrigger waveTrigger, Vector position, Vector direction)
        {
            this.enemy = enemy;
            this.waveTrigger = waveTrigger;
            this.position = position;
            this.direction = direction;

            // Both objects must be present; if either is null, neither is registered and no id is
            // added.
            if (enemy != null && waveTrigger != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(enemy);

                NetworkIdList.Add(enemy.NetworkId);

                MultiplayerSystem.Instance.ObjectManager.Register(waveTrigger);

                NetworkIdList.Add(waveTrigger.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            enemy = MultiplayerSystem.Instance.ObjectManager.Get<BaseEnemy>(NetworkIdList[0]);
            // Index 1 holds the trigger because it was added after the enemy; swapping the Add
            // calls would swap these lookups.
            waveTrigger = MultiplayerSystem.Instance.ObjectManager.Get<WaveTrigger>(NetworkIdList[1]);

            if (enemy != null && waveTrigger != null)
            {
                // Position and direction are set before Spawn, so the trigger works with the
                // transmitted placement.
                enemy.Position = position;
                enemy.Direction = direction;

                waveTrigger.Spawn(enemy, true);
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Position is written before direction; reversing this order without changing
            // ReadFromStream would swap the two vectors.
            position.Save(writer);
            direction.Save(writer);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            position = Vector.LoadProperty(reader);
            direction = Vector.LoadProperty(reader);
        }

        #endregion
    }
}
