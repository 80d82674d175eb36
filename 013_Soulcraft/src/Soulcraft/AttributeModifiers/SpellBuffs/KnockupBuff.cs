/*
 * Throws a spell's target upward. Activation writes the stored force into the target's ForceUp
 * after base activation succeeds. Clone carries the force over so that copies throw with the same
 * strength.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Throws the target up with the given force; the force decays by itself once the buff
    /// sets it.
    /// </summary>
    public class KnockupBuff : BaseBuff
    {
        #region Fields

        /// <summary>
        /// The upward force to set on activation. It is written once and not updated by this class.
        /// </summary>
        protected float force;

        #endregion

        #region Constructors (2)

        public KnockupBuff()
            : base("Knockup", null, TargetType.SpellOnly)
        {
        }

        public KnockupBuff(ICaster setCaster, float setDuration, float setForce)
            : base("Knockup", setCaster, setDuration, 0.0f, "", false, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
            force = setForce;
        }

        #endregion Constructors 

        #region Methods (2)

        public override bool Activate(BaseUnit target)
        {
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            // Assigned, not added, so a second knockup replaces the force of the first.
            target.BuffProperties.ForceUp = force;

            return true;
        }

        public override BaseBuff Clone()
        {
            KnockupBuff clone = (KnockupBuff)base.Clone();
            // Copied onto the base clone so the copy does not lose its force.
            clone.force = force;
            return clone;
        }

        #endregion Methods 
    }
}
