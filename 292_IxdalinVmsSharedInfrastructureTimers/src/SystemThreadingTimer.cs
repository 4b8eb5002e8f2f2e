using System;
using System.Threading;

namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// A thread-pool timer (System.Threading.Timer) that the server modules hold as a field. Created
    /// with only a callback it does not run until <see cref="Change"/> sets a due time.
    /// </summary>
    public class SystemThreadingTimer : IDisposable
    {
        private readonly Timer timer;

        public SystemThreadingTimer(TimerCallback callback)
            : this(callback, null, Timeout.Infinite, Timeout.Infinite)
        {
        }

        public SystemThreadingTimer(TimerCallback callback, object state, int dueTime, int period)
        {
            timer = new Timer(callback, state, dueTime, period);
        }

        /// <summary>
        /// Sets when the callback runs next (milliseconds, Timeout.Infinite stops it) and the
        /// period after that (Timeout.Infinite runs it once).
        /// </summary>
        public bool Change(int dueTime, int period)
        {
            return timer.Change(dueTime, period);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
