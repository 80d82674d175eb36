/*
 * Extends the base projectile hit with splash damage: once base hit handling reports success,
 * every other unit within AoeRadius of the projectile's position takes the same damage, except the
 * unit hit directly and the caster.
 */
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [Preserve(AllMembers = true)]
    public class AoeProjectile : BaseProjectile
    {
        public float AoeRadius { get; protected set; }

        public AoeProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setProjectileRaduis, float setAoeRadius, string setTrailEffectName, string setExplosionEffectName)
            : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setProjectileRaduis, setTrailEffectName, setExplosionEffectName)
        {
            AoeRadius = setAoeRadius;
        }

        /// <summary>
        /// Splash runs only when base.OnHit returns true, otherwise false is passed straight back.
        /// The 2D search is centred on Position, so with AoeRadius 3 every unit up to 3 away is
        /// damaged, hitUnit itself excluded.
        /// </summary>
        protected override bool OnHit(BaseUnit hitUnit)
        {
            if (!base.OnHit(hitUnit))
            {
                return false;
            }
            ParentLevel.ForEachEntity2D((BaseEntity entity) =>
            {
                BaseUnit unit = entity as BaseUnit;
                if (unit != null && unit != hitUnit && unit != Caster)
                {
                    unit.TakeDamage(Caster, Damage, true);
                }
                return true;
            }, Position, AoeRadius);
            return true;
        }

    }
}
