using System.IO;
using Soulcraft.Controller;
using Soulcraft.Entities.Units;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    /// <summary>
    /// Replicates a unit's movement and attack input. Each input is sent as angle, speed factor and
    /// a flag for whether it was the shared ControllerData.Zero object. That makes 9 bytes per
    /// input and 18 bytes after the base data. On reading, a set flag restores the shared Zero
    /// object rather than a new one with equal values. Execute assigns both inputs to the unit
    /// found under the first id.
    /// </summary>
    public class UpdateInputEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private BaseUnit unit;

        private ControllerData movementData;

        private bool movementDataZero;

        private ControllerData attackData;

        private bool attackDataZero;

        #endregion


        #region Public Constructors

        public UpdateInputEvent()
            : this(null, ControllerData.Zero, ControllerData.Zero)
        {
        }

        public UpdateInputEvent(BaseUnit unit, ControllerData movementData, ControllerData attackData)
        {
            this.unit = unit;
            this.movementData = movementData;
            // The test is on object identity, not on values, so a separately built ControllerData
            // with zero fields does not set the flag.
            movementDataZero = ReferenceEquals(movementData, ControllerData.Zero);
            this.attackData = attackData;
            attackDataZero = ReferenceEquals(attackData, ControllerData.Zero);

            if (unit != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(unit);

                NetworkIdList.Add(unit.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            unit = MultiplayerSystem.Instance.ObjectManager.Get<BaseUnit>(NetworkIdList[0]);

            if (unit != null)
            {
                // Both inputs are replaced together; if no unit is found, neither is applied.
                unit.MovementData = movementData;

                unit.AttackData = attackData;
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Angle and speed are written even when the flag is set, so the layout is fixed; the
            // reader still has to consume both floats before it reads the flag.
            writer.Write(movementData.WantedAngle);
            writer.Write(movementData.SpeedFactor);
            writer.Write(movementDataZero);

            writer.Write(attackData.WantedAngle);
            writer.Write(attackData.SpeedFactor);
            writer.Write(attackDataZero);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            float wanted = reader.ReadSingle();
            float factor = reader.ReadSingle();
            movementDataZero = reader.ReadBoolean();
            // For example, if the flag reads true, the two floats just read are discarded and Zero
            // is used.
            movementData = movementDataZero ? ControllerData.Zero : new ControllerData(wanted, factor);

            wanted = reader.ReadSingle();
            factor = reader.ReadSingle();
            attackDataZero = reader.ReadBoolean();
            attackData = attackDataZero ? ControllerData.Zero : new ControllerData(wanted, factor);
        }

        #endregion
    }
}
