using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// A timer that raises <see cref="Tick"/> on the UI thread (System.Windows.Forms.Timer) every
    /// <see cref="Interval"/> milliseconds between <see cref="Start"/> and <see cref="Stop"/>.
    /// </summary>
    public class FormsTimer : ITimer
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public event EventHandler Tick
        {
            add { timer.Tick += value; }
            remove { timer.Tick -= value; }
        }

        public int Interval
        {
            get { return timer.Interval; }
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
