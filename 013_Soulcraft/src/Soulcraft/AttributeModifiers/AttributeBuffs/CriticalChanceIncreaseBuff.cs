/*
 * A critical strike chance bonus for the three races. SetLevel blends a regular range of 0.5 to 2
 * at level 1 into a gold range of 3.5 to 15 at level 60, doubles it for a primary buff and places
 * Modifier inside it with BaseRandom. ApplyValues adds Modifier to CriticalChance, and the prefix
 * and suffix come from randomly numbered localization keys.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    /// <summary>
    /// Critical strike chance bonus in percent for all three races.
    /// </summary>
    public class CriticalChanceIncreaseBuff : BaseBuff
    {
        #region Constructors (3) 

        public CriticalChanceIncreaseBuff() : this(null)
        {

        }

        /// <summary>
        /// Duration is set after the chained constructor, so it overrides whatever that constructor
        /// left.
        /// </summary>
        public CriticalChanceIncreaseBuff(BaseUnit setCaster, float setDuration)
            : this(setCaster)
        {
            Duration = setDuration;
        }

        public CriticalChanceIncreaseBuff(BaseUnit setCaster)
            : base("Critical Chance", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_critchance";
            ShortName = "buff_critchance_short";
            Description = "buff_critchance_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.CriticalChance += Modifier;
        }

        public override void SetLevel(int level)
        {
            // Level 1 maps to 0 and level 60 maps to 1. Each level in between moves the factor by
            // 1/59.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 0.5f;
            float regularMax = 2f;
            float goldMin = 3.5f;
            float goldMax = 15f;

            // At level 60 the factor is 1, so min is 3.5 and max is 15; a primary buff doubles
            // these to 7 and 30. A secondary buff with a BaseRandom of 0.5 then gets 0.5 * 11.5 +
            // 3.5 = 9.25. At level 1 the range is 0.5 to 2.
            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // The same interpolation as in the other attribute buffs, so Modifier always lies
            // between the final min and max.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_critchance_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_critchance_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
