/*
 * Spell-only buff whose ApplyValues adds Modifier to the energy burn in a BuffProperties object.
 * It has no level scaling of its own, empty name and description keys, and empty prefix and
 * suffix, so it contributes no words to a generated name.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class EnergyBurnBuff : BaseBuff
    {
        #region Constructors (2) 

        public EnergyBurnBuff() : this(null)
        {

        }

        public EnergyBurnBuff(BaseUnit setCaster)
            : base("Mana-Burn", setCaster, TargetType.SpellOnly)
        {
            Name = "";
            Description = "";
        }

        #endregion Constructors 

        #region Methods (3) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.EnergyBurn += Modifier;
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        #endregion Methods 
    }
}
