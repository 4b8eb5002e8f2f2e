namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors
{
    /// <summary>
    /// An event type a device type can raise: its id and the name of the member the configuration
    /// repository (and the logbook) knows it by.
    /// </summary>
    public interface IEventTypeDesc
    {
        string EventTypeId { get; }

        string ObjectRepositoryMemberName { get; }
    }

    /// <summary>
    /// A peak (signal) event type: it happens at a point in time and has no state.
    /// </summary>
    public interface IPeakEventTypeDesc : IEventTypeDesc
    {
    }
}
