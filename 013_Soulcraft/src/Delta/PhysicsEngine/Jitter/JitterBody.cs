/*
 * Adapts the engine's PhysicsBody API to a Jitter RigidBody. The constructor builds a Jitter shape
 * from the PhysicsShape's keyed properties, wraps it in a dynamic RigidBody and adds it to the
 * manager's World. Property and force members then convert between engine and Jitter types through
 * JitterDatatypesMapping and read or write the RigidBody directly, so they reflect the live
 * simulation. The 2D members go through the 3D body by reading or writing single components.
 */
using Delta.PhysicsEngine.Enums;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Jitter.Collision.Shapes;
using Jitter.Dynamics;
using System;
using System.Collections.Generic;
using Jitter.LinearMath;

namespace Delta.PhysicsEngine.Jitter
{
    [Android.Runtime.Preserve(AllMembers = true)]
    class JitterBody : PhysicsBody
    {
        /// <summary>
        /// Owner whose World receives the body; JitterPhysicsManager.RemoveBodyImpl takes it back
        /// out.
        /// </summary>
        JitterPhysicsManager physicsManager;
        RigidBody jitterBody;
        Shape jitterShape;

        public RigidBody Body
        {
            get { return jitterBody; }
        }

        public JitterBody(JitterPhysicsManager physicsManager, PhysicsShape shape)
            : base(false, shape)
        {
            this.physicsManager = physicsManager;

            // Soft-body triangles branch off before CreateShape, whose case for this type throws;
            // no RigidBody is created or added to the world on this branch.
            if (shape.ShapeType == ShapeType.SoftBodyTriangle)
            {
                Helpers.CreateFrom(
                    shape.Properties.Get<Mesh>("mesh"),
                    shape.Properties.Get<Matrix>("localSpaceMatrix"),
                    shape.Properties.Get<bool>("invertTriangles"),
                    out List<JVector> jitterVertices, out List<global::Jitter.Collision.TriangleVertexIndices> jitterIndices);
            }
            else
            {
                CreateShape();

                jitterBody = new RigidBody(jitterShape);
                // Bodies start dynamic; SetIsStatic can change that later.
                jitterBody.IsStatic = false;

                // Once added to the world, the body takes part in every World.Step.
                physicsManager.World.AddBody(jitterBody);
            }
        }

        /// <summary>
        /// Reads geometry from the shape's Properties by string key, so each key must have been
        /// stored with the expected type. A ShapeType without a case leaves jitterShape null.
        /// </summary>
        private void CreateShape()
        {
            Properties properties = shape.Properties;

            switch (Shape.ShapeType)
            {
                case ShapeType.Sphere:
                    jitterShape = new SphereShape(properties.Get<float>("radius"));
                    break;
                case ShapeType.Box:
                    Vector size = properties.Get<Vector>("size");
                    jitterShape = new BoxShape(size.Y, size.Z, size.X);
                    break;
                case ShapeType.Capsule:
                    jitterShape = new CapsuleShape(
                        properties.Get<float>("length"),
                        properties.Get<float>("radius"));
                    break;
                case ShapeType.Cone:
                    jitterShape = new ConeShape(
                        properties.Get<float>("height"),
                        properties.Get<float>("radius"));
                    break;
                case ShapeType.Cylinder:
                    jitterShape = new CylinderShape(
                        properties.Get<float>("height"),
                        properties.Get<float>("radius"));
                    break;
                // A plane is built as a box of the given depth and width with a thickness of 1.
                case ShapeType.Plane:
                    jitterShape = new BoxShape(
                        properties.Get<float>("depth"),
                        properties.Get<float>("width"),
                        1);
                    break;
                case ShapeType.Triangle:
                    // Triangle meshes are converted by Helpers.CreateFrom using the local-space
                    // matrix and the invertTriangles flag.
                    jitterShape = Helpers.CreateFrom(
                        properties.Get<Mesh>("mesh"),
                        properties.Get<Matrix>("localSpaceMatrix"),
                        properties.Get<bool>("invertTriangles"));
                    break;
                case ShapeType.Terrain:
                    jitterShape = new TerrainShape(
                        properties.Get<float[,]>("heights"),
                        properties.Get<float>("scaleX"),
                        properties.Get<float>("scaleY"));
                    break;
                case ShapeType.SoftBodyTriangle:
                    throw new Exception("SoftBodyTriangle not supported");
            }
        }

        public override Vector Position
        {
            get { return JitterDatatypesMapping.Convert(Body.Position); }
            set { Body.Position = JitterDatatypesMapping.Convert(value); }
        }

        public override Point Position2D
        {
            get { return JitterDatatypesMapping.Convert(Body.Position).ToPoint(); }
            set { Body.Position = JitterDatatypesMapping.Convert(new Vector(value, 0)); }
        }

        public override Matrix RotationMatrix
        {
            get { return JitterDatatypesMapping.Convert(jitterBody.Orientation); }
            set { jitterBody.Orientation = JitterDatatypesMapping.Convert(value); }
        }

        public override Vector LinearVelocity
        {
            get { return JitterDatatypesMapping.Convert(jitterBody.LinearVelocity); }
            set { jitterBody.LinearVelocity = JitterDatatypesMapping.Convert(value); }
        }

        public override Vector AngularVelocity
        {
            get { return JitterDatatypesMapping.Convert(jitterBody.AngularVelocity); }
            set { jitterBody.AngularVelocity = JitterDatatypesMapping.Convert(value); }
        }

        public override float AngularVelocity2D
        {
            // The 2D angular speed is the X component of the 3D angular velocity; setting it
            // writes zero to Y and Z.
            get { return JitterDatatypesMapping.Convert(jitterBody.AngularVelocity).X; }
            set { jitterBody.AngularVelocity = JitterDatatypesMapping.Convert(new Vector(value, 0, 0)); }
        }

        public override float Mass
        {
            get { return jitterBody.Mass; }
            set { jitterBody.Mass = value; }
        }

        public override float Restitution
        {
            get { return base.Restitution; }
            set
            {
                jitterBody.Material.Restitution = value;
                // Stored on both the Jitter material and the base, so the getter returns the last
                // value set without querying Jitter.
                base.Restitution = value;
            }
        }

        public override BoundingBox BoundingBox
        {
            get { return JitterDatatypesMapping.Convert(jitterBody.BoundingBox); }
        }

        public override void ApplyForce(Vector force)
        {
            jitterBody.AddForce(JitterDatatypesMapping.Convert(force));
        }

        public override void ApplyForce(Vector force, Vector position)
        {
            jitterBody.AddForce(JitterDatatypesMapping.Convert(force), JitterDatatypesMapping.Convert(position));
        }

        public override void ApplyTorque(Vector torque)
        {
            jitterBody.AddTorque(JitterDatatypesMapping.Convert(torque));
        }

        public override void ApplyLinearImpulse(Vector impulse)
        {
            jitterBody.ApplyImpulse(JitterDatatypesMapping.Convert(impulse));
        }

        public override void ApplyLinearImpulse(Vector impulse, Vector position)
        {
            jitterBody.ApplyImpulse(JitterDatatypesMapping.Convert(impulse), JitterDatatypesMapping.Convert(position));
        }

        public override void ApplyAngularImpulse(Vector impulse)
        {
            // Turns the impulse into a velocity change by transforming it with the world-space
            // inverse inertia; for example, impulse (2,0,0) with an inverse inertia of 0.5 on each
            // axis adds (1,0,0).
            jitterBody.AngularVelocity += JVector.Transform(
                JitterDatatypesMapping.Convert(impulse), jitterBody.InverseInertiaWorld);
        }

        protected override void SetIsStatic(bool value)
        {
            jitterBody.IsStatic = value;
        }

        protected override void SetIsActive(bool value)
        {
            jitterBody.IsActive = value;
        }

        protected override void SetFriction(float value)
        {
            // Kinetic friction always follows the value. Static friction follows it only when the
            // body is static at the time of the call, so a later SetIsStatic(true) does not copy
            // the value over.
            jitterBody.Material.KineticFriction = value;
            if (IsStatic)
                jitterBody.Material.StaticFriction = value;
        }
    }
}
