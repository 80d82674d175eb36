/*
 * Shrinks the caster into a hidden, non-solid wisp that damages hostile units around it for the
 * skill's duration. Activate applies a damage reduction buff, raises tenacity, hides the weapon,
 * records the starting X scale and resets the timer. Tick animates the scale in three phases based
 * on elapsed time and deals magical damage within AoERange every 0.25 s. Deactivate ends the
 * effect and reverses the tenacity, solidity, hiding, scale and weapon changes. No target list is
 * kept, so a unit takes damage on every pulse while it stays in range.
 */
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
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
    public class HolyWispSkill : ActiveSkill
    {
        EditorEffect effect;

        float defaultScale;
        /// <summary>
        /// Seconds since Activate; reset there and advanced in Tick.
        /// </summary>
        float activeTime;

        private HideModelBuff hideModelBuff;

        public HolyWispSkill() : this(null)
        {
        }

        public HolyWispSkill(BaseUnit setCaster) : base(TrackingType.HolyWisp, "Holy Wisp", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            hideModelBuff = new HideModelBuff(setCaster, Duration);
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                activeTime += Time.Delta;
                if (activeTime < 0.25f)
                {
                    // The shrink rate is 6 per second: at 60 frames per second each of about 15
                    // frames multiplies the scale by 0.9, leaving about 21% of the size after 0.25
                    // s.
                    Caster.Scale -= Caster.Scale * 6.0f * Time.Delta;
                }
                else if (Duration - activeTime < 0.25f)
                {
                    // In the last 0.25 s the model is shown and grows at the same rate; because of
                    // compounding it does not return exactly to the start, so Deactivate sets the
                    // recorded scale.
                    hideModelBuff.Deactivate();
                    Caster.Scale += Caster.Scale * 6.0f * Time.Delta;
                }
                else
                {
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

                    // Damage acts as a per-second rate: each 0.25 s pulse deals a quarter of it,
                    // so Damage 40 gives each unit in range 10 per pulse and 40 per second.
                    var dmg = new Damage(Caster.Level, Damage * aoeDelta, this, ArmorModifiers, DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit target = entity as BaseUnit;
                        if (target != null && target != Caster && target.Team != Caster.Team)
                        {
                            // Neutral units are damaged only when they accept friendly fire.
                            if (target.RecieveFriendlyFire || target.Team != UnitTeam.Neutral)
                            {
                                target.TakeDamage(Caster, dmg, true);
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
            // The target position is not used; activation is centred on the caster.
            if (base.Activate(Caster.Position, direct))
            {
                var dmgReduction = new DamageReductionBuff(Caster, Duration, 0.9f, "");
                dmgReduction.Activate(Caster.Unit);

                Caster.Unit.Tenacity += 0.5f;
                Caster.Unit.IsSolid = false;
                (Caster as BasePlayer).ShowWeapon = false;

                defaultScale = Caster.Scale.X;

                activeTime = 0;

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
                // Restores the scale recorded in Activate as a uniform vector.
                Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);
                (Caster as BasePlayer).ShowWeapon = true;
                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_holywhisp_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_holywhisp_suffix" + value);
        }
    }
}
