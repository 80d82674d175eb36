// Stands in for the Android host: android.util, with the log written to standard output.
using System;

namespace Android.Util
{
	/// <summary>
	/// Android's log. Each entry is one line on standard output, as logcat prints it:
	/// level letter, tag and message.
	/// </summary>
	public static class Log
	{
		private static readonly object writeLock = new object();

		private static int Write(char level, string tag, string msg)
		{
			lock (writeLock)
				Console.Out.WriteLine(level + "/" + tag + ": " + msg);
			return 0;
		}

		public static int Info(string tag, string msg) { return Write('I', tag, msg); }

		public static int Warn(string tag, string msg) { return Write('W', tag, msg); }

		public static int Error(string tag, string msg) { return Write('E', tag, msg); }
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Xdpi { get; set; }
		public float Ydpi { get; set; }
	}
}
