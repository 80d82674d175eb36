/*
 * Wraps a single Primitive as a physics body: Position, LastPosition, Movement and Orientation are
 * forwarded to that primitive, while the flags, the user data of type T and the current collision
 * live on the body itself. ProcessCollision tests this body against another, lets an optional
 * CanCollide handler veto the pair, and keeps only the contact with the smallest T0 until
 * Collision is set back to null. Enable and Disable add the body to, or remove it from, the shared
 * PhysicSystem<T>.
 */
using Delta.Utilities.Datatypes;
using WelveVio.Collision;
using WelveVio.Geometry.Primitives;

namespace WelveVio.Physics
{
	public class Body<T>
	{
		public delegate bool CanCollideCallback(Body<T> otherBodys);
		public event CanCollideCallback CanCollide;

        internal int Id;

        /// <summary>
        /// The forwarding properties dereference this field, so they fail on a body built with
        /// Body() until AddPrimitive has been called.
        /// </summary>
        private Primitive primitive;

        public Vector Position
        {
            get { return primitive.Position; }
            set { primitive.Position = value; }
        }

        public Vector LastPosition
        {
            get { return primitive.LastPosition; }
            set { primitive.LastPosition = value; }
        }
        
        public Vector Movement
        {
            get { return primitive.Movement; }
            set { primitive.Movement = value; }
        }

        public Vector Orientation
        {
            get { return primitive.Orientation; }
            set { primitive.Orientation = value; }
        }

        public bool IsStatic { get; set; }

        public bool IsActive { get; set; }

        public T Data { get; set; }

        public bool PositionChanged
        {
            get { return primitive.PositionChanged; }
        }

        public CollisionInfo<T> Collision { get; set; }

        public Body() : this (null)
        {
        }

        /// <summary>
        /// A non-null primitive goes through AddPrimitive, which leaves IsActive true; passing null
        /// leaves IsActive false.
        /// </summary>
        public Body(Primitive setPrimitive)
        {
            Collision = null;
            primitive = setPrimitive;
            IsStatic = false;
            IsActive = false;

            if (primitive != null) AddPrimitive(setPrimitive);
        }

        /// <summary>
        /// Replaces any earlier primitive and resets IsStatic to false, so callers must set
        /// IsStatic after this call.
        /// </summary>
        public void AddPrimitive(Primitive prim)
        {
            primitive = prim;
            IsStatic = false;
            IsActive = true;
        }

        public Primitive GetPrimitive()
        {
            return primitive;
        }

        internal void Update()
        {
        }

        internal void ProcessCollision(Body<T> otherBody)
        {
            // When the handler returns false the pair is skipped. With several subscribers, C#
            // multicast rules mean only the last handler's return value decides.
            if (CanCollide != null)
                if (!CanCollide(otherBody))
                    return;

            Vector position;
            Vector slidingPlaneNormal;
            float t0;
            if (CollisionCheck.Intersect(GetPrimitive(), otherBody.GetPrimitive(), out position, out slidingPlaneNormal, out t0))
            {
                // Keeps the earliest contact: a new hit replaces the stored one only when its t0
                // is smaller. For example, with 0.6 stored, a new 0.3 replaces it while a new 0.8
                // is dropped; an equal t0 keeps the first hit.
                if (Collision != null && Collision.T0 > t0)
                    Collision = null;
                if (Collision == null)
                {
                    Collision = new CollisionInfo<T>()
                    {
                        OtherBody = otherBody,
                        Position = position,
                        SlidingPlaneNormal = slidingPlaneNormal,
                        T0 = t0,
                    };

                }
            }
        }

        public void Enable()
        {
            PhysicSystem<T>.Instance.AddBody(this);
        }

        public void Disable()
        {
            PhysicSystem<T>.Instance.RemoveBody(this);
        }
    }
}
