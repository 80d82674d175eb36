/*
 * Builds a rectangular damage area anchored on its top edge at Position that can grow over its
 * lifetime and hits each unit except the caster at every damage interval. UpdateCollisionRectangle
 * turns Size, RotationMatrix and Position into three world-plane corners;
 * UpdateCollisionRectangleFull then derives unit edge directions from them. Tick grows Size while
 * LifeTime is within VelocityTime, finds nearby units with a circle query, and checks each against
 * the rectangle widened by that unit's hit radius. Derived types that move or rotate the area must
 * call both updates in that order.
 */
using System;
using BralaVan;
using Android.Runtime;
using Delta.Rendering;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Delta.Rendering.Models;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.AttributeModifiers.AttributeBuffs;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Preserve(AllMembers = true)]
    public class RectangleExtendingDamageEntity : BaseLifeTimeEntity
    {
        /// <summary>
        /// Corners: the top edge is centred on Position and the body extends Height along local
        /// negative Y; the fourth corner is implied.
        /// </summary>
        private Size size;
        private Point rectTopLeft;
        private Point rectTopRight;
        private Point rectBottomLeft;
        /// <summary>
        /// Unit vectors along the top edge and down the side, used to push corners outward for hit
        /// radius.
        /// </summary>
        private Point rectTopLeftToTopRightDirection;
        private Point rectTopLeftToBottomLeftDirection;

        public Damage Damage { get; protected set; }
        public Size Size 
        { 
            get { return size; }
            private set
            {
                size = value;
                // Resizing moves only the corners; the edge directions stay valid because a size
                // change does not rotate the rectangle.
                UpdateCollisionRectangle();
            }
        }
        public Size SizeVelocity { get; private set; }
        public float VelocityTime { get; private set; }
        public float DamageInterval { get; private set; }

        public RectangleExtendingDamageEntity(ICaster setCaster, Vector setPosition, Size initialSize, Size sizeVelocity, float velocityTime, Vector orientation, float setDuration, Damage setDamage, float damageInterval) :
            base(setCaster, setPosition, setDuration)
        {
            SizeVelocity = sizeVelocity;
            VelocityTime = velocityTime;

            Orientation = orientation;
            Size = initialSize;

            Damage = setDamage;
            DamageInterval = damageInterval;

            // Setup rectangle
            UpdateCollisionRectangleFull();
		}

        public override void Tick()
        {
            base.Tick();

            if (LifeTime <= VelocityTime)
            {
                // Linear growth per frame: width 1 with velocity 2 and a 0.05 second frame becomes
                // 1.1.
                Size = new Size(Size.Width + SizeVelocity.Width * Time.Delta, Size.Height + SizeVelocity.Height * Time.Delta);
            }

            if (Time.CheckEvery(DamageInterval) == true)
            {
                bool playDmgSound = false;
                // Per-interval share of the strength: 60 with an interval of 0.5 gives 30 per
                // pass; an interval of zero or less uses the full 60.
                Damage dmg = new Damage(Damage.Level, (DamageInterval <= 0f ? Damage.Strength : Damage.Strength * DamageInterval), Damage.Skill, Damage.ArmorModifiers, Damage.DamageType);

                ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null)
                    {
                        // Only the caster itself is skipped; teams are not checked, so allies can
                        // be hit.
                        if (unit != Caster)
                        {
                            // Check if target is inside quad
                            float ptDist = unit.HitRadius * unit.StatMultiplier;
                            // Each corner moves outward along both edges by the unit's scaled hit
                            // radius, e.g. radius 1 and multiplier 1.5 widen every side by 1.5, so
                            // units touching the edge count as inside.
                            Point defTopLeft = rectTopLeft + (-rectTopLeftToTopRightDirection - rectTopLeftToBottomLeftDirection) * ptDist;
                            Point defTopRight = rectTopRight + (rectTopLeftToTopRightDirection - rectTopLeftToBottomLeftDirection) * ptDist;
                            Point defBottomLeft = rectBottomLeft + (-rectTopLeftToTopRightDirection + rectTopLeftToBottomLeftDirection) * ptDist;
                            if (CollisionHelper.InsideRectangle(new Point(unit.Position), defTopLeft, defTopRight, defBottomLeft) == true)
                            {
                                unit.TakeDamage(Caster, dmg, true);

                                playDmgSound = true;
                            }
                        }
                    }

                    return true;
                }, Position + Direction * Size.HeightHalf, MathHelper.Max(Size.WidthHalf, Size.HeightHalf));

                // Play sound only if the entity damaged a unit
                if (playDmgSound && SoundHitEffectName != "")
                {
                    // The volume comes from the distance between the player and this entity,
                    // through the caster's level.
                    Sound.Play(SoundHitEffectName, Sound.GetVolume(Caster.ParentLevel.Player.Position, Position));
                }
			}
        }

        /// <summary>
        /// Local corners before rotation: size 2 by 10 gives (-1,0), (1,0) and (-1,-10); they are
        /// then rotated and moved to Position.
        /// </summary>
        protected void UpdateCollisionRectangle()
        {
            // Calculate rectangle on target plane
            Matrix rotationMatrix = RotationMatrix;
            Point relTopLeft = new Point(-Size.WidthHalf, 0f);
            Point relTopRight = new Point(Size.WidthHalf, 0f);
            Point relBottomLeft = new Point(-Size.WidthHalf, -Size.Height);
            Point.Transform(ref relTopLeft, ref rotationMatrix, out rectTopLeft);
            Point.Transform(ref relTopRight, ref rotationMatrix, out rectTopRight);
            Point.Transform(ref relBottomLeft, ref rotationMatrix, out rectBottomLeft);

            // Add position of entity
            Point pos = new Point(Position);
            rectTopLeft += pos;
            rectTopRight += pos;
            rectBottomLeft += pos;
        }

        /// <summary>
        /// Reads the corners, so it must run after UpdateCollisionRectangle.
        /// </summary>
        protected void UpdateCollisionRectangleFull()
        {
            // Calculate directions of the setup rectangle
            rectTopLeftToTopRightDirection = Point.Normalize(rectTopRight - rectTopLeft);
            rectTopLeftToBottomLeftDirection = Point.Normalize(rectBottomLeft - rectTopLeft);
        }

        public override void Render()
        {
            base.Render();

            // Debug lines for collision
            if (Setup.RenderDebug == true)
            {
                // Draw points of rectangle
                Sphere.DrawOutline(new Vector(rectTopLeft, Position.Z), 0.25f, Color.Red);
                Sphere.DrawOutline(new Vector(rectTopRight, Position.Z), 0.25f, Color.Green);
                Sphere.DrawOutline(new Vector(rectBottomLeft, Position.Z), 0.25f, Color.Yellow);

                float ptDist = 1f;
                Point defTopLeft = rectTopLeft + (-rectTopLeftToTopRightDirection - rectTopLeftToBottomLeftDirection) * ptDist;
                Point defTopRight = rectTopRight + (rectTopLeftToTopRightDirection - rectTopLeftToBottomLeftDirection) * ptDist;
                Point defBottomLeft = rectBottomLeft + (-rectTopLeftToTopRightDirection + rectTopLeftToBottomLeftDirection) * ptDist;
                Sphere.DrawOutline(new Vector(defTopLeft, Position.Z), 0.25f, Color.Red);
                Sphere.DrawOutline(new Vector(defTopRight, Position.Z), 0.25f, Color.Green);
                Sphere.DrawOutline(new Vector(defBottomLeft, Position.Z), 0.25f, Color.Yellow);

                // Draw lines between them
                Line.Draw(new Vector(rectTopLeft, Position.Z + 0.25f), new Vector(rectTopRight, Position.Z + 0.25f), Color.Red);
                Line.Draw(new Vector(rectTopLeft, Position.Z + 0.25f), new Vector(rectBottomLeft, Position.Z + 0.25f), Color.Red);
                // The fourth corner is bottom-left moved by the top edge vector.
                Point rectBottomRight = rectBottomLeft + (rectTopRight - rectTopLeft);
                Line.Draw(new Vector(rectBottomRight, Position.Z + 0.25f), new Vector(rectTopRight, Position.Z + 0.25f), Color.Red);
                Line.Draw(new Vector(rectBottomRight, Position.Z + 0.25f), new Vector(rectBottomLeft, Position.Z + 0.25f), Color.Red);
            }
        }
    }
}
