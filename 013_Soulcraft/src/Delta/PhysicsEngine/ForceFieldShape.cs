/*
 * Decides which bodies a force field reaches. The parameterless constructor covers every body, and
 * the position-and-radius one covers a sphere. ForEachBody hands each selected body from
 * Physics.Bodies to the callback in turn and stops as soon as it returns false.
 */
using Delta.PhysicsEngine.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

namespace Delta.PhysicsEngine
{
    public class ForceFieldShape
    {
        public ForceFieldShapeType ShapeType { get; private set; }
        /// <summary>
        /// Only meaningful for the Sphere type; ExplosionForceField moves its center directly.
        /// </summary>
        public BoundingSphere Sphere;

        public ForceFieldShape()
        {
            ShapeType = ForceFieldShapeType.Infinite;
        }

        public ForceFieldShape(Vector position, float radius)
        {
            ShapeType = ForceFieldShapeType.Sphere;
            Sphere = new BoundingSphere(position, radius);
        }

        public void ForEachBody(BodyDelegate bodyDelegate)
        {
            switch (ShapeType)
            {
                case ForceFieldShapeType.Infinite:
                    foreach (PhysicsBody body in Physics.Bodies)
                    {
                        if (!bodyDelegate(body)) return;
                    }
                    break;
                case ForceFieldShapeType.Sphere:
                    foreach(PhysicsBody body in Physics.Bodies)
                    {
                        // A body counts when its bounding box contains or intersects the sphere;
                        // disjoint boxes are skipped.
                        ContainmentType t = body.BoundingBox.Contains(Sphere);
                        if (t == ContainmentType.Contains || t == ContainmentType.Intersects)
                        {
                            if (!bodyDelegate(body)) return;
                        }
                    }
                    break;
            }
        }
    }
}
