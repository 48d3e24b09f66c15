using System;
using System.Diagnostics;

namespace ClosedCAVE.Helper {
    /// <summary>
    /// Provides highly accurate timing calculations based on the performance counter (read through
    /// Stopwatch) and System.Environment.Tick where no high resolution counter exists.
    /// Higher resolutions results in more accurate timing but requires additional hardware support.
    /// </summary>
    /// <remarks>
    /// The QueryPerformanceCounter on Windows systems is already a highly accurate timer having a resolution
    /// around 100 nanoseconds and should not be used for timing in the high nanoseconds range. The additional
    /// main overhead of this class are the multiplications and divisions.
    /// </remarks>
    public class Time {
        /// <summary>
        /// The frequency that this instance operates on (default: the performance counter's, else
        /// Environment.TickCount's). 
        /// </summary>
        private long mFrequency;

        /// <summary>
        /// The number of ticks per millisecond for this instances frequency.
        /// </summary>
        private double mMillisFrequency;

        /// <summary>
        /// Boolean indicating whether milliseconds are supported by this instance.
        /// </summary>
        private bool mMillisSupported;

        /// <summary>
        /// The number of ticks per microsecond for this instances frequency.
        /// </summary>
        private double mMicrosFrequency;

        /// <summary>
        /// Boolean indicating whether microseconds are supported by this instance.
        /// </summary>
        private bool mMicrosSupported;

        /// <summary>
        /// The number of ticks per nanosecond for this instances frequency.
        /// </summary>
        private double mNanosFrequency;

        /// <summary>
        /// Boolean indicating whether nanoseconds are supported by this instance.
        /// </summary>
        private bool mNanosSupported;

        /// <summary>
        /// Boolean indicating whether or not a high resolution timer is available.
        /// </summary>
        private bool mIsHighRes;

        #region Performance counter

        // Stopwatch reads the same performance counter on Windows and the system's monotonic
        // clock elsewhere, where Kernel32 is missing.
        private static int QueryPerformanceCounter(ref long pTicks) {
            pTicks = Stopwatch.GetTimestamp();
            return 1;
        }

        private static int QueryPerformanceFrequency(ref long pFrequency) {
            pFrequency = Stopwatch.Frequency;
            return Stopwatch.IsHighResolution ? 1 : 0;
        }

        #endregion

        /// <summary>
        /// Create instance of a time including its current frequency and related ticks.
        /// </summary>
        public Time() {
            // Falls back to the 1000 Hz TickCount when the counter is missing or already runs at
            // 1000 Hz.
            var success = QueryPerformanceFrequency(ref mFrequency);
            if (success != 0 && mFrequency != 1000L) {
                mIsHighRes = true;
            }
            else {
                mFrequency = 1000L;
                mIsHighRes = false;
            }

            // Each unit counts as supported only when at least one tick falls inside it. At
            // 3,579,545 Hz micros use 3.579545 ticks each, and nanos 0.0036, so they are not
            // supported.
            mMillisFrequency = mFrequency / 1000.0;
            mMillisSupported = mMillisFrequency >= 1;
            mMicrosFrequency = mFrequency / 1000000.0;
            mMicrosSupported = mMicrosFrequency >= 1;
            mNanosFrequency = mFrequency / 1000000000.0;
            mNanosSupported = mNanosFrequency >= 1;
        }

        /// <summary>
        /// Returns number of ticks. Frequency depends on underlying resolution capabilities of the system.
        /// </summary>
        public long ElapsedTicks {
            get {
                if (mIsHighRes) {
                    long ticks = 0;
                    // If the counter call fails, TickCount is returned instead, counted at the
                    // performance-counter frequency, which mixes units.
                    var success = QueryPerformanceCounter(ref ticks);
                    if (success != 0) {
                        return ticks;
                    }
                }

                // TickCount is an int that goes negative after about 24.9 days.
                return Environment.TickCount;
            }
        }

        public long ElapsedSeconds {
            get {
                return ElapsedTicks / mFrequency;
            }
        }

        public long ElapsedMillis {
            get {
                if (mMillisSupported) {
                    return (long)(ElapsedTicks / mMillisFrequency);
                }

                // Used only below 1000 Hz, so the value goes up in steps of whole seconds.
                return ElapsedSeconds * 1000;
            }
        }

        public long ElapsedMicros {
            get {
                if (mMicrosSupported) {
                    return (long)(ElapsedTicks / mMicrosFrequency);
                }

                return ElapsedMillis * 1000;
            }
        }

        public long ElapsedNanos {
            get {
                // Falls back to microseconds times 1000, which is only accurate to the
                // microsecond.
                if (mNanosSupported) {
                    return (long)(ElapsedTicks / mNanosFrequency);
                }

                return ElapsedMicros * 1000;
            }
        }
    }
}
