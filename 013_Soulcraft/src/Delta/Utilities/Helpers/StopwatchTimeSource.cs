/*
 * Measures game time with a high-resolution Stopwatch started on construction. Each Update moves
 * the current elapsed values into LastSeconds and LastMilliseconds, recomputes the elapsed totals,
 * and returns the seconds since the previous Update.
 */
using System.Diagnostics;
namespace Delta.Utilities.Helpers;
public class StopwatchTimeSource : BaseTimeSource
{
	private readonly Stopwatch stopwatch;
	private readonly long timerFrequency;

	public StopwatchTimeSource()
	{
		stopwatch = new Stopwatch();
		timerFrequency = Stopwatch.Frequency;
		stopwatch.Start();
		lastTicks = stopwatch.ElapsedTicks;
	}

	public override float Update()
	{
		LastSeconds = ElapsedSeconds;
		LastMilliseconds = ElapsedMilliseconds;

		// Calculate elapsed milliseconds.
		long newElapsedTicks = stopwatch.ElapsedTicks;
		// Multiplying before dividing keeps sub-second precision: at a frequency of 10,000,000
		// ticks per second, 25,000,000 ticks gives 2500 ms.
		ElapsedMilliseconds = newElapsedTicks * 1000L / timerFrequency;

		// Update elapsed and total seconds.
		ElapsedSeconds = (int)(ElapsedMilliseconds / 1000);

		// Calculate delta seconds.
		float delta = (newElapsedTicks - lastTicks) / (float)timerFrequency;
		lastTicks = newElapsedTicks;
		return delta;
	}

	private long lastTicks;

	public override float GetExactTotalTimeInSecondsToday()
	{
		long ticks = stopwatch.ElapsedTicks;
		return ticks / (float)timerFrequency;
	}
}
