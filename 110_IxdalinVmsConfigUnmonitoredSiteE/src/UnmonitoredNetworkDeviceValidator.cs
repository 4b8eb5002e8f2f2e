/*
 * Checks network addresses entered for an unmonitored device. A static test looks only at the
 * length of the trimmed text, and a duplicate search over all address types is handed to the
 * injected address validator. During that search, the callback skips a match that is the device
 * under edit and records a display name for any other match, which callers read afterward through
 * NameOfConflictingDevice.
 */
using System;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using ObjectRepository.Packages.Devices;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Validator class for network addresses of unmonitored devices
    /// </summary>
    internal sealed class UnmonitoredNetworkDeviceValidator
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly UnmonitoredNetworkDeviceDataObject networkDeviceDataObject;
        private string nameOfConflictingDevice;

        /// <summary>
        /// The data object is not guarded and may be null, in which case no match is treated as the
        /// device itself.
        /// </summary>
        internal UnmonitoredNetworkDeviceValidator(INetworkAddressValidator networkAddressValidator, UnmonitoredNetworkDeviceDataObject networkDeviceDataObject)
        {
            ArgumentGuard.VerifyNullObject(networkAddressValidator, "networkAddressValidator");
            this.networkAddressValidator = networkAddressValidator;
            this.networkDeviceDataObject = networkDeviceDataObject;
        }

        internal string NameOfConflictingDevice
        {
            get
            {
                return nameOfConflictingDevice;
            }
        }


        internal static bool IsNetworkAddressValid(string networkAddress)
        {
            if (networkAddress != null)
            {
                var cleanNetworkAddress = networkAddress.Trim();
                // Example: "  " trims to empty and fails, and 256 characters left after trimming
                // also fail; surrounding spaces do not count toward the limit.
                return !string.IsNullOrEmpty(cleanNetworkAddress) && cleanNetworkAddress.Length <= 255;
            }
            return false;
        }

        internal bool NetworkAddressAlreadyExists(string networkAddress)
        {
            // Cleared first so a name from an earlier call is not reported when this search finds
            // nothing.
            nameOfConflictingDevice = null;
            return networkAddressValidator.Exist(networkAddress, AddressTypes.All, OnEqualAddressFound);
        }

        /// <summary>
        /// Fill the nameOfConflictingDevice with the name of the equal network adress node.
        /// </summary>
        /// <param name="validationIssue">Conflicting device</param>
        private bool OnEqualAddressFound(ValidationIssue validationIssue)
        {
            var networkDevice = validationIssue.Device as INetworkDevice;
            if (networkDevice == null)
            {
                return false;
            }
            if (networkDeviceDataObject != null)
            {
                var unmonitoredDevice = networkDevice as UnmonitoredNetworkDeviceDataObject;
                // Returns true only for the device being validated; every other path returns
                // false, and Exist decides what either value means.
                if (unmonitoredDevice != null && unmonitoredDevice.Equals(networkDeviceDataObject))
                {
                    return true;
                }
            }

            nameOfConflictingDevice = (networkDevice as INamedObject)?.DisplayName ?? string.Empty;

            // For an encoder stream, the parent's name replaces the stream's own, but only when
            // the parent has an address and a non-empty display name.
            if (networkDevice is CompositeDeviceDataObject encoderStream)
            {
                if (encoderStream.Parent is INetworkDevice parent && !string.IsNullOrEmpty(parent.NetworkAddress))
                {
                    if (!string.IsNullOrEmpty((parent as INamedObject)?.DisplayName))
                    {
                        nameOfConflictingDevice = (parent as INamedObject).DisplayName;
                    }
                }
            }

            return false;
        }
    }
}
