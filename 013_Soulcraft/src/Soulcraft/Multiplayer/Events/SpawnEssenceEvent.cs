/*
 * Replicates the spawning of an essence pickup at a position. The caster is identified by its
 * network id. The position vector and the essence type travel after the base data, with the type
 * sent as a 4-byte int. Execute resolves the caster and adds a new essence entity to the current
 * level. The parameterless constructor defaults to no caster, the zero vector and Light.
 */
using System.IO;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Skills;
using Vector = Delta.Utilities.Datatypes.Vector;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class SpawnEssenceEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private ICaster caster;

        private Vector position;

        private EssenceType essenceType;

        #endregion


        #region Public Constructors

        public SpawnEssenceEvent()
            : this(null, Vector.Zero, EssenceType.Light)
        {
        }

        public SpawnEssenceEvent(ICaster caster, Vector position, EssenceType essenceType)
        {
            this.caster = caster;
            this.position = position;
            this.essenceType = essenceType;

            if (caster != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(caster);

                NetworkIdList.Add(caster.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            // The caster lookup is not checked, so the essence is still created if the first id
            // resolves to nothing.
            caster = MultiplayerSystem.Instance.ObjectManager.Get<ICaster>(NetworkIdList[0]);

            Soulcraft.Level.SoulcraftLevel level = Program.RootScene.Level;

            // When the root scene has no level, no entity is added.
            level?.Add(new EssenceEntity(caster, position, essenceType));
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            position.Save(writer);

            // The enum is sent as its underlying int value, and ReadFromStream casts it back, so
            // both sides need the same EssenceType numbering.
            writer.Write((int)essenceType);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            position = Vector.LoadProperty(reader);
            essenceType = (EssenceType)reader.ReadInt32();
        }

        #endregion
    }
}
