using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.PhysicsEngine;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Xunit;
using static Delta.PhysicsEngine.Physics;

namespace Soulcraft.Tests.Physics
{
	[Collection("Engine")]
	public class PhysicsTests
	{
		public PhysicsTests()
		{
			Clear();
			IsPaused = false;
			Gravity = DefaultGravity;
		}

		/// <summary>
		/// Each frame lasts about 1/60 s, as the time module measures it; gives the seconds run.
		/// </summary>
		private static float RunFrames(int frames)
		{
			Time time = Factory.Create<Time>();
			time.Run();
			float seconds = 0;
			for (int i = 0; i < frames; i++)
			{
				Thread.Sleep(16);
				time.Run();
				Instance.Run();
				seconds += Time.Delta;
			}
			return seconds;
		}

		[Fact]
		public void BodyFallsUnderGravityAndRestsOnABox()
		{
			PhysicsBody ground = CreateBox(new Vector(0, 0, -5), new Vector(10, 10, 10));
			ground.IsStatic = true;
			PhysicsBody ball = CreateSphere(new Vector(0, 0, 3), 0.5f);

			RunFrames(15);
			Assert.True(ball.Position.Z < 3 && ball.LinearVelocity.Z < 0);

			RunFrames(75);
			Assert.InRange(ball.Position.Z, 0.45f, 0.55f);
			Assert.InRange(ball.LinearVelocity.Length, 0, 0.05f);
		}

		[Fact]
		public void BodyRestsOnATriangleMeshLikeTheLevelGround()
		{
			// A mesh the content lacks falls back to a unit box standing on the ground; scaled
			// to 10 and moved down by 10 its top is at 0.
			Matrix matrix = Matrix.CreateScale(10);
			matrix.Translation = new Vector(0, 0, -10);
			PhysicsBody ground = CreateTriangleMesh(new Mesh("PhysicsTestGround"), matrix, true);
			ground.IsStatic = true;
			PhysicsBody ball = CreateSphere(new Vector(2, -3, 3), 0.5f);

			RunFrames(90);
			Assert.InRange(ball.Position.Z, 0.4f, 0.55f);
		}

		[Fact]
		public void PausedSimulationKeepsBodiesWhereTheyAre()
		{
			PhysicsBody ball = CreateSphere(new Vector(0, 0, 3), 0.5f);
			IsPaused = true;

			RunFrames(10);
			Assert.Equal(3, ball.Position.Z);
		}

		[Fact]
		public void ExplosionPushesBodiesInItsRadiusAwayByInverseSquare()
		{
			PhysicsBody near = CreateSphere(new Vector(2, 0, 0), 0.5f);
			near.Mass = 1;
			PhysicsBody far = CreateSphere(new Vector(50, 0, 0), 0.5f);

			// Intensity 20 reaches sqrt(20 / 0.1) = 14.1; at distance 2 the impulse is 20 / 4.
			ApplyExplosion(Vector.Zero, 20);
			Assert.InRange(near.LinearVelocity.X, 4.99f, 5.01f);
			Assert.Equal(Vector.Zero, far.LinearVelocity);
		}

		[Fact]
		public void EnabledWindPushesBodiesUpToItsMaxMassEachFrame()
		{
			Gravity = Vector.Zero;
			WindForceField wind = CreateWindForceField(new Vector(1, 0, 0), 0, 2);
			PhysicsBody light = CreateSphere(new Vector(0, 0, 0), 0.5f);
			light.Mass = 1;
			PhysicsBody heavy = CreateSphere(new Vector(0, 10, 0), 0.5f);
			heavy.Mass = 5;

			RunFrames(5);
			Assert.Equal(Vector.Zero, light.LinearVelocity);

			// Force 1 on mass 1 adds 1 per second, less the damping.
			wind.Enabled = true;
			float seconds = RunFrames(30);
			Assert.InRange(light.LinearVelocity.X, 0.85f * seconds, seconds);
			Assert.Equal(Vector.Zero, heavy.LinearVelocity);
		}

		[Fact]
		public void PointOnPointJointHoldsBodiesAtTheAnchorUntilRemoved()
		{
			Gravity = Vector.Zero;
			PhysicsBody bodyA = CreateBox(new Vector(-1, 0, 0), new Vector(1, 1, 1));
			PhysicsBody bodyB = CreateBox(new Vector(1, 0, 0), new Vector(1, 1, 1));
			PhysicsJoint joint = CreatePointOnPoint(bodyA, bodyB, Vector.Zero);

			// Each body is 1 from the anchor, so joined they stay at most 2 apart.
			bodyA.LinearVelocity = new Vector(0, 0, 2);
			RunFrames(20);
			Assert.InRange(Vector.Distance(bodyA.Position, bodyB.Position), 1.5f, 2.02f);

			joint.Remove();
			bodyA.LinearVelocity = new Vector(0, 0, -2);
			RunFrames(20);
			Assert.InRange(bodyA.LinearVelocity.Z, -2, -1.9f);
			Assert.InRange(bodyA.LinearVelocity.X, -0.01f, 0.01f);
		}
	}
}
