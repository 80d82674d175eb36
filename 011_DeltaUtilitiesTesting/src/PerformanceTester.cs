using System;
using System.Diagnostics;

namespace Delta.Utilities.Testing
{
	/// <summary>
	/// Tester for api/code walkthoughs and profiling performance.
	/// NOT to be used as a unit-test tool!
	/// </summary>
	public class PerformanceTester
	{
		public delegate void ProfileDelegate();

		/// <summary>
		/// Totals are static and shared by every caller until ShowTotalProfileRuns clears them.
		/// </summary>
		static int numberOfProfileRuns;
		static int totalProfileRunsMs;
		/// <summary>
		/// This method can also be used directly, you don't have to call any wrapper methods.
		/// It will run once more for initialization before the timed loop.
		/// </summary>
		/// <param name="iterations">Number of iterations the test </param>
		public static int Profile(int iterations, ProfileDelegate testDelegate)
		{
			// initially run test method to make sure everything is set up before get to the profiling (could make the first run much longer, especially if new)
			testDelegate();
			// The warm-up call above is left out of the timing, so the delegate runs iterations +
			// 1 times in all.
			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
			for (int i = 0; i < iterations; ++i)
			{
				// run test method
				testDelegate();
			}
			stopWatch.Stop();

			numberOfProfileRuns++;
			// Millisecond time is cut down to int, and the total can overflow after very long
			// runs.
			totalProfileRunsMs += (int)stopWatch.ElapsedMilliseconds;

			return (int)stopWatch.ElapsedMilliseconds;
		}

		#region Common profilers
		/// <summary>
		/// Simply wrapper function calling "Profiler", running it with "10 million" iterations,
		/// and writing the result to output log.
		/// </summary>
		public static void Profile10MilionTimes(string profileTestName, ProfileDelegate testDelegate)
		{
			// Ten million runs of even a cheap delegate can take seconds on a device.
			const int ITERATIONS = 10000000;
			int profileResult = PerformanceTester.Profile(ITERATIONS, testDelegate);

			Console.WriteLine(profileResult + "ms for " + profileTestName + " (10 million calls)");
		}

		/// <summary>
		/// Simply wrapper function calling "Profiler", running it with "One million" iterations,
		/// and writing the result to output log.
		/// </summary>
		public static void Profile1MilionTimes(string profileTestName, ProfileDelegate testDelegate)
		{
			const int ITERATIONS = 1000000; // equal to 1.0 million / 1 mil
			int profileResult = PerformanceTester.Profile(ITERATIONS, testDelegate);

            Console.WriteLine(profileResult + "ms for " + profileTestName + " (1 million calls)");
		}

		/// <summary>
		/// Shows the total number of profiles runs and also the total time consumed for all these.
		/// Can be useful for a summary of the total consumption of all your profile runs (on both platforms),
		/// and also calculate the average of performance over the data collected.
		/// </summary>
		public static void ShowTotalProfileRuns()
		{
			// Multiplying by 10 before the integer division and then dividing by 10.0 keeps one
			// decimal place: 25 ms over 2 runs gives 250 / 2 = 125, and 125 / 10.0 = 12.5 ms. With
			// no runs it shows 0.
			Console.WriteLine("In total " + numberOfProfileRuns + " Tests were executed. Total time=" + totalProfileRunsMs + "ms, Average time=" + (numberOfProfileRuns > 0 ? ((totalProfileRunsMs * 10) / numberOfProfileRuns) / 10.000f : 0f) + "ms.");

			// reset
			numberOfProfileRuns = 0;
			// Resetting after printing makes each call report only the runs since the previous
			// summary.
			totalProfileRunsMs = 0;
		}
		#endregion // Common profilers

	}
}
