/*
 * Creates DVR network camera finders that read from an object broker; NetworkAddressValidator uses
 * it when no factory is given.
 */
using ObjectRepository;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class DvrNetworkCameraFinderFactory : IDvrNetworkCameraFinderFactory
    {
        public IDvrNetworkCameraFinder Create(IObjectBroker broker)
        {
            return new DvrNetworkCameraFinder(broker);
        }
    }
}
