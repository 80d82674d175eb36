/*
 * Booster buff that shows the BuffBoosterWater effect on its target.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    class WaterBoosterBuff : BaseBoosterBuff
    {
        public WaterBoosterBuff()
            : base(null, "BuffBoosterWater")
        {
        }
    }
}
