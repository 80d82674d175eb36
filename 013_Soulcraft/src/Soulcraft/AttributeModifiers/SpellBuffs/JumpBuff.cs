/*
 * A knock-up buff variant that, once the KnockupBuff activation succeeds, writes its force into
 * the target's upward-force buff property, first scaling that force down for a PlayerBoss target
 * by its default Z scale.
 */
using Delta.Graphics;
using Delta.InputSystem;
using Delta.UserInterface;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Buff caused by boss jump effect (uses knockup buff code).
    /// </summary>
    public class JumpBuff : KnockupBuff
    {
        #region Constructors

        public JumpBuff() : base()
        {
        }

        public JumpBuff(ICaster setCaster, float setDuration, float setForce) : base(setCaster, setDuration, setForce)
        {
        }

        #endregion

        public override bool Activate(BaseUnit target)
        {
            if (!base.Activate(target))
                return false;

            if (target is PlayerBoss)
            {
                // Divides the stored force field itself, so a boss with a DefaultScale.Z of 2 and
                // a force of 10 gets 5, and the field keeps the reduced value afterwards.
                force /= target.DefaultScale.Z;
            }

            // Reached only after the base activation returned true; a failed base activation
            // leaves ForceUp untouched.
            target.BuffProperties.ForceUp = force;

            return true;
        }

        public override BaseBuff Clone()
        {
            // The cast throws InvalidCastException if base.Clone returns an object that is not a
            // JumpBuff.
            return (JumpBuff)base.Clone();
        }
    }
}
