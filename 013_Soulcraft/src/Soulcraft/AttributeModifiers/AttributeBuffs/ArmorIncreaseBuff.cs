/*
 * An armor bonus that any of the three races may carry, rolled for a given level. SetLevel scales
 * the bounds 1 and 20 through UnitHelper.GetValueForLevel, doubles both for a primary buff and
 * uses BaseRandom to place Modifier between them. ApplyValues adds whatever Modifier SetLevel last
 * computed to the armor in the buff properties.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    /// <summary>
    /// Armor bonus for all three races, with a base range of 1..20 before level scaling.
    /// </summary>
    public class ArmorIncreaseBuff : BaseBuff
    {
        #region Constructors (3) 

        public ArmorIncreaseBuff() : this(null)
        {

        }

        /// <summary>
        /// Duration is set after the chained constructor has run, so it overrides whatever that
        /// constructor left.
        /// </summary>
        public ArmorIncreaseBuff(BaseUnit setCaster, float setDuration)
            : this(setCaster)
        {
            Duration = setDuration;
        }

        public ArmorIncreaseBuff(BaseUnit setCaster)
            : base("Armor", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_armor";
            ShortName = "buff_armor_short";
            Description = "buff_armor_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.Armor += Modifier;
        }

        public override void SetLevel(int level)
        {
            float min = UnitHelper.GetValueForLevel(1f, level, false, false);
            float max = UnitHelper.GetValueForLevel(20f, level, false, false);

            // A primary buff doubles both bounds, so its range and its result are twice those of a
            // secondary one.
            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // Interpolates between the scaled bounds. For example, with bounds 2 and 40 and a
            // BaseRandom of 0.5, Modifier is 0.5 * 38 + 2 = 21.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // Appends a random number to the key to choose one of several localized prefixes; the
            // suffix works the same way.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_armor_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_armor_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
