/*
 * Sends a blade that chases up to three opposing units in turn, one after another. Each hit
 * multiplies the damage by how many targets have been chosen so far. Every frame Tick steers
 * straight at the current target and leaves movement and hit detection to BaseProjectile.Tick.
 * OnHit accepts only the current target and then clears it, so the next Tick calls PickNextTarget
 * to pick the nearest unit that has not been chosen yet. When no target is left, or range or
 * ground runs out, Stop ends the trail and removes the blade.
 */
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using System.Collections.Generic;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BouncingBladeProjectile : BaseProjectile
    {
        /// <summary>
        /// Every unit chosen as a target so far, including the first one; its count caps the chain
        /// and scales the damage.
        /// </summary>
        List<BaseUnit> targetList;
        float maxTargetDistance;
        Model projectileModel;

        BaseUnit currentTarget;

        public BouncingBladeProjectile(ICaster setCaster, Damage firstDamage, float maxTargetDistance, float projectileSpeed, Model projectileModel, string trailEffectName, string hitEffectName, BaseUnit firstTarget) 
            : base(setCaster, setCaster.Position + Vector.UnitZ, setCaster.Direction, projectileSpeed, 500, firstDamage, 0.1f, trailEffectName, hitEffectName)
        {
            this.projectileModel = projectileModel;
            this.maxTargetDistance = maxTargetDistance;
            targetList = new List<BaseUnit>();
            if (firstTarget != null)
            {
                targetList.Add(firstTarget);
                currentTarget = firstTarget;
            }
        }

        public override void Tick()
        {
            // A missing, dead or non-solid target is replaced before moving; if no replacement is
            // found the blade stops.
            if (currentTarget == null || currentTarget.IsDead || currentTarget.IsSolid == false)
            {
                PickNextTarget();
            }

            if (currentTarget != null)
            {
                // The direction is recomputed every frame, so the blade follows a moving target.
                Vector directionToTarget = currentTarget.Position - Position;
                directionToTarget.Normalize();
                Direction = directionToTarget;
                base.Tick();
            }
            else
            {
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

        private void PickNextTarget()
        {
            currentTarget = null;
            // Three chosen targets is the limit; currentTarget stays null and Tick then stops the
            // blade.
            if (targetList.Count >= 3)
            {
                return;
            }
            // Starts at the squared search range and shrinks to each closer candidate, so the
            // nearest eligible unit wins.
            float currentTargetSquaredDistance = (maxTargetDistance * maxTargetDistance);
            ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
            {
                BaseUnit unitEntity = entity as BaseUnit;
                // Eligible units are living, solid, not the caster, not on the caster's team, not
                // already chosen, and not neutral unless they receive friendly fire.
                if (unitEntity != null && unitEntity != Caster && unitEntity.IsDead == false && unitEntity.IsSolid 
                && unitEntity.Team != Caster.Team && (unitEntity.RecieveFriendlyFire || unitEntity.Team != UnitTeam.Neutral) && targetList.Contains(unitEntity) == false)
                {
                    // Distance is measured on the ground plane only, with Z dropped.
                    float squaredDistance = (new Vector(Position.X, Position.Y, 0) - new Vector(unitEntity.Position.X, unitEntity.Position.Y, 0)).LengthSquared;
                    if (squaredDistance <= currentTargetSquaredDistance)
                    {
                        currentTarget = unitEntity;
                        currentTargetSquaredDistance = squaredDistance;
                    }
                }
                return true;
            }, Position, maxTargetDistance);

            if (currentTarget != null)
            {
                targetList.Add(currentTarget);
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
            if (ParentLevel != null)
            {
                ParentLevel.Remove(this);
            }
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // A null hit (range or ground ran out) ends the blade.
            if (hitUnit == null)
            {
                Stop();
                return true;
            }

            // Only the current target counts; the blade passes through other units because false
            // is returned.
            if (hitUnit == currentTarget)
            {
                if (HitSoundName != "")
                {
                    Sound.Play(HitSoundName);
                }
                if (explosionEffectName != "")
                {
                    EditorEffect.Activate(explosionEffectName, Position);
                }
                // Strength times the number of chosen targets, always as magical damage. Example:
                // strength 10 deals 10 to the first target, 20 to the second and 30 to the third.
                currentTarget.TakeDamage(Caster, new Damage(Damage.Level, Damage.Strength * (1 + (targetList.Count - 1)), Damage.Skill, Damage.ArmorModifiers, DamageType.Magical), true);
                Soulcraft.Skills.SkillHelper.ApplySmallKnockback(Caster, currentTarget, true, true, Direction, true);
                // Clearing the target makes the next Tick choose a new one.
                currentTarget = null;
                return true;
            }
            return false;
        }
    }
}
