/*
 * Wraps one collision Primitive as a physics body carrying user data of type T, and forwards its
 * position, movement and orientation straight to that primitive. ProcessCollision tests the body
 * against another one and keeps only the earliest hit in Collision. Enable and Disable add the
 * body to, or remove it from, the shared PhysicSystem<T> instance.
 */
using System.Linq;
using WelveVio.Physics;
using Delta.Utilities.Datatypes;
using WelveVio.Geometry.Primitives;
using WelveVio.Collision;
using WelveVio.Geometry;

namespace WelveVio.Physics
{
    public class Body <T>
    {
        /// <summary>
        /// If several handlers are attached, only the return value of the last one decides.
        /// </summary>
        public delegate bool CanCollideCallback(Body<T> otherBodys);
        public event CanCollideCallback CanCollide;

        internal int Id;
        private Primitive primitive;

        /// <summary>
        /// Forwards to the primitive, so it throws NullReferenceException while the body has none,
        /// as after the parameterless constructor.
        /// </summary>
        public Vector Position 
        {
            get
            {
                return primitive.Position;
            }
            set
            {
                primitive.Position = value;
            }
        }
        public Vector LastPosition
        {
            get
            {
                return primitive.LastPosition;
            }
            set
            {
                primitive.LastPosition = value;
            }
        }
        public Vector Movement
        {
            get
            {
                return primitive.Movement;
            }
            set
            {
                primitive.Movement = value;
            }
        }
        public Vector Orientation
        {
            get
            {
                return primitive.Orientation;
            }
            set
            {
                primitive.Orientation = value;
            }
        }

        public bool IsStatic { get; set; }
        public bool IsActive { get; set; }

        public T Data { get; set; }
        public bool PositionChanged { get { return primitive.PositionChanged; } }

        public CollisionInfo<T> Collision { get; set; }

        public Body():this(null)
        {
            
        }


        /// <summary>
        /// IsActive stays false unless a primitive is supplied, because only AddPrimitive sets it
        /// to true.
        /// </summary>
        public Body(Primitive setPrimitive)
        {
            Collision = null;
            primitive = setPrimitive;
            IsStatic = false;
            IsActive = false;
            if (primitive != null)
            {
                AddPrimitive(setPrimitive);
            }
        }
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

            if (CanCollide != null)
                if (!CanCollide(otherBody))
                    return;

            Vector position;
            Vector normal;
            float t = 0;
            if (CollisionCheck.Intersect(GetPrimitive(), otherBody.GetPrimitive(), out position, out normal, out t))
            {
                // Keeps the smallest T0 seen: with a stored T0 of 0.6, a new hit at 0.3 replaces
                // it, one at 0.8 is discarded, and an equal one leaves the first in place.
                if (Collision != null)
                {
                    if (Collision.T0 > t)
                        Collision = null;
                }
                if (Collision == null)
                    Collision = new CollisionInfo<T>() { OtherBody = otherBody, Position = position, SlidingPlaneNormal = normal, T0 = t };
            }

        }

        /// <summary>
        /// PhysicSystem&lt;T&gt;.Instance is separate for each type argument, so bodies with
        /// different T never share a system.
        /// </summary>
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
