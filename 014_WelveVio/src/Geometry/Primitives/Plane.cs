/*
 * Represents a plane as a unit normal plus an offset D, so that the signed distance of a point p
 * is Dot(Normal, p) + D.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Basics.Drawing;
using BralaVan;
using BralaVan.Dynamic;
using Delta.InputSystem;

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
                // The value is normalized before it is stored, so DistanceTo yields distances in
                // world units rather than distances scaled by the normal's length.
                if (!value.IsNormalized) value.Normalize();
                normal = value;
            }
        }

        public float D { get; set; }

        public Plane(Vector setNormal, Vector setPosition)
            : base(PrimitiveType.Plane)
        {
            Position = setPosition;
            LastPosition = setPosition;
            Normal = setNormal;
            // D is computed only here, from the constructor's position, and later changes to
            // Position do not update it. For example, normal (0,0,1) through (0,0,5) gives D = -5,
            // and DistanceTo((0,0,7)) returns 7 - 5 = 2.
            D = -Vector.Dot(Normal, Position);
        }

        public override void Draw(Color color)
        {
        }

        public float DistanceTo(Vector position)
        {
            return Vector.Dot(Normal, position) + D;
        }

        public static class Tests
        {
            public static void Intersect()
            {
            }
        }
    }
}
