// Stands in for the Android host: android.view, with the screen and input given by the host program.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum Keycode
	{
		Unknown = 0,
		Home = 3,
		Back = 4,
		Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
		DpadUp = 19,
		DpadDown = 20,
		DpadLeft = 21,
		DpadRight = 22,
		DpadCenter = 23,
		Power = 26,
		A = 29, B = 30, C = 31, D = 32, E = 33, F = 34, G = 35, H = 36, I = 37, J = 38, K = 39, L = 40, M = 41,
		N = 42, O = 43, P = 44, Q = 45, R = 46, S = 47, T = 48, U = 49, V = 50, W = 51, X = 52, Y = 53, Z = 54,
		Comma = 55,
		Period = 56,
		AltLeft = 57,
		AltRight = 58,
		ShiftLeft = 59,
		ShiftRight = 60,
		Tab = 61,
		Space = 62,
		Enter = 66,
		Del = 67,
		Minus = 69,
		LeftBracket = 71,
		RightBracket = 72,
		Backslash = 73,
		Semicolon = 74,
		Slash = 76,
		Plus = 81,
		PageUp = 92,
		PageDown = 93,
		ButtonA = 96,
		ButtonB = 97,
		ButtonC = 98,
		ButtonX = 99,
		ButtonY = 100,
		ButtonZ = 101,
		ButtonL1 = 102,
		ButtonR1 = 103,
		ButtonL2 = 104,
		ButtonR2 = 105,
		ButtonThumbl = 106,
		ButtonThumbr = 107,
		ButtonStart = 108,
		Escape = 111,
		CtrlLeft = 113,
		CtrlRight = 114,
		CapsLock = 115,
		Insert = 124,
		F1 = 131, F2 = 132, F3 = 133, F4 = 134, F5 = 135, F6 = 136, F7 = 137, F8 = 138, F9 = 139, F10 = 140, F11 = 141, F12 = 142,
		NumLock = 143,
		Numpad0 = 144, Numpad1 = 145, Numpad2 = 146, Numpad3 = 147, Numpad4 = 148,
		Numpad5 = 149, Numpad6 = 150, Numpad7 = 151, Numpad8 = 152, Numpad9 = 153,
		NumpadDivide = 154,
		NumpadAdd = 157,
		NumpadComma = 159,
		NumpadEnter = 160,
	}

	[Flags]
	public enum InputSourceType
	{
		Keyboard = 257,
		Gamepad = 1025,
		Touchscreen = 4098,
		Mouse = 8194,
		TouchPad = 1048584,
		Joystick = 16777232,
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		PointerDown = 5,
		PointerUp = 6,
	}

	[Flags]
	public enum MotionEventButtonState
	{
		Primary = 1,
		Secondary = 2,
		Tertiary = 4,
		Back = 8,
		Forward = 16,
	}

	public enum Axis
	{
		X = 0,
		Y = 1,
		Vscroll = 9,
		Z = 11,
		Rz = 14,
		HatX = 15,
		HatY = 16,
		Ltrigger = 17,
		Rtrigger = 18,
		Gas = 22,
		Brake = 23,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	[Flags]
	public enum MetaKeyStates
	{
		None = 0,
		ShiftOn = 1,
	}

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		FillHorizontal = 7,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		FillVertical = 112,
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
	}

	[Flags]
	public enum StatusBarVisibility
	{
		Visible = 0,
		Hidden = 1,
	}

	[Flags]
	public enum SystemUiFlags
	{
		HideNavigation = 2,
		Fullscreen = 4,
		LayoutStable = 256,
		LayoutHideNavigation = 512,
		LayoutFullscreen = 1024,
		Immersive = 2048,
		ImmersiveSticky = 4096,
	}

	public enum WindowFeatures
	{
		NoTitle = 1,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 1024,
	}

	public enum SurfaceType
	{
		Gpu = 2,
	}

	public enum LayoutInDisplayCutoutMode
	{
		Default = 0,
		ShortEdges = 1,
	}

	public enum TextAlignment
	{
		Center = 4,
	}

	/// <summary>
	/// The device an input event comes from.
	/// </summary>
	public sealed class InputDevice : Java.Lang.Object
	{
		internal static readonly InputDevice Keyboard = new InputDevice(InputSourceType.Keyboard);
		internal static readonly InputDevice Touchscreen = new InputDevice(InputSourceType.Touchscreen);
		internal static readonly InputDevice Gamepad = new InputDevice(InputSourceType.Keyboard | InputSourceType.Gamepad | InputSourceType.Joystick);

		private InputDevice(InputSourceType sources)
		{
			Sources = sources;
		}

		public InputSourceType Sources { get; }
	}

	public class InputEvent : Java.Lang.Object
	{
		protected InputEvent(InputDevice device)
		{
			Device = device;
		}

		public InputDevice Device { get; }

		public InputSourceType Source { get { return Device.Sources; } }
	}

	/// <summary>
	/// A key press or release. Made with a key code alone, it comes from the keyboard, as a key
	/// event that Android makes for a virtual keyboard does. Its character is the one the key
	/// types on that keyboard (a US layout) with the meta keys held.
	/// </summary>
	public class KeyEvent : InputEvent
	{
		private const string ShiftedDigits = ")!@#$%^&*(";
		private static readonly Dictionary<Keycode, string> characters = new Dictionary<Keycode, string>
		{
			{ Keycode.Space, "  " }, { Keycode.Comma, ",<" }, { Keycode.Period, ".>" }, { Keycode.Minus, "-_" }, { Keycode.Plus, "++" },
			{ Keycode.Slash, "/?" }, { Keycode.Backslash, "\\|" }, { Keycode.Semicolon, ";:" }, { Keycode.LeftBracket, "[{" },
			{ Keycode.RightBracket, "]}" }, { Keycode.Tab, "\t\t" }, { Keycode.Enter, "\n\n" },
		};

		public KeyEvent(KeyEventActions action, Keycode code)
			: this(InputDevice.Keyboard, action, code, MetaKeyStates.None)
		{
		}

		internal KeyEvent(InputDevice device, KeyEventActions action, Keycode code, MetaKeyStates metaState)
			: base(device)
		{
			Action = action;
			KeyCode = code;
			MetaState = metaState;
		}

		public KeyEventActions Action { get; }

		public Keycode KeyCode { get; }

		public MetaKeyStates MetaState { get; }

		/// <summary>
		/// The character the key types, 0 for a key that types none.
		/// </summary>
		public int UnicodeChar
		{
			get
			{
				bool shift = (MetaState & MetaKeyStates.ShiftOn) != 0;
				if (KeyCode >= Keycode.A && KeyCode <= Keycode.Z)
					return (shift ? 'A' : 'a') + (KeyCode - Keycode.A);
				if (KeyCode >= Keycode.Num0 && KeyCode <= Keycode.Num9)
					return shift ? ShiftedDigits[KeyCode - Keycode.Num0] : '0' + (KeyCode - Keycode.Num0);
				return characters.TryGetValue(KeyCode, out string pair) ? pair[shift ? 1 : 0] : 0;
			}
		}

		public class DispatcherState : Java.Lang.Object
		{
			/// <summary>
			/// Records nothing in this stub, unlike Android, where tracking a key down lets the
			/// matching up event be reported as tracked and a long press be detected.
			/// </summary>
			public void StartTracking(KeyEvent e, Java.Lang.Object target)
			{
			}
		}
	}

	/// <summary>
	/// A touch or pointer movement: the action, the pointer it is about and the position of every
	/// pointer down, in pixels.
	/// </summary>
	public class MotionEvent : InputEvent
	{
		private readonly int[] pointerIds;
		private readonly float[] xs;
		private readonly float[] ys;

		internal MotionEvent(InputDevice device, MotionEventActions action, int actionIndex, int[] pointerIds, float[] xs, float[] ys)
			: base(device)
		{
			ActionMasked = action;
			ActionIndex = actionIndex;
			this.pointerIds = pointerIds;
			this.xs = xs;
			this.ys = ys;
		}

		public MotionEventActions ActionMasked { get; }

		public int ActionIndex { get; }

		public int PointerCount { get { return pointerIds.Length; } }

		/// <summary>
		/// Always 0 in this stub, so no mouse button ever reads as held, unlike Android, which
		/// reports the buttons pressed during the event.
		/// </summary>
		public MotionEventButtonState ButtonState { get { return 0; } }

		public int GetPointerId(int pointerIndex) { return pointerIds[pointerIndex]; }

		public float GetX() { return xs[0]; }

		public float GetX(int pointerIndex) { return xs[pointerIndex]; }

		public float GetY() { return ys[0]; }

		public float GetY(int pointerIndex) { return ys[pointerIndex]; }

		/// <summary>
		/// Only X and Y give a value here, from the first pointer; every other axis, joystick and
		/// trigger ones included, reads 0, where Android reports the axis as the device gives it.
		/// </summary>
		public float GetAxisValue(Axis axis)
		{
			return axis == Axis.X ? xs[0] : axis == Axis.Y ? ys[0] : 0;
		}
	}

	public class View : Java.Lang.Object
	{
		private static readonly KeyEvent.DispatcherState keyDispatcherState = new KeyEvent.DispatcherState();
		private IOnSystemUiVisibilityChangeListener systemUiVisibilityListener;
		private StatusBarVisibility systemUiVisibility;

		public View(Context context)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// There is no screen here to click a view on, so this never fires.
		/// </summary>
		public event EventHandler Click { add { } remove { } }

		public ViewStates Visibility { get; set; }

		public KeyEvent.DispatcherState KeyDispatcherState { get { return keyDispatcherState; } }

		public StatusBarVisibility SystemUiVisibility
		{
			get { return systemUiVisibility; }
			set
			{
				bool changed = systemUiVisibility != value;
				systemUiVisibility = value;
				if (changed && systemUiVisibilityListener != null)
					systemUiVisibilityListener.OnSystemUiVisibilityChange(value);
			}
		}

		/// <summary>
		/// This and the next three calls keep nothing in this stub, unlike Android, where they set
		/// the background, the minimum measured size and the drawing order among siblings.
		/// </summary>
		public void SetBackgroundColor(Color color)
		{
		}

		public void SetMinimumWidth(int minWidth)
		{
		}

		public void SetMinimumHeight(int minHeight)
		{
		}

		public void BringToFront()
		{
		}

		public void SetOnSystemUiVisibilityChangeListener(IOnSystemUiVisibilityChangeListener l)
		{
			systemUiVisibilityListener = l;
		}

		internal virtual IEnumerable<View> Children { get { yield break; } }

		public interface IOnSystemUiVisibilityChangeListener : IJavaObject
		{
			void OnSystemUiVisibilityChange(StatusBarVisibility visibility);
		}
	}

	public class ViewGroup : View
	{
		private readonly List<View> children = new List<View>();

		public ViewGroup(Context context)
			: base(context)
		{
		}

		public void AddView(View child)
		{
			children.Add(child);
		}

		/// <summary>
		/// The layout parameters are dropped here, unlike Android, which attaches them to the child
		/// for its parent's layout.
		/// </summary>
		public void AddView(View child, LayoutParams @params)
		{
			children.Add(child);
		}

		internal override IEnumerable<View> Children { get { return children; } }

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; }
			public int Height { get; }
		}
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public interface ISurfaceHolder : IJavaObject
	{
		Rect SurfaceFrame { get; }
		void AddCallback(ISurfaceHolderCallback callback);
		void SetType(SurfaceType type);
		void SetFixedSize(int width, int height);
		void SetKeepScreenOn(bool screenOn);
	}

	/// <summary>
	/// The surface of a SurfaceView. The host program creates, changes and destroys it, and each
	/// registered callback hears of it, as on a device.
	/// </summary>
	internal sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
	{
		private readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();
		private Rect frame = new Rect(0, 0, 0, 0);

		public Rect SurfaceFrame { get { return frame; } }

		public void AddCallback(ISurfaceHolderCallback callback) { callbacks.Add(callback); }
		public void SetType(SurfaceType type) { }
		/// <summary>
		/// These two do nothing in this stub, unlike Android, where a fixed size sets the surface
		/// buffer's size and keeping the screen on stops it sleeping while the surface shows.
		/// </summary>
		public void SetFixedSize(int width, int height) { }
		public void SetKeepScreenOn(bool screenOn) { }

		internal void Create(int width, int height)
		{
			frame = new Rect(0, 0, width, height);
			foreach (ISurfaceHolderCallback callback in callbacks.ToArray())
				callback.SurfaceCreated(this);
		}

		internal void Change(Format format, int width, int height)
		{
			frame = new Rect(0, 0, width, height);
			foreach (ISurfaceHolderCallback callback in callbacks.ToArray())
				callback.SurfaceChanged(this, format, width, height);
		}

		internal void Destroy()
		{
			foreach (ISurfaceHolderCallback callback in callbacks.ToArray())
				callback.SurfaceDestroyed(this);
		}
	}

	public class SurfaceView : View
	{
		private readonly SurfaceHolder holder = new SurfaceHolder();

		public SurfaceView(Context context)
			: base(context)
		{
		}

		public ISurfaceHolder Holder { get { return holder; } }
	}

	public class WindowManagerLayoutParams : Java.Lang.Object
	{
		public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
	}

	public class Window : Java.Lang.Object
	{
		public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

		public View DecorView { get; } = new View(null);

		/// <summary>
		/// The flags are dropped in this stub, unlike Android, where they change the window's flags
		/// under the mask.
		/// </summary>
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
		}
	}

	/// <summary>
	/// The screen of the device; its size in pixels is the one the host program gives.
	/// </summary>
	public class Display : Java.Lang.Object
	{
		internal static int ScreenWidth = 1280;
		internal static int ScreenHeight = 720;
		/// <summary>
		/// Both densities are always 160 here, where Android reports the screen's measured density.
		/// </summary>
		internal const float Dpi = 160;

		public int Width { get { return ScreenWidth; } }

		public int Height { get { return ScreenHeight; } }

		public void GetRealSize(Point outSize)
		{
			outSize.X = ScreenWidth;
			outSize.Y = ScreenHeight;
		}

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = ScreenWidth;
			outMetrics.HeightPixels = ScreenHeight;
			outMetrics.Xdpi = Dpi;
			outMetrics.Ydpi = Dpi;
		}
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		private static readonly Display display = new Display();

		public Display DefaultDisplay { get { return display; } }
	}
}
