using Android.Views;
using Delta.InputSystem;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.UserInterface
{
	[Collection("Engine")]
	public class ButtonTests
	{
		private int frames;

		[Fact]
		public void TouchInsideTheButtonPressesAndReleasesItAndTouchOutsideDoesNot()
		{
			var host = new HostSteps();
			var root = new Panel
			{
				HorizontalAlignment = HorizontalAlignmentType.Strech,
				VerticalAlignment = VerticalAlignmentType.Strech,
				HandleInput = true
			};
			// Centered in the 1280 x 720 screen: (0.4, 0.45) to (0.6, 0.55) in quadratic space,
			// which is the pixel rectangle (512, 288) to (768, 352).
			var button = new Button
			{
				HorizontalAlignment = HorizontalAlignmentType.Center,
				VerticalAlignment = VerticalAlignmentType.Center,
				Size = new Size(0.2f, 0.1f)
			};
			root.Add(button);
			int downs = 0;
			int releases = 0;
			button.Down += delegate { downs++; };
			button.Released += delegate { releases++; };
			host.CreateSurface(delegate
			{
				root.Update();
				frames++;
			});
			// The root takes over the input commands in its first update, so the touches start
			// once that has happened.
			HostSteps.WaitFor(() => frames > 2);

			Tap(host, 700, 330);
			HostSteps.WaitFor(() => releases == 1);
			Assert.Equal(1, downs);

			Tap(host, 200, 330);
			Tap(host, 700, 500);
			host.Stop();
			Assert.Equal(1, downs);
			Assert.Equal(1, releases);
		}

		private void Tap(HostSteps host, float x, float y)
		{
			Touch(host, MotionEventActions.Down, x, y);
			Touch(host, MotionEventActions.Up, x, y);
		}

		/// <summary>
		/// Hands the touch to the activity and lets a few frames pass, so the press and the release
		/// reach the controls in frames of their own.
		/// </summary>
		private void Touch(HostSteps host, MotionEventActions action, float x, float y)
		{
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 1 },
				new[] { x }, new[] { y }));
			int frame = frames;
			HostSteps.WaitFor(() => frames > frame + 2);
		}
	}
}
