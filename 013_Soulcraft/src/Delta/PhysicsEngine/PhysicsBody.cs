using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;

namespace Delta.PhysicsEngine
{
    /// <summary>
    /// A body in the simulation, made by Physics from a PhysicsShape. Implementations hand the
    /// values on to their physics engine.
    /// </summary>
    public abstract class PhysicsBody
    {
        protected PhysicsShape shape;
        public PhysicsShape Shape
        {
            get { return this.shape; }
        }

        public bool Is2D { get; private set; }

        private bool isStatic;
        /// <summary>
        /// A static body stays where it is put and is not moved by forces or collisions.
        /// </summary>
        public bool IsStatic
        {
            get { return this.isStatic; }
            set
            {
                this.isStatic = value;
                SetIsStatic(value);
            }
        }

        private bool isActive = true;
        /// <summary>
        /// Returns the last value set; setting true wakes a sleeping body.
        /// </summary>
        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                this.isActive = value;
                SetIsActive(value);
            }
        }

        private float friction;
        public float Friction
        {
            get { return this.friction; }
            set
            {
                this.friction = value;
                SetFriction(value);
            }
        }

        public virtual float Restitution { get; set; }

        /// <summary>
        /// Angle in degrees around the Z axis, for 2D bodies.
        /// </summary>
        public float Rotation
        {
            get
            {
                Matrix rotation = RotationMatrix;
                return MathHelper.Atan(rotation.M12, rotation.M11);
            }
        }

        public abstract Vector Position { get; set; }
        public abstract Point Position2D { get; set; }
        public abstract Matrix RotationMatrix { get; set; }
        public abstract Vector LinearVelocity { get; set; }
        public abstract Vector AngularVelocity { get; set; }
        public abstract float AngularVelocity2D { get; set; }
        public abstract float Mass { get; set; }
        public abstract BoundingBox BoundingBox { get; }

        protected PhysicsBody(bool is2D, PhysicsShape shape)
        {
            Is2D = is2D;
            this.shape = shape;
        }

        public abstract void ApplyForce(Vector force);
        public abstract void ApplyForce(Vector force, Vector position);
        public abstract void ApplyTorque(Vector torque);
        public abstract void ApplyLinearImpulse(Vector impulse);
        public abstract void ApplyLinearImpulse(Vector impulse, Vector position);
        public abstract void ApplyAngularImpulse(Vector impulse);

        protected abstract void SetIsStatic(bool value);
        protected abstract void SetIsActive(bool value);
        protected abstract void SetFriction(float value);

        /// <summary>
        /// The body's rotation with its position as translation.
        /// </summary>
        public void GetDrawMatrix(out Matrix drawMatrix)
        {
            drawMatrix = RotationMatrix;
            drawMatrix.Translation = Position;
        }

        public void Remove()
        {
            Physics.RemoveBody(this);
        }

        public void DrawDebug()
        {
            BoundingBox box = BoundingBox;
            Box.DrawOutline(box.Min, box.Max, shape.DebugColor);
        }
    }
}
