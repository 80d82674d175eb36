/*
 * Holds one collision result: the other body involved, plus the position, sliding plane normal and
 * t0 that CollisionCheck.Intersect reports through its out parameters.
 */
using Delta.Utilities.Datatypes;
using WelveVio.Physics;

namespace WelveVio.Collision
{
    public class CollisionInfo<T>
    {
        public Body<T> OtherBody
        {
            get;
            set;
        }
        public Vector Position
        {
            get;
            set;
        }

        public Vector SlidingPlaneNormal
        {
            get;
            set;
        }

        public float T0
        {
            get;
            set;
        }
    
        /// <summary>
        /// Starts empty, with no other body and zero values, until a collision fills it.
        /// </summary>
        public CollisionInfo()
        {
            this.OtherBody = null;
            this.Position = Vector.Zero;
            this.SlidingPlaneNormal = Vector.Zero;
            this.T0 = 0.0f;
        }
    }
}
