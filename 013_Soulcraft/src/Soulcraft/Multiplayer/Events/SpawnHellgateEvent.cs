/*
 * Replicates the spawning of a hell gate. The gate is sent by network id, plus one boolean marking
 * whether it is the first gate. Execute resolves the gate, attaches it to the root scene's current
 * level and asks that level to spawn it. If the gate cannot be resolved, nothing happens.
 */
using System.IO;
using Soulcraft.Entities.Units.Enemies;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class SpawnHellgateEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private Gate gate;

        private bool firstGate;

        #endregion


        #region Public Constructors

        public SpawnHellgateEvent()
            : this(null, false)
        {
        }

        public SpawnHellgateEvent(Gate gate, bool firstGate)
        {
            this.gate = gate;
            this.firstGate = firstGate;

            if (gate != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(gate);

                NetworkIdList.Add(gate.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            gate = MultiplayerSystem.Instance.ObjectManager.Get<Gate>(NetworkIdList[0]);

            if (gate != null)
            {
                Soulcraft.Level.SoulcraftLevel level = Program.RootScene.Level;

                // ParentLevel is assigned before SpawnNextGate, so the gate already refers to its
                // level when the spawn runs.
                gate.ParentLevel = level;

                // Unlike the gate, the level is used without a null check here.
                level.SpawnNextGate(gate, firstGate, true);
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Sent as a single byte by BinaryWriter and read back with ReadBoolean after the base
            // data.
            writer.Write(firstGate);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            firstGate = reader.ReadBoolean();
        }

        #endregion
    }
}
