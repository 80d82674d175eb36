using BralaVan;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Xunit;

namespace Soulcraft.Tests.Rendering
{
	[Collection("Engine")]
	public class CameraTests
	{
		[Fact]
		public void CameraProjectsPointsOntoTheScreenAndBack()
		{
			Screen.CalculateAspectRatio(1280, 720);
			var camera = new LookAtCamera(new Vector(0, -10, 5), Vector.Zero) { IsLocked = true };
			camera.Run();

			// The target lands in the middle of the screen, between the near and the far plane.
			Vector target = Screen.Project(Vector.Zero);
			Assert.Equal(Screen.Area.Center.X, target.X, 4);
			Assert.Equal(Screen.Area.Center.Y, target.Y, 4);
			Assert.InRange(target.Z, 0.0f, 1.0f);

			// A point right of the target (seen from the camera) lands right of the middle, a
			// higher one above it.
			Assert.True(Screen.Project(new Vector(2, 0, 0)).X > target.X);
			Assert.True(Screen.Project(new Vector(0, 0, 2)).Y < target.Y);

			// The ray through the projected point goes back through the point itself.
			var point = new Vector(1.5f, 2, -0.5f);
			Vector projected = Screen.Project(point);
			Ray ray = Screen.GetRayFromScreenPoint(new Point(projected.X, projected.Y));
			Vector toPoint = point - ray.Position;
			float alongRay = Vector.Dot(toPoint, ray.Direction);
			Assert.True(alongRay > 0);
			Assert.Equal(0.0f, (toPoint - ray.Direction * alongRay).Length, 3);

			camera.Dispose();
			Assert.Null(BaseCamera.Current);
		}

		[Fact]
		public void NewestCameraIsCurrentUntilAnotherIsActivated()
		{
			var first = new LookAtCamera(new Vector(0, -5, 0)) { IsLocked = true };
			var second = new LookAtCamera(new Vector(5, 0, 0)) { IsLocked = true };
			Assert.Same(second, BaseCamera.Current);
			Assert.True(first.Activate());
			Assert.False(first.Activate());
			Assert.Same(first, BaseCamera.Current);
			first.Dispose();
			second.Dispose();
		}
	}
}
