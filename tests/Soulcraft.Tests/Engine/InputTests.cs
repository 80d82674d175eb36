using Android.Views;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Devices;
using Delta.Utilities.Datatypes;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class InputTests
	{
		[Fact]
		public void KeyAndTouchEventsOfTheActivityReachInputInTheNextFrame()
		{
			var host = new HostSteps();
			BaseKeyboard keyboard = Input.Keyboard;
			BaseTouch touch = Input.Touch;
			host.CreateSurface(delegate { });

			host.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.A));
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Down, 0,
				new[] { 3 }, new[] { 640f }, new[] { 360f }));
			HostSteps.WaitFor(() => keyboard.GetState(KeyboardButton.A) != InputState.NotPressed && touch.GetActiveTouch(3) != null);
			host.Stop();

			Assert.Equal(new Point(0.5f, 0.5f), touch.GetActiveTouch(3).Position);
			Assert.Equal(InputState.NotPressed, keyboard.GetState(KeyboardButton.B));
		}
	}
}
