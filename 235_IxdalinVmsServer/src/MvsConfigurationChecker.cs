using System;
using System.Linq;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.MobileVideoService;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Tells the services whether a client address is the host of a mobile video service of the
    /// configuration. The configuration keeps no maintenance or disabled state of a mobile video
    /// service, so a service found is always a success.
    /// </summary>
    public class MvsConfigurationChecker : IMvsConfigurationChecker
    {
        private readonly IObjectBroker broker;

        public MvsConfigurationChecker(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public MvsConfigurationCheckResult CheckIfConfigurationContainsMvs(string mvsClientAddress)
        {
            return broker[typeof(MobileVideoServiceDataObject)].Cast<MobileVideoServiceDataObject>()
                .Any(mvs => string.Equals(new DeviceUrl(mvs.LocalUri).Host, mvsClientAddress, StringComparison.OrdinalIgnoreCase))
                ? MvsConfigurationCheckResult.Success
                : MvsConfigurationCheckResult.NotMvsConfiguration;
        }
    }
}
