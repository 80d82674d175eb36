// Stands in for the Jitter Physics 1 library: the simulated world, handed on to a Jitter2 world.
using System;
using System.Collections.Generic;
using Jitter.Collision;
using Jitter.Dynamics;
using Jitter.Dynamics.Constraints;
using Jitter.LinearMath;

namespace Jitter
{
	public class World
	{
		/// <summary>
		/// The stages of a step, in the order of DebugTimes.
		/// </summary>
		public enum DebugType
		{
			PreStep,
			NarrowPhase,
			AddArbiter,
			ReorderContacts,
			CheckDeactivation,
			Solve,
			RemoveArbiter,
			UpdateContacts,
			UpdateBodies,
			BroadPhase,
			PostStep
		}

		private readonly Jitter2.World world = new Jitter2.World();
		private readonly List<RigidBody> bodies = new List<RigidBody>();
		private float angularDamping = 1;
		private float linearDamping = 1;
		private (float angular, float linear)? inactivityThreshold;
		private float inactivityTime;

		public World(CollisionSystem collisionSystem)
		{
			collisionSystem.World = world;
		}

		public bool AllowDeactivation
		{
			get { return world.AllowDeactivation; }
			set { world.AllowDeactivation = value; }
		}

		public JVector Gravity
		{
			get { return JVector.From(world.Gravity); }
			set { world.Gravity = value.ToJitter2(); }
		}

		/// <summary>
		/// Milliseconds spent in each DebugType stage of the last step.
		/// </summary>
		public double[] DebugTimes
		{
			get { return world.DebugTimings.ToArray(); }
		}

		/// <summary>
		/// Solver iterations, and the velocity relaxation iterations that follow them.
		/// </summary>
		public void SetIterations(int iterations, int smallIterations)
		{
			world.SolverIterations = (iterations, smallIterations);
		}

		/// <summary>
		/// Each factor is the part of the velocity a body keeps per second.
		/// </summary>
		public void SetDampingFactors(float angularDamping, float linearDamping)
		{
			this.angularDamping = angularDamping;
			this.linearDamping = linearDamping;
		}

		/// <summary>
		/// A body may sleep once both velocities stay below these for the given seconds.
		/// </summary>
		public void SetInactivityThreshold(float angularVelocity, float linearVelocity, float time)
		{
			inactivityThreshold = (angularVelocity, linearVelocity);
			inactivityTime = time;
			foreach (RigidBody body in bodies)
				ApplyInactivity(body);
		}

		public void AddBody(RigidBody body)
		{
			body.AddTo(world);
			ApplyInactivity(body);
			bodies.Add(body);
		}

		public void RemoveBody(RigidBody body)
		{
			if (!bodies.Remove(body))
				return;
			world.Remove(body.Body);
		}

		public void AddConstraint(Constraint constraint)
		{
			constraint.AddTo(world);
		}

		public void RemoveConstraint(Constraint constraint)
		{
			world.Remove(constraint.Jitter2Constraint);
		}

		public void Step(float timestep, bool multithread)
		{
			float linear = 1 - MathF.Pow(linearDamping, timestep);
			float angular = 1 - MathF.Pow(angularDamping, timestep);
			foreach (RigidBody body in bodies)
				body.Body.Damping = (linear, angular);
			world.Step(timestep, multithread);
		}

		private void ApplyInactivity(RigidBody body)
		{
			if (inactivityThreshold == null)
				return;
			body.Body.DeactivationThreshold = inactivityThreshold.Value;
			body.Body.DeactivationTime = TimeSpan.FromSeconds(inactivityTime);
		}
	}
}
