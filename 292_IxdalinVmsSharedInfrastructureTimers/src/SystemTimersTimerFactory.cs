namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// The <see cref="ITimerFactory"/> of System.Timers timers (<see cref="SystemTimersTimer"/>), which the keyboard's
    /// dome controller is given.
    /// </summary>
    public class SystemTimersTimerFactory : ITimerFactory
    {
    }
}
