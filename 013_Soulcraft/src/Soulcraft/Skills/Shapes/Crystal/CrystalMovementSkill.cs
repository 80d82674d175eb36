/*
 * A boots movement skill. While it is active, the caster shrinks, hides, passes through units and
 * slows each enemy it touches once per activation. Activate grants damage reduction and extra
 * tenacity, makes the caster non-solid, hides the weapon and records the starting scale. Tick
 * moves through three phases based on the elapsed activeTime: shrink, stay hidden, then grow back.
 * Every 0.25 seconds it also scans nearby units. Deactivate reverses the tenacity, solidity, hide
 * buff, scale and weapon changes. The targetList is cleared in Activate, so each enemy is slowed
 * at most once per activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using BralaVan;
using Soulcraft.Entities;

namespace Soulcraft.Skills.Shapes.Crystal
{
    public class CrystalMovementSkill : ActiveSkill
    {
        /// <summary>
        /// Enemies that have already been slowed during the current activation.
        /// </summary>
        List<BaseUnit> targetList;
        EditorEffect effect;
        /// <summary>
        /// The X component of the caster's scale, captured in Activate and applied to all three
        /// axes in Deactivate.
        /// </summary>
        float defaultScale;
        float activeTime;

        HideModelBuff hideModelBuff;

        public CrystalMovementSkill() : this(null) { }
        public CrystalMovementSkill(BaseUnit setCaster)
            : base(TrackingType.Movement, "CrystalMovementSkill", setCaster, Equipment.EquipmentType.Boots, UnitRace.Angel)
        {
            // Built once with the Duration known at construction and reused across activations.
            this.hideModelBuff = new HideModelBuff(setCaster, this.Duration);
            targetList = new List<BaseUnit>();
        }

        public override void Tick()
        {
            base.Tick();
            //shrink while active, slow enemies hit, turn transparent
            if (this.IsActive) {
                // Reset to 0 in Activate. The phase checks below depend on it.
                this.activeTime += Time.Delta;

                if (this.activeTime < 0.25f) {
                    // During the first 0.25 seconds, the scale is multiplied by (1 - 4*Delta) each
                    // frame. At 60 fps that is about 0.933 per frame, which after 15 frames leaves
                    // roughly 0.35 of the starting size.
                    this.Caster.Scale -= this.Caster.Scale * (4.0f * Time.Delta);
                } else if (this.Duration - this.activeTime < 0.25f) {
                    // In the last 0.25 seconds the model is shown again while it grows by (1 +
                    // 4*Delta) per frame. Starting from about 0.35 this reaches roughly 0.93, and
                    // Deactivate then snaps the scale back to defaultScale.
                    this.hideModelBuff.Deactivate();
                    this.Caster.Scale += this.Caster.Scale * (4.0f * Time.Delta);
                } else {
                    // In the middle phase, the hide buff is re-applied if it is not already
                    // active.
                    if (!this.hideModelBuff.IsActive) {
                        this.hideModelBuff.Activate(this.Caster.Unit);
                    }
                }

                if (this.effect != null) {
                    // Uses the same 1.5 height offset as ActivateEffect, so the effect stays above
                    // the caster.
                    this.effect.Effect.Position = this.Caster.Position + new Vector(0, 0, 1.5f);
                }

                float swordHitCheckSeconds = 0.25f;
                // Limits the area scan to once every 0.25 seconds instead of every frame.
                if (Time.CheckEvery(swordHitCheckSeconds)) {
                    bool playHitSound = false;

                    // Returning true from the callback keeps iterating over every entity within
                    // AoERange of the caster.
                    this.Caster.ParentLevel.ForEachEntity2D((BaseEntity entity) => {
                        BaseUnit otherUnit = entity as BaseUnit;
                        if (otherUnit == null) return true;// continue;
                        if (otherUnit == this.Caster) return true;// continue;
                        if (otherUnit.Team == this.Caster.Team) return true;// continue;

                        // Units on the caster's team are skipped. Neutral units are hit only if
                        // they receive friendly fire.
                        if (otherUnit.RecieveFriendlyFire || otherUnit.Team != UnitTeam.Neutral) {
                            // Checking the list means repeated scans during one activation do not
                            // stack slows on the same unit.
                            if (!this.targetList.Contains(otherUnit)) {
                                MoveSpeedReductionBuff buff = new MoveSpeedReductionBuff(this.Caster, 4.0f, 60, "HolyLightDebuff");
                                buff.Activate(otherUnit);

                                this.targetList.Add(otherUnit);
                            }
                            playHitSound = true;
                        }
                        return true;
                    }, this.Caster.Position, this.AoERange);
                }
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            // Uses the same 1.5 height offset that Tick uses when it moves the effect.
            this.effect = EditorEffect.Activate(this.EffectName, this.Caster.Position + new Vector(0, 0, 1.5f));
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            // The requested target position is ignored, and the skill always starts at the
            // caster's position.
            if (base.Activate(Caster.Position, direct)) {
                var immuneBuff = new DamageReductionBuff(this.Caster, this.Duration, 0.9f, "");
                immuneBuff.Activate(this.Caster.Unit);
                // The 0.5 added here is subtracted in Deactivate, so the two changes must stay
                // paired.
                this.Caster.Unit.Tenacity += 0.5f;
                this.Caster.Unit.IsSolid = false;

                (this.Caster as BaseUnit).ShowWeapon = false;

                // Recorded before any shrinking happens in Tick.
                defaultScale = this.Caster.Scale.X;
                activeTime = 0.0f;

                // Clearing the list lets enemies that were slowed in an earlier activation be
                // slowed again.
                this.targetList.Clear();
                return true;
            }

            return false;
        }

        public override bool Deactivate()
        {
            if (base.Deactivate()) {
                if (this.effect != null) {
                    this.effect.Deactivate();
                }

                this.Caster.Unit.Tenacity -= 0.5f;
                this.Caster.Unit.IsSolid = true;
                this.hideModelBuff.Deactivate();
                // Restores a uniform scale, which removes any small drift left by the frame-based
                // shrinking and growing.
                this.Caster.Scale = new Vector(this.defaultScale, this.defaultScale, this.defaultScale);

                (this.Caster as BaseUnit).ShowWeapon = true;
                return true;
            }

            return false;
        }
    }
}
