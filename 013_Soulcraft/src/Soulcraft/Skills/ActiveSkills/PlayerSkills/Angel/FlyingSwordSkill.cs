/*
 * Makes the caster leap over the battlefield and land with an area hit. On activation the caster
 * becomes non-solid and invincible, a zoom and an effect start and, with HD physics, an explosion
 * impulse is applied. When the base sets executeCast, Tick performs the landing: it restores
 * solidity and vulnerability, saves the casting move-speed factor in tempSpeed, sets the factor to
 * zero and plays the landing animation. Deactivate puts the saved factor back, shows the landing
 * effect and hits every other unit within AoERange once. It then plays a sound, applies a stronger
 * explosion and shakes the screen. tempSpeed carries the factor from Tick to Deactivate.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Engine;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    /// <summary>
    /// Represents a major skill. The player can fly around over the battlefield.
    /// </summary>
    public class FlyingSwordSkill : ActiveSkill
    {
        /// <summary>
        /// The temporary speed variable.
        /// </summary>
        private float tempSpeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlyingSwordSkill"/> class.
        /// </summary>
        public FlyingSwordSkill() : this(null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FlyingSwordSkill"/> class.
        /// </summary>
        /// <param name="setCaster">Set caster.</param>
        public FlyingSwordSkill(BaseUnit setCaster)
            : base("Flying Sword", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            AnimationName = "FlyingSword1";
            UIMaterialName = "SkillFlyingSword";
        }
        
        public override void Tick()
        {
            base.Tick();
            
            // executeCast is cleared at once, so the landing runs only once per cast.
            if (executeCast)
            {
                executeCast = false;
                Caster.IsSolid = true;
                Caster.Invincible = false;
                // The factor must be saved before it is set to zero; in the reverse order the
                // original value would be lost.
                tempSpeed = CastingMoveSpeedFactor;
                CastingMoveSpeedFactor = 0f;
                Caster.PlayAnimation("FlyingSwordLanding");
            }
        }
        public override bool Activate(Delta.Utilities.Datatypes.Vector position)
        {
            if (base.Activate(Caster.Position))
            {
                SoulcraftLevel.AddZoom(Duration, 3f, 0.05f, 0.9f);
                Caster.IsSolid = false;
                Caster.Invincible = true;
                Effects.EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

                // The takeoff explosion uses 50, less than the 100 used on landing, and runs only
                // when HD physics is enabled.
                if (Setup.HdPhysics)
                {
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 50f);
                }
                return true;
            }
            return false;
        }
        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                Effects.EditorEffect.Activate("FlyingSwordLanding", Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

                // This restores the factor that Tick saved. If Tick has not landed the caster yet,
                // tempSpeed still holds its earlier value, which is 0 for a new instance.
                CastingMoveSpeedFactor = tempSpeed;
                bool playHitSound = false;

                // Hit all entities except the player ones
                Caster.ParentLevel.ForEachEntity2D((Entities.BaseEntity entity) =>
                    {
                        BaseUnit b = entity as BaseUnit;
                        if (b != null && b != Caster)
                        {
                            // Unlike Divine Charge, each unit takes the full Damage in a single
                            // hit, and each gets its own Damage object.
                            b.TakeDamage(Caster, new Engine.Damage(Level, Damage, this, ArmorModifiers, Entities.Units.DamageType.Magical));
                            playHitSound = true;
                        }
                        return true;
                    }, Caster.Position, AoERange);

                if (playHitSound)
                {
                    Sound.Play(SoundHitName);
                }

                if (Setup.HdPhysics)
                {
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 100f);
                }

                // The medium shake comes after the damage and explosion to mark the landing.
                SoulcraftLevel.AddShake(1, MediumShake, 2);

                return true;
            }

            return false;
        }
        public override string GetNamePrefix()
        {
            // The random number picks one of several localized name variants by suffixing the key.
            int rnd = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get("skill_flyingsword_prefix" + rnd);
        }
        public override string GetNameSuffix()
        {
            int rnd = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get("skill_flyingsword_suffix" + rnd);
        }
    }
}
