using BralaVan;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Pushes the target over the ground with the given strength (units per second) for the
    /// buff's duration, away from the hit center or along the hit direction.
    /// </summary>
    public class KnockbackBuff : BaseBuff
    {
        #region Fields

        private Vector hitVector;
        private bool hitCenterAsDirection;

        #endregion

        #region Constructors (2)

        public KnockbackBuff()
            : base("Knockback", null, TargetType.SpellOnly)
        {
        }

        public KnockbackBuff(ICaster setCaster, float setDuration, float setStrength)
            : base("Knockback", setCaster, setDuration, setStrength, "", false, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
        }

        #endregion Constructors 

        #region Methods (3)

        /// <summary>
        /// Sets where the push comes from: the hit center the target is pushed away from, or,
        /// with hitCenterAsDirection, the direction it is pushed in.
        /// </summary>
        public void Setup(Vector hitDirection, bool setHitCenterAsDirection)
        {
            hitVector = hitDirection;
            hitCenterAsDirection = setHitCenterAsDirection;
        }

        public override void ApplyValues(BuffProperties properties)
        {
            Vector direction = hitCenterAsDirection ? hitVector : Target.Position - hitVector;
            direction.Z = 0;
            if (direction == Vector.Zero)
            {
                return;
            }

            direction.Normalize();
            properties.Knockback += direction * (Modifier * Time.Delta);
        }

        public override BaseBuff Clone()
        {
            KnockbackBuff clone = (KnockbackBuff)base.Clone();
            clone.hitVector = hitVector;
            clone.hitCenterAsDirection = hitCenterAsDirection;
            return clone;
        }

        #endregion Methods 
    }
}
