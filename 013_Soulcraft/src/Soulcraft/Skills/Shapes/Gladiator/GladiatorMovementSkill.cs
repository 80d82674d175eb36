/*
 * A charge skill. Activate grants damage reduction and makes the caster non-solid. While the skill
 * is active, Tick moves the caster along its direction and keeps the effect on it. At a fixed
 * interval, Tick damages and knocks back enemies within AoERange and plays the hit sound once if
 * any unit was hit. Deactivate makes the caster solid again.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using BralaVan;

namespace Soulcraft.Skills.Shapes.Gladiator
{
    public class GladiatorMovementSkill : MovementSkill
    {
        EditorEffect effect;

        public GladiatorMovementSkill() : this(null)
        {
        }

        public GladiatorMovementSkill(BaseUnit setCaster)
            : base(TrackingType.Movement, "GladiatorMovementSkill", setCaster, UnitRace.Angel)
        {
            // The animation name used for the charge.
            this.AnimationName = "DevineCharge";

            effect = null;
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            this.effect = EditorEffect.Activate(this.EffectName, Caster.Position);
        }

        public override bool Activate(Vector position, bool direct)
        {
            // The charge always starts from the caster's position, and the requested position is
            // ignored.
            if (base.Activate(this.Caster.Position, direct)) {
                var immuneBuff = new DamageReductionBuff(this.Caster, this.Duration, 0.9f, "");
                immuneBuff.Activate(this.Caster.Unit);
                this.Caster.Unit.IsSolid = false;
                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (this.IsActive) {
                //MOVE!!!
                this.Caster.Position += this.Caster.Direction * (2.3f * this.Caster.MoveSpeed * Time.Delta);
                if (this.effect != null) {
                    this.effect.Effect.Position = Caster.Position + Vector.UnitZ;

                    // Sets the effect's rotation to the negated orientation of the caster.
                    this.effect.Effect.Rotation = -Caster.Orientation;
                }

                // Both the hit interval and the damage per hit use Duration*LightShake, so each
                // enemy takes about Damage per second. For example, with Damage 10, Duration 2 and
                // LightShake 0.1, a hit of 2 lands every 0.2 seconds.
                if (Time.CheckEvery(this.Duration * LightShake)) {
                    //Damage and push away hit enemies
                    bool playHitSound = false;

                    // Created once per interval and shared by every unit hit in that scan.
                    Damage dmg = new Damage(this.Caster.Level, this.Damage * this.Duration * LightShake, this, ArmorModifiers, DamageType.Magical);

                    this.Caster.ParentLevel.ForEachEntity2D((BaseEntity entity) => {
                        BaseUnit otherUnit = entity as BaseUnit;
                        if (otherUnit == null) return true;// continue;
                        if (otherUnit == this.Caster) return true;// continue;
                        if (otherUnit.Team == this.Caster.Team) return true;// continue;

                        // Units on the caster's team are skipped. Neutral units are hit only if
                        // they receive friendly fire.
                        if (otherUnit.RecieveFriendlyFire || otherUnit.Team != UnitTeam.Neutral) {
                            otherUnit.TakeDamage(this.Caster, dmg, true);
                            SkillHelper.ApplySmallKnockback(this.Caster, otherUnit, true, true, this.Caster.Position, false);
                            playHitSound = true;
                        }

                        return true;
                    }, this.Caster.Position, this.AoERange);

                    // Plays one sound per interval, no matter how many units were hit.
                    if (playHitSound) {
                        Sound.Play(this.SoundHitName);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate()) {
                // Reverses the IsSolid change made in Activate. The damage reduction buff is not
                // removed here.
                this.Caster.Unit.IsSolid = true;
                return true;
            }

            return false;
        }
    }
}
