/*
 * Replicates a laser shot. The laser entity is identified by its network id, and its rotation is
 * sent as one float after the base event data. On arrival, Execute resolves the entity from the
 * first id and fires it at that rotation. If no entity is resolved, nothing happens.
 */
using System.IO;
using Soulcraft.Entities.Environment.LifeTimeEntities;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class ShootLaserEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private LaserEntity laserEntity;

        private float zRotation;

        #endregion


        #region Public Constructors

        public ShootLaserEvent()
            : this(null, 0)
        {
        }

        public ShootLaserEvent(LaserEntity laserEntity, float zRotation)
        {
            this.laserEntity = laserEntity;
            // zRotation is the only payload besides the base data. A laser created through the
            // parameterless constructor carries 0.
            this.zRotation = zRotation;

            if (laserEntity != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(laserEntity);

                NetworkIdList.Add(laserEntity.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            laserEntity = MultiplayerSystem.Instance.ObjectManager.Get<LaserEntity>(NetworkIdList[0]);

            laserEntity?.FireLaser(zRotation, true);
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // A 4-byte float; ReadFromStream must read it with ReadSingle at the same point in the
            // stream.
            writer.Write(zRotation);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            zRotation = reader.ReadSingle();
        }

        #endregion
    }
}
