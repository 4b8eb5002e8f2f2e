using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.VcsServices;
using ObjectRepository;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ConfigActivationService
{
    /// <summary>
    /// Hosts the configuration activation service; its dependencies are static so the service instances the host
    /// creates reach them.
    /// </summary>
    public class ConfigActivationServiceHost : StartAwareServiceHostMgr<ConfigActivationServiceImpl>
    {
        internal static IObjectBroker Broker { get; private set; }

        internal static IVcsDeviceFactory VcsDeviceFactory { get; private set; }

        public ConfigActivationServiceHost(IObjectBroker broker, IVcsDeviceFactory vcsDeviceFactory)
        {
            Broker = broker;
            VcsDeviceFactory = vcsDeviceFactory;
        }
    }
}
