using System;
using System.Diagnostics;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Writes info, warning and error lines to the Android log.
	/// </summary>
	public static class Log
	{
		#region Constants
		private const string DefaultTag = "Delta";
		#endregion

		#region Public
		/// <summary>
		/// Hardware details that graphics modules collect while starting.
		/// </summary>
		public static string ExtraHardwareInfo = "";
		#endregion

		#region Methods
		public static void Info(string message)
		{
			Android.Util.Log.Info(DefaultTag, message);
		}

		public static void Message(string message)
		{
			Android.Util.Log.Info(DefaultTag, message);
		}

		public static void Warning(string message)
		{
			Warning(message, true);
		}

		/// <summary>
		/// With showStackTrace the caller's stack follows the message.
		/// </summary>
		public static void Warning(string message, bool showStackTrace)
		{
			Android.Util.Log.Warn(DefaultTag,
				showStackTrace ? message + Environment.NewLine + new StackTrace(1, true) : message);
		}

		public static void Error(string tag, string message)
		{
			Android.Util.Log.Error(tag, message);
		}

		/// <summary>
		/// Warns that saved data of className came with a version this code cannot read.
		/// </summary>
		public static void WarnInvalidVersion(string className, int version, int supportedVersion)
		{
			Warning("Invalid version " + version + " for " + className + ", supported version is " +
				supportedVersion + ". Data may not load correctly.", false);
		}
		#endregion
	}
}
