/*
 * Keeps a unit's damage reduction at no less than Modifier on every tick while the buff is
 * attached.
 */
using System;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class DamageReductionBuff : BaseBuff
    {
        #region Constructors

        /// <summary>
        /// Constructor must be present for deserialization
        /// </summary>
        public DamageReductionBuff()
            : base("Damage Reduction", null, 0, 0, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {
        }

        public DamageReductionBuff(ICaster setCaster, float setDuration, float setPercentage, string setEffectName)
            : base("Damage Reduction", setCaster, setDuration, setPercentage, setEffectName, false, SoulcraftLevel.EffectOffsetFromGround)
        {

        }

        #endregion

        /// <summary>
        /// Ticks the attribute modifier and invoked by the unit.
        /// </summary>
        public override void Tick()
        {
            base.Tick();
            if (Target != null)
                Target.BuffProperties.DamageReduction = Math.Max(Target.BuffProperties.DamageReduction, Modifier);
        }
    }
}
