/*
 * Spell-only buff whose constructors carry the Obsolete attribute, so any code that creates one
 * gets a build warning. It adds no value logic, holds localization keys for its name and
 * description, and returns the literal "INVALID" for both name parts.
 */
using System;
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class EnergyStealBuff : BaseBuff
    {
        #region Constructors (2) 

        [Obsolete("Not used anymore. Just here for savegame compatibility!")]
        public EnergyStealBuff() : this(null)
        {

        }

        [Obsolete("Not used anymore. Just here for savegame compatibility!")]
        public EnergyStealBuff(BaseUnit setCaster)
            : base("Energy Steal", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_manasteal";
            Description = "buff_manasteal_desc";
        }

        #endregion Constructors 

        #region Methods (2) 

        public override string GetNamePrefix()
        {
            return "INVALID";
        }

        public override string GetNameSuffix()
        {
            return "INVALID";
        }

        #endregion Methods 
    }
}
