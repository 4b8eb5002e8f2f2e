namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// An event that reports a device state going from one value to another.
    /// </summary>
    public interface IStateChangedEvent : IEvent
    {
        object OldState { get; }

        object NewState { get; }
    }
}
