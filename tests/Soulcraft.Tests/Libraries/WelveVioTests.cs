using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio;
using WelveVio.Geometry;
using WelveVio.Geometry.Primitives;
using WelveVio.Physics;
using Xunit;

namespace Soulcraft.Tests.Libraries
{
	public class WelveVioTests
	{
		[Fact]
		public void RayHitsABoxAheadOfItOrAroundItsStartButNotOneBehindOrBeside()
		{
			Ray ray = new Ray(Vector.Zero, Vector.UnitX);
			Assert.True(Intersection.RayBoxIntersection(ray, new Vector(4, -1, -1), new Vector(6, 1, 1)));
			Assert.True(Intersection.RayBoxIntersection(ray, new Vector(-1, -1, -1), new Vector(1, 1, 1)));
			Assert.False(Intersection.RayBoxIntersection(ray, new Vector(-6, -1, -1), new Vector(-4, 1, 1)));
			Assert.False(Intersection.RayBoxIntersection(ray, new Vector(4, 2, -1), new Vector(6, 3, 1)));
		}

		[Fact]
		public void MovingSphereStopsJustBeforeTheSphereInItsWayAndPassesOneBeside()
		{
			PhysicSystem<string> system = new PhysicSystem<string>();
			Body<string> obstacle = new Body<string>(new Sphere(new Vector(3, 0, 0), 1));
			Body<string> ball = new Body<string>(new Sphere(Vector.Zero, 1));
			system.AddBody(obstacle);
			system.AddBody(ball);
			// The move to x = 4 runs into the obstacle, whose surface the ball touches at x = 1.
			ball.Position = new Vector(4, 0, 0);
			system.Tick(0.1f);
			Assert.InRange(ball.Position.X, 0.99f, 1f);
			Assert.Equal(new Vector(3, 0, 0), obstacle.Position);
			ball.Position = new Vector(ball.Position.X, 5, 0);
			system.Tick(0.1f);
			Assert.Equal(5, ball.Position.Y);
		}
	}
}
