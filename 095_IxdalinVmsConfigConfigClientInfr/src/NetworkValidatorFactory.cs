/*
 * Creates a NetworkAddressValidator over an object broker, with a repository-backed device pool
 * and the default DVR camera finder.
 */
using ObjectRepository;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class NetworkValidatorFactory : INetworkAddressValidatorFactory
    {
        public INetworkAddressValidator Create(IObjectBroker broker)
        {
            return new NetworkAddressValidator(broker);
        }
    }
}
