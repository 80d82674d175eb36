/*
 * Interrupts a spell's target for the buff's duration. Activation applies the interruption flags
 * and, when interruptActive is set, also deactivates the target's skill system. ApplyValues always
 * blocks movement and charge. It only ORs in the active-skill flag, so a true value set by another
 * buff stays true. Clone copies interruptActive onto the base clone so that copies behave the
 * same.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Interrupts the target for the buff's duration: it cannot move or charge, and when the
    /// active skill is interrupted too, the running skill ends.
    /// </summary>
    public class InteruptionBuff : BaseBuff
    {
        #region Fields

        /// <summary>
        /// Whether the buff also interrupts the active skill and ends the one that is running.
        /// </summary>
        private bool interruptActive;

        #endregion

        #region Constructors (2)

        /// <summary>
        /// With the parameterless constructor, interruptActive stays false.
        /// </summary>
        public InteruptionBuff()
            : base("Interruption", null, TargetType.SpellOnly)
        {
        }

        public InteruptionBuff(ICaster setCaster, float setDuration, string setEffectName, bool setInterruptActive)
            : base("Interruption", setCaster, setDuration, 0.0f, setEffectName, true, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
            interruptActive = setInterruptActive;
        }

        #endregion Constructors 

        #region Methods (3)

        public override bool Activate(BaseUnit target)
        {
            // A null target, or a target that base activation rejects, returns false with nothing
            // applied.
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            // Runs only after base.Activate has accepted the target, and applies the flags at once
            // instead of waiting for a later update.
            ApplyValues(Target.BuffProperties);
            if (interruptActive)
            {
                Target.SkillSystem.Deactivate();
            }

            return true;
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.InterruptedMovement = true;
            properties.InterruptedCharge = true;
            // |= keeps a true value that something else has already set, so this buff never clears
            // it.
            properties.InterruptedActive |= interruptActive;
        }

        public override BaseBuff Clone()
        {
            InteruptionBuff clone = (InteruptionBuff)base.Clone();
            clone.interruptActive = interruptActive;
            return clone;
        }

        #endregion Methods 
    }
}
