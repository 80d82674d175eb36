/*
 * Spell-only buff that holds only empty name and description keys. It overrides neither
 * ApplyValues nor SetLevel, and both name parts return the literal "INVALID".
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class HealthRegenerationBuff : BaseBuff
    {
        #region Constructors (2) 

        public HealthRegenerationBuff() : this(null)
        {

        }

        public HealthRegenerationBuff(BaseUnit setCaster)
            : base("Health Regeneration", setCaster, TargetType.SpellOnly)
        {
            Name = "";
            Description = "";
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
