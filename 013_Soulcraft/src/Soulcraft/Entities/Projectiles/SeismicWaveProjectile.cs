/*
 * Sends a ground wave forward from the caster whose damage area widens as it travels. Each
 * opposing unit inside the area takes damage once. BaseProjectile.Tick moves the wave and snaps it
 * to the ground; its own unit hits are refused by this OnHit, so units do not stop the wave. A
 * null hit, from running out of range or ground, calls Stop. After moving, Tick lines up the
 * trail, resizes a damage rectangle at the wave's position and checks every entity in the level
 * against it.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using System.Collections.Generic;
using Delta.Utilities.Helpers;
using Soulcraft.Helpers;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SeismicWaveProjectile : BaseProjectile
    {
        /// <summary>
        /// Area tested against units every frame; Tick sets its origin, direction, size and offset.
        /// </summary>
        DamageRectangle damageRectangle;
        Vector startPosition;
        /// <summary>
        /// Units already damaged; they are skipped for the rest of the wave's life.
        /// </summary>
        HashSet<BaseUnit> hitTargets;
        float maxDistance;

        public SeismicWaveProjectile(ICaster setCaster, Damage damage, float projectileSpeed, float setDistance, string trailEffectName, string hitEffectName)
            : base(setCaster, setCaster.Position + Vector.UnitZ, setCaster.Direction, projectileSpeed, setDistance, damage, 0.1f, trailEffectName, hitEffectName)
        {
            // Progress is measured from the caster's position, while the wave itself starts one
            // unit higher.
            startPosition = setCaster.Position;
            maxDistance = setDistance;
            damageRectangle = new DamageRectangle();
            hitTargets = new HashSet<BaseUnit>();
        }

        public override void Tick()
        {
            base.Tick();
            if (TrailEffect != null)
            {
                float angle = AngleHelper.AngleFromDirection(Direction);
                TrailEffect.Effect.Rotation = new Vector(0, 0, -angle);
                // The trail sits one unit below the projectile and turns about Z to match its
                // direction.
                TrailEffect.Effect.Position = Position - Vector.UnitZ;
            }
            // Share of range covered, clamped to 1.
            float progress = MathHelper.Min(1, (Position - startPosition).Length / maxDistance);

            damageRectangle.Origin = Position;
            damageRectangle.Direction = Direction;

            // Width grows from 1 to 10 with progress; depth stays 1. Example: halfway through, the
            // width is 1 + 9 × 0.5 = 5.5.
            damageRectangle.RectangleSize = new Size(1 + 9 * progress, 1);
            // Offset by half the rectangle's width and height.
            damageRectangle.RectangleOffset = new Point(-damageRectangle.RectangleSize.WidthHalf, damageRectangle.RectangleSize.HeightHalf);

            // Scans every entity in the caster's level, not a radius around the wave.
            Caster.ParentLevel.ForEachEntity(delegate (BaseEntity entity)
            {
                BaseUnit unitEntity = entity as BaseUnit;
                if (unitEntity != null && unitEntity != Caster && hitTargets.Contains(unitEntity) == false && unitEntity.IsDead == false && unitEntity.Team != Caster.Team && (unitEntity.RecieveFriendlyFire || unitEntity.Team != UnitTeam.Neutral))
                {
                    // The unit's hit radius is scaled by its stat multiplier before the overlap
                    // test.
                    float unitRadius = unitEntity.HitRadius * unitEntity.StatMultiplier;
                    if (damageRectangle.Intersects(unitEntity.Position, unitRadius))
                    {
                        hitTargets.Add(unitEntity);
                        if (explosionEffectName != "")
                        {
                            EditorEffect.Activate(explosionEffectName, unitEntity.Position);
                        }
                        if (HitSoundName != "")
                        {
                            Sound.Play(HitSoundName);
                        }
                        unitEntity.TakeDamage(Caster, Damage, true);
                    }
                }
                return true;
            });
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
            // Null means range or ground ran out, which ends the wave.
            if (hitUnit == null)
            {
                Stop();
                return true;
            }
            // Refuses every unit so the base scan never removes the wave; damage is handled in
            // Tick instead.
            return false;
        }

        public override void Render()
        {
            base.Render();
        }
    }
}
