/*
 * Buff for Angel, Human and Demon targets that adds its Modifier to the damage in a BuffProperties
 * object. It can be built with a caster or with just a duration. SetLevel blends regular and gold
 * bounds by level, doubles them for Primary, and interpolates with BaseRandom. GetDisplayValue
 * shows the result as a percentage.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class ExtraDamageBuff : BaseBuff
    {
        #region Constructors (3) 

        public ExtraDamageBuff() : this(null)
        {

        }

        /// <summary>
        /// The chained constructor runs first, so the duration set here replaces whatever the base
        /// constructor left in Duration. The caster stays null.
        /// </summary>
        public ExtraDamageBuff(float duration)
            : this(null)
        {
            Duration = duration;
        }

        public ExtraDamageBuff(BaseUnit setCaster)
            : base("Extra Damage", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_damage";
            ShortName = "buff_damage_short";
            Description = "buff_damage_desc";
        }

        #endregion Constructors 

        #region Methods (5) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.Damage += Modifier;
        }

        public override string GetDisplayValue(float modifier)
        {
            // Values of 30 and above show as whole percentages, so 55.4 gives "55 %". Lower values
            // keep one decimal, so 7.25 gives "7.3 %" or "7.2 %" depending on float rounding.
            if (modifier >= 30)
                return ((long)MathHelper.Round(modifier)).ToString() + " %";
            else
                return modifier.ToString("0.#") + " %";
        }

        public override void SetLevel(int level)
        {
            // unitLevel is 0 at level 1 and 1 at level 60. For example, level 60 with Primary
            // gives min 20 and max 160, and BaseRandom 0.25 then yields 20 + 0.25·140 = 55.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 1f;
            float regularMax = 8f;
            float goldMin = 10f;
            float goldMax = 80f;

            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            // A fresh random number per call selects one of the numbered localized keys.
            return Localization.Get("buff_damage_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_damage_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
