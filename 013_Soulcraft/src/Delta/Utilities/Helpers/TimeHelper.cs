/*
 * Gives the current UTC time as whole milliseconds or seconds since the Unix epoch held in
 * Jan1970, truncated, so 1.9 seconds reads as 1.
 */
using System;

namespace Delta.Utilities.Helpers
{
	public class TimeHelper
	{
		public static readonly DateTime Jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long TotalMilliseconds
		{
			get { return (long)(DateTime.UtcNow - Jan1970).TotalMilliseconds; }
		}

		public static long TotalSeconds
		{
			get { return (long)(DateTime.UtcNow - Jan1970).TotalSeconds; }
		}

		public TimeHelper()
		{
		}
	}
}
