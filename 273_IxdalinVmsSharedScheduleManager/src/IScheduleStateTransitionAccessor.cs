namespace Ixdalin.Vms.Shared.ScheduleManager
{
    /// <summary>
    /// Gives the transitions of the schedules' states (handed to the client scripts' API, 059); its members are called
    /// by no file.
    /// </summary>
    public interface IScheduleStateTransitionAccessor
    {
    }
}
