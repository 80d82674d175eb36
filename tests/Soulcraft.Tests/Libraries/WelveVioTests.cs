using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio.Geometry;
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
	}
}
