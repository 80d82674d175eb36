/*
 * Replicates the firing of a fire wave entity with its damage. The sending side registers the
 * entity with the object manager and records its network id. The receiving side writes and reads
 * only the damage after the base event data. Execute then looks the entity up by that id and fires
 * it. The parameterless constructor registers nothing and adds no id.
 */
using System.IO;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Engine;
using Soulcraft.Helpers;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    // ReSharper disable once InconsistentNaming
    internal class ShootFireWaveEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private FireWaveEntity fireWave;

        private Damage damage;

        #endregion


        #region Public Constructors

        public ShootFireWaveEvent()
            : this(null, new Damage())
        {
        }

        public ShootFireWaveEvent(FireWaveEntity fireWave, Damage damage)
        {
            this.fireWave = fireWave;
            this.damage = damage;

            if (fireWave != null)
            {
                // Registration comes before the id is read, so the entity has a network id that
                // the receiver's object manager can resolve.
                MultiplayerSystem.Instance.ObjectManager.Register(fireWave);

                NetworkIdList.Add(fireWave.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            // The fire wave is always taken from the first id, the one added in the constructor.
            fireWave = MultiplayerSystem.Instance.ObjectManager.Get<FireWaveEntity>(NetworkIdList[0]);

            // If no entity is found under that id, the event does nothing.
            fireWave?.Fire(damage, true);
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // The base data must be written first, because ReadFromStream reads in the same order:
            // base data, then damage.
            ObjectHelper.WriteToStream(writer, mode, (INetworkData)damage);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            damage = ObjectHelper.ReadFromStream<Damage>(reader, mode);
        }

        #endregion
    }
}
