/*
 * Buff for Angel and Demon targets that adds its Modifier to the energy regeneration in a
 * BuffProperties object. SetLevel scales per-second base bounds with UnitHelper.GetValueForLevel,
 * doubles them for Primary, and interpolates with BaseRandom. GetDisplayValue formats the value as
 * a rate with a " / s" suffix, and the name parts use random localized keys.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class EnergyRegenerationBuff : BaseBuff
    {
        #region Constructors (2) 

        public EnergyRegenerationBuff() : this(null)
        {

        }

        public EnergyRegenerationBuff(BaseUnit setCaster)
            : base("Energy Regeneration", setCaster, TargetType.Angel | TargetType.Demon)
        {
            Name = "buff_manareg";
            ShortName = "buff_manareg_short";
            Description = "buff_manareg_desc";
        }

        #endregion Constructors 

        #region Methods (5) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.EnergyRegeneration += Modifier;
        }

        public override string GetDisplayValue(float modifier)
        {
            // At 30 and above, the value is rounded and then passed to ValueHelper.GetValue with 2
            // before " / s" is appended. Below 30, at most one decimal is kept, so 2.34 shows as
            // "2.3 / s".
            if (modifier >= 30)
                return ValueHelper.GetValue(MathHelper.Round(modifier), 2).ToString() + " / s";
            else if (modifier >= 1000)
                return ValueHelper.GetValue(MathHelper.Round(modifier), 2).ToString();
            else
                return modifier.ToString("0.#") + " / s";
        }

        public override void SetLevel(int level)
        {
            // These bounds are the per-second amounts before level scaling, matching the " / s"
            // shown by GetDisplayValue.
            float min = 0.1f;
            float max = 1f;

            min = UnitHelper.GetValueForLevel(min, level, false, false);
            max = UnitHelper.GetValueForLevel(max, level, false, false);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // For example, if scaling leaves 0.1 and 1 and Primary is set, the bounds become 0.2
            // and 2, and BaseRandom 0.5 gives 1.1.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_manaregen_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_manaregen_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
