/*
 * Hides the target's model while the buff is active. Activate sets HideModel once the base accepts
 * the target, Tick sets it again every frame, and Deactivate clears it before handing off to the
 * base.
 */
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class HideModelBuff : BaseBuff
    {
        #region Constructors (2)

        public HideModelBuff()
            : base("HideModel", null, TargetType.SpellOnly)
        {
        }

        public HideModelBuff(ICaster setCaster, 
        float setDuration)
            : base("HideModel", setCaster, setDuration, 0.0f, "", false, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
        }

        #endregion Constructors 

        #region Methods (3)

        // Public Methods (3) 

        public override bool Activate(BaseUnit target)
        {
            // A null target or a refusal by the base leaves the flag untouched.
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            Target.BuffProperties.HideModel = true;

            return true;
        }

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Re-set every tick so the model stays hidden for the whole duration.
                Target.BuffProperties.HideModel = true;
            }
        }

        public override void Deactivate()
        {
            if (Target != null)
            {
                // Cleared before base.Deactivate runs, while Target is still read here.
                Target.BuffProperties.HideModel = false;
            }

            base.Deactivate();
        }

        #endregion Methods 
    }
}
