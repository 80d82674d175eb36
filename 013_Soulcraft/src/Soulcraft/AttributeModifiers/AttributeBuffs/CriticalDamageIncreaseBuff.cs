/*
 * Buff for Angel, Human and Demon targets that adds its Modifier to the critical damage in a
 * BuffProperties object. SetLevel sets Modifier by interpolating between the regular and gold
 * bounds according to level, doubling them for Primary, and scaling by BaseRandom. GetDisplayValue
 * shows a value as a percentage, and the name parts use random localized keys.
 */
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class CriticalDamageIncreaseBuff : BaseBuff
    {
        #region Constructors (2) 

        public CriticalDamageIncreaseBuff() : this(null)
        {

        }

        public CriticalDamageIncreaseBuff(BaseUnit setCaster)
            : base("Critical Damage", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_critdamage";
            ShortName = "buff_critdamage_short";
            Description = "buff_critdamage_desc";
        }

        #endregion Constructors 

        #region Methods (5) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.CriticalDamage += Modifier;
        }

        public override string GetDisplayValue(float modifier)
        {
            // Values of 30 and above are rounded to a whole number, so 42.6 gives "43 %". Smaller
            // values keep at most one decimal, so 12.34 gives "12.3 %" and 5 gives "5 %". The
            // decimal separator follows the current culture.
            if (modifier >= 30)
                return ((long)MathHelper.Round(modifier)).ToString() + " %";
            else
                return modifier.ToString("0.#") + " %";
        }

        public override void SetLevel(int level)
        {
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 2f;
            float regularMax = 14f;
            float goldMin = 20f;
            float goldMax = 140f;

            // At level 30, unitLevel is 29/59, about 0.49. That makes min about 10.8 and max about
            // 75.9 before any Primary doubling.
            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // Same interpolation as the other leveled buffs: BaseRandom 0.5 at level 1 without
            // Primary gives 2 + 0.5·12 = 8.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_criticalstrikedamage_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_criticalstrikedamage_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
