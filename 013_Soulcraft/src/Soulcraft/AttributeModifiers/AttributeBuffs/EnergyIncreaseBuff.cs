/*
 * Buff for Angel and Demon targets only that adds its Modifier to the maximum energy in a
 * BuffProperties object. SetLevel scales fixed base bounds with UnitHelper.GetValueForLevel,
 * doubles them for Primary, and picks a point between them with BaseRandom. The name parts use
 * random localized keys.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class EnergyIncreaseBuff : BaseBuff
    {
        #region Constructors (2) 

        public EnergyIncreaseBuff() : this(null)
        {

        }

        public EnergyIncreaseBuff(BaseUnit setCaster)
            : base("Energy Increase", setCaster, TargetType.Angel | TargetType.Demon)
        {
            Name = "buff_manainc";
            ShortName = "buff_manainc_short";
            Description = "buff_manainc_desc";
        }

        #endregion Constructors 

        #region Methods (4) 

        public override void ApplyValues(BuffProperties properties)
        {
            properties.MaximumEnergy += Modifier;
        }

        public override void SetLevel(int level)
        {
            float min = 3f;
            float max = 40f;

            // Both bounds pass through GetValueForLevel with the same level and flags, so they
            // scale by the same rule.
            min = UnitHelper.GetValueForLevel(min, level, false, false);
            max = UnitHelper.GetValueForLevel(max, level, false, false);

            // Doubling happens after level scaling. For example, if scaling left 3 and 40, Primary
            // makes them 6 and 80, and BaseRandom 0.5 then gives 43.
            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // Each call appends a newly drawn number to the key, so the chosen word varies between
            // calls.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_mana_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_mana_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
