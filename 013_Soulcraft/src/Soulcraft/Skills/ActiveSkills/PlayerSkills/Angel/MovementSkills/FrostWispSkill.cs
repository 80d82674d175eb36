/*
 * Shrinks the caster into a hidden, non-solid wisp for the skill's duration and slows hostile
 * units near it. Activate applies a damage reduction buff, raises tenacity, hides the weapon,
 * records the starting scale and resets the timer and target list. Tick runs a three-phase scale
 * animation based on elapsed time and scans units within AoERange every 0.25 s. Deactivate
 * reverses each change made by Activate and Tick. Tenacity is added in Activate and subtracted in
 * Deactivate, so both must run once per cast to keep the stat balanced.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills
{
    public class FrostWispSkill : ActiveSkill
    {
        /// <summary>
        /// Units already slowed during the current cast; Activate clears it, so each unit is slowed
        /// at most once per cast.
        /// </summary>
        private List<BaseUnit> targetList;

        EditorEffect effect;

        float defaultScale;
        /// <summary>
        /// Seconds since Activate, advanced in Tick; selects the shrink, hidden or grow phase.
        /// </summary>
        float activeTime;

        private HideModelBuff hideModelBuff;

        public FrostWispSkill() : this(null)
        {
        }

        public FrostWispSkill(BaseUnit setCaster) : base(TrackingType.FrostWisp, "Frost Wisp", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            // Built once, using the Duration value at construction time; Tick switches it on and
            // off during the cast.
            hideModelBuff = new HideModelBuff(setCaster, Duration);

            targetList = new List<BaseUnit>();
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                activeTime += Time.Delta;
                // During the first 0.25 s the scale shrinks at 4 times its size per second,
                // compounding per frame: at 60 frames per second that is about 15 frames at 0.933
                // each, leaving roughly 35% of the size.
                if (activeTime < 0.25f)
                {
                    Caster.Scale -= Caster.Scale * 4.0f * Time.Delta;
                }
                else if (Duration - activeTime < 0.25f)
                {
                    // In the last 0.25 s of Duration the model is shown and grown back. Growth
                    // compounds on the smaller size and does not land exactly on the start, which
                    // is why Deactivate resets the scale.
                    hideModelBuff.Deactivate();
                    Caster.Scale += Caster.Scale * 4.0f * Time.Delta;
                }
                else
                {
                    // Between the two windows the hide buff is applied on every tick.
                    hideModelBuff.Activate(Caster.Unit);
                }

                if (effect != null)
                {
                    effect.Effect.Position = Caster.Position + new Vector(0, 0, 1.5f);
                }

                float aoeDelta = 0.25f;
                if (Time.CheckEvery(aoeDelta))
                {
                    bool playHitSound = false;
                    Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit target = entity as BaseUnit;
                        if (target != null && target != Caster && target.Team != Caster.Team)
                        {
                            if (target.RecieveFriendlyFire || target.Team != UnitTeam.Neutral)
                            {
                                // A unit found again in a later scan still counts as a hit for the
                                // sound but is not slowed again.
                                if (!targetList.Contains(target))
                                {
                                    var buff = new MoveSpeedReductionBuff(Caster, 4.0f, 60.0f, "HolyLightDebuff");
                                    buff.Activate(target);
                                    targetList.Add(target);
                                }
                                playHitSound = true;
                            }
                        }
                        return true;
                    }, Caster.Position, AoERange);
                    if (playHitSound)
                    {
                        Sound.Play(SoundHitName);
                    }
                }
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0, 0, 1.5f));
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(Caster.Position, direct))
            {
                var dmgReduction = new DamageReductionBuff(Caster, Duration, 0.9f, "");
                dmgReduction.Activate(Caster.Unit);

                Caster.Unit.Tenacity += 0.5f;
                Caster.Unit.IsSolid = false;
                (Caster as BasePlayer).ShowWeapon = false;

                // Only the X component is kept; Deactivate restores a uniform scale from it.
                defaultScale = Caster.Scale.X;

                activeTime = 0;

                targetList.Clear();

                return true;
            }
            return false;
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (effect != null)
                {
                    effect.Deactivate();
                }

                Caster.Unit.Tenacity -= 0.5f;
                Caster.Unit.IsSolid = true;
                hideModelBuff.Deactivate();
                Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);
                (Caster as BasePlayer).ShowWeapon = true;
                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            // The prefix and suffix keys are picked with separate random numbers.
            return Localization.Get("skill_manawhisp_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_manawhisp_suffix" + value);
        }
    }
}
