/*
 * Splits a demon enemy skill's effect between Activate and Deactivate, which share the
 * invisibleBuff field. Activate plays the effect at the caster and starts an open-ended
 * invisibility buff. Deactivate removes that buff, moves the caster behind a living target to deal
 * physical damage, then plays the effect again.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    /// <summary>
    /// The caster vanishes for the skill's duration, then reappears behind its target and stabs
    /// it.
    /// </summary>
    public class ShadowStabSkill : ActiveSkill
    {
        private InvisibleBuff invisibleBuff;

        public ShadowStabSkill()
            : this(null)
        {
        }

        public ShadowStabSkill(BaseUnit setCaster)
            : base(TrackingType.ShadowStab, "Shadow Stab", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            // This distance also sets how far behind the target the caster lands in Deactivate.
            CastingDistanceToTarget = 3;
            HideChargeMaterial = true;
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (!base.Activate(position, direct))
            {
                return false;
            }

            EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);

            // Duration -1 keeps the buff on until Deactivate removes it.
            invisibleBuff = new InvisibleBuff(Caster, -1);
            invisibleBuff.Activate(Caster.Unit);
            return true;
        }

        public override bool Deactivate()
        {
            if (!base.Deactivate())
            {
                return false;
            }

            // The null check lets Deactivate run even when no buff was started.
            if (invisibleBuff != null)
            {
                invisibleBuff.Deactivate();
                invisibleBuff = null;
            }

            BaseUnit target = Caster.Unit.TargetUnit;
            if (target != null && !target.IsDead)
            {
                // Example: a target at (10, 0, 0) with direction (1, 0, 0) puts the caster at (7,
                // 0, 0), three units back along the target's direction.
                Caster.Unit.Teleport(target.Position - target.Direction * CastingDistanceToTarget);
                target.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical), true);
            }

            // Played after the teleport, so the effect appears where the caster now stands.
            EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);
            return true;
        }
    }
}
