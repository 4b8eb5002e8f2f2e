using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService
{
    /// <summary>
    /// Hosts the events-and-states service (its endpoint in 213's app.config) on the server's event manager, whose
    /// devices it sets.
    /// </summary>
    public class EventsAndStatesServiceHost : StartAwareServiceHostMgr<EventsAndStatesServiceImpl>
    {
        public EventsAndStatesServiceHost(IEventManager eventManager)
        {
            EventManager = eventManager;
        }

        internal static IEventManager EventManager { get; private set; }
    }
}
