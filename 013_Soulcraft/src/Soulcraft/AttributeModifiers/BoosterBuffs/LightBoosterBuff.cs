/*
 * Booster buff that shows the BuffBoosterLight effect on its target.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    public class LightBoosterBuff : BaseBoosterBuff
    {
        public LightBoosterBuff()
            : base(null, "BuffBoosterLight")
        {
        }
    }
}
