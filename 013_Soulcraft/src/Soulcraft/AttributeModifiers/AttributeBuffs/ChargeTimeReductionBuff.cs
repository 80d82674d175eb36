/*
 * Spell-only buff that holds localization keys for its name and description. It overrides neither
 * ApplyValues nor SetLevel, and both name-part methods return the literal text "INVALID" instead
 * of a localized word.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class ChargeTimeReductionBuff : BaseBuff
    {
        #region Constructors (2) 

        public ChargeTimeReductionBuff() : this(null)
        {

        }

        public ChargeTimeReductionBuff(BaseUnit setCaster)
            : base("Chargetime Reduction", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_chargetime";
            Description = "buff_chargetime_desc";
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
