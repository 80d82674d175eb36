/*
 * Stores a triangle as its first vertex in Position plus two edge vectors measured from it, and
 * recomputes the unit normal from their cross product on every read.
 */
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics.Drawing;

namespace WelveVio.Geometry.Primitives
{
    public class Triangle : Primitive
    {
        public Vector Edge0 { get; private set; }
        public Vector Edge1 { get; private set; }
        public Vector Normal
        {
            get
            {
                Vector normal = Vector.Cross(Edge0, Edge1);
                normal.Normalize();
                return normal;
            }
        }

        public Triangle(Vector v0, Vector v1, Vector v2)
            : base(PrimitiveType.Triangle)
        {
            Position = v0;
            LastPosition = v0;
            // Vertices v1 and v2 are kept only as offsets from v0, so moving Position moves the
            // whole triangle.
            Edge0 = v1 - v0;
            Edge1 = v2 - v0;
        }

        public override void Draw(Color color)
        {
            // Each edge is an offset, so it is added to Position to recover the absolute vertex
            // for drawing.
            Line.Draw(Position, Edge0 + Position, color);
            Line.Draw(Edge0 + Position, Edge1 + Position, color);
            Line.Draw(Edge1 + Position, Position, color);
        }
    }
}
