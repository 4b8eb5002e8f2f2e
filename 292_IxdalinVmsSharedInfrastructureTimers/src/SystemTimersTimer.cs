/*
 * Adapts System.Timers.Timer to ITimer by forwarding the wrapped timer's Elapsed event as Tick,
 * with this object as the sender.
 */
using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// An <see cref="ITimer"/> on System.Timers.Timer: ticks on the thread pool, for server modules.
    /// </summary>
    public class SystemTimersTimer : ITimer
    {
        private readonly System.Timers.Timer timer = new System.Timers.Timer();
        private EventHandler tick;

        public SystemTimersTimer()
        {
            // Copying the delegate to a local before the null check means that a handler removed
            // on another thread cannot cause a call through null.
            timer.Elapsed += (s, e) => { var h = tick; if (h != null) h(this, EventArgs.Empty); };
        }

        public event EventHandler Tick
        {
            add { tick += value; }
            remove { tick -= value; }
        }

        public int Interval
        {
            // The wrapped Interval is a double in milliseconds; the getter truncates it to int.
            get { return (int)timer.Interval; }
            set { timer.Interval = value; }
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
