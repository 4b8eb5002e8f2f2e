namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService
{
    using System.ServiceModel;
    using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

    /// <summary>
    /// The events-and-states service as the server SDK (189) reaches it.
    /// </summary>
    [ServiceContract]
    public interface IEventsAndStatesForSdk : IEventsAndStates
    {
    }
}
