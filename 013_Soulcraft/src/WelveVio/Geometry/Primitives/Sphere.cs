/*
 * Sphere primitive with a center (Position) and a radius, providing outline drawing and
 * axis-aligned boxes for the sphere at rest and for the volume swept between its last and current
 * positions.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Basics.Drawing;

namespace WelveVio.Geometry.Primitives
{
    public class Sphere : Primitive
    {
        #region Properties
        public float Radius { get; set; }
        #endregion

        public Sphere(Vector setPosition, float setRadius) : base(PrimitiveType.Sphere)
        {
            this.Position = setPosition;
            // LastPosition starts equal to Position, so Movement is zero until the sphere is
            // moved.
            this.LastPosition = setPosition;
            this.Radius = setRadius;
        }

        public override void Draw(Color color)
        {
            Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(this.Position, this.Radius, color);
        }

        /// <summary>
        /// Get the bounding box of the sphere.
        /// </summary>
        public override BoundingBox GetBoundingBox()
        {
            // The box extends Radius along every axis: center (1,2,3) with radius 1 gives min
            // (0,1,2) and max (2,3,4).
            Vector min = this.Position - Vector.One * Radius;
            Vector max = this.Position + Vector.One * Radius;
            return new BoundingBox(min, max);
        }
        /// <summary>
        /// Get the bounding box of the sphere between the last position and actual position.
        /// </summary>
        public override BoundingBox GetMovingBoundingBox()
        {
            // The componentwise Min and Max of both centers, padded by Radius, cover the sphere at
            // both ends of the step: moving from (0,0,0) to (3,0,0) with radius 1 gives (-1,-1,-1)
            // to (4,1,1).
            Vector min = Vector.Min(this.LastPosition, this.Position) - Vector.One * Radius;
            Vector max = Vector.Max(this.LastPosition, this.Position) + Vector.One * Radius;
            return new BoundingBox(min, max);

        }
    }
}
