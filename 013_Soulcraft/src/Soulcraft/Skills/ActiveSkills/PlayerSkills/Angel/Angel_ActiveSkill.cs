/*
 * Two area skills for the Angel race, built on ActiveSkill. Lightning collects the living units in
 * range when it is cast and, while active, strikes one of them every half second. Blast damages
 * every other unit in range at once and, while active, pushes knockback-enabled units away from
 * the point where it was cast. Both deal magical damage built from the skill's level, damage and
 * armor modifiers, and both build random localized name parts.
 */
using Delta;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Datatypes;
using Soulcraft.Level;
using Level = Soulcraft.Level.Level;
using Delta.ContentSystem.Graphics;
using Soulcraft.Entities;
using Soulcraft.Entities.Units.Enemies;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.I18n;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class LightningSkill : ActiveSkill
    {
        /// <summary>
        /// Filled by Activate only after base.Activate succeeds; Tick reads it only once
        /// base.IsActive is true.
        /// </summary>
        private List<BaseUnit> targetList;
        /// <summary>
        /// The getter always reports false, while the setter still writes the base flag. Tick
        /// therefore reads base.IsActive directly to see the real state.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                return false;
            }
            protected set
            {
                base.IsActive = value;

            }
        }
        public LightningSkill()
            : this(null)
        {
        }
        public LightningSkill(BaseUnit setCaster) :
            base("Lightning", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            this.AnimationName = "";

            UIMaterialName = "SkillLightning";
        }
        public override void Tick()
        {
            base.Tick();

            // Example: with 5 targets, the half-second check strikes the last one about 2 seconds
            // after the cast, if the skill stays active that long. Targets not reached by then are
            // never struck.
            if (base.IsActive && BralaVan.Time.CheckEvery(0.5f) && targetList.Count > 0)
            {
                // Taking from the end keeps removal cheap. Strikes land in the reverse of the
                // order ForEachEntity2D visited the units.
                BaseUnit target = targetList.Last();
                targetList.RemoveAt(targetList.Count - 1);//rem last target from list

                EditorEffect.Activate(this.EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);
                target.TakeDamage(this.Caster,
                                  new Damage(this.Level,
                                             Damage,
                                             this,
                                             ArmorModifiers,
                                             DamageType.Magical));

                if (Setup.HdPhysics)
                    Delta.PhysicsEngine.Physics.ApplyExplosion(target.Position, 50f);

                SoulcraftLevel.AddShake(0.25f, 0.08f, 2f);
            }
        }

        public override bool Activate(Vector position)
        {
            // The position argument is ignored; activation and the range query both center on the
            // caster.
            if (base.Activate(Caster.Position))
            {
                targetList = new List<BaseUnit>();
                Caster.ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    // Dead units and the caster are excluded only when the list is built. A unit
                    // that dies later stays in the list and can still be targeted.
                    if (unit != null && unit != Caster && !unit.IsDead)
                    {
                        targetList.Add(unit);
                    }
                    return true;
                },
                                                   Caster.Position, AoERange);

                return true;
            }
            return false;
        }
        #region Naming
        public override string GetNamePrefix()
        {
            // Appends a random number to the key, for example skill_lightning_prefix3, so the name
            // varies with each call.
            int rand = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_lightning_prefix" + rand);
        }
        public override string GetNameSuffix()
        {
            int rand = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_lightning_suffix" + rand);
        }
        #endregion
    }

    public class BlastSkill : ActiveSkill
    {
        /// <summary>
        /// Saved at cast time so that the pushes in Tick keep radiating from that point even after
        /// the caster moves.
        /// </summary>
        private Vector blastPosition;
        public BlastSkill()
            : this(null)
        {
        }

        public BlastSkill(BaseUnit setCaster) :
            base("Blast", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "Blast";
            UIMaterialName = "SkillBlast";
        }

        public override bool Activate(Vector position)
        {
            if (base.Activate(position))
            {
                // Knockback radiates from the caster's position at cast time, where damage and the
                // range query are centred too.
                blastPosition = Caster.Position;
                EditorEffect.Activate(this.EffectName, Caster.Position+SoulcraftLevel.EffectOffsetFromGround);

                SoulcraftLevel.AddZoom(Duration * 2f, 4f, LightShake, 0.6f);
                if (Setup.HdPhysics)
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 100f);

                SoulcraftLevel.AddShake(1f, 0.5f, 2f);
                Caster.ParentLevel.ForEachEntity2D(entity =>
                    {
                        BaseUnit unit = entity as BaseUnit;
                        // Unlike Lightning, this skill does not skip dead units.
                        if (unit != null && unit != Caster)
                        {
                            unit.TakeDamage(this.Caster,
                                            new Damage(this.Level,
                                                       Damage,
                                                       this,
                                                       ArmorModifiers,
                                                       DamageType.Magical));
                        }
                        return true;
                    },
                                                   Caster.Position, AoERange);

                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                // Runs every frame while the skill is active. The query is centered on the
                // caster's current position, but the push direction is measured from
                // blastPosition.
                Caster.ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        if (unit.AllowKnockback)
                        {
                            // Worked example: a unit 3 units to the right of blastPosition, with
                            // Delta of 0.016, moves 15 × 0.016 = 0.24 units further right that
                            // frame. That is a steady 15 units per second, whatever the distance.
                            Vector direction = unit.Position - blastPosition;
                            direction.Normalize();
                            unit.Position += direction * 15f * BralaVan.Time.Delta;
                        }
                    }
                    return true;
                },
                                                   Caster.Position, AoERange);
            }
        }
        #region Naming
        public override string GetNamePrefix()
        {
            // Same scheme as Lightning, for example skill_blast_prefix2.
            int rand = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_blast_prefix" + rand);
        }
        public override string GetNameSuffix()
        {
            int rand = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_blast_suffix" + rand);
        }
        #endregion
    }
}
