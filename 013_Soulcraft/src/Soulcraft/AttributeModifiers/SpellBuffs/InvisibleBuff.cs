/*
 * Makes the target invisible while the buff is active. Activate sets Invisible once the base
 * accepts the target, Tick reasserts it every frame, and Deactivate clears it before calling the
 * base.
 */
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class InvisibleBuff : BaseBuff
    {
        #region Constructors (2)

        public InvisibleBuff()
            : base("Invisible", null, TargetType.SpellOnly)
        {
        }

        public InvisibleBuff(ICaster setCaster, 
        float setDuration)
            : base("Invisible", setCaster, setDuration, 0.0f, "", false, Level.SoulcraftLevel.EffectOffsetFromGround)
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

            Target.BuffProperties.Invisible = true;

            return true;
        }

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Reasserted every tick so the flag holds for the whole duration.
                Target.BuffProperties.Invisible = true;
            }
        }

        public override void Deactivate()
        {
            if (Target != null)
            {
                // Clears the flag outright, regardless of any other source that may have set it.
                Target.BuffProperties.Invisible = false;
            }

            base.Deactivate();
        }

        #endregion Methods 
    }
}
