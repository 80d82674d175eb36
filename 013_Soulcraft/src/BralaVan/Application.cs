using BralaVan.Dynamic;
using Delta.Utilities.Helpers;
using OpenTK.Graphics;

namespace BralaVan
{
	/// <summary>
	/// The running application: Start hands over the delegate the game runs every frame, the
	/// platform implementation (found by the Factory) drives the frames and calls Run for each.
	/// </summary>
	public abstract class Application : DynamicModule
	{
		#region Fields
		protected static bool quit;
		private static IWindow window;
		private static IGraphic graphic;
		private static RunDelegate runDelegate;

		protected bool hasStartedYet;
		#endregion

		#region Properties
		/// <summary>
		/// The platform application, null until Start was called.
		/// </summary>
		public static Application Current { get; private set; }

		public static bool AppHasQuit
		{
			get
			{
				return quit;
			}
		}

		/// <summary>
		/// True from the first frame loop start until Quit.
		/// </summary>
		public static bool IsRunning
		{
			get
			{
				return Current != null && Current.hasStartedYet && !quit;
			}
		}

		/// <summary>
		/// The platform window, created on first access.
		/// </summary>
		public static IWindow Window
		{
			get
			{
				if (window == null)
					window = Factory.Create<IWindow>();
				return window;
			}
		}

		/// <summary>
		/// Name of the project whose content the application uses.
		/// </summary>
		public static string ProjectName
		{
			get
			{
				return typeof(Application).Assembly.GetName().Name;
			}
		}

		/// <summary>
		/// Set by the platform when the graphics context was (re)created; the graphic module then
		/// resets its device state in the next frame.
		/// </summary>
		public static bool NeedDeviceReset { get; set; }

		public static IGraphicsContext GraphicsContext { get; set; }
		#endregion

		#region Constructors
		protected Application()
			: base("Application", null)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Starts the application with the delegate that runs once per frame. A second call while
		/// running only replaces the delegate; after Quit the application starts again.
		/// </summary>
		public static void Start(RunDelegate setRunDelegate)
		{
			runDelegate = setRunDelegate;
			if (IsRunning)
				return;
			if (Current == null)
				Current = Factory.Create<Application>();
			quit = false;
			Factory.Create<Time>();
			if (graphic == null)
				graphic = Factory.Create<IGraphic>();
			Current.StartExecutionLoop();
		}

		/// <summary>
		/// Ends the application; the platform closes its window on the next frame.
		/// </summary>
		public static void Quit()
		{
			quit = true;
		}

		/// <summary>
		/// Reports an error the application cannot go on with and quits.
		/// </summary>
		public static void Error(string message)
		{
			Log.Warning(message, false);
			Quit();
		}

		/// <summary>
		/// Runs one frame: all modules, then the run delegate between preparing and showing the
		/// rendering.
		/// </summary>
		public override void Run()
		{
			Window.HandlePlatformEvents();
			RunModules();
			NeedDeviceReset = false;
			if (graphic != null)
				graphic.PrepareRendering();
			if (runDelegate != null)
				runDelegate();
			if (graphic != null)
				graphic.Show();
		}

		protected abstract void StartExecutionLoop();
		#endregion
	}
}
