/*
 * Flies a model along a fixed direction, optionally spinning, and can fly back to its caster after
 * it hits or runs out of range. Tick does its own movement and does not call BaseProjectile.Tick.
 * On the way out it snaps to the ground, hands the first living unit in range to OnHit, and counts
 * down the range. On the way back it heads for the caster and is removed when it gets close to a
 * player caster. OnHit deals damage and effects, then either switches to the return phase (when
 * Return is set) or removes the projectile.
 */
using BralaVan;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills;
using Soulcraft.Skills;
using System.Collections.Generic;
using Delta.PhysicsEngine;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ModelProjectile : BaseProjectile
    {
        bool returnMovement;
        /// <summary>
        /// Setting Return to true hides the weapon on a player caster, and the weapon shows again
        /// when the projectile comes back.
        /// </summary>
        public bool Return 
        {
            get
            {
                return returnMovement;
            }
            set
            {
                returnMovement = value;
                BasePlayer player = Caster as BasePlayer;
                if (player != null && returnMovement)
                {
                    player.ShowWeapon = false;
                }
            }
        }
        public bool Rotate { get; set; }
        public Vector RotationAmount { get; set; }
        public float ShakeStrength { get; set; }

        protected Model model;
        protected bool returnToCaster;

        /// <summary>
        /// Fixed outward direction taken from the constructor; the outward phase moves along this,
        /// not along Direction.
        /// </summary>
        protected Vector direction;

        /// <summary>
        /// Whether the explosion effect also plays when the range runs out, not only on a unit hit.
        /// </summary>
        protected bool spawnExplosionOnDistanceReached;
        /// <summary>
        /// Set to true on each outward frame and set from spawnExplosionOnDistanceReached only when
        /// the range runs out, so a unit hit always allows the effect.
        /// </summary>
        protected bool spawnExplosionEffect;

        public ModelProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, string setImpectEffectName, Model setModel, bool spawnExplosionOnDistanceReached) : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, setImpectEffectName)
        {
            model = setModel;
            returnToCaster = false;
            direction = setDirection;
            Return = false;
            Rotate = false;
            ShakeStrength = 0.1f;
            this.spawnExplosionOnDistanceReached = spawnExplosionOnDistanceReached;
        }

        public override void Tick()
        {
            float deltaMove = Speed * Time.Delta;
            if (Rotate == true)
            {
                // Spin grows with the distance moved, not with the time passed.
                Orientation += RotationAmount * deltaMove;
            }

            // Outward phase, until OnHit switches to returning.
            if (returnToCaster == false)
            {
                spawnExplosionEffect = true;
                Position += direction * deltaMove;
                if (ParentLevel != null)
                {
                    Ray checkRay = new Ray(Position, -Vector.UnitZ);
                    Vector groundPosition;
                    Vector groundNormal;
                    if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                    {
                        Position = groundPosition + Vector.UnitZ * FlyHeight;
                    }
                    else
                    {
                        OnHit(null);
                    }

                    // Only one position is scanned, with no extra samples; non-solid units are
                    // included. The callback returns false after the first living unit other than
                    // the caster, whether or not OnHit accepted it.
                    ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit unitEntity = entity as BaseUnit;
                        if (unitEntity != null && unitEntity != Caster && unitEntity.IsDead == false)
                        {
                            OnHit(unitEntity);
                            return false;
                        }
                        return true;
                    }, Position, Radius);
                }
                Distance -= deltaMove;
                if (Distance <= 0)
                {
                    spawnExplosionEffect = spawnExplosionOnDistanceReached;
                    OnHit(null);
                }
            }
            else
            {
                // Return phase: moves straight towards the caster's current position each frame.
                Vector directionToCaster = Caster.Position - Position;
                directionToCaster.Normalize();
                Position += directionToCaster * deltaMove;
                if (ParentLevel != null)
                {
                    Ray checkRay = new Ray(Position, -Vector.UnitZ);
                    Vector groundPosition;
                    Vector groundNormal;
                    if (ParentLevel.RayGroundCast(checkRay, out groundPosition, out groundNormal))
                    {
                        // On the way back it rides at a fixed height of 2, not FlyHeight.
                        Position = groundPosition + Vector.UnitZ * 2;
                    }
                }

                if (ParentLevel != null)
                {
                    ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BasePlayer playerEntity = entity as BasePlayer;
                        // Only a caster that is a BasePlayer and is found within Radius ends the
                        // return.
                        if (playerEntity == Caster)
                        {
                            playerEntity.ShowWeapon = true;
                            if (ParentLevel != null)
                            {
                                ParentLevel.Remove(this);
                            }
                            return false;
                        }
                        return true;
                    }, Position, Radius);
                }
            }

            if (TrailEffect != null)
            {
                TrailEffect.Effect.Position = Position;
            }
        }

        public override void Render()
        {
            base.Render();
            if (model != null && IsVisible)
            {
                model.Draw(ref DrawMatrix);
            }
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            if (hitUnit != null)
            {
                // Friendly and neutral units are refused unless they receive friendly fire.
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
                // Only triple-knife damage adds a small knockback.
                if (Damage.Skill is TripleKnifesSkill)
                {
                    SkillHelper.ApplySmallKnockback(Caster, hitUnit, true, true, Direction, true);
                }
                if (HitSoundName != "" && ParentLevel != null)
                {
                    Sound.Play(HitSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
                }
                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(Position, 20);
                }
                // A ShakeStrength of zero or below turns the camera shake off; the default is 0.1.
                if (ShakeStrength > 0)
                {
                    SoulcraftLevel.AddShake(1, ShakeStrength, 2);
                }
            }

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

            if (explosionEffectName != "" && spawnExplosionEffect)
            {
                EditorEffect.Activate(explosionEffectName, Position);
            }

            // With Return set, the projectile stays in the level and the next Tick starts flying
            // back.
            if (Return)
            {
                returnToCaster = true;
            }
            else
            {
                ParentLevel.Remove(this);
            }
            return true;
        }
    }
}
