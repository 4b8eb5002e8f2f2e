/*
 * Checks a network address entered for a device and yields validation issues of three causes.
 * InvalidAddress means the format does not fit the allowed kind. UsedByDevice means an existing
 * device already uses an equivalent address. UsedByOtherAddress means DVR recorders control a
 * network camera at that address. Devices come from a device pool, and recorder names come from a
 * DVR camera finder. Validate is a lazy iterator, so the checks run only when the result is
 * enumerated, and they run again on each enumeration. The nested Address type parses either
 * host-and-port notation or an absolute URI, so that two differently written strings can be
 * compared by host and port.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObjectRepository;

using Ixdalin.Net;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;

using System.Net;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;

namespace Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp
{
    public sealed class NetworkAddressValidator : INetworkAddressValidator
    {
        /// <summary>
        /// Parsed form of an address string. A successful parse sets exactly one of IsIpv4,
        /// IsHostname or IsUri.
        /// </summary>
        private sealed class Address
        {
            /// <summary>
            /// A negative port means no port is known. EqualAddresses then treats it as matching
            /// any port.
            /// </summary>
            private static readonly int NotSpecifiedPort = -1;
            private const int RcpPlusPort = 1756;

            /// <summary>
            /// Instances exist only through TryParse, and they start with no port.
            /// </summary>
            private Address() => Port = NotSpecifiedPort;

            public string Host { get; private set; }
            public int Port { get; private set; }
            public bool IsIpv4 { get; private set; }
            public bool IsHostname { get; private set; }
            public bool IsUri { get; private set; }
            public Uri Uri { get; private set; }

            /// <summary>
            /// Vrm, Encoder and Decoder addresses are parsed with RcpPlusPort as their default
            /// port. Every other type is parsed with -1.
            /// </summary>
            internal static bool TryParse(string networkAddress, AddressTypes type, out Address address)
            {
                int defaultPort = NotSpecifiedPort;
                if (type == AddressTypes.Vrm
                    || type == AddressTypes.Encoder
                    || type == AddressTypes.Decoder)
                {
                    defaultPort = RcpPlusPort;
                }

                return TryParse(networkAddress, defaultPort, out address);
            }

            internal static bool TryParse(string networkAddress, int defaultPort, out Address address)
            {
                address = null;
                // Host-and-port notation is tried before URI parsing. IPAddress.TryParse then
                // decides the flag, so IsIpv4 is set for any IP literal that it accepts and
                // IsHostname for everything else.
                if (FullNetworkAddress.TryParse(networkAddress, defaultPort, out var fullNetworkAddress))
                {
                    address = new Address();
                    if (IPAddress.TryParse(fullNetworkAddress.Host, out _))
                    {
                        address.IsIpv4 = true;
                    }
                    else
                    {
                        address.IsHostname = true;
                    }

                    address.Host = fullNetworkAddress.Host;
                    address.Port = fullNetworkAddress.Port;
                    return true;
                }

                if (Uri.TryCreate(networkAddress, UriKind.Absolute, out var uri))
                {
                    address = new Address();
                    address.IsUri = true;
                    address.Host = uri.Host;
                    address.Port = uri.Port;
                    address.Uri = uri;
                    return true;
                }

                // Unparseable input leaves address null.
                return false;
            }
        }

        private readonly INetworkDevicePool devicePool;
        private readonly IDvrNetworkCameraFinder dvrNetworkCameraFinder;

        /// <summary>
        /// Passes a null factory, so the other constructor falls back to
        /// DvrNetworkCameraFinderFactory.
        /// </summary>
        public NetworkAddressValidator(IObjectBroker broker)
            : this(broker, null)
        {
        }

        public NetworkAddressValidator(IObjectBroker broker, IDvrNetworkCameraFinderFactory dvrNetworkCameraFinderFactory)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            // The device pool and the camera finder are both built over the same broker, so they
            // see the same repository.
            devicePool = new RepositoryNetworkDevicePool(broker);
            if (dvrNetworkCameraFinderFactory == null)
            {
                dvrNetworkCameraFinderFactory = new DvrNetworkCameraFinderFactory();
            }
            dvrNetworkCameraFinder = dvrNetworkCameraFinderFactory.Create(broker);
        }

        /// <summary>
        /// Without an explicit finder, the finder reads the same pool, which keeps device and
        /// camera lookups consistent.
        /// </summary>
        public NetworkAddressValidator(INetworkDevicePool devicePool, IDvrNetworkCameraFinder dvrNetworkCameraFinder = null)
        {
            this.devicePool = devicePool ?? throw new ArgumentNullException("devicePool");
            this.dvrNetworkCameraFinder = dvrNetworkCameraFinder ?? new DvrNetworkCameraFinder(devicePool);
        }

        /// <summary>
        /// Read only by the three-argument Validate. It keeps the enum's default value until it is
        /// set.
        /// </summary>
        public AllowedNetworkAddressesEnum DefaultAllowedNetworkAddresses { get; set; }

        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            return Validate(networkAddress, type, DefaultAllowedNetworkAddresses, shouldConsider);
        }

        /// <summary>
        /// Issues come in a fixed order: the format error first, then one UsedByDevice issue per
        /// matching device, then at most one UsedByOtherAddress issue. A null predicate enables all
        /// three causes.
        /// </summary>
        public IEnumerable<ValidationIssue> Validate(string networkAddress, AddressTypes type,
                                                     AllowedNetworkAddressesEnum allowedAddresses,
                                                     Predicate<ValidationIssue.IssueCause> shouldConsider)
        {
            if (shouldConsider == null)
            {
                shouldConsider = ConsiderAll;
            }

            if (shouldConsider(ValidationIssue.IssueCause.InvalidAddress))
            {
                var networkEntryIsNotValid =
                    ValidateNetworkAddressIsValid(networkAddress, allowedAddresses);
                if (networkEntryIsNotValid != null)
                {
                    yield return networkEntryIsNotValid;
                }
            }

            // For a null address only the format check can run. An empty string is not stopped
            // here and goes on to the device lookups.
            if (networkAddress == null)
            {
                yield break;
            }

            if (shouldConsider(ValidationIssue.IssueCause.UsedByDevice))
            {
                var networkAddressesUsedByExistingDevices =
                    ValidateNetworkAddressUsedByExistingDevice(networkAddress, type);
                foreach (var issue in networkAddressesUsedByExistingDevices)
                {
                    yield return issue;
                }
            }

            if (shouldConsider(ValidationIssue.IssueCause.UsedByOtherAddress))
            {
                var networkAddressIsControlledByOtherDevice =
                    ValidateNetworkAddressControlledByOtherDevice(networkAddress, type);
                if (networkAddressIsControlledByOtherDevice != null)
                {
                    yield return networkAddressIsControlledByOtherDevice;
                }
            }
        }

        /// <summary>
        /// Returns an Error issue with no device attached, or null when the format fits.
        /// </summary>
        private ValidationIssue ValidateNetworkAddressIsValid(string networkAddress, AllowedNetworkAddressesEnum allowedAddresses)
        {
            bool IsValid = IsNetworkAddressValid(networkAddress, allowedAddresses);

            if (!IsValid)
            {
                return new ValidationIssue(
                    ValidationIssue.IssueLevel.Error,
                    ValidationIssue.IssueCause.InvalidAddress,
                    networkAddress, 
                    null,
                    null);
            }

            return null;
        }

        /// <summary>
        /// Produces one issue per device using an equivalent address. It is an Error when
        /// IsEqualAddressOk rejects the type pair and a Warning otherwise. Example: entering an
        /// Encoder address already held by a Workstation gives a Warning.
        /// </summary>
        private IEnumerable<ValidationIssue> ValidateNetworkAddressUsedByExistingDevice(string givenAddress, AddressTypes givenType)
        {
            var checkDevices = FindExistingDeviceUsingNetworkAddress(givenAddress, givenType);

            foreach (var existingDevice in checkDevices)
            {
                var existingDeviceType = existingDevice.GetAddressType();
                var addressIsNotOk = !givenType.IsEqualAddressOk(existingDeviceType);

                yield return new ValidationIssue(
                    addressIsNotOk ? ValidationIssue.IssueLevel.Error : ValidationIssue.IssueLevel.Warning,
                    ValidationIssue.IssueCause.UsedByDevice,
                    givenAddress, 
                    null,
                    existingDevice);
            }
        }

        /// <summary>
        /// Returns null when no controlling recorders were found.
        /// IsAddressControlledByOtherDeviceOk returns false on both of its paths, so any issue
        /// produced here is an Error. It lists the recorder names as "A, B".
        /// </summary>
        private ValidationIssue ValidateNetworkAddressControlledByOtherDevice(string givenAddress, AddressTypes givenType)
        {
            bool addressIsNotOk = !IsAddressControlledByOtherDeviceOk(givenAddress, givenType, out var controllingServerNames);

            if (controllingServerNames.Count == 0)
            {
                return null;
            }

            return new ValidationIssue(
                addressIsNotOk ? ValidationIssue.IssueLevel.Error : ValidationIssue.IssueLevel.Warning,
                ValidationIssue.IssueCause.UsedByOtherAddress,
                givenAddress, 
                string.Join(", ", controllingServerNames),
                null);
        }

        /// <summary>
        /// Only the Encoder type consults the DVR finder, collecting the display names of recorders
        /// that have a network camera at this address. Every other type gets an empty list.
        /// </summary>
        private bool IsAddressControlledByOtherDeviceOk(string networkAddress, AddressTypes type, out List<string> controllingServerNames)
        {
            if (type == AddressTypes.Encoder)
            {
                bool hasDvrAsController = dvrNetworkCameraFinder.TryGetDvrNetworkCameraRecorders(networkAddress, out var dvrInfos);

                controllingServerNames = hasDvrAsController
                    ? dvrInfos.Select(dvr => dvr.DisplayName).ToList()
                    : new List<string>();

                return false;
            }
            else
            {
                controllingServerNames = new List<string>();
                return false;
            }
        }

        /// <summary>
        /// Every case parses with no default port. Enum values that are not listed fall through to
        /// plain parse success.
        /// </summary>
        private static bool IsNetworkAddressValid(string networkAddress, AllowedNetworkAddressesEnum allowedAddresses)
        {
            switch (allowedAddresses)
            {
                case AllowedNetworkAddressesEnum.Ipv4:
                    var isIpv4 = Address.TryParse(networkAddress, -1, out var ipAddress);
                    return isIpv4 && ipAddress.IsIpv4 && ipAddress.Port < 0 && IpAddress.IsValid(ipAddress.Host);
                case AllowedNetworkAddressesEnum.Ipv4WithoutSubnetMask:
                    isIpv4 = Address.TryParse(networkAddress, -1, out var ipv4Address);
                    return isIpv4 && ipv4Address.IsIpv4 && ipv4Address.Port < 0 && ClassAbcIPAddress.IsValid(ipv4Address.Host);
                case AllowedNetworkAddressesEnum.Ipv4SubnetMask:
                    isIpv4 = Address.TryParse(networkAddress, -1, out var ipv4SubnetMask);
                    // Unlike the two cases above, this case does not check the port.
                    return isIpv4 && ipv4SubnetMask.IsIpv4 && FullNetworkAddress.IsValidClassAbcIpAddress(ipv4SubnetMask.Host);
                case AllowedNetworkAddressesEnum.Hostname:
                    isIpv4 = Address.TryParse(networkAddress, -1, out var hostname);
                    return isIpv4 && hostname.IsHostname;
                case AllowedNetworkAddressesEnum.Ipv4WithoutSubnetMaskAndHostname:
                    isIpv4 = Address.TryParse(networkAddress, -1, out var ipv4WithoutSubnetMaskAndHostname);
                    return isIpv4 && (ipv4WithoutSubnetMaskAndHostname.IsIpv4 || ipv4WithoutSubnetMaskAndHostname.IsHostname);
                case AllowedNetworkAddressesEnum.Uri:
                    // The null check comes before parsing, so a null address is rejected here
                    // without attempting a parse.
                    return networkAddress != null && Address.TryParse(networkAddress, -1, out var uri) && uri.IsUri;
            }

            return Address.TryParse(networkAddress, -1, out _);
        }

        private static readonly Predicate<ValidationIssue.IssueCause> ConsiderAll = _ => true;

        /// <summary>
        /// The type of each existing device is passed along, so default ports apply to both sides
        /// of the comparison.
        /// </summary>
        private IEnumerable<INetworkDevice> FindExistingDeviceUsingNetworkAddress(string givenAddress, AddressTypes givenType)
        {
            // This filter returns all the devices which are using the input network address.
            return devicePool.Devices.Where(existingDevice =>
                EqualAddresses(givenAddress, givenType, existingDevice.NetworkAddress, existingDevice.GetAddressType()));
        }

        /// <summary>
        /// Compares the strings first, then falls back to parsed comparison. An unparseable given
        /// address or a null existing address never matches, unless the raw strings were equal.
        /// Hosts are compared ignoring case, and ports count only when both sides have one.
        /// Example: host "cam1" with no port matches "CAM1" with port 8080, but ports 80 and 8080
        /// on the same host do not match.
        /// </summary>
        private static bool EqualAddresses(string firstAddressStr, AddressTypes firstAddressType,
                                           string secondAddressStr, AddressTypes secondAddressType)
        {
            // compare strings before parsing
            if (string.Compare(firstAddressStr, secondAddressStr, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            // The given address is parsed before the null check on the existing one, so a null
            // existing address is still rejected after that parse.
            bool firstAddressIsValid = Address.TryParse(firstAddressStr, firstAddressType, out var firstAddress);
            if (!firstAddressIsValid || secondAddressStr == null)
            {
                return false;
            }

            bool secondAddressIsValid = Address.TryParse(secondAddressStr, secondAddressType, out var secondAddress);
            if (!secondAddressIsValid)
            {
                return false;
            }

            // Two URIs must be equal as Uri values. A URI compared with a host-and-port address is
            // judged by host and port alone.
            if (firstAddress.IsUri && secondAddress.IsUri && firstAddress.Uri != secondAddress.Uri)
            {
                return false;
            }

            if (string.Compare(firstAddress.Host, secondAddress.Host, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (firstAddress.Port >= 0 && secondAddress.Port >= 0 && firstAddress.Port != secondAddress.Port)
            {
                return false;
            }

            return true;
        }
    }
}
