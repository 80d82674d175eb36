/*
 * Fires a lance whose damage grows with the distance it has travelled, up to twice its base
 * strength. Movement, ground snapping and hit scanning come from BaseProjectile.Tick. This OnHit
 * deals the scaled damage with a big knockback, a camera shake and, with HD physics on, a physics
 * impulse. It then calls the base OnHit with null, so the trail, the explosion effect and the
 * removal run without dealing damage a second time.
 */
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class LanceOfSanctuaryProjectile : BaseProjectile
    {
        Vector startPosition;
        /// <summary>
        /// Full range, used as the divisor when scaling damage.
        /// </summary>
        float maxDistance;

        /// <summary>
        /// Sound played when the lance ends without hitting a unit.
        /// </summary>
        public string HitSoundObstacleName { get; set; }

        public LanceOfSanctuaryProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, string setImpectEffectName) : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, setImpectEffectName)
        {
            startPosition = setPosition;
            maxDistance = setDistance;
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            if (hitUnit != null)
            {
                // Friendly and neutral units are passed through unless they receive friendly fire,
                // the same rule the base class uses.
                if (hitUnit.Team == Damage.Skill.Caster.Team || hitUnit.Team == UnitTeam.Neutral)
                {
                    if (hitUnit.RecieveFriendlyFire == false)
                    {
                        return false;
                    }
                }
                float lengthToHitPosition = (hitUnit.Position - startPosition).Length;
                float damageProgress = lengthToHitPosition / maxDistance;
                // The multiplier is 1 plus the share of range covered, capped at 2. Example:
                // hitting a unit 5 units from the start of a 10-unit range gives 1.5 times
                // strength.
                damageProgress = MathHelper.Min(2, damageProgress + 1);
                // Always magical damage, with the armor modifiers taken from the skill.
                Damage damage = new Damage(Damage.Level, Damage.Strength * damageProgress, Damage.Skill, Damage.Skill.ArmorModifiers, DamageType.Magical);
                hitUnit.TakeDamage(Caster, damage, true);
                SkillHelper.ApplyBigKnockback(Caster, hitUnit, true, true, Direction, true);
                if (HitSoundName != "")
                {
                    Sound.Play(HitSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
                }
                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(Position, 50);
                }
                SoulcraftLevel.AddShake(1, 0.2f, 2);
            }
            else
            {
                if (HitSoundObstacleName != "")
                {
                    Sound.Play(HitSoundObstacleName, Sound.GetVolume(ParentLevel.Player.Position, Position));
                }
            }
            // Passing null lets the base class end the trail, spawn the explosion and remove the
            // lance without damaging the unit again.
            if (base.OnHit(null) == false)
            {
                return false;
            }
            return true;
        }
    }
}
