/*
 * Formats numbers and durations for display and supplies win-streak scaling factors.
 */
namespace Soulcraft.Helpers
{
	public class ValueHelper
	{
		public const int WinningStreakCount = 40;

		/// <summary>
		/// Keeps at most maxThousandBlocks * 3 - 1 digits, cutting whole groups of three and adding
		/// a suffix: 1234567 with 2 blocks has 2 digits too many, so it loses one group and becomes
		/// "1234 K".
		/// </summary>
		public static string GetValue(long value, int maxThousandBlocks)
		{
			var valueString = value.ToString();
			var length = valueString.Length;

			var maxLength = maxThousandBlocks * 3 - 1;
			var diff = length - maxLength;

			if (diff > 0)
			{
				var thousandBlock = (diff - 1) / 3 + 1;
				return valueString.Substring(0, length - thousandBlock * 3) + SuffixStrings[thousandBlock - 1];
			}

			return value.ToString();
		}

		private static readonly string[] SuffixStrings = { " K", " M", " G", " T", " P", " E", " Z", " Y" };

	    private static float[] winningStreakScaler;

	    public static float[] WinningStreakScaler
	    {
	        get
	        {
	            if (winningStreakScaler == null)
	            {
	                // Built once on first use; its 40 entries match WinningStreakCount.
	                winningStreakScaler = new[]
	                {
	                    0.15f, 0.275f, 0.375f, 0.45f, 0.50f, 0.525f, 0.55f, 0.575f, 0.600f, 0.625f, 0.650f, 0.675f, 0.70f,
	                    0.725f, 0.75f,
	                    0.76f, 0.77f, 0.78f, 0.79f, 0.8f, 0.81f, 0.82f, 0.83f, 0.84f, 0.85f, 0.86f, 0.87f, 0.88f, 0.89f,
	                    0.9f, 0.91f, 0.92f, 0.93f, 0.94f,
	                    0.95f, 0.96f, 0.97f, 0.98f, 0.99f, 1
	                };
	            }
	            return winningStreakScaler;
	        }
	    }

	    public static float GetWinningStreakScalerValue(int winningStreakCount)
	    {
	        // Streaks of 40 or more use the last factor, 1.
	        if (winningStreakCount >= WinningStreakCount)
	            winningStreakCount = WinningStreakCount - 1;
	        return WinningStreakScaler[winningStreakCount];
	    }

		/// <summary>
		/// When hours are shown, minutes and seconds are padded to two digits: 3725 gives
		/// "1:02:05", 65 gives "1:05", and 5 gives "5".
		/// </summary>
		public static string SecondsToTime(int totalSeconds)
		{
			var seconds = totalSeconds % 60;
			var minutes = totalSeconds / 60 % 60;
			var hours = totalSeconds / 3600;
			if (hours > 0)
			{
				string s = seconds < 10 ? "0" + seconds : seconds.ToString();
				string m = minutes < 10 ? "0" + minutes : minutes.ToString();

				return hours + ":" + m + ":" + s;
			}

			if (minutes > 0)
			{
				string s = seconds < 10 ? "0" + seconds : seconds.ToString();

				return minutes + ":" + s;
			}

			return seconds.ToString();
		}
	}
}
