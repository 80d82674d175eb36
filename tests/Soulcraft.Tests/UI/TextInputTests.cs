using System;
using System.Collections.Concurrent;
using Android.Views;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.Tests.Engine;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// Text is typed as on a phone: the tap on a text field opens the game's keyboard, and the
	/// keys of the device's keyboard go through the activity to it. The events are handed to the
	/// game on its own frames, as Android hands them to the main thread.
	/// </summary>
	[Collection("Engine")]
	public class TextInputTests
	{
		private readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
		private int frames;

		[Fact]
		public void KeysAndKeyboardTapsAfterATapOnTheLoginFieldGoIntoItWhenEnterIsPressed()
		{
			HostSteps host = MenuSteps.Start(delegate
			{
				while (events.TryDequeue(out Action step))
				{
					step();
				}
				frames++;
			});
			RootScene root = Program.RootScene;
			var login = root.GetUIInstance<LoginPopup>();
			Send(() => root.OpenPopupScene(login));
			var email = login.GetChild<TextBox>("EmailTextbox", true);
			var keyboard = root.GetUIInstance<KeyboardPopup>();
			var keys = keyboard.GetChild<Panel>("KeyboardBlock", true);

			Send(() => Touch(MotionEventActions.Down, email), () => Touch(MotionEventActions.Up, email));
			HostSteps.WaitFor(() => keyboard.Visible && keys.Margin.Top <= 0f);
			// The '@' comes from a tap on the game's own key, the rest from the device's keys.
			Type(Keycode.M, true);
			Type(Keycode.E, false);
			var at = keyboard.GetChild<KeyboardButton>("KeyboardButtonAt", true);
			Send(() => Touch(MotionEventActions.Down, at), () => Touch(MotionEventActions.Up, at));
			foreach (Keycode code in new[] { Keycode.X, Keycode.Period, Keycode.D, Keycode.E })
			{
				Type(code, false);
			}
			Assert.Equal("", email.Text);
			Send(() => Key(KeyEventActions.Down, Keycode.Enter, MetaKeyStates.None), () => Key(KeyEventActions.Up, Keycode.Enter, MetaKeyStates.None));
			HostSteps.WaitFor(() => !keyboard.Visible);
			Send(() => root.ClosePopupScene());
			host.Stop();

			Assert.Equal("Me@x.de", email.Text);
		}

		private void Type(Keycode code, bool shift)
		{
			MetaKeyStates meta = shift ? MetaKeyStates.ShiftOn : MetaKeyStates.None;
			if (shift)
			{
				Send(() => Key(KeyEventActions.Down, Keycode.ShiftLeft, meta));
			}
			Send(() => Key(KeyEventActions.Down, code, meta), () => Key(KeyEventActions.Up, code, meta));
			if (shift)
			{
				Send(() => Key(KeyEventActions.Up, Keycode.ShiftLeft, MetaKeyStates.None));
			}
		}

		/// <summary>
		/// Hands each event to the game on a frame of its own and lets two more frames pass.
		/// </summary>
		private void Send(params Action[] steps)
		{
			foreach (Action step in steps)
			{
				events.Enqueue(step);
				int frame = frames;
				HostSteps.WaitFor(() => frames > frame + 2);
			}
		}

		private static void Key(KeyEventActions action, Keycode code, MetaKeyStates meta)
		{
			Delta.Platforms.MonoDroid.MonoDroidActivity.Current.DispatchKeyEvent(new KeyEvent(InputDevice.Keyboard, action, code, meta));
		}

		private static void Touch(MotionEventActions action, BaseElement element)
		{
			Point centre = element.DrawArea.Center;
			float x = (centre.X - Screen.Area.Left) * Screen.ActualWidth;
			float y = (centre.Y - Screen.Area.Top) * Screen.ActualWidth;
			Delta.Platforms.MonoDroid.MonoDroidActivity.Current.DispatchTouchEvent(
				new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 0 }, new[] { x }, new[] { y }));
		}
	}
}
