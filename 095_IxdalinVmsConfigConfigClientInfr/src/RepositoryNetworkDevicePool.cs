/*
 * Presents the broker's network devices as one lazy sequence, queried again on each enumeration.
 * It yields every INetworkDevice first, then the address mapper of every
 * IAdditionalNetworkAddressDevice, so secondary addresses take part in duplicate checks.
 */
using System.Collections.Generic;
using ObjectRepository;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class RepositoryNetworkDevicePool : INetworkDevicePool
    {
        private readonly IObjectBroker broker;

        public RepositoryNetworkDevicePool(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public IEnumerable<INetworkDevice> Devices
        {
            get
            {
                foreach (INetworkDevice networkDevice in broker[typeof(INetworkDevice)])
                {
                    yield return networkDevice;
                }

                // The mappers are yielded as devices themselves, so an issue names the mapper
                // rather than its owning device.
                foreach (IAdditionalNetworkAddressDevice deviceWithAdditionalAddressMapper in broker[typeof(IAdditionalNetworkAddressDevice)])
                {
                    yield return deviceWithAdditionalAddressMapper.AddressMapper;
                }
            }
        }
    }
}
