/*
 * Stuns a spell's target. Activation sets Stunned once the base has accepted the target, and every
 * Tick sets it again. The flag therefore stays on for the buff's whole lifetime, even if something
 * else clears it between ticks.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Stuns the target for the buff's duration: it can neither move, attack nor use skills.
    /// </summary>
    public class StunningBuff : BaseBuff
    {
        #region Constructors (2)

        public StunningBuff()
            : base("Stunning", null, TargetType.SpellOnly)
        {
        }

        /// <summary>
        /// Sets the localization key used for this buff's name.
        /// </summary>
        public StunningBuff(ICaster setCaster, float setDuration, string setEffectName)
            : base("Stunning", setCaster, setDuration, 0.0f, setEffectName, true, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
            Name = "buff_stun";
        }

        #endregion Constructors 

        #region Methods (2)

        public override bool Activate(BaseUnit target)
        {
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            Target.BuffProperties.Stunned = true;

            return true;
        }

        public override void Tick()
        {
            // The base tick runs first, and the flag is set again afterward.
            base.Tick();

            // Guards against ticking before a target exists or after it is gone.
            if (Target != null)
            {
                Target.BuffProperties.Stunned = true;
            }
        }

        #endregion Methods 
    }
}
