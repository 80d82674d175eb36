using Delta.PhysicsEngine.Enums;
using Jitter.Dynamics.Constraints;

namespace Delta.PhysicsEngine.Jitter
{
    /// <summary>
    /// A joint held by a Jitter constraint in the manager's world. PointOnPoint keeps the anchor
    /// point of both bodies together.
    /// </summary>
    class JitterJoint : PhysicsJoint
    {
        Constraint constraint;

        public Constraint Constraint
        {
            get { return constraint; }
        }

        public JitterJoint(JitterPhysicsManager physicsManager, JointType jointType, PhysicsBody bodyA, PhysicsBody bodyB, object[] args)
            : base(jointType, bodyA, bodyB, args)
        {
            if (jointType == JointType.PointOnPoint)
            {
                constraint = new PointOnPoint((bodyA as JitterBody).Body, (bodyB as JitterBody).Body,
                    JitterDatatypesMapping.Convert(Anchor1));
                physicsManager.World.AddConstraint(constraint);
            }
        }
    }
}
