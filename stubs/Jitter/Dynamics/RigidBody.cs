// Stands in for the Jitter Physics 1 library: a rigid body, simulated by a Jitter2 rigid body once a world holds it.
using Jitter.Collision.Shapes;
using Jitter.LinearMath;

namespace Jitter.Dynamics
{
	public class RigidBody
	{
		private readonly Shape shape;
		private bool isStatic;
		internal Jitter2.Dynamics.RigidBody Body;

		public RigidBody(Shape shape)
		{
			this.shape = shape;
			Material = new Material(this);
		}

		public Material Material { get; private set; }

		public bool IsStatic
		{
			get { return isStatic; }
			set
			{
				isStatic = value;
				if (Body != null)
					Body.MotionType = value ? Jitter2.Dynamics.MotionType.Static : Jitter2.Dynamics.MotionType.Dynamic;
			}
		}

		/// <summary>
		/// Setting true wakes the body, false lets it sleep; either takes effect on the next step.
		/// </summary>
		public bool IsActive
		{
			get { return Body.IsActive; }
			set { Body.SetActivationState(value); }
		}

		public JVector Position
		{
			get { return JVector.From(Body.Position); }
			set { Body.Position = value.ToJitter2(); }
		}

		public JMatrix Orientation
		{
			get { return JMatrix.From(Body.Orientation); }
			set { Body.Orientation = value.ToJitter2(); }
		}

		public JVector LinearVelocity
		{
			get { return JVector.From(Body.Velocity); }
			set { Body.Velocity = value.ToJitter2(); }
		}

		public JVector AngularVelocity
		{
			get { return JVector.From(Body.AngularVelocity); }
			set { Body.AngularVelocity = value.ToJitter2(); }
		}

		/// <summary>
		/// The inertia is scaled along with the mass.
		/// </summary>
		public float Mass
		{
			get { return Body.Mass; }
			set { Body.SetMassInertia(value); }
		}

		/// <summary>
		/// Zero for a static body, which does not turn.
		/// </summary>
		public JMatrix InverseInertiaWorld
		{
			get
			{
				var m = Body.Data.InverseInertiaWorld;
				return new JMatrix
				{
					M11 = m.M11, M12 = m.M21, M13 = m.M31,
					M21 = m.M12, M22 = m.M22, M23 = m.M32,
					M31 = m.M13, M32 = m.M23, M33 = m.M33
				};
			}
		}

		/// <summary>
		/// World space box around all of the body's shapes, as of the last step or move.
		/// </summary>
		public JBBox BoundingBox
		{
			get
			{
				var shapes = Body.Shapes;
				Jitter2.LinearMath.JBoundingBox box = shapes[0].WorldBoundingBox;
				for (int i = 1; i < shapes.Count; i++)
					box = Jitter2.LinearMath.JBoundingBox.CreateMerged(box, shapes[i].WorldBoundingBox);
				return new JBBox { Min = JVector.From(box.Min), Max = JVector.From(box.Max) };
			}
		}

		public void AddForce(JVector force)
		{
			Body.AddForce(force.ToJitter2());
		}

		/// <summary>
		/// The position is in world space; off the centre the force also turns the body.
		/// </summary>
		public void AddForce(JVector force, JVector position)
		{
			Body.AddForce(force.ToJitter2(), position.ToJitter2());
		}

		public void AddTorque(JVector torque)
		{
			Body.Torque += torque.ToJitter2();
			Body.SetActivationState(true);
		}

		public void ApplyImpulse(JVector impulse)
		{
			Body.ApplyImpulse(impulse.ToJitter2());
		}

		public void ApplyImpulse(JVector impulse, JVector position)
		{
			Body.ApplyImpulse(impulse.ToJitter2(), position.ToJitter2());
		}

		internal void AddTo(Jitter2.World world)
		{
			Body = world.CreateRigidBody();
			Body.Tag = this;
			Body.AddShapes(shape.CreateShapes(), shape.HasVolume
				? Jitter2.Dynamics.MassInertiaUpdateMode.Update : Jitter2.Dynamics.MassInertiaUpdateMode.Preserve);
			IsStatic = isStatic;
			ApplyMaterial();
		}

		internal void ApplyMaterial()
		{
			if (Body == null)
				return;
			Body.Restitution = Material.Restitution;
			Body.Friction = Material.KineticFriction;
		}
	}
}
