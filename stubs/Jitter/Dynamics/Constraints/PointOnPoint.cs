// Stands in for the Jitter Physics 1 library: keeps one world point of two bodies together, as a Jitter2 ball socket.
using Jitter.LinearMath;

namespace Jitter.Dynamics.Constraints
{
	public class PointOnPoint : Constraint
	{
		private readonly RigidBody body1;
		private readonly RigidBody body2;
		private readonly JVector anchor;

		/// <summary>
		/// The anchor is in world space; both bodies must already be in the world.
		/// </summary>
		public PointOnPoint(RigidBody body1, RigidBody body2, JVector anchor)
		{
			this.body1 = body1;
			this.body2 = body2;
			this.anchor = anchor;
		}

		internal override void AddTo(Jitter2.World world)
		{
			var ballSocket = world.CreateConstraint<Jitter2.Dynamics.Constraints.BallSocket>(body1.Body, body2.Body);
			ballSocket.Initialize(anchor.ToJitter2());
			Jitter2Constraint = ballSocket;
		}
	}
}
