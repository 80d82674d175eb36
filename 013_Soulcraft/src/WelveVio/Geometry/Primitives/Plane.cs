/*
 * Represents an infinite plane as a unit normal plus an offset D, so that Dot(Normal, p) + D gives
 * the signed distance of point p from the plane; drawing it does nothing.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Basics.Drawing;
using System;

namespace WelveVio.Geometry.Primitives
{
    public class Plane : Primitive
    {
        private Vector normal;

        public Vector Normal
        {
            get { return normal; }
            set
            {
                // Normalizes only when the incoming vector is not already unit length, so
                // DistanceTo returns real distances.
                if (!(value.IsNormalized))
                {
                    value.Normalize();
                }
                normal = value;
            }
        }

        public float D { get; set; }

        public Plane(Vector setNormal, Vector setPosition) : base(PrimitiveType.Plane)
        {
            this.Position = setPosition;
            this.LastPosition = setPosition;
            this.Normal = setNormal;
            // D is chosen so the given position lies on the plane: normal (0,1,0) and position
            // (0,2,0) give D = -2, so DistanceTo((0,5,0)) returns 3.
            this.D = -Vector.Dot(Normal, this.Position);
        }

        public override void Draw(Color color)
        {
        }

        public float DistanceTo(Vector position)
        {
            return Vector.Dot(Normal, position) + D;
        }
    }
}
