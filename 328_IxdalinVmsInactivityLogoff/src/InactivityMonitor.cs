/*
 * Logs the user off after a period with no input, using one one-shot timer. Each activity reported
 * by the message filter, or passed in through TriggerActivity, pushes the single firing out to a
 * full timeout from that moment. Suspend stops the countdown and Restart starts a fresh one. When
 * the timer fires, the handler gets the logoff if there is one; otherwise the application is
 * restarted.
 */
namespace Ixdalin.Vms.InactivityLogoff
{
    using System;
    using System.Threading;
    using Ixdalin.HostApplication.ApiHost;

    /// <summary>
    /// Logs the user off when no input came for the given number of seconds: the application handles it itself
    /// when it is an <see cref="IInactivityApplicationHandler"/>, else it restarts with a new logon.
    /// </summary>
    public sealed class InactivityMonitor : IDisposable
    {
        private readonly int timeoutSeconds;
        private readonly InactivityMessageFilter filter;
        private readonly IApplication application;
        private readonly IInactivityApplicationHandler handler;
        private readonly Timer timer;
        /// <summary>
        /// Written by Suspend and Restart and read on the timer's thread-pool callback, which is
        /// why OnTimeout checks it again.
        /// </summary>
        private bool suspended;

        public InactivityMonitor(int timeoutSeconds, InactivityMessageFilter filter, IApplication application, IInactivityApplicationHandler handler, bool suspended)
        {
            this.timeoutSeconds = timeoutSeconds;
            this.filter = filter;
            this.application = application;
            this.handler = handler;
            this.suspended = suspended;
            // The timer starts stopped; only TriggerActivity schedules it.
            timer = new Timer(OnTimeout);
            if (filter != null)
            {
                filter.Activity += OnActivity;
            }

            // Starts the first countdown unless the monitor was created suspended; in that case
            // nothing fires until Restart.
            TriggerActivity();
        }

        public void TriggerActivity()
        {
            if (!suspended)
            {
                // A one-shot timer, re-armed on each activity. For example, with 300 seconds and
                // input at second 100, it fires at second 400 and then not again until the next
                // activity.
                timer.Change(TimeSpan.FromSeconds(timeoutSeconds), Timeout.InfiniteTimeSpan);
            }
        }

        public void Suspend()
        {
            suspended = true;
            // Stops the timer, but a callback that has already started can still run, so OnTimeout
            // checks the flag itself.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Restart()
        {
            suspended = false;
            // Counts a full timeout from now, not the time left when the monitor was suspended.
            TriggerActivity();
        }

        public void Dispose()
        {
            if (filter != null)
            {
                filter.Activity -= OnActivity;
            }

            // Unhooks the filter first so that no activity re-arms a disposed timer.
            timer.Dispose();
        }

        private void OnActivity(object sender, EventArgs e)
        {
            TriggerActivity();
        }

        private void OnTimeout(object state)
        {
            // Catches a firing that raced with Suspend.
            if (suspended)
            {
                return;
            }

            if (handler != null)
            {
                handler.LogoffDueToInactivity();
            }
            else
            {
                // Used only when no handler was given.
                application.Restart("Inactivity logoff", true, true);
            }
        }
    }
}
