using System.IO;

namespace Soulcraft.Controller
{
    /// <summary>
    /// The announcement of the controller telling what to do
    /// </summary>
    public class ControllerData
    {
        public static readonly ControllerData Zero = new ControllerData(0, 0);

        /// <summary>
        /// The wanted angle.
        /// </summary>
        public float WantedAngle;

        /// <summary>
        /// The speed factor.
        /// </summary>
        public float SpeedFactor;

        /// <summary>
        /// Constructs a new controller data
        /// </summary>
        public ControllerData(float wantedAngle, float speedFactor)
        {
            WantedAngle = wantedAngle;
            SpeedFactor = speedFactor;
        }

        /// <summary>
        /// Saves the object
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            // This is a reference check, so only the shared Zero instance takes the short form; a
            // separately built (0, 0) is still written in full, 9 bytes instead of 1.
            bool zero = this == Zero;
            // Layout is one bool byte, then, unless it is true, two 4-byte singles (angle, then
            // speed); LoadProperty must read in this same order.
            writer.Write(zero);

            if (!zero)
            {
                writer.Write(WantedAngle);
                writer.Write(SpeedFactor);
            }

        }

        /// <summary>
        /// Loads the property
        /// </summary>
        public static ControllerData LoadProperty(BinaryReader reader)
        {
            bool zero = reader.ReadBoolean();
            // A zero record maps back to the shared Zero instance, so the reference check in Save
            // still holds after a round trip.
            if (zero)
                return Zero;

            float wantedAngle = reader.ReadSingle();
            float speedFactor = reader.ReadSingle();

            return new ControllerData(wantedAngle, speedFactor);
        }
    }
}
