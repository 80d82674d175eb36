/*
 * Booster buff that shows the BuffBoosterShield effect on its target.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    class EarthBoosterBuff : BaseBoosterBuff
    {
        public EarthBoosterBuff()
            : base(null, "BuffBoosterShield")
        {
        }
    }
}
