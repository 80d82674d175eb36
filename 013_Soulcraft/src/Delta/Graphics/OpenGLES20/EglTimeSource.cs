/*
 * Measures game time with the EGL system-time counter and uses a stopwatch source on other
 * threads. The constructor samples the frequency and a startup tick count, so both extension
 * fields must be loaded first. Update turns ticks since startup into whole seconds, milliseconds
 * and the delta since the previous call, and also advances the fallback source.
 */
using System.Threading;
using Delta.Utilities.Helpers;

namespace Delta.Graphics.OpenGLES20
{
    public class EglTimeSource : BaseTimeSource
    {
        private ulong elapsedTicksAtStartup;
        private ulong frequency;
        private ulong lastTicks;

        private Thread eglThread;
        private StopwatchTimeSource fallbackTimeSource;

        public EglTimeSource()
        {
            frequency = EGLExtensions.GetSystemTimeFrequencyNV.Invoke();
            elapsedTicksAtStartup = EGLExtensions.GetSystemTimeNV.Invoke();

            lastTicks = 0;

            eglThread = Thread.CurrentThread;
            fallbackTimeSource = new StopwatchTimeSource();
        }

        #region TimeSource Members

        public override float Update()
        {
            // A zero frequency means the counter is unusable; returning here also avoids dividing
            // by zero below.
            if (frequency == 0)
                return 0.0f;

            LastSeconds = ElapsedSeconds;
            LastMilliseconds = ElapsedMilliseconds;

            var totalTicks = EGLExtensions.GetSystemTimeNV.Invoke() - elapsedTicksAtStartup;
            ElapsedSeconds = (int)(totalTicks / frequency);
            // Multiplying before dividing keeps sub-second precision: 1500 ticks at 1000 per
            // second give 1500 ms, not 1000.
            ElapsedMilliseconds = (long)(totalTicks * 1000 / frequency);

            var elapsedTicks = totalTicks - lastTicks;
            var elapsedSeconds = (float)elapsedTicks / (float)frequency;
            lastTicks = totalTicks;

            // also update stopwatch time source
            fallbackTimeSource.Update();

            return elapsedSeconds;
        }

        public override float GetExactTotalTimeInSecondsToday()
        {
            // EGL is queried only on the thread that built this source.
            if (Thread.CurrentThread == eglThread)
            {
                var totalTicks = EGLExtensions.GetSystemTimeNV.Invoke() - elapsedTicksAtStartup;
                return (float)totalTicks / frequency;
            }

            return fallbackTimeSource.GetExactTotalTimeInSecondsToday();
        }

        #endregion
    }
}
