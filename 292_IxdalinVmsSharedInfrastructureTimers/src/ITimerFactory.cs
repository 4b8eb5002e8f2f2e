namespace Ixdalin.Vms.Shared.Infrastructure.Timers
{
    /// <summary>
    /// Makes timers (the keyboard's dome controller is given one; nothing asks it for a timer yet).
    /// </summary>
    public interface ITimerFactory
    {
    }
}
