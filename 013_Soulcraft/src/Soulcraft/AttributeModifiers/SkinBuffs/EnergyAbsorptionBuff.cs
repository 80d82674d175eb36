/*
 * Adds the buff's Modifier to the EnergyAbsorption value of the BuffProperties passed to
 * ApplyValues, on top of whatever is already there.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class EnergyAbsorptionBuff : BaseBuff
    {
        public EnergyAbsorptionBuff()
            : base("Energy Absorption", null, TargetType.SpellOnly)
        {
        }

        #region Overridden methods
        public override void ApplyValues(BuffProperties properties)
        {
            properties.EnergyAbsorption += Modifier;
        }
        #endregion
    }
}
