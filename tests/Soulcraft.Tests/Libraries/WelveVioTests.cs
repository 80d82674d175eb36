using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio;
using WelveVio.Collision;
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

		[Fact]
		public void MovingSphereIsNotPulledToAnEdgeItWouldReachOnlyPastItsMove()
		{
			PhysicSystem<string> system = new PhysicSystem<string>();
			// An upright edge at x = 2.4, 0.9 beside the ball's path: the ball first touches it with
			// its centre near x = 1.96, past the move to x = 1.5.
			TriangleMesh wall = new TriangleMesh(Vector.Zero);
			wall.CreateMesh(new[] { new Vector(2.4f, 0.9f, -1), new Vector(2.4f, 0.9f, 1), new Vector(5, 0.9f, 0) }, new ushort[] { 0, 1, 2 });
			Body<string> ball = new Body<string>(new Sphere(Vector.Zero, 1));
			system.AddBody(new Body<string>(wall));
			system.AddBody(ball);
			ball.Position = new Vector(1.5f, 0, 0);
			system.Tick(0.1f);
			Assert.Equal(1.5f, ball.Position.X, 3);
		}

		[Fact]
		public void GroundRayHitsTheFloorBelowItsStartNotASlopeAboveIt()
		{
			// The slope rises over the ray's start: straight above it at z = 3.
			TriangleMesh ground = new TriangleMesh(Vector.Zero);
			ground.CreateMesh(new[] { new Vector(-10, -10, 0), new Vector(30, -10, 0), new Vector(-10, 30, 0),
				new Vector(0, -1, 4), new Vector(0, 1, 4), new Vector(2, 0, 0) }, new ushort[] { 0, 1, 2, 3, 4, 5 });
			Vector position, normal;
			Assert.True(CollisionCheck.Intersect(new Ray(new Vector(0.5f, 0, 2), -Vector.UnitZ), ground, out position, out normal));
			Assert.Equal(new Vector(0.5f, 0, 0), position);
		}

		[Fact]
		public void OctreeRayFindsASmallTriangleBesideALargeOne()
		{
			Octree octree = new Octree();
			octree.AddTriangles(new[] { Vector.Zero, new Vector(8, 0, 0), new Vector(0, 8, 0),
				new Vector(6.1f, 6.1f, 0), new Vector(6.3f, 6.1f, 0), new Vector(6.1f, 6.3f, 0) }, new ushort[] { 0, 1, 2, 3, 4, 5 });
			octree.BuildOctree();
			Assert.Contains(1, octree.GetTrianglesIntersectRay(new Ray(new Vector(6.15f, 6.15f, 1), -Vector.UnitZ)));
		}
	}
}
