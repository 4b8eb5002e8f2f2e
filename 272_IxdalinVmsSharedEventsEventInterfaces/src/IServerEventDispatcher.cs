namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// Lets remote clients register a sink to receive the server's events.
    /// </summary>
    public interface IServerEventDispatcher
    {
        void RegisterClient(IRemotingEventSink eventSink);
    }
}
