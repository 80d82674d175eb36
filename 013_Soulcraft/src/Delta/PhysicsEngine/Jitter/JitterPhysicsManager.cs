/*
 * Implements the engine's Physics backend on one Jitter World with a sweep-and-prune collision
 * system. It creates JitterBody and JitterJoint wrappers and keeps them in the base bodies and
 * joints lists alongside the Jitter world. It steps the world by the frame delta and answers ray
 * casts by mapping Jitter's hit RigidBody back to its wrapper. The support queries tell callers
 * which shapes, joints and features this backend accepts.
 */
using System;
using Delta.PhysicsEngine.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using Jitter;
using Jitter.Collision;
using Jitter.Collision.Shapes;
using Jitter.Dynamics;

namespace Delta.PhysicsEngine.Jitter
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class JitterPhysicsManager : Physics
	{
		/// <summary>
		/// Kept apart from the world because RayCastImpl queries it directly.
		/// </summary>
		internal CollisionSystem collisionSystem;
        World physicsWorld;
        /// <summary>
        /// Only stored here, then passed to each World.Step.
        /// </summary>
        bool multithread;

        /// <summary>
        /// Gets the Jitter physics world, the relative Jitter engine class.
        /// </summary>
        public World World
        {
            get { return physicsWorld; }
        }

        /// <summary>
        /// Initializes a new instance of the JitterPhysicsManager class.
        /// </summary>
        public JitterPhysicsManager()
            : base(false)
        {
            collisionSystem = new CollisionSystemSAP();
            physicsWorld = new World(collisionSystem);
            // Deactivation lets resting bodies drop out of the simulation, based on the inactivity
            // threshold set below.
            physicsWorld.AllowDeactivation = true;
            // Solver iterations, damping factors and the inactivity threshold are the same for
            // every manager instance.
            physicsWorld.SetIterations(100, 100);
            physicsWorld.SetDampingFactors(0.95f, 0.95f);
            physicsWorld.SetInactivityThreshold(0.005f, 0.005f, 10);
        }

        protected override PhysicsBody CreateBody(bool is2DBody, PhysicsShape shape)
        {
            if (is2DBody)
            {
                Log.Warning("Jitter does not support 2D bodies.");
                // 2D requests return null instead of throwing, so callers must check the result.
                return null;
            }

            // JitterBody adds its RigidBody to this World in its own constructor, so only the
            // wrapper list is updated here.
            PhysicsBody body = new JitterBody(this, shape);    // shape contains geometry information
            bodies.Add(body);                                   // store created body
            return body;
        }

        protected internal override PhysicsJoint CreateJoint(
            JointType jointType, PhysicsBody bodyA, PhysicsBody bodyB, params object[] args)
        {
            // An unsupported joint type also returns null after a warning.
            if (!IsJointSupported(jointType))
            {
                Log.Warning("Current module does not support the type of joint " + jointType);
                return null;
            }

            PhysicsJoint joint = new JitterJoint(this, jointType, bodyA, bodyB, args);
            if (joint != null)
                joints.Add(joint);
            return joint;
        }

        protected override void RemoveBodyImpl(PhysicsBody body)
        {
            if (bodies.Contains(body))
                bodies.Remove(body);

            // The RigidBody is removed from the world even when the wrapper was not in the list;
            // body is expected to be a JitterBody from CreateBody.
            physicsWorld.RemoveBody((body as JitterBody).Body);
        }

        protected override void RemoveJointImpl(PhysicsJoint joint)
        {
            if (joints.Contains(joint))
                joints.Remove(joint);

            // Mirrors RemoveBodyImpl for joints; joint is expected to be a JitterJoint from
            // CreateJoint.
            physicsWorld.RemoveConstraint((joint as JitterJoint).Constraint);
        }

        protected override void SetGravity(Vector gravity)
        {
            physicsWorld.Gravity = JitterDatatypesMapping.Convert(gravity);
        }

        protected override void SetMultithreading(bool enable)
        {
            multithread = enable;
        }

        protected override double GetTotalPhysicsTime()
        {
            // Sums the first ten DebugTimes entries, one per World.DebugType value cast from the
            // index, into one total.
            int count = 10;
            double result = 0;

            for (int i = 0; i < count; i++)
            {
                World.DebugType type = (World.DebugType)i;
                result += physicsWorld.DebugTimes[i];
            }

            return result;
        }

        protected override void UpdateSimulation()
        {
            float delta = BralaVan.Time.Delta;

            // A zero or negative delta skips the step entirely.
            if (delta <= 0.0f)
                return;

            // While paused no step runs, so every body keeps its current state.
            if (!IsPaused)
                World.Step(delta, multithread);
        }

        protected override bool RayCastImpl(Ray ray, out PhysicsBody foundBody, out Vector surfaceNormal, out float fraction, out object userData)
        {
            // The outputs get defaults first, so callers receive them when nothing is hit;
            // userData is always null for this backend.
            foundBody = null;
            fraction = 0f;
            surfaceNormal = Vector.Zero;
            userData = null;

            bool found = collisionSystem.Raycast(
                JitterDatatypesMapping.Convert(ray.Position),
                JitterDatatypesMapping.Convert(ray.Direction),
                null, out RigidBody hitBody, out var jitterSurfaceNormal, out var jitterFraction);
            if (found)
            {
                fraction = jitterFraction;
                surfaceNormal = JitterDatatypesMapping.Convert(jitterSurfaceNormal);
                // Jitter reports its own RigidBody, so the wrapper is found by a linear search of
                // bodies. A hit on a body not created through this manager leaves foundBody null
                // while the method still returns true.
                foreach (PhysicsBody body in bodies)
                {
                    JitterBody jitterBody = body as JitterBody;
                    if (jitterBody != null && jitterBody.Body == hitBody)
                    {
                        foundBody = body;
                        break;
                    }
                }
            }
            return found;
        }

        protected override bool IsShapeSupportedImpl(ShapeType shapeType)
        {
            return shapeType == ShapeType.Sphere ||
                   shapeType == ShapeType.Box ||
                   shapeType == ShapeType.Capsule ||
                   shapeType == ShapeType.Cone ||
                   shapeType == ShapeType.Cylinder ||
                   shapeType == ShapeType.Plane ||
                   shapeType == ShapeType.Triangle ||
                   shapeType == ShapeType.Terrain ||
                   shapeType == ShapeType.SoftBodyTriangle;
        }

        protected override bool IsJointSupportedImpl(JointType shapeType)
        {
            return shapeType == JointType.Angular ||
                   shapeType == JointType.Ball ||
                   shapeType == JointType.Fixed ||
                   shapeType == JointType.Linear ||
                   shapeType == JointType.PointOnPoint ||
                   shapeType == JointType.Slider ||
                   shapeType == JointType.Weld;
        }

        protected override bool IsFeatureSupportedImpl(FeatureSupport support)
        {
            // Only 3D bodies and multithreaded stepping are reported; CreateBody rejects 2D
            // bodies.
            return support == FeatureSupport.Body3D ||
                   support == FeatureSupport.Multithreading;
        }
    }
}
