/*
 * Chooses the enemy nearest to the caster within AoERange of the caster's current target, or of
 * the caster if it has none. When the cast fires, it puts a HealthReductionBuff carrying Damage
 * and a MoveSpeedReductionBuff of 50 on that enemy, both for DEBUFF_DURATION (4). Activate only
 * chooses the target. Tick acts once per cast when executeCast is set and starts an active sound
 * that Deactivate stops.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Delta;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills
{
    public class KillerbeesSkill : WeaponDamageSkill
    {
        #region Private Fields

        /// <summary>
        /// Chosen in Activate and kept until the next Activate; null means no valid enemy was in
        /// range.
        /// </summary>
        BaseUnit target;
        /// <summary>
        /// Handle returned by Sound.Play, held so Deactivate can stop it; null when no sound from
        /// this skill is stored.
        /// </summary>
        Delta.Multimedia.Sound activeSound;

        #endregion

        #region Init

        public KillerbeesSkill() : this(null)
        {            
        }

        public KillerbeesSkill(ICaster setCaster) : base(TrackingType.Killerbees, "Killerbees", setCaster, EquipmentType.Weapon, UnitRace.Guardian)
        {
            AnimationName = "";
        }
        #endregion

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                Vector targetPos = (Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position);
                float distance = 0;
                target = null;

                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        if (!unit.IsDead)
                        {
                            // Deal damage
                            if (unit.Team != Caster.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    // Nearness is measured from the caster, not from the search
                                    // centre, using squared length so no square root is needed.
                                    // The target == null check accepts the first candidate even
                                    // though distance starts at 0.
                                    float currDistance = (Caster.Position - unit.Position).LengthSquared;
                                    if (target == null || currDistance < distance)
                                    {
                                        distance = currDistance;
                                        target = unit;
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }, targetPos, AoERange);

                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                if (executeCast)
                {
                    // Cleared before the buffs are applied so this block runs only once per cast.
                    executeCast = false;
                    if (target != null)
                    {
                        const float DEBUFF_DURATION = 4;
                        HealthReductionBuff buff = new HealthReductionBuff(Caster, DEBUFF_DURATION, Damage, EffectName, Caster.Level, this);
                        // The buff is handed SoundHitName, so the hit sound goes with the debuff's
                        // activation instead of being played here.
                        buff.SoundNameActivate = SoundHitName;
                        buff.Activate(target);

                        MoveSpeedReductionBuff slowBuff = new MoveSpeedReductionBuff(Caster, DEBUFF_DURATION, 50, "");
                        slowBuff.Activate(target);

                        if (SoundActiveName != "")
                        {
                            // Stored so Deactivate can stop it.
                            activeSound = Sound.Play(SoundActiveName, 1, true);
                        }
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            // Stops the sound before base.Deactivate runs and clears the handle, so a later
            // Deactivate leaves it alone.
            if (activeSound != null)
            {
                Sound.Stop(activeSound);
                activeSound = null;
            }
            return base.Deactivate();
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }
    }
}
