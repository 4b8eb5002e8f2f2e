/*
 * Runs a cleanup action once, three minutes after a file access is reported, on a thread raised by
 * System.Timers.Timer. The constructor rejects a null action, and Dispose detaches the handler
 * before stopping the timer.
 */
using System;
using System.Threading;
using System.Timers;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache
{
    internal sealed class FileCacheCleanupScheduler : IFileCacheCleanupScheduler, IDisposable
    {
        private static readonly TimeSpan CleanupInterval = TimeSpan.FromMinutes(3);

        private readonly System.Timers.Timer timer;

        private readonly Action cleanupAction;

        public FileCacheCleanupScheduler(Action cleanupAction)
        {
            this.cleanupAction = cleanupAction ?? throw new ArgumentNullException(nameof(cleanupAction));

            // With AutoReset false, each Start yields at most one Elapsed call, so cleanup runs
            // again only after a later access re-arms the timer.
            timer = new System.Timers.Timer
            {
                Interval = CleanupInterval.TotalMilliseconds,
                AutoReset = false
            };

            timer.Elapsed += OnTimerElapsed;
        }

        public void Dispose()
        {
            timer.Elapsed -= OnTimerElapsed;

            timer.Stop();
            timer.Dispose();
        }

        public void NotifyFileAccessed()
        {
            timer.Start();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            cleanupAction();
        }
    }
}
