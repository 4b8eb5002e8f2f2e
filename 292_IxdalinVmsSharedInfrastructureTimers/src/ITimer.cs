using System;

namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// A timer that raises <see cref="Tick"/> every <see cref="Interval"/> milliseconds between
    /// <see cref="Start"/> and <see cref="Stop"/> (the sequences' dwell timer).
    /// </summary>
    public interface ITimer : IDisposable
    {
        event EventHandler Tick;

        int Interval { get; set; }

        void Start();

        void Stop();
    }
}
