using System.Reflection;
using Android.Views;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.InputSystem.Interfaces;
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
			Assert.Equal(new Point(0.5f, 0.5f), touch.GetActiveTouch(3).Position);
			Assert.Equal(InputState.NotPressed, keyboard.GetState(KeyboardButton.B));

			// Let go, so that no key or finger stays held in the tests after this one.
			host.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.A));
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Up, 0,
				new[] { 3 }, new[] { 640f }, new[] { 360f }));
			HostSteps.WaitFor(() => keyboard.GetState(KeyboardButton.A) == InputState.NotPressed && touch.GetState(3) == InputState.NotPressed);
			host.Stop();
		}

		[Fact]
		public void KeysOfAGamepadReachTheGamepadAndTheDpadCentreIsTheKeyboardsSecondaryEnter()
		{
			var host = new HostSteps();
			BaseKeyboard keyboard = Input.Keyboard;
			BaseGamePad gamePad = Input.GamePad;
			host.CreateSurface(delegate { });

			host.Activity.DispatchKeyEvent(new KeyEvent(InputDevice.Gamepad, KeyEventActions.Down, Keycode.ButtonR1, MetaKeyStates.None));
			host.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.DpadCenter));
			HostSteps.WaitFor(() => gamePad.GetState(GamePadButton.GamePadRightShoulder) != InputState.NotPressed &&
				keyboard.GetState(KeyboardButton.SecondaryEnter) != InputState.NotPressed);
			Assert.Equal(InputState.NotPressed, keyboard.GetState((int)Keycode.ButtonR1));

			host.Activity.DispatchKeyEvent(new KeyEvent(InputDevice.Gamepad, KeyEventActions.Up, Keycode.ButtonR1, MetaKeyStates.None));
			host.Activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.DpadCenter));
			HostSteps.WaitFor(() => gamePad.GetState(GamePadButton.GamePadRightShoulder) == InputState.NotPressed &&
				keyboard.GetState(KeyboardButton.SecondaryEnter) == InputState.NotPressed);
			host.Stop();
		}

		[Fact]
		public void AGamepadButtonOutsideThePadsActivationButtonsLeavesTheActiveDevice()
		{
			var host = new HostSteps();
			BaseTouch touch = Input.Touch;
			BaseGamePad gamePad = Input.GamePad;
			Input.AddButton(1000, GamePadButton.GamePadA, InputState.Pressed);
			int frames = 0;
			host.CreateSurface(delegate { frames++; });

			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Down, 0,
				new[] { 0 }, new[] { 640f }, new[] { 360f }));
			HostSteps.WaitFor(() => Input.ActiveDevice == DeviceType.Touch);
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Up, 0,
				new[] { 0 }, new[] { 640f }, new[] { 360f }));
			HostSteps.WaitFor(() => touch.GetState(0) == InputState.NotPressed);
			host.Activity.DispatchKeyEvent(new KeyEvent(InputDevice.Gamepad, KeyEventActions.Down, Keycode.ButtonR1, MetaKeyStates.None));
			HostSteps.WaitFor(() => gamePad.GetState(GamePadButton.GamePadRightShoulder) != InputState.NotPressed);
			int seen = frames;
			HostSteps.WaitFor(() => frames > seen + 2);
			Assert.Equal(DeviceType.Touch, Input.ActiveDevice);

			host.Activity.DispatchKeyEvent(new KeyEvent(InputDevice.Gamepad, KeyEventActions.Up, Keycode.ButtonR1, MetaKeyStates.None));
			HostSteps.WaitFor(() => gamePad.GetState(GamePadButton.GamePadRightShoulder) == InputState.NotPressed);
			Input.RemoveButton(1000, GamePadButton.GamePadA, InputState.Pressed, 0);
			host.Stop();
		}

		[Fact]
		public void AFingerHeldAndMovedStaysOneTouchThatFollowsItUntilItLifts()
		{
			var host = new HostSteps();
			BaseTouch touch = Input.Touch;
			host.CreateSurface(delegate { });

			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Down, 0,
				new[] { 0 }, new[] { 640f }, new[] { 360f }));
			HostSteps.WaitFor(() => touch.GetActiveTouch(0) != null);
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Move, 0,
				new[] { 0 }, new[] { 768f }, new[] { 520f }));
			HostSteps.WaitFor(() => touch.GetActiveTouch(0).Position != new Point(0.5f, 0.5f));
			TouchData held = touch.GetActiveTouch(0);
			Assert.Equal(new Point(0.6f, 0.625f), held.Position);
			Assert.Equal(InputState.IsPressed, held.InputState);

			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Up, 0,
				new[] { 0 }, new[] { 768f }, new[] { 520f }));
			HostSteps.WaitFor(() => touch.GetState(0) != InputState.IsPressed);
			host.Stop();
		}

		[Fact]
		public void OneStepOfTheScrollWheelIsReportedInOneFrameOnly()
		{
			var host = new HostSteps();
			BaseMouse mouse = Input.Mouse;
			PropertyInfo total = typeof(BaseMouse).GetProperty(nameof(BaseMouse.TotalScrollWheelData));
			int frames = 0;
			float scrolled = 0;
			host.CreateSurface(delegate
			{
				frames++;
				// One step of the wheel, added to the total as the mouse's motion handler does.
				if (frames == 3)
					total.SetValue(mouse, mouse.TotalScrollWheelData + 1f);
				else if (frames > 3)
					scrolled += mouse.ScrollWheelDelta;
			});
			HostSteps.WaitFor(() => frames > 8);
			host.Stop();
			Assert.Equal(1f, scrolled);
		}

		[Fact]
		public void ATriggerCommandReadsTheGenericTriggerItIsBoundTo()
		{
			var host = new HostSteps();
			Input.AttachToTrigger(3, new HalfTrigger());
			Input.AddTrigger(1001, 3);
			int frames = 0;
			host.CreateSurface(delegate { frames++; });
			HostSteps.WaitFor(() => frames > 2);
			host.Stop();
			Input.AttachToTrigger(3, null);
			Assert.Equal(0.5f, Input.GetTrigger(1001));
		}

		private class HalfTrigger : ITrigger
		{
			public float Value { get { return 0.5f; } }
		}
	}
}
