/*
 * Base for physics objects. Each object owns one body, created in the constructor. Position,
 * Orientation, IsStatic and IsActive read and write that body directly and keep no copies.
 * Subclasses add their primitives to the body and must supply the ray test. The bounding box
 * defaults to an empty box, and debug drawing defaults to nothing.
 */
#region

using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Entities;
using WelveVio.Physics;

#endregion

namespace Soulcraft.Physic
{
    public abstract class PhysicObject
    {
        protected Body<PhysicEntity> body;

        public PhysicObject()
        {
            body = new Body<PhysicEntity>();

            // Subclass constructors run after this one and may change these flags; PhysicMesh, for
            // one, makes itself static.
            IsActive = true;
            IsStatic = false;
        }

        public abstract bool Intersect(Ray ray, out Vector position, out Vector normal);

        public Vector Position
        {
            get { return body.Position; }
            set { body.Position = value; }
        }

        public Vector Orientation
        {
            get { return body.Orientation; }
            set { body.Orientation = value; }
        }

        public bool IsStatic
        {
            get { return body.IsStatic; }
            set { body.IsStatic = value; }
        }

        public bool IsActive
        {
            get { return body.IsActive; }
            set { body.IsActive = value; }
        }

        public Body<PhysicEntity> Body
        {
            get { return body; }
        }

        public virtual BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        public virtual void DrawDebug(Color color)
        {
        }

        public virtual void Dispose()
        {
            // The body is only disabled, not cleared, so the properties still read its last state.
            if (body != null)
            {
                body.Disable();
            }
        }
    }
}
