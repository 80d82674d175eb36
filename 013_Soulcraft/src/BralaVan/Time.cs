using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Helpers;

namespace BralaVan
{
	/// <summary>
	/// Frame time of the application. The module updates once per frame before every other module,
	/// so all code of one frame sees the same Delta, Milliseconds and Seconds.
	/// </summary>
	[Singleton]
	public class Time : DynamicModule
	{
		#region Fields
		private static BaseTimeSource timeSource = new StopwatchTimeSource();
		private static long lastMilliseconds;
		#endregion

		#region Properties
		/// <summary>
		/// Seconds since the last frame.
		/// </summary>
		public static float Delta { get; private set; }

		/// <summary>
		/// Milliseconds since the application started, as of the current frame.
		/// </summary>
		public static long Milliseconds { get; private set; }

		/// <summary>
		/// Whole seconds since the application started, as of the current frame.
		/// </summary>
		public static int Seconds
		{
			get
			{
				return (int)(Milliseconds / 1000);
			}
		}

		/// <summary>
		/// True in the one frame in which a new second started.
		/// </summary>
		public static bool EverySecond
		{
			get
			{
				return CheckEvery(1.0f);
			}
		}

		/// <summary>
		/// Exact seconds since the application started, read right now rather than at the
		/// start of the frame.
		/// </summary>
		public static float CurrentExactTime
		{
			get
			{
				return timeSource.GetExactTotalTimeInSecondsToday();
			}
		}
		#endregion

		#region Constructors
		public Time()
			: base("Time", typeof(Application))
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// True in the frame in which the given interval in seconds elapsed again, e.g. with 0.5
		/// in the frames that cross 500 ms, 1000 ms, 1500 ms and so on.
		/// </summary>
		public static bool CheckEvery(float seconds)
		{
			long intervalMilliseconds = (long)(seconds * 1000);
			if (intervalMilliseconds <= 0)
				return true;
			return Milliseconds / intervalMilliseconds != lastMilliseconds / intervalMilliseconds;
		}

		/// <summary>
		/// Seconds between the given Milliseconds value and the current frame.
		/// </summary>
		public static float GetDeltaToNow(long milliseconds)
		{
			return (Milliseconds - milliseconds) / 1000.0f;
		}

		public override void Run()
		{
			Delta = timeSource.Update();
			lastMilliseconds = Milliseconds;
			Milliseconds = timeSource.ElapsedMilliseconds;
		}
		#endregion
	}
}
