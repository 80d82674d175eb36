using Android.Views;
using Delta.InputSystem;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.UserInterface
{
	[Collection("Engine")]
	public class SceneInputTests
	{
		private int frames;

		[Fact]
		public void TapOnTheScreenClicksTheButtonOfTheOpenSceneUnderItOnly()
		{
			var host = new HostSteps();
			var scene = new UIScene("<ClickScene>");
			// (0.4, 0.4) to (0.6, 0.6) in quadratic space, around the middle of the 1280 x 720 screen;
			// a design without materials, as the test content has no shaders to draw them.
			var button = new Button
			{
				LocalArea = Rectangle.FromCenter(0.5f, 0.5f, 0.2f, 0.2f),
				Design = new TextControlDesign()
			};
			scene.Add(button);
			int clicks = 0;
			button.Clicked += delegate(BaseUIElement sender, Command command)
			{
				clicks++;
				command.IsHandled = true;
			};
			scene.Open();
			host.CreateSurface(delegate { frames++; });
			HostSteps.WaitFor(() => frames > 2);

			Tap(host, 640, 360);
			HostSteps.WaitFor(() => clicks == 1);
			Tap(host, 200, 360);
			host.Stop();
			scene.Close();
			Assert.Equal(1, clicks);
		}

		/// <summary>
		/// Hands a press and a release to the activity, each followed by a few frames of its own.
		/// </summary>
		private void Tap(HostSteps host, float x, float y)
		{
			foreach (MotionEventActions action in new[] { MotionEventActions.Down, MotionEventActions.Up })
			{
				host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 1 },
					new[] { x }, new[] { y }));
				int frame = frames;
				HostSteps.WaitFor(() => frames > frame + 2);
			}
		}
	}
}
