/*
 * An angel weapon skill that, on activation, places its effect ahead of the caster and then, on
 * the first tick with a pending cast, damages every other unit inside a forward slice within
 * AoERange. Units that allow knockback are collected into a list with the caster's position at
 * that moment. Later ticks push them away from that stored point while the skill stays active. The
 * cast tick fills knockbackList and knockbackPosition, the knockback ticks read them, and
 * deactivation clears the list. Name prefix and suffix are random localized picks.
 */
using Soulcraft.Engine;
using Soulcraft.Effects;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Equipment;
using Soulcraft.Entities;
using Soulcraft.Level;
using Delta.PhysicsEngine;
using BralaVan;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    /// <summary>
    /// Super dash active skill
    /// </summary>
    public class SuperDashSkill : ActiveSkill
    {
        /// <summary>
        /// List of units affected by knockback skill
        /// </summary>
        private List<BaseUnit> knockbackList;

        /// <summary>
        /// Position from which the units are knocked back
        /// </summary>
        private Vector knockbackPosition;

        /// <summary>
        /// Create a new super dash active skill
        /// </summary>
        public SuperDashSkill() : this(null)
        {
        }

        /// <summary>
        /// Create a new super dash active skill
        /// </summary>
        /// <param name="setCaster">Caster of this skill</param>
        public SuperDashSkill(BaseUnit setCaster) : base("ThunderClap", setCaster, EquipmentType.Weapon, UnitRace.Angel)
        {
            AnimationName = "SuperDash";
            UIMaterialName = "SkillSuperDash";
        }

        /// <summary>
        /// Activate the skill
        /// </summary>
        /// <param name="position">Target position</param>
        /// <returns>Could the skill be activated</returns>
        public override bool Activate(Vector position)
        {
            // The target position is ignored: base activation is always asked with the caster's
            // own position, and its result decides everything that follows.
            if (base.Activate(Caster.Position))
            {
                // The effect sits half the AoE range in front of the caster; for example, caster
                // at (0,0), direction (1,0) and AoERange 4 give (2,0) plus the ground offset.
                EditorEffect visualEffect = EditorEffect.Activate(EffectName, Caster.Position + Caster.Direction * (this.AoERange * 0.5f) + SoulcraftLevel.EffectOffsetFromGround);

                // The physics explosion at the caster, with a fixed value of 20, runs only when HD
                // physics is enabled.
                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(Caster.Position, 20);
                }

                // Activate may hand back no effect, so rotation is only set when one exists.
                if (visualEffect != null)
                {
                    visualEffect.Effect.Rotation = -Caster.Orientation;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Move the skill
        /// </summary>
        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // The hit pass runs once per cast: executeCast is cleared at the end of this
                // block, so later ticks only do knockback.
                if (this.executeCast == true)
                {
                    this.knockbackPosition = Caster.Position;
                    // A fresh list per cast, so units hit by an earlier cast are not pushed again.
                    this.knockbackList = new List<BaseUnit>();
                    bool playHitSound = false;

                    Caster.ParentLevel.ForEachEntity2D(
                            (BaseEntity entity) =>
                            {
                                BaseUnit unit = entity as BaseUnit;

                                // The caster is skipped so it never damages or knocks back itself.
                                if (unit != null && unit != Caster)
                                {
                                    // The range query only bounds distance; this slice test
                                    // narrows hits to units within ChargeAngle of the caster's
                                    // facing.
                                    if (CollisionHelper.InsideUnlimitedSlice(Caster.Position, Caster.Direction, this.ChargeAngle, unit.Position))
                                    {
                                        unit.TakeDamage(Caster, new Damage(this.Level, this.Damage, this, this.ArmorModifiers, DamageType.Physical));

                                        if (unit.AllowKnockback == true)
                                        {
                                            this.knockbackList.Add(unit);
                                        }

                                        playHitSound = true;
                                    }
                                }

                                // Matching EntityDelegate's continue-or-not result, returning true
                                // for every entity lets the walk check every unit in range.
                                return true;
                            },
                            Caster.Position,
                            this.AoERange);

                    // The flag lets the hit sound play at most once per cast, however many units
                    // were hit.
                    if (playHitSound == true)
                    {
                        Sound.Play(this.SoundHitName);
                    }

                    this.executeCast = false;
                }

                // The list stays null until the first cast tick builds it.
                if (this.knockbackList != null)
                {
                    // Knockback stops once half a second or less of the duration remains.
                    if (this.RemainingDuration > 0.5f)
                    {
                        foreach (BaseUnit unit in this.knockbackList)
                        {
                            // The flag is checked again each tick, so a unit that stops allowing
                            // knockback stops moving.
                            if (unit.AllowKnockback == true)
                            {
                                Vector direction = unit.Position - this.knockbackPosition;
                                direction.Normalize();
                                // Speed is 10 units per second away from the stored point; a unit
                                // offset by (3,4) gets direction (0.6,0.8), and with a Delta of
                                // 0.016 it moves by (0.096,0.128).
                                unit.Position += direction * 10f * Time.Delta;
                            }
                        }
                    }
                }
            }
            else
            {
                // Dropping the list when inactive means the next activation starts with no
                // leftover knockback targets.
                this.knockbackList = null;
            }
        }

        /// <summary>
        /// Get the name prefix for this skill
        /// </summary>
        /// <returns>The name prefix for this skill</returns>
        public override string GetNamePrefix()
        {
            // Each call may pick a different number, so the key is e.g. "skill_superdash_prefix3"
            // and repeated calls can return different text.
            int number = RandomHelper.RandomInt(1, 5);

            return I18n.Language.Get("skill_superdash_prefix" + number);
        }

        /// <summary>
        /// Get the name suffix for this skill
        /// </summary>
        /// <returns>The name suffix for this skill</returns>
        public override string GetNameSuffix()
        {
            int number = RandomHelper.RandomInt(1, 5);

            return I18n.Language.Get("skill_superdash_suffix" + number);
        }
    }
}
