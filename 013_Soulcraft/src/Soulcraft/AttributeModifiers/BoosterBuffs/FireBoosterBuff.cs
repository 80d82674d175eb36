/*
 * Booster buff that shows the BuffBoosterFire effect on its target.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    public class FireBoosterBuff : BaseBoosterBuff
    {
        public FireBoosterBuff()
            : base(null, "BuffBoosterFire")
        {
        }
    }
}
