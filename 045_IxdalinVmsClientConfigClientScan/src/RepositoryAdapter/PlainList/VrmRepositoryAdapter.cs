using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using ObjectRepository;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.PlainList
{
    /// <summary>Adds scanned VRMs. Its wizard's pages are in no file, so nothing commits through it.</summary>
    internal class VrmRepositoryAdapter
    {
        public VrmRepositoryAdapter(IObjectBroker broker, IVrmInitializer vrmInitializer, IFailoverVrmManager failoverVrmManager,
            IMirroredVrmManager mirroredVrmManager, IVrmOptionModifierFactory vrmOptionModifierFactory, INetworkAddressValidatorFactory networkAddressValidatorFactory)
        {
        }
    }
}
