#region Using Statements

using System.IO;
using Android.Runtime;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

#endregion

namespace Soulcraft.Engine
{
    /// <summary>
    /// Stores the modifiers that determine how much a character gets
    /// reduced damage depending on DamageType and UnitArmor
    /// </summary>
    public class ArmorModifiers : INetworkData
    {
        #region Fields

        /// <summary>
        /// The modifiers that define how well the armors are 'reduce' damages when
        /// blocked.
        /// </summary>
        private float[] modifiers;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults to a fortified modifier of 1, so neither armor reduces damage.
        /// </summary>
        public ArmorModifiers()
            : this(1)
        { }

        /// <summary>
        /// Creates a new ArmorModifiers using the given values.
        /// </summary>
        /// <param name="fortified">The relative strength of an opponent
        /// being reduced by fortified enemies.</param>
        public ArmorModifiers(float fortified)
        {
            // There is one slot per UnitArmor value, indexed by the enum's integer. Slots other
            // than Default and Fortified stay 0.
            modifiers = new float[EnumHelper.GetCount<UnitArmor>()];

            modifiers[(int)UnitArmor.Default] = 1;
            modifiers[(int)UnitArmor.Fortified] = fortified;
        }

        #endregion

        public float GetModifier(UnitArmor armor)
        {
            return modifiers[(int)armor];
        }

        #region Save / Load

        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            // Writes a fixed count with no length prefix, so both sides need the same UnitArmor
            // count.
            for (int i = 0; i < modifiers.Length; i++)
            {
                writer.Write(modifiers[i]);
            }
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                modifiers[i] = reader.ReadSingle();
            }
        }

        #endregion
    }
}
