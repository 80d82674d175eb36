using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Controller;
using Soulcraft.Helpers;
using Soulcraft.UI.InGame;
using Xunit;

namespace Soulcraft.Tests.UI
{
	[Collection("Engine")]
	public class StickTests
	{
		private static void AssertWalks(Vector expected, ControllerData order)
		{
			// The hero walks along the wanted angle as the units read it.
			Vector walk = AngleHelper.DirectionFromAngle(order.WantedAngle);
			Assert.Equal(expected.X, walk.X, 3);
			Assert.Equal(expected.Y, walk.Y, 3);
			Assert.Equal(1f, order.SpeedFactor, 3);
		}

		[Fact]
		public void TheStickWalksTheHeroTheWayItPointsOnTheScreenHoweverTheCameraIsTurned()
		{
			var stick = new SoulcraftController("", "");
			foreach (float turn in new[] { 0f, 45f, 150f, 270f })
			{
				// The camera looks down and along the ground toward its target: up the screen is
				// away from it, right the screen a quarter turn clockwise seen from above.
				Vector away = new Vector(-MathHelper.Sin(turn), MathHelper.Cos(turn), 0);
				Vector right = new Vector(MathHelper.Cos(turn), MathHelper.Sin(turn), 0);
				Vector cameraForward = away * 6 - new Vector(0, 0, 9);

				// Screen directions have Y growing downward.
				AssertWalks(away, stick.ProcessControlls(1, new Vector(0, -1, 0), cameraForward));
				AssertWalks(right, stick.ProcessControlls(1, new Vector(1, 0, 0), cameraForward));
				AssertWalks(-away, stick.ProcessControlls(1, new Vector(0, 1, 0), cameraForward));
				AssertWalks(-right, stick.ProcessControlls(1, new Vector(-1, 0, 0), cameraForward));
			}
		}
	}
}
