using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using Delta.PhysicsEngine.Enums;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

namespace Delta.PhysicsEngine
{
    /// <summary>
    /// The physics module. The static methods create bodies, joints and force fields in the
    /// implementation the factory picks; Run applies the per frame force fields and steps the
    /// simulation every frame.
    /// </summary>
    public abstract class Physics : DynamicModule
    {
        /// <summary>
        /// Z is up, so gravity pulls along -Z.
        /// </summary>
        public static readonly Vector DefaultGravity = new Vector(0, 0, -9.81f);

        private static Physics instance;
        private static Vector gravity = DefaultGravity;
        private static bool multithreading;

        protected List<PhysicsBody> bodies = new List<PhysicsBody>();
        protected List<PhysicsJoint> joints = new List<PhysicsJoint>();
        private List<ForceField> forceFields = new List<ForceField>();

        /// <summary>
        /// Created on first use, with the current gravity.
        /// </summary>
        public static Physics Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Factory.Create<Physics>();
                    instance.SetGravity(gravity);
                }
                return instance;
            }
        }

        public static IEnumerable<PhysicsBody> Bodies
        {
            get { return Instance.bodies; }
        }

        /// <summary>
        /// While paused, bodies keep their state and force fields are not applied each frame.
        /// </summary>
        public static bool IsPaused { get; set; }

        public static Vector Gravity
        {
            get { return gravity; }
            set
            {
                gravity = value;
                Instance.SetGravity(value);
            }
        }

        public static bool Multithreading
        {
            get { return multithreading; }
            set
            {
                multithreading = value;
                Instance.SetMultithreading(value);
            }
        }

        protected Physics(bool setMultithreading)
            : base("Physics", typeof(Time))
        {
            multithreading = setMultithreading;
            SetMultithreading(setMultithreading);
        }

        public static PhysicsBody CreateBox(Vector position, Vector size)
        {
            return CreateBodyAt(position, ShapeType.Box, size);
        }

        public static PhysicsBody CreateSphere(Vector position, float radius)
        {
            return CreateBodyAt(position, ShapeType.Sphere, radius);
        }

        public static PhysicsBody CreateCapsule(Vector position, float length, float radius)
        {
            return CreateBodyAt(position, ShapeType.Capsule, length, radius);
        }

        public static PhysicsBody CreateCylinder(Vector position, float height, float radius)
        {
            return CreateBodyAt(position, ShapeType.Cylinder, height, radius);
        }

        /// <summary>
        /// The mesh vertices are moved by localSpaceMatrix; the body itself stays at the origin.
        /// </summary>
        public static PhysicsBody CreateTriangleMesh(Mesh mesh, Matrix localSpaceMatrix, bool invertTriangles)
        {
            return Instance.CreateBody(false,
                new PhysicsShape(ShapeType.Triangle, new object[] { mesh, localSpaceMatrix, invertTriangles }));
        }

        private static PhysicsBody CreateBodyAt(Vector position, ShapeType shapeType, params object[] args)
        {
            PhysicsBody body = Instance.CreateBody(false, new PhysicsShape(shapeType, args));
            body.Position = position;
            return body;
        }

        /// <summary>
        /// Joins both bodies at the anchor, given in world space.
        /// </summary>
        public static PhysicsJoint CreatePointOnPoint(PhysicsBody bodyA, PhysicsBody bodyB, Vector anchor)
        {
            return Instance.CreateJoint(JointType.PointOnPoint, bodyA, bodyB, anchor);
        }

        /// <summary>
        /// The field pushes every body each frame once it is enabled.
        /// </summary>
        public static WindForceField CreateWindForceField(Vector baseWindForce, float maxVariation, float maxMass = 0)
        {
            WindForceField windForceField = new WindForceField(baseWindForce, maxVariation, maxMass);
            Instance.AddForceField(windForceField);
            return windForceField;
        }

        /// <summary>
        /// The field pushes the bodies within radius each time it is applied.
        /// </summary>
        public static ExplosionForceField CreateExplosionForceField(Vector position, float intensity, float radius)
        {
            ExplosionForceField explosionForceField =
                new ExplosionForceField(position, intensity, new ForceFieldShape(position, radius));
            Instance.AddForceField(explosionForceField);
            return explosionForceField;
        }

        /// <summary>
        /// Pushes the bodies around position once, away from it.
        /// </summary>
        public static void ApplyExplosion(Vector position, float intensity)
        {
            new ExplosionForceField(position, intensity).Apply();
        }

        internal void AddForceField(ForceField forceField)
        {
            forceField.IsRemoved = false;
            forceFields.Add(forceField);
        }

        public static void RemoveAllForceFields()
        {
            foreach (ForceField forceField in Instance.forceFields)
                forceField.IsRemoved = true;
            Instance.forceFields.Clear();
        }

        public static void RemoveBody(PhysicsBody body)
        {
            Instance.RemoveBodyImpl(body);
        }

        public static void RemoveJoint(PhysicsJoint joint)
        {
            Instance.RemoveJointImpl(joint);
        }

        /// <summary>
        /// Removes all force fields, joints and bodies.
        /// </summary>
        public static void Clear()
        {
            RemoveAllForceFields();
            foreach (PhysicsJoint joint in Instance.joints.ToArray())
                Instance.RemoveJointImpl(joint);
            foreach (PhysicsBody body in Instance.bodies.ToArray())
                Instance.RemoveBodyImpl(body);
        }

        protected bool IsJointSupported(JointType jointType)
        {
            return IsJointSupportedImpl(jointType);
        }

        public override void Run()
        {
            if (!IsPaused)
            {
                foreach (ForceField forceField in forceFields)
                {
                    if (forceField.UpdatesPerFrame)
                        forceField.Apply();
                }
            }
            UpdateSimulation();
        }

        protected abstract PhysicsBody CreateBody(bool is2DBody, PhysicsShape shape);
        protected internal abstract PhysicsJoint CreateJoint(JointType jointType, PhysicsBody bodyA, PhysicsBody bodyB, params object[] args);
        protected abstract void RemoveBodyImpl(PhysicsBody body);
        protected abstract void RemoveJointImpl(PhysicsJoint joint);
        protected abstract void SetGravity(Vector gravity);
        protected abstract void SetMultithreading(bool enable);
        protected abstract double GetTotalPhysicsTime();
        protected abstract void UpdateSimulation();
        protected abstract bool RayCastImpl(Ray ray, out PhysicsBody foundBody, out Vector surfaceNormal, out float fraction, out object userData);
        protected abstract bool IsShapeSupportedImpl(ShapeType shapeType);
        protected abstract bool IsJointSupportedImpl(JointType jointType);
        protected abstract bool IsFeatureSupportedImpl(FeatureSupport support);
    }
}
