/*
 * Flies a projectile in a straight line each frame, keeps it at a set height above the ground and
 * checks for units along the stretch it just covered. It ends on a hit, when no ground is found
 * below it, or when its range runs out. Tick moves Position, builds sample points along the path,
 * snaps to the ground and scans units around each sample, passing each candidate unit to OnHit.
 * Subclasses override OnHit to decide what a hit does and whether it counts. The base OnHit deals
 * damage, stops the trail, spawns the explosion effect and removes the projectile from its level.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;
using System.Collections.Generic;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BaseProjectile : BaseEntity
    {
        /// <summary>
        /// Height above the ground at which Tick places the projectile after each ground cast; the
        /// constructor sets it to 2.
        /// </summary>
        public float FlyHeight;
        protected string explosionEffectName;
        protected Vector explosionEffectOffset;
        protected bool castExplosionEffectToGround;

        public float Speed { get; protected set; }
        public bool DeactiveTrailEffectOnHit { get; set; }
        protected Damage Damage { get; private set; }
        /// <summary>
        /// Remaining range: Tick subtracts each frame's move and calls OnHit(null) once this
        /// reaches zero or below.
        /// </summary>
        protected float Distance { get; set; }
        protected ICaster Caster { get; private set; }
        public EditorEffect TrailEffect { get; protected set; }

        public string HitSoundName { get; set; }

        /// <summary>
        /// Radius of each unit scan, and also half the spacing between the extra sample points Tick
        /// adds on fast frames.
        /// </summary>
        protected float Radius { get; private set; }

        public BaseProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string trailEffectName, string setExplosionEffectName)
        {
            FlyHeight = 2;

            IsGlobal = true;
            Caster = setCaster;
            Position = setPosition;
            Direction = setDirection;
            Speed = setSpeed;
            Distance = setDistance;
            Damage = setDamage;
            Radius = setRadius;
            // The trail is created only for a non-empty name; otherwise TrailEffect stays null,
            // and every later use of it checks for null.
            if (trailEffectName != "")
            {
                TrailEffect = EditorEffect.Activate(trailEffectName, Position);
            }
            explosionEffectName = setExplosionEffectName;
            explosionEffectOffset = Vector.Zero;
            castExplosionEffectToGround = false;
            HitSoundName = "";
        }

        public override void Tick()
        {
            float deltaMove = Speed * Time.Delta;
            List<Vector> checkPositions = new List<Vector>();

            Position += Direction * deltaMove;
            checkPositions.Add(Position);
            // If one frame's move is longer than the scan diameter, a single scan at the new
            // position could skip units flown past, so sample points are added behind it one
            // diameter apart. Example: Speed 20 and Time.Delta 0.05 give deltaMove 1; with Radius
            // 0.1 the diameter is 0.2, steps is 5, and samples sit 0.2, 0.4, 0.6, 0.8 and 1.0
            // behind Position, the last being the previous position.
            if (deltaMove > (Radius + Radius))
            {
                int steps = (int)(deltaMove / (Radius + Radius));
                for (int i = 1; i < steps + 1; i++)
                {
                    checkPositions.Add(Position - Direction * ((Radius + Radius) * i));
                }
            }

            if (TrailEffect != null)
            {
                TrailEffect.Effect.Position = Position;
            }

            // Without a level there is no ground snapping and no hit scan; only the range
            // countdown below runs.
            if (ParentLevel != null)
            {
                Ray checkRay = new Ray(Position, -Vector.UnitZ);
                Vector groundPosition;
                Vector groundNormal;
                // Casts straight down from the new position. On a hit the projectile rides
                // FlyHeight above the ground; with no ground below, it ends through OnHit(null).
                if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                {
                    Position = groundPosition + Vector.UnitZ * FlyHeight;
                }
                else
                {
                    OnHit(null);
                }
                bool hitAccepted = false;
                // Walks the samples from the last one, which lies furthest back along the path,
                // towards the current position, so units met earlier in the flight are tried
                // first; it stops as soon as an OnHit accepts.
                for (int i = checkPositions.Count - 1; i >= 0 && !hitAccepted; i--)
                {
                    ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit unitEntity = entity as BaseUnit;
                        // Non-units, the caster, dead units and non-solid units are skipped.
                        if (unitEntity == null || unitEntity == Caster || unitEntity.IsDead || unitEntity.IsSolid == false)
                        {
                            return true;
                        }

                        // OnHit can refuse, for a friendly unit; the callback then returns true
                        // and the scan moves on to other units.
                        hitAccepted = OnHit(unitEntity);
                        return !hitAccepted;
                    }, checkPositions[i], Radius);
                }
            }

            Distance -= deltaMove;
            if (Distance <= 0)
            {
                OnHit(null);
            }
        }

        /// <summary>
        /// Called with null when no unit was hit (range ran out or no ground). Returns false only
        /// when it refuses a friendly unit, and in that case the projectile stays in flight.
        /// </summary>
        protected virtual bool OnHit(BaseUnit hitUnit)
        {
            if (hitUnit != null)
            {
                // Units on the same team as the damage's skill caster, and neutral units, are
                // passed through unless they receive friendly fire.
                if (hitUnit.Team == Damage.Skill.Caster.Team || hitUnit.Team == UnitTeam.Neutral)
                {
                    if (hitUnit.RecieveFriendlyFire == false)
                    {
                        return false;
                    }
                }
            }
            if (hitUnit != null)
            {
                hitUnit.TakeDamage(Caster, Damage, true);
                if (HitSoundName != "" && ParentLevel != null)
                {
                    // The volume is based on the distance between the level's player and the
                    // projectile.
                    Sound.Play(HitSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
                }
            }

            if (TrailEffect != null)
            {
                // DeactiveTrailEffectOnHit chooses between deactivating the trail outright and
                // only stopping its emitters.
                if (DeactiveTrailEffectOnHit)
                {
                    TrailEffect.Effect.Deactivate();
                }
                else
                {
                    TrailEffect.Effect.StopEmitters();
                }
            }

            if (explosionEffectName != "")
            {
                Vector effectOffset = Position + explosionEffectOffset;
                // For a grounded explosion the ray starts 2 units above the projectile and casts
                // down. If it misses, the effect stays at Position plus offset.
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
            return true;
        }
    }
}
