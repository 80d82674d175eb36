/*
 * Fires a projectile that, when it lands, moves a wave trigger to the landing spot and activates
 * it. The landing spot is either the opposing unit that was hit or the ground below the
 * projectile. Movement and hit scanning come from BaseProjectile, and the base OnHit's
 * ground-snapped explosion is switched on here. Same-team units do not activate the trigger.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    internal class SpawnEnemyProjectile : BaseProjectile
    {
        /// <summary>
        /// Trigger that is moved and activated on landing; a null trigger is skipped everywhere.
        /// </summary>
        WaveTrigger waveTrigger;

        public string ActiveSoundEffectName { get; set; }

        public SpawnEnemyProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setProjectileRaduis, string projectileEffectName, string setExplosionEffectName, WaveTrigger setWaveTrigger) :
            base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setProjectileRaduis, projectileEffectName, setExplosionEffectName)
        {
            waveTrigger = setWaveTrigger;
            ActiveSoundEffectName = "";
            // Makes the base OnHit place the explosion effect on the ground below the projectile.
            castExplosionEffectToGround = true;
        }

        public override void Tick()
        {
            base.Tick();
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // The base result is not checked, so the base hit handling (damage, effects, removal)
            // runs before the team test below.
            base.OnHit(hitUnit);
            // Null (range or ground ran out) or a unit not on the caster's team activates the
            // trigger; a same-team unit returns false.
            if (hitUnit == null || hitUnit.Team != Caster.Team)
            {
                if (hitUnit != null)
                {
                    if (waveTrigger != null)
                    {
                        waveTrigger.Position = hitUnit.Position;
                    }
                }
                else
                {
                    // The ray starts 2 units above the projectile; if it misses, the trigger keeps
                    // its old position but is still activated.
                    Ray checkRay = new Ray(Position + Vector.UnitZ * 2, -Vector.UnitZ);
                    Vector groundNormal;
                    Vector groundPosition;
                    if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                    {
                        if (waveTrigger != null)
                        {
                            waveTrigger.Position = groundPosition + SoulcraftLevel.EffectOffsetFromGround;
                        }
                    }
                }

                if (waveTrigger != null)
                {
                    waveTrigger.IsActive = true;
                }
                return true;
            }
            return false;
        }
    }
}
