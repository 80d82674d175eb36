/*
 * Runs a timed forward charge for the caster. While the charge is active, the caster moves ahead
 * each frame, carries a visual effect with it and deals repeated magical damage to units around
 * it. Activate ignores the passed target, starts the charge at the caster's own position, makes
 * the caster invincible and non-solid, and starts the effect. Tick does the movement and damage
 * only while IsActive is set. Deactivate undoes the caster flags and stops the effect, so the
 * effect field links all three methods. The name prefix and suffix come from randomly chosen
 * localized keys.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Effects;
using Soulcraft.Equipment;
using Delta.Rendering.Effects;
using Soulcraft.Level;
using Soulcraft.Engine;
using BralaVan;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    /// <summary>
    /// A skill which lets the caster enter the battlefield and run forward.
    /// </summary>
    public class DivineChargeSkill : ActiveSkill
    {
        /// <summary>
        /// The effect.
        /// </summary>
        private EditorEffect effect;

        /// <summary>
        /// Initializes a new instance of the <see cref="DivineChargeSkill"/> class.
        /// </summary>
        public DivineChargeSkill() : this(null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DivineChargeSkill"/> class.
        /// </summary>
        /// <param name="setCaster">Set caster.</param>
        public DivineChargeSkill(BaseUnit setCaster)
            : base("Divine Charge", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            AnimationName = "DevineChargeAttack";
            UIMaterialName = "SkillDevineCharge";
            this.effect = null;
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector position)
        {
            // The target argument is ignored and the caster's own position is used instead. The
            // caster is changed only if the base class accepts the activation.
            if (base.Activate(Caster.Position))
            {
                // The last two arguments are both Duration * LightShake, the same product that
                // Tick uses as its damage interval.
                SoulcraftLevel.AddZoom(Duration, 0.5f, Duration * LightShake, Duration * LightShake);
                // Deactivate resets both flags, so any other path that ends the charge must
                // restore them too.
                Caster.Invincible = true;
                Caster.IsSolid = false;
                effect = EditorEffect.Activate(EffectName, Caster.Position);

                return true;
            }

            return false;
        }
        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                // The step is 2.3 times the caster's move speed, scaled by frame time. For
                // example, a MoveSpeed of 4 gives 9.2 units per second along Direction.
                Caster.Position += Caster.Direction * (2.3f * Caster.MoveSpeed * BralaVan.Time.Delta);
                if(effect != null)
                {
                    // The effect is moved every frame so it follows the caster, raised one unit on
                    // Z and turned to the negated orientation.
                    effect.Effect.Position = Caster.Position + Delta.Utilities.Datatypes.Vector.UnitZ;
                    effect.Effect.Rotation = -Caster.Orientation;
                }
                // Damage is dealt once per interval of Duration * LightShake. Each hit is Damage *
                // interval, so the total comes to about Damage per second. For example, with
                // Damage 100, Duration 2 and LightShake 0.1, the interval is 0.2 s, giving 10 hits
                // of 20 each for 200 in total.
                if (BralaVan.Time.CheckEvery(Duration * LightShake))
                {
                    bool playHitSound = false;
                    // One Damage object is built per interval and shared by every unit hit in that
                    // interval.
                    Damage dmg = new Damage(this.Level, Damage * Duration * LightShake, this, ArmorModifiers, Entities.Units.DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D((Entities.BaseEntity entity) =>
                        {
                            BaseUnit b = entity as BaseUnit;
                            // Every unit in range except the caster is hit; there is no team
                            // check.
                            if (b != null && b != Caster)
                            {
                                b.TakeDamage(Caster, dmg);
                                playHitSound = true;
                            }
                            return true;
                        }, Caster.Position, AoERange);

                    // The hit sound plays at most once per interval, however many units were hit.
                    if (playHitSound)
                    {
                        Sound.Play(SoundHitName);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                Caster.Invincible = false;
                Caster.IsSolid = true;
                if (this.effect != null)
                {
                    this.effect.Deactivate();
                }

                return true;
            }

            return false;
        }
        public override string GetNamePrefix()
        {
            // The random number picks one of several localized name variants by suffixing the key.
            int rnd = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get("skill_devinecharge_prefix" + rnd);
        }
        public override string GetNameSuffix()
        {
            int rnd = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get("skill_devinecharge_suffix" + rnd);
        }
    }
}
