using Ixdalin.Vms.Shared.WebServices.Contracts.EventSubmission;

namespace Ixdalin.Vms.Client.OpClient.DurableEventQueue
{
    /// <summary>
    /// The client of a server's event submission service (what the server proxy gives for IEventSubmissionService):
    /// hands the client's events to that server.
    /// </summary>
    public interface IEventSubmissionClient
    {
        void SendEvent(EventData eventData);
    }
}
