/*
 * Runs the Angel weapon skill as a melee slash. Activation runs at the caster's own position. It
 * spawns a cutting effect ahead of the caster and may apply a physics explosion. It then damages
 * every other unit that is both inside the AoERange query around the caster and inside the
 * ChargeAngle slice around the caster's facing. A hit sound plays at most once per activation. The
 * name prefix and suffix each build a localisation key from a random index.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.I18n;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class HeroicSlashSkill : ActiveSkill
    {
        public HeroicSlashSkill()
            : this(null)
        {
        }

        public HeroicSlashSkill(BaseUnit setCaster)
            : base(
                "Heroic Slash",
                setCaster,
                Equipment.EquipmentType.Weapon,
                UnitRace.Angel)
        {
            this.AnimationName = "HeroicStrike";
            this.UIMaterialName = "SkillHeroicSlash";
        }

        public override bool Activate(Vector position)
        {
            // The slash is always centred on the caster. The effect below sits at 70% of AoERange
            // ahead of the caster, raised by one on Z. Example: AoERange 5, direction (1,0,0)
            // gives caster position + (3.5, 0, 1).
            if (base.Activate(this.Caster.Position))
            {
                // Create cutting effect
                EditorEffect.Activate(this.EffectName, this.Caster.Position + this.Caster.Direction * (this.AoERange * 0.7f) + Vector.UnitZ);

                if (Setup.HdPhysics)
                {
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 20);
                }

                // The lambda only sets this flag, so the hit sound plays once after the loop, not
                // once per unit hit.
                bool playHitSound = false;
                this.Caster.ParentLevel.ForEachEntity2D((BaseEntity entity) =>
                {
                    // Get only Units
                    BaseUnit unit = entity as BaseUnit;
                    // The caster is skipped so it never damages itself. Entities that are not
                    // BaseUnit are ignored.
                    if (unit != null && unit != this.Caster)
                    {
                        // Distance is bounded by the AoERange passed to ForEachEntity2D. This call
                        // tests only whether the unit lies within ChargeAngle of the caster's
                        // direction, so a hit needs both conditions.
                        if (CollisionHelper.InsideUnlimitedSlice(this.Caster.Position, this.Caster.Direction, this.ChargeAngle, unit.Position))
                        {
                            unit.TakeDamage(this.Caster, new Damage(Level, Damage, this, this.ArmorModifiers, DamageType.Physical));
                            playHitSound = true;
                        }
                    }
                    // Returns true for every entity, whether or not it was hit.
                    return true;
                }, this.Caster.Position, this.AoERange);

                if (playHitSound)
                {
                    Sound.Play(SoundHitName);
                }

                return true;
            }

            return false;
        }
        
        public override string GetNamePrefix()
        {
            // The random index is appended to the key, so the localisation table needs an entry
            // for each value RandomInt can return. GetNameSuffix uses the same scheme.
            int i = RandomHelper.RandomInt(1,5);
            return Language.Get("skill_heroicslash_prefix" + i.ToString());
        }

        public override string GetNameSuffix()
        {
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_heroicslash_suffix" + i.ToString());
        }
    }
}
