/*
 * Booster buff that shows the BuffBoosterAir effect on its target.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    class AirBoosterBuff : BaseBoosterBuff
    {
        public AirBoosterBuff()
            : base(null, "BuffBoosterAir")
        {
        }
    }
}
