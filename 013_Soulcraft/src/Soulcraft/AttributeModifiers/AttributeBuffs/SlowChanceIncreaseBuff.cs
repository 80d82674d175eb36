/*
 * Buff that adds its Modifier to the slow chance in BuffProperties. SetLevel rolls that Modifier
 * from a level-dependent range, and the name prefix and suffix are drawn at random from localized
 * text.
 */
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;

using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class SlowChanceIncreaseBuff : BaseBuff
    {
        public SlowChanceIncreaseBuff() : this(null) { }
        public SlowChanceIncreaseBuff(BaseUnit setCaster) : base("Slow Chance", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_slowchance";
            ShortName = "buff_slowchance_short";
            Description = "buff_slowchance_desc";
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.SlowChance += Modifier;
        }

        public override string GetDisplayValue(float modifier)
        {
            // Shows at most one decimal: 4 becomes "4 %" and 3.2 becomes "3.2 %".
            return modifier.ToString("0.#") + " %";
        }

        public override void SetLevel(int level)
        {
            float minLow = 0.5f;
            float maxLow = 2.0f;

            float minHigh = 3.5f;
            float maxHigh = 15.0f;

            // Level 1 gives 0 and level 60 gives 1, and higher levels push the bounds past their
            // level-60 values. Example for level 30: 29/59 ≈ 0.49, so the range is about 1.98 to
            // 8.39.
            float percent = (float)(level - 1) / (60.0f - 1);

            float lowValue = ((1 - percent) * minLow) + (percent * minHigh);
            float highValue = ((1 - percent) * maxLow) + (percent * maxHigh);

            // Primary buffs double both bounds.
            if (Primary)
            {
                lowValue *= 2;
                highValue *= 2;
            }
            // BaseRandom places the value in the range: 0 gives lowValue and 1 gives highValue.
            Modifier = (BaseRandom * (highValue - lowValue)) + lowValue;
        }

        public override string GetNamePrefix()
        {
            // Picks one of the numbered localization keys at random, so repeated calls can give
            // different names.
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_slowchance_prefix" + rand);
        }

        public override string GetNameSuffix()
        {
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_slowchance_suffix" + rand);
        }
    }
}
