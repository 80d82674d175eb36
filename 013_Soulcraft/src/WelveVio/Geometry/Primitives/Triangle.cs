/*
 * Triangle stored as its first vertex (Position) plus two edge vectors from it, from which the
 * normal and the three drawn sides are rebuilt.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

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
                // The cross product of Edge0 and Edge1 gives a normal whose direction follows the
                // vertex order v0, v1, v2 by the right-hand rule.
                Vector normal = Vector.Cross(Edge0, Edge1);
                normal.Normalize();
                return normal;
            }
        }

        public Triangle(Vector v0, Vector v1, Vector v2) : base (PrimitiveType.Triangle)
        {
            this.Position = v0;
            this.LastPosition = v0;
            this.Edge0 = v1 - v0;
            this.Edge1 = v2 - v0;
        }

        public override void Draw(Color color)
        {
            // Each corner is rebuilt by adding an edge to Position, so the lines run v0 to v1, v1
            // to v2, and v2 back to v0.
            Line.Draw(this.Position, Edge0 + this.Position, color);
            Line.Draw(Edge0 + this.Position, this.Edge1 + this.Position, color);
            Line.Draw(this.Edge1 + this.Position, this.Position, color);
        }
    }
}
