/*
 * Fires a projectile that locks onto one unit. It first drifts along a launch direction while
 * slowing down, then flies straight at the target at full speed. Tick sets Direction and Speed for
 * the current phase, turns the trail to match, and then lets BaseProjectile.Tick move it and
 * detect hits. OnHit ignores every unit except the homing target and clears the target after the
 * hit. A null target makes Tick call Stop, which ends the trail, may spawn the explosion effect,
 * and removes the projectile.
 */
using Delta.Rendering.Models;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Level;
using BralaVan;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class HomingProjectile : BaseProjectile
    {
        Model projectileModel;
        /// <summary>
        /// Speed for the homing phase; the base Speed property is overwritten each frame during the
        /// launch phase.
        /// </summary>
        float speed;

        float startSpeed;
        /// <summary>
        /// Length of the launch phase; flyTime counts down from this value.
        /// </summary>
        float startFlyTime;
        float flyTime;
        Vector startDirection;

        protected BaseUnit homingTarget { get; private set; }

        public HomingProjectile(ICaster setCaster, Soulcraft.Engine.Damage damage, float setProjectileSpeed, float setDistance,
            Model setProjectileModel, string trailEffectName, string hitEffectName, BaseUnit setHomingTarget, Vector setStartDirection, float setStartProjectileSpeed, float setStartFlyTime) : base(setCaster, setCaster.Position + Vector.UnitZ,
            setCaster.Direction, setProjectileSpeed, setDistance, damage, 0.1f, trailEffectName, hitEffectName)
        {
            speed = setProjectileSpeed;
            startSpeed = setStartProjectileSpeed;
            startFlyTime = setStartFlyTime;
            flyTime = setStartFlyTime;
            startDirection = setStartDirection;
            projectileModel = setProjectileModel;
            homingTarget = setHomingTarget;
            // Flies lower than the base projectile's default height of 2.
            FlyHeight = 1.0f;
        }

        public override void Tick()
        {
            if (homingTarget != null)
            {
                // Launch phase: speed falls linearly from startSpeed towards 0 as flyTime runs
                // out. Example: startSpeed 10 and startFlyTime 0.5 give speed 5 when 0.25 remains.
                // A start time of 0 skips this branch, so no division by zero happens.
                if (flyTime > 0)
                {
                    Direction = startDirection;
                    Speed = startSpeed * (flyTime / startFlyTime);
                    flyTime -= Time.Delta;
                }
                else
                {
                    Speed = speed;
                    // Homing phase: the direction is recomputed every frame towards the target's
                    // current position.
                    Vector directionToTarget = homingTarget.Position - Position;
                    directionToTarget.Normalize();
                    Direction = directionToTarget;
                }
                if (TrailEffect != null)
                {
                    float angle = AngleHelper.AngleFromDirection(Direction);
                    // The trail is turned about Z to match the flight direction.
                    TrailEffect.Effect.Rotation = new Vector(0, 0, -angle);
                }
                base.Tick();
            }
            else
            {
                // A cleared or missing target ends the projectile; this is also how it is removed
                // after a hit.
                Stop();
            }
        }

        public override void Render()
        {
            base.Render();
            if (projectileModel != null)
            {
                projectileModel.Draw(ref DrawMatrix);
            }
        }

        private void Stop()
        {
            if (TrailEffect != null)
            {
                if (DeactiveTrailEffectOnHit)
                {
                    TrailEffect.Effect.Deactivate();
                }
                else
                {
                    TrailEffect.Effect.StopEmitters();
                }
            }
            // For a grounded effect the ray starts 2 units above the projectile and casts down; if
            // it misses, the effect stays at Position plus offset.
            if (explosionEffectName != "")
            {
                Vector effectOffset = Position + explosionEffectOffset;
                if (castExplosionEffectToGround)
                {
                    Ray checkRay = new Ray(Position + Vector.UnitZ * 2, -Vector.UnitZ);
                    Vector groundNormal;
                    Vector groundPosition;
                    if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                    {
                        effectOffset = groundPosition + explosionEffectOffset + SoulcraftLevel.EffectOffsetFromGround;
                    }
                }
                EditorEffect.Activate(explosionEffectName, effectOffset);
            }
            if (ParentLevel != null)
            {
                ParentLevel.Remove(this);
            }
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // A null hit (range or ground ran out) ends the projectile.
            if (hitUnit == null)
            {
                Stop();
                return true;
            }

            // Units other than the homing target are flown through, with no team check.
            if (hitUnit == homingTarget)
            {
                if (HitSoundName != "")
                {
                    // The hit sound plays at a fixed volume of 0.5.
                    Sound.Play(HitSoundName, 0.5f);
                }
                if (explosionEffectName != "")
                {
                    EditorEffect.Activate(explosionEffectName, Position);
                }
                // Deals a copy of the stored damage with the same level, strength, skill, armor
                // modifiers and type.
                homingTarget.TakeDamage(Caster, new Damage(Damage.Level, Damage.Strength, Damage.Skill, Damage.ArmorModifiers, Damage.DamageType), true);
                if (explosionEffectName != "")
                {
                    Vector effectOffset = Position + explosionEffectOffset;
                    if (castExplosionEffectToGround)
                    {
                        Ray checkRay = new Ray(Position + Vector.UnitZ * 2, -Vector.UnitZ);
                        Vector groundNormal;
                        Vector groundPosition;
                        if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                        {
                            effectOffset = groundPosition + explosionEffectOffset + SoulcraftLevel.EffectOffsetFromGround;
                        }
                    }
                    EditorEffect.Activate(explosionEffectName, effectOffset);
                }
                // The projectile is not removed here; with the target cleared, the next Tick calls
                // Stop.
                homingTarget = null;
                return true;
            }
            return false;
        }
    }
}
