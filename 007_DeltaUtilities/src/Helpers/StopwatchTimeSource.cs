/*
 * Measures time with a stopwatch started at construction. Each Update moves the previous totals
 * into the Last properties, stores new totals and returns the seconds since the previous Update.
 */
using System.Diagnostics;

namespace Delta.Utilities.Helpers
{
    public class StopwatchTimeSource : BaseTimeSource
    {
        private Stopwatch stopwatch;

        private long timerFrequency;

        private long lastTicks;

        #region Public methods

        public StopwatchTimeSource()
        {
            stopwatch = new Stopwatch();
            timerFrequency = Stopwatch.Frequency;
            stopwatch.Start();

            // Baseline for the difference that the first Update returns.
            lastTicks = stopwatch.ElapsedTicks;
        }

        public override float Update()
        {
            //Copy over previous time
            LastSeconds = ElapsedSeconds;
            LastMilliseconds = ElapsedMilliseconds;

            //Capture timing
            long currentTicks = stopwatch.ElapsedTicks;
            // Gives total milliseconds since construction; for example, with a frequency of
            // 10,000,000 and 25,000,000 ticks, this is 2500 ms and ElapsedSeconds is 2.
            ElapsedMilliseconds = currentTicks * 1000 / timerFrequency;
            ElapsedSeconds = (int)(ElapsedMilliseconds / 1000);

            // Computed from raw ticks rather than the truncated milliseconds, so fractions below
            // one millisecond are kept.
            float difference = (float)(currentTicks - lastTicks) / timerFrequency;
            lastTicks = currentTicks;

            return difference;
        }

        public override float GetExactTotalTimeInSecondsToday()
        {
            long currentTicks = stopwatch.ElapsedTicks;
            // Returns seconds since construction with a fractional part, unlike the truncated
            // ElapsedSeconds.
            return (float)currentTicks / (float)timerFrequency;
        }

        #endregion
    }
}
