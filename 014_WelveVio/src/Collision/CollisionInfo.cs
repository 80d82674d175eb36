/*
 * Holds one contact found by Body.ProcessCollision: the other body, the contact position, the
 * sliding plane normal and T0, which ProcessCollision compares so that the smaller value is kept.
 */
using Delta.Utilities.Datatypes;
using WelveVio.Physics;

namespace WelveVio.Collision
{
    public class CollisionInfo<T>
    {
        public Body<T> OtherBody { get; set; }
        public Vector Position { get; set; }
        public Vector SlidingPlaneNormal { get; set; }
        public float T0 { get; set; }
        public CollisionInfo()
        {
            OtherBody = null;
            Position = Vector.Zero;
            SlidingPlaneNormal = Vector.Zero;
            T0 = 0;
        }
    }
}
