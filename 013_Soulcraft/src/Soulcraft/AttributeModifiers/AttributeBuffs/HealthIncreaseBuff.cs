/*
 * Buff for Angel, Human and Demon targets that adds its Modifier to the maximum health in a
 * BuffProperties object. SetLevel passes fixed base bounds through UnitHelper.GetValueForLevel,
 * doubles them for Primary, and picks a point between them with BaseRandom. The name parts come
 * from localized keys with a random number appended.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class HealthIncreaseBuff : BaseBuff
    {
        #region Constructors (2) 

        public HealthIncreaseBuff() : this(null)
        {

        }

        public HealthIncreaseBuff(BaseUnit setCaster)
            : base("Health Increase", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_health";
            ShortName = "buff_health_short";
            Description = "buff_health_desc";
        }

        #endregion Constructors 

        #region Methods (4) 

        public override void ApplyValues(BuffProperties properties)
        {
            properties.MaximumHealth += Modifier;
        }

        public override void SetLevel(int level)
        {
            float min = 70f;
            float max = 120f;

            // Both bounds scale by the same level rule, so min never passes max as long as
            // GetValueForLevel preserves order.
            min = UnitHelper.GetValueForLevel(min, level, false, false);
            max = UnitHelper.GetValueForLevel(max, level, false, false);

            // Doubling both bounds doubles the whole range. For example, if scaling left 70 and
            // 120, Primary gives 140 and 240, and BaseRandom 0.5 yields 190.
            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // Each call draws its own number, so prefix and suffix lookups can land on different
            // variants each time.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_health_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_health_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
