// Stands in for the Android host: the part of Android that starts the app's launcher activity, runs its lifecycle, gives it a screen and input, and shows its log.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;

namespace AndroidHost
{
	/// <summary>
	/// Plays Android's part for the game on a console. It starts the activity that the Soulcraft
	/// assembly declares as main launcher, runs OnCreate, OnStart and OnResume, gives its game view
	/// a surface, turns typed lines into touch and key events, and ends with OnPause, the surface
	/// going away and OnDestroy. The whole command line reaches the program, as on any system.
	/// Lines it reads:
	///   tap X Y      a finger down and up at pixel X, Y (beside a held finger, a second finger)
	///   down X Y     a finger down at pixel X, Y and held
	///   move X Y     the held finger moves to pixel X, Y
	///   up           the held finger lifts
	///   key NAME     a key down and up, NAME being an Android key code such as Back, Enter or
	///                DpadCenter; gamepad buttons (ButtonA, ButtonR1...) come from a gamepad
	///   keydown NAME a key down and held
	///   keyup NAME   the held key up
	///   text STRING  the keys that type STRING into the open text field
	///   quit         ends the app
	/// Option: --size WIDTHxHEIGHT, the screen in pixels (1280x720 if not given).
	/// </summary>
	internal static class Program
	{
		private const string Tag = "AndroidHost";
		// As long as a person's press: the menu takes a gamepad button's release only when it
		// comes more than 100 ms after the press.
		private static readonly TimeSpan PressTime = TimeSpan.FromMilliseconds(150);
		private static volatile bool quitRequested;
		private static bool fingerHeld;
		private static float heldX, heldY;
		private static MetaKeyStates metaState;

		private static int Main(string[] args)
		{
			if (!TryReadSize(args, out int width, out int height))
			{
				Console.Error.WriteLine("usage: AndroidHost [--size WIDTHxHEIGHT] [program arguments]");
				return 2;
			}
			Display.ScreenWidth = width;
			Display.ScreenHeight = height;
			// The game's servers, trackers and news are looked for on this machine (stubs/GameServer,
			// stubs/TrackerServer), on the ports the game names.
			Delta.Utilities.Helpers.Networking.Client.ServerAddressOverride = "127.0.0.1";
			Delta.Utilities.Tracker.SimpleTracker.TrackerAddressOverride = "http://127.0.0.1:5080";
			Soulcraft.Helpers.NetworkHelper.SoulcraftNewsHttpUrl = "http://127.0.0.1:5080/news/NewsAndroid.xml";

			Type launcher = FindLauncherActivity(Assembly.Load("Soulcraft"));
			if (launcher == null)
			{
				Console.Out.WriteLine("No launcher activity found: no class in the Soulcraft assembly is an Activity with [Activity(MainLauncher = true)].");
				return 1;
			}

			Log.Info("ActivityManager", "Start proc for activity " + launcher.FullName + ", screen " + width + "x" + height);
			Activity activity = null;
			SurfaceHolder holder = null;
			Run(() =>
			{
				activity = (Activity)Activator.CreateInstance(launcher);
				activity.PerformCreate(null);
				activity.PerformStart();
				activity.PerformResume();
				activity.PerformWindowFocusChanged(true);
				SurfaceView view = FindSurfaceView(activity.ContentView);
				if (view == null)
				{
					Log.Warn(Tag, "The activity shows no surface view; it gets no surface.");
					return;
				}
				holder = (SurfaceHolder)view.Holder;
				holder.Create(width, height);
				holder.Change(Format.Rgba8888, width, height);
			});

			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				quitRequested = true;
			};
			var input = new Thread(() => ReadCommands(activity)) { IsBackground = true, Name = "Input" };
			input.Start();
			Looper.MainLooper.Loop(() => quitRequested || activity.IsFinishing);

			Run(() =>
			{
				activity.PerformWindowFocusChanged(false);
				activity.PerformPause();
				holder?.Destroy();
				activity.PerformStop();
				activity.PerformDestroy();
			});
			Log.Info("ActivityManager", "Process " + launcher.FullName + " has died");
			System.Environment.Exit(0);
			return 0;
		}

		private static bool TryReadSize(string[] args, out int width, out int height)
		{
			width = 1280;
			height = 720;
			int index = Array.FindIndex(args, arg => arg == "--size" || arg.StartsWith("--size="));
			if (index < 0)
				return true;
			string value = args[index].Length > "--size".Length ? args[index].Substring("--size=".Length) :
				index + 1 < args.Length ? args[index + 1] : "";
			string[] parts = value.Split('x');
			return parts.Length == 2 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height) && width > 0 && height > 0;
		}

		/// <summary>
		/// Finds the activity that Android would start from the launcher: an activity class marked
		/// [Activity(MainLauncher = true)]. A class with that mark that is no activity never reaches
		/// a manifest, so it is passed over.
		/// </summary>
		private static Type FindLauncherActivity(Assembly assembly)
		{
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(type => type != null).ToArray();
			}
			return types.Where(type => typeof(Activity).IsAssignableFrom(type) && !type.IsAbstract &&
				type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true).OrderBy(type => type.FullName).FirstOrDefault();
		}

		private static SurfaceView FindSurfaceView(View view)
		{
			if (view == null || view is SurfaceView)
				return (SurfaceView)view;
			return view.Children.Select(FindSurfaceView).FirstOrDefault(found => found != null);
		}

		/// <summary>
		/// Runs one step of the app on the main thread. An exception ends the app, as an uncaught
		/// exception on Android's main thread does.
		/// </summary>
		private static void Run(Action step)
		{
			try
			{
				step();
			}
			catch (Exception e)
			{
				Log.Error("AndroidRuntime", "FATAL EXCEPTION: main\n" + e);
				System.Environment.Exit(1);
			}
		}

		private static void Post(Action step)
		{
			Looper.MainLooper.Post(() => Run(step));
		}

		private static void ReadCommands(Activity activity)
		{
			string line;
			while (!quitRequested && (line = Console.In.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				string rest = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					case "tap":
					case "down":
					case "move":
						string[] position = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						if (position.Length != 2 || !float.TryParse(position[0], out float x) || !float.TryParse(position[1], out float y))
							Log.Warn(Tag, words[0] + " takes X and Y in pixels");
						else if (words[0] == "tap")
							Tap(activity, x, y);
						else if ((words[0] == "down") == fingerHeld)
							Log.Warn(Tag, fingerHeld ? "a finger is held already" : "no finger is held");
						else
							Hold(activity, words[0] == "down" ? MotionEventActions.Down : MotionEventActions.Move, x, y);
						break;
					case "up":
						if (fingerHeld)
							Hold(activity, MotionEventActions.Up, heldX, heldY);
						else
							Log.Warn(Tag, "no finger is held");
						break;
					case "key":
					case "keydown":
					case "keyup":
						if (!Enum.TryParse(rest, true, out Keycode code) || !(Enum.IsDefined(code) || int.TryParse(rest, out _)))
							Log.Warn(Tag, "no key code named " + rest);
						else if (words[0] == "key")
							Press(activity, code);
						else
						{
							Log.Info("InputDispatcher", "Key " + (words[0] == "keydown" ? "down: " : "up: ") + code);
							Send(activity, code, words[0] == "keydown" ? KeyEventActions.Down : KeyEventActions.Up);
						}
						break;
					case "text":
						foreach (char c in rest)
							Type(activity, c);
						break;
					case "quit":
						quitRequested = true;
						break;
					default:
						Log.Warn(Tag, "commands: tap X Y, down X Y, move X Y, up, key NAME, keydown NAME, keyup NAME, text STRING, quit");
						break;
				}
			}
		}

		private static void Tap(Activity activity, float x, float y)
		{
			Log.Info("InputDispatcher", "Touch down and up at " + x + ", " + y);
			if (fingerHeld)
			{
				// Beside the held finger (pointer 0) the tap is a second finger, pointer 1.
				int[] ids = { 0, 1 };
				float[] xs = { heldX, x };
				float[] ys = { heldY, y };
				Post(() => activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.PointerDown, 1, ids, xs, ys)));
				Thread.Sleep(PressTime);
				Post(() => activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.PointerUp, 1, ids, xs, ys)));
				Thread.Sleep(PressTime);
				return;
			}
			Post(() => activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Down, 0, new[] { 0 }, new[] { x }, new[] { y })));
			Thread.Sleep(PressTime);
			Post(() => activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Up, 0, new[] { 0 }, new[] { x }, new[] { y })));
			Thread.Sleep(PressTime);
		}

		/// <summary>
		/// The held finger, pointer 0, goes down, moves or lifts at pixel X, Y.
		/// </summary>
		private static void Hold(Activity activity, MotionEventActions action, float x, float y)
		{
			Log.Info("InputDispatcher", "Touch " + action + " at " + x + ", " + y);
			fingerHeld = action != MotionEventActions.Up;
			heldX = x;
			heldY = y;
			Post(() => activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 0 }, new[] { x }, new[] { y })));
			Thread.Sleep(PressTime);
		}

		private static void Press(Activity activity, Keycode code)
		{
			Log.Info("InputDispatcher", "Key down and up: " + code);
			Send(activity, code, KeyEventActions.Down);
			Thread.Sleep(PressTime);
			Send(activity, code, KeyEventActions.Up);
			Thread.Sleep(PressTime);
		}

		/// <summary>
		/// Sends a key event as Android does: from the gamepad for its buttons, else from the
		/// keyboard, with the shift state of the shift keys held.
		/// </summary>
		private static void Send(Activity activity, Keycode code, KeyEventActions action)
		{
			if (code == Keycode.ShiftLeft || code == Keycode.ShiftRight)
				metaState = action == KeyEventActions.Down ? MetaKeyStates.ShiftOn : MetaKeyStates.None;
			InputDevice device = code >= Keycode.ButtonA && code <= Keycode.ButtonStart ? InputDevice.Gamepad : InputDevice.Keyboard;
			var e = new KeyEvent(device, action, code, metaState);
			Post(() => activity.DispatchKeyEvent(e));
		}

		/// <summary>
		/// Types one character with the keys of the keyboard, as Android's key character map
		/// gives them: the key that types it, pressed while shift is held if it needs shift.
		/// </summary>
		private static void Type(Activity activity, char c)
		{
			foreach (MetaKeyStates meta in new[] { MetaKeyStates.None, MetaKeyStates.ShiftOn })
				foreach (Keycode code in Enum.GetValues<Keycode>())
					if (new KeyEvent(InputDevice.Keyboard, KeyEventActions.Down, code, meta).UnicodeChar == c)
					{
						// Shift is held and let go as a finger does, so that the game sees it
						// let go and pressed again between two capitals.
						if (meta != MetaKeyStates.None)
						{
							Send(activity, Keycode.ShiftLeft, KeyEventActions.Down);
							Thread.Sleep(PressTime);
						}
						Press(activity, code);
						if (meta != MetaKeyStates.None)
						{
							Send(activity, Keycode.ShiftLeft, KeyEventActions.Up);
							Thread.Sleep(PressTime);
						}
						return;
					}
			Log.Warn(Tag, "no key types '" + c + "'");
		}
	}
}
