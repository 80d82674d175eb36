/*
 * Buff that widens the soul-suck range in BuffProperties by its Modifier. SetLevel rolls the
 * Modifier from a range interpolated by level, and the name parts come from random localized keys.
 */
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;

using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class SoulSuckRangeBuff : BaseBuff
    {
        public SoulSuckRangeBuff() : this(null) { }
        public SoulSuckRangeBuff(BaseUnit setCaster) : base("Soul Suck Range", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_pickupradius";
            ShortName = "buff_pickupradius_short";
            Description = "buff_pickupradius_desc";
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.SoulSuckRange += Modifier;
        }

        public override void SetLevel(int level)
        {
            float minLow = 0.5f;
            float maxLow = 1.5f;

            float minHigh = 2.0f;
            float maxHigh = 6.0f;

            // Level 1 rolls between 0.5 and 1.5, and level 60 between 2 and 6. A primary level-60
            // buff therefore lands between 4 and 12.
            float percent = (float)(level - 1) / (60.0f - 1);

            float lowValue = ((1 - percent) * minLow) + (percent * minHigh);
            float highValue = ((1 - percent) * maxLow) + (percent * maxHigh);

            if (Primary)
            {
                lowValue *= 2;
                highValue *= 2;
            }
            // Example at level 1, not primary: BaseRandom 0.25 gives 0.5 + 0.25 × 1.0 = 0.75.
            Modifier = (BaseRandom * (highValue - lowValue)) + lowValue;
        }

        public override string GetNamePrefix()
        {
            // Picks one of the numbered prefix keys at random, so repeated calls may give
            // different names.
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_pickupradius_prefix" + rand);
        }

        public override string GetNameSuffix()
        {
            int rand = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_pickupradius_suffix" + rand);
        }
    }
}
