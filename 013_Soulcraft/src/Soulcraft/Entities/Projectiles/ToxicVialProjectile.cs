/*
 * Fires a model projectile that drops lower each tick. When it hits no unit, it leaves a toxic
 * pool on the ground that carries its damage, radius, duration and active sound. Hits on a unit
 * report false and create nothing.
 */
using Android.Runtime;
using Delta;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers.SpellBuffs;

namespace Soulcraft.Entities.Projectiles
{
    [Preserve(AllMembers = true)]
    public class ToxicVialProjectile : ModelProjectile
    {
        private string poolEffectName;
        private float duration;

        public string ActiveSoundEffectName { get; set; }

        public ToxicVialProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, Model setModel, float setDuration, string setPoolEffectName)
            : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, "", setModel, false)
        {
            duration = setDuration;
            poolEffectName = setPoolEffectName;
            Rotate = true;
            RotationAmount = new Vector(-90.0f, 0.0f, 0.0f);
            ActiveSoundEffectName = "";
        }

        public override void Tick()
        {
            base.Tick();
            // FlyHeight drops by 4 per second; for example, a delta of 0.5 lowers it by 2.
            FlyHeight -= BralaVan.Time.Delta * 4.0f;
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
			if (hitUnit == null)
            {
				base.OnHit(hitUnit);
				// Casts a ray straight down from 2 units above the projectile. When it hits, the
				// pool goes at the returned dir plus the ground offset; otherwise it stays at the
				// projectile's own position.
				Ray ray = new Ray(Position + Vector.UnitZ * 2, -Vector.UnitZ);
				Vector groundPosition, dir;
				Vector position = Position;
				if (ParentLevel.RayGroundCast(ray, out dir, out groundPosition))
				{
					position = dir + SoulcraftLevel.EffectOffsetFromGround;
				}

				ToxicPoolEntity toxicPool = new ToxicPoolEntity(Caster, position, duration, Damage, Radius, poolEffectName, "");
				// The pool gets this projectile's active sound, which is empty unless it was set.
				toxicPool.SoundEffectName = ActiveSoundEffectName;

				ParentLevel.Add(toxicPool);
                return true;
            }

            return false;
        }
    }
}
