using System.Linq;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Dvr;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Checks the network address entered for a DVR: its form, and whether a configured device (other than the DVR
    /// being edited, null when one is added) already uses it.
    /// </summary>
    public class DvrValidator
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly DvrServerDeviceDataObject dvr;

        public DvrValidator(INetworkAddressValidator networkAddressValidator, DvrServerDeviceDataObject dvr)
        {
            this.networkAddressValidator = networkAddressValidator;
            this.dvr = dvr;
        }

        /// <summary>The name of the device the last <see cref="NetworkAddressAlreadyExists"/> found.</summary>
        public string NameOfConflictingDevice { get; private set; }

        public bool IsNetworkAddressValid(string networkAddress)
        {
            return networkAddressValidator.IsValid(networkAddress, AllowedNetworkAddressesEnum.Ipv4WithoutSubnetMaskAndHostname);
        }

        public bool NetworkAddressAlreadyExists(string networkAddress)
        {
            var issue = networkAddressValidator.Validate(networkAddress, AddressTypes.DvrServer, cause => cause == ValidationIssue.IssueCause.UsedByDevice)
                .FirstOrDefault(found => found.IsError && found.Device != dvr);
            NameOfConflictingDevice = (issue?.Device as CoreDataObject)?.DisplayName;
            return issue != null;
        }
    }
}
