/*
 * Abstract time source whose subclasses supply Update and the exact seconds elapsed today, with
 * public millisecond and second counters alongside. Both formatting methods reuse one
 * StringBuilder, so each clears it before appending.
 */
using System.Text;

namespace Delta.Utilities.Helpers
{
	public abstract class BaseTimeSource
	{
		public long ElapsedMilliseconds = 0;
		public long LastMilliseconds = 0;

		public int ElapsedSeconds = 0;
		public int LastSeconds = 0;

		readonly StringBuilder stringBuilder = new StringBuilder(80);

		public abstract float Update();

		public abstract float GetExactTotalTimeInSecondsToday();

		/// <summary>
		/// Formats as [mm:]ss.fff, with minutes shown only when nonzero and never wrapped into
		/// hours, e.g. 75.25 gives "01:15.250", 5.5 gives "05.500" and 3700 gives "61:40.000".
		/// </summary>
		public override string ToString()
		{
			float globalTimeInSeconds = GetExactTotalTimeInSecondsToday();

			int minutes = (int)(globalTimeInSeconds / 60);
			int seconds = (int)(globalTimeInSeconds % 60);
			int ms = (int)(globalTimeInSeconds * 1000 % 1000);

			stringBuilder.Length = 0;

			if (minutes > 0)
			{
				stringBuilder.Append(minutes.ToString("00"));
				stringBuilder.Append(':');
			}

			stringBuilder.Append(seconds.ToString("00"));

			stringBuilder.Append('.');
			stringBuilder.Append(ms.ToString("000"));

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Uses the same time format as ToString, then appends the separator and message.
		/// </summary>
		public string ToTimeString(char separator, string message)
		{
			float globalTimeInSeconds = GetExactTotalTimeInSecondsToday();

			int minutes = (int)(globalTimeInSeconds / 60);
			int seconds = (int)(globalTimeInSeconds % 60);
			int ms = (int)(globalTimeInSeconds * 1000 % 1000);

			stringBuilder.Length = 0;

			if (minutes > 0)
			{
				stringBuilder.Append(minutes.ToString("00"));
				stringBuilder.Append(':');
			}

			stringBuilder.Append(seconds.ToString("00"));

			stringBuilder.Append('.');
			stringBuilder.Append(ms.ToString("000"));

			stringBuilder.Append(separator);
			stringBuilder.Append(message);
			try
			{
				return stringBuilder.ToString();
			}
			catch
			{
				return ((globalTimeInSeconds + separator).ToString() + message);
			}

		}
	}
}
