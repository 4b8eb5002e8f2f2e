/*
 * Tracks how much of a fixed time budget is left, with the clock starting when the object is
 * constructed.
 */
using System;
using System.Diagnostics;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    public class TimeoutHelper
    {
        private readonly TimeSpan timeout;
        private readonly Stopwatch stopwatch;

        public TimeoutHelper(TimeSpan timeout)
        {
            this.timeout = timeout;
            stopwatch = new Stopwatch();
            stopwatch.Start();
        }

        public TimeSpan RemainingTime()
        {
            TimeSpan remaining = this.timeout - stopwatch.Elapsed;

            // Clamped at zero so callers never get a negative span: a 5 s budget read after 7 s
            // gives zero.
            return (remaining <= TimeSpan.Zero)
                   ? TimeSpan.Zero
                   : remaining;
        }

        public TimeSpan OriginalTimeout => timeout;
    }
}
