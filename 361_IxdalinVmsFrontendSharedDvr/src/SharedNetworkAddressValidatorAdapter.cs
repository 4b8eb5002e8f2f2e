using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

namespace Ixdalin.Vms.Frontend.Shared.Dvr.DvrDeviceScanClient
{
    /// <summary>The configuration client's network address validator as the DVR scan client is given it.</summary>
    public class SharedNetworkAddressValidatorAdapter
    {
        public SharedNetworkAddressValidatorAdapter(INetworkAddressValidator networkAddressValidator)
        {
            NetworkAddressValidator = networkAddressValidator;
        }

        public INetworkAddressValidator NetworkAddressValidator { get; private set; }
    }
}
