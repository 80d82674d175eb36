/*
 * Leaves a slowdown pool on the ground instead of dealing splash damage. When it hits nothing, or
 * hits a unit of another team, it drops a SlowdownEntity at the ground point below the hit. That
 * entity carries the caster, damage, base Radius, pool effect and duration, and plays
 * ActiveSoundEffectName. A hit on a unit of the caster's own team spawns nothing and reports
 * false.
 */
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [Preserve(AllMembers = true)]
    internal class AoeSlowdownProjectile : BaseProjectile
    {
        public string ActiveSoundEffectName { get; set; }
        private string poolEffectName;
        private float duration;

        public AoeSlowdownProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setProjectileRadius, float setAoeRadius, string setPoolEffectName, string setExplosionEffectName, float setDuration)
            : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setProjectileRadius, setExplosionEffectName, "")
        {
            duration = setDuration;
            poolEffectName = setPoolEffectName;

            ActiveSoundEffectName = "bladeofdestiny";
        }

        public override void Tick()
        {
            base.Tick();
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            base.OnHit(hitUnit);
            if (hitUnit == null || hitUnit.Team != Caster.Team)
            {
                if (hitUnit != null)
                {
                    Position = hitUnit.Position;
                }

                // The ray starts two units above the position and points straight down, so ground
                // up to two units above the position is still found. Without a ground hit the pool
                // falls back to the unadjusted position.
                Ray ray = new Ray(Position + (Vector.UnitZ * 2f), -Vector.UnitZ);
                Vector dist, groundPoint;
                Vector pointToSpawn = Position;
                if (ParentLevel.RayGroundCast(ray, out groundPoint, out dist))
                {
                    pointToSpawn = groundPoint + SoulcraftLevel.EffectOffsetFromGround;
                }

                SlowdownEntity slowdownEntity = new SlowdownEntity(Caster, pointToSpawn, duration, Damage, Radius, poolEffectName, "");
                slowdownEntity.SoundEffectName = ActiveSoundEffectName;
                ParentLevel.Add(slowdownEntity);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
