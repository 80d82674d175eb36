/*
 * Describes a constraint between two physics bodies as data: a joint type, the two bodies,
 * anchors, softness and a Properties bag filled from a loosely typed argument array. The
 * constructor stores the bodies, then maps the positional arguments to named keys according to the
 * joint type, also copying anchor vectors into the anchor fields for types that have them. Remove
 * hands the joint to Physics.RemoveJoint, and DrawDebug draws a yellow line between the two
 * bodies' positions.
 */
using Delta.PhysicsEngine.Enums;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;

namespace Delta.PhysicsEngine
{
    public class PhysicsJoint
    {
        public JointType JointType { get; private set; }
        public PhysicsBody BodyA { get; private set; }
        public PhysicsBody BodyB { get; private set; }

        /// <summary>
        /// Starts at 0.01 unless changed through Softness.
        /// </summary>
        private float softness = 0.01f;

        /// <summary>
        /// Gets or sets the softness parameter for the joint.
        /// </summary>
        public virtual float Softness
        {
            get { return this.softness; }
            set { this.softness = value; }
        }

        private Vector anchor1 = Vector.Zero;
        public virtual Vector Anchor1
        {
            get { return this.anchor1; }
            set { this.anchor1 = value; }
        }

        private Vector anchor2 = Vector.Zero;
        public virtual Vector Anchor2
        {
            get { return this.anchor2; }
            set { this.anchor2 = value; }
        }

        protected Properties properties = new Properties();
        public Properties Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// args must follow the layout StoreProperties expects for jointType; too few elements
        /// throw IndexOutOfRangeException, and a non-Vector where an anchor is read throws
        /// InvalidCastException.
        /// </summary>
        public PhysicsJoint(JointType jointType, PhysicsBody bodyA, PhysicsBody bodyB, object[] args)
        {
            JointType = jointType;
            BodyA = bodyA;
            BodyB = bodyB;

            // Runs after JointType is assigned because StoreProperties switches on it.
            StoreProperties(args);
        }

        public virtual void Remove()
        {
            Physics.RemoveJoint(this);
        }

        public void DrawDebug()
        {
            // The line joins the body positions, not the anchors.
            Line.Draw(BodyA.Position, BodyB.Position, Color.Yellow);
        }

        /// <summary>
        /// Each case reads args by position; anchor-bearing types cast args[0] (and args[1] for
        /// PointPointDistance) to Vector and also keep the raw value under a named key. Angle and
        /// Prismatic leave both anchors at zero, and a type with no case stores nothing.
        /// </summary>
        private void StoreProperties(object[] args)
        {
            switch (JointType)
            {
                case JointType.Angle:
                    properties["targetAngle"] = args[0];
                    break;

                case JointType.SingleBodyPointOnLine:
                    this.anchor1 = (Vector)args[0];
                    properties["localAnchor"] = args[0];
                    properties["lineDirection"] = args[1];
                    break;

                case JointType.PointOnLine:
                    this.anchor1 = (Vector)args[0];
                    properties["lineStartPointBody1"] = args[0];
                    properties["pointBody2"] = args[1];
                    break;

                case JointType.PointOnPoint:
                    this.anchor1 = (Vector)args[0];
                    properties["anchor"] = args[0];
                    break;

                case JointType.PointPointDistance:
                    this.anchor1 = (Vector)args[0];
                    this.anchor2 = (Vector)args[1];
                    properties["anchor1"] = args[0];
                    properties["anchor2"] = args[1];
                    break;

                case JointType.Hinge:
                    this.anchor1 = (Vector)args[0];
                    properties["position"] = args[0];
                    properties["hingeAxis"] = args[1];
                    break;

                case JointType.Prismatic:
                    properties["minimumDistance"] = args[0];
                    properties["maximumDistance"] = args[1];
                    properties["minimumSoftness"] = args[2];
                    properties["maximumSoftness"] = args[3];
                    break;
            }
        }
    }
}
