/*
 * Buff that adds its Modifier to the stun chance in BuffProperties. SetLevel rolls the Modifier
 * from a level-scaled range, and the name prefix and suffix come from random localized keys.
 */
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;

using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class StunChanceIncreaseBuff : BaseBuff
    {
        public StunChanceIncreaseBuff() : this(null) { }
        public StunChanceIncreaseBuff(BaseUnit setCaster) : base("Stun Chance", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_stunchance";
            ShortName = "buff_stunchance_short";
            Description = "buff_stunchance_desc";
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.StunChance += Modifier;
        }

        public override void SetLevel(int level)
        {
            float minLow = 1.0f;
            float maxLow = 10.0f;

            float minHigh = 5.0f;
            float maxHigh = 50.0f;

            // Maps level 1 to 0 and level 60 to 1, moving the range from 1–10 at level 1 to 5–50
            // at level 60.
            float percent = (float)(level - 1) / (60.0f - 1);

            float lowValue = ((1 - percent) * minLow) + (percent * minHigh);
            float highValue = ((1 - percent) * maxLow) + (percent * maxHigh);

            // A primary level-1 buff doubles to the range 2–20, and BaseRandom 0.5 then yields 11.
            if (Primary)
            {
                lowValue *= 2;
                highValue *= 2;
            }
            Modifier = (BaseRandom * (highValue - lowValue)) + lowValue;
        }

        public override string GetNamePrefix()
        {
            // Picks one of the numbered prefix keys at random.
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_stunchance_prefix" + rand);
        }

        public override string GetNameSuffix()
        {
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_stunchance_suffix" + rand);
        }
    }
}
