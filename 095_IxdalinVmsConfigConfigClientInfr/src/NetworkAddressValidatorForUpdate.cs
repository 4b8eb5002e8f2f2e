/*
 * Wraps another validator for editing a device whose current address is previousAddress. It
 * reports nothing when the address is unchanged, apart from surrounding whitespace. Otherwise it
 * drops Error issues of cause UsedByDevice or UsedByOtherAddress raised by a device that holds the
 * previous address. All other issues pass through in order.
 */
using System;
using System.Collections.Generic;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public class NetworkAddressValidatorForUpdate : INetworkAddressValidator
    {
        private readonly INetworkAddressValidator parent;
        private readonly string previousAddress;

        /// <summary>
        /// previousAddress must not be null, because Validate and
        /// IsNetworkDeviceWithPreviousAddress call Trim on it. The default allowed kind starts as
        /// Ipv4WithoutSubnetMask.
        /// </summary>
        public NetworkAddressValidatorForUpdate(INetworkAddressValidator parent, string previousAddress)
        {
            DefaultAllowedNetworkAddresses = AllowedNetworkAddressesEnum.Ipv4WithoutSubnetMask;
            this.parent = parent;
            this.previousAddress = previousAddress;
        }

        public AllowedNetworkAddressesEnum DefaultAllowedNetworkAddresses { get; set; }

        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            return Validate(networkAddress, type, DefaultAllowedNetworkAddresses, shouldConsider);
        }

        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     AllowedNetworkAddressesEnum allowedAddresses,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            if (string.Equals(networkAddress?.Trim(), previousAddress.Trim()))
            {
                yield break;
            }

            var issues = parent.Validate(networkAddress, type, allowedAddresses, shouldConsider);

            foreach (var validationIssue in issues)
            {
                if (validationIssue.IsError)
                {
                    switch (validationIssue.Cause)
                    {
                        case ValidationIssue.IssueCause.UsedByDevice:
                        case ValidationIssue.IssueCause.UsedByOtherAddress:
                            if (IsNetworkDeviceWithPreviousAddress(validationIssue.Device))
                            {
                                continue;
                            }
                            break;
                    }
                }

                yield return validationIssue;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match after trimming. Anything that is not an INetworkDevice,
        /// including null, gives false.
        /// </summary>
        private bool IsNetworkDeviceWithPreviousAddress(object device)
        {
            return
                device is INetworkDevice existingDevice &&
                string.Equals(existingDevice.NetworkAddress.Trim(), previousAddress.Trim());
        }
    }
}
