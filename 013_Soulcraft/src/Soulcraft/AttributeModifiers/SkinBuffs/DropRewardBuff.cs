/*
 * Adds the buff's Modifier to DropRewardModifier in ApplyValues, summing with any other
 * contributors to that property.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class DropRewardBuff : BaseBuff
    {
        public DropRewardBuff()
            : base("DropReward", null, TargetType.SpellOnly)
        {
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.DropRewardModifier += Modifier;
        }
    }
}
