/*
 * Turns the caster into a charging projectile for the skill's duration. Activate grants a damage
 * reduction buff and makes the caster non-solid. While the skill is active, each Tick pushes the
 * caster forward, keeps the visual effect on it, and on a periodic pulse damages and knocks back
 * hostile units within AoERange. Deactivate restores solidity and ends the effect, so it must
 * follow every successful Activate. ActivateEffect creates the effect that Tick moves; until it
 * runs the field is null and Tick skips the effect update.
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
    public class DivineChargeSkill : ActiveSkill
    {
        /// <summary>
        /// Effect handle created by ActivateEffect and ended in Deactivate; the null checks cover
        /// the time before it exists.
        /// </summary>
        EditorEffect effect;

        public DivineChargeSkill() : this(null)
        {
        }

        public DivineChargeSkill(BaseUnit setCaster) : base(TrackingType.DivineCharge, "Divine Charge", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            AnimationName = "DevineCharge";
            effect = null;
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            effect = EditorEffect.Activate(EffectName, Caster.Position);
        }

        public override bool Activate(Vector position, bool direct)
        {
            // The requested position is ignored and the base activation is centred on the caster.
            if (base.Activate(Caster.Position, direct))
            {
                var buff = new DamageReductionBuff(Caster, Duration, 0.9f, "");
                buff.Activate(Caster.Unit);
                // Being non-solid lets the charge pass through units; Deactivate sets it back to
                // true.
                Caster.Unit.IsSolid = false;
                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                // Speed is 2.3 times the caster's move speed per second, scaled by frame time:
                // with MoveSpeed 5 and a 0.016 s frame the caster moves 0.184 units along its
                // facing.
                Caster.Position += Caster.Direction * (2.30f * Caster.MoveSpeed * Time.Delta);

                if (effect != null)
                {
                    effect.Effect.Position = Caster.Position + Vector.UnitZ;
                    effect.Effect.Rotation = -Caster.Orientation;
                }

                // Damage per pulse is Damage times the pulse interval, so if Duration * LightShake
                // is 0.2 s each pulse carries Damage * 0.2.
                if (Time.CheckEvery(Duration * LightShake))
                {
                    bool playHitSound = false;
                    // One Damage object is built per pulse and shared by every unit hit in that
                    // pulse.
                    var dmg = new Damage(Caster.Level, Damage * Duration * LightShake, this, ArmorModifiers, DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;
                        if (unit != null && unit != Caster && unit.Team != Caster.Team)
                        {
                            // Neutral units are hit only when they accept friendly fire; a unit of
                            // any other team that is not the caster's is always hit.
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                unit.TakeDamage(Caster, dmg, true);
                                SkillHelper.ApplySmallKnockback(Caster, unit, true, true, Caster.Position);
                                playHitSound = true;
                            }
                        }
                        return true;
                    }, Caster.Position, AoERange);
                    if (playHitSound)
                    {
                        // Played at most once per pulse, however many units were hit.
                        Sound.Play(SoundHitName);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                Caster.Unit.IsSolid = true;
                if (effect != null)
                {
                    effect.Deactivate();
                }
                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            // Prefix and suffix draw their numbers separately, so repeated calls can return
            // different localized names.
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_devinecharge_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_devinecharge_suffix" + value);
        }
    }
}
