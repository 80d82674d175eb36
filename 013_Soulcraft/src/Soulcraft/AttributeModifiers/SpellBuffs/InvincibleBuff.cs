/*
 * Makes the target invincible while the buff is active. Activate sets Invincible once the base
 * accepts the target, Tick reasserts it every frame, and Deactivate clears it before calling the
 * base.
 */
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class InvincibleBuff : BaseBuff
    {
        #region Constructors (2)

        public InvincibleBuff()
            : base("Invincible", null, TargetType.SpellOnly)
        {
        }

        public InvincibleBuff(ICaster setCaster, 
         float setDuration)
            : base("Invincible", setCaster, setDuration, 0.0f, "", false, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
        }

        #endregion Constructors 

        #region Methods (3)

        // Public Methods (3) 

        public override bool Activate(BaseUnit target)
        {
            // A null target or a refusal by the base returns false without touching the flag.
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            Target.BuffProperties.Invincible = true;

            return true;
        }

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Reasserted every tick so the flag holds for the whole duration.
                Target.BuffProperties.Invincible = true;
            }
        }

        public override void Deactivate()
        {
            if (Target != null)
            {
                // Clears the flag outright, even if another source such as a last-stand window
                // also set it.
                Target.BuffProperties.Invincible = false;
            }

            base.Deactivate();
        }

        #endregion Methods 
    }
}
