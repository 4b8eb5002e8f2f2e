/*
 * Reconciles the port mapping entries stored in the object broker with the mappable devices found
 * there and the public port ranges in the settings. The parameterless UpdatePortMappings removes
 * every mapping when mapping is off; otherwise it gathers the devices and passes them to the
 * overload. The overload keeps, reassigns or deletes each stored entry and queues the devices that
 * still lack one. DoUpdatePortMappings then gives mobile video service devices fixed ports, hands
 * out free ports from the ranges, drops duplicates and adds missing server entries. Devices left
 * without a port are listed in UnmappedDevices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixdalin.Configuration;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Infrastructure;
using Ixdalin.Net;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.MobileVideoService;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    public class PortMappingManager : IPortMappingManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PortMappingManager));

        /// <summary>
        /// Placeholder host marking entries that map to the server itself. Any entry whose local
        /// address starts with it is treated as a server entry.
        /// </summary>
        public const string ServerDummyAddress = "<server>";

        public int DeviceCount
        {
            get
            {
                // Queries the broker on every read, so the value reflects the current devices
                // rather than the last update.
                return this.GetRelevantNetworkDevices().Count;
            }
        }

        public IList<DeviceInformation> UnmappedDevices { get { return this.unmappedDevices; } }

        private readonly IObjectBroker broker;

        /// <summary>
        /// Cleared when mapping is disabled and rebuilt by every update that reaches port
        /// assignment.
        /// </summary>
        private readonly List<DeviceInformation> unmappedDevices = new List<DeviceInformation>();

        public PortMappingManager(IObjectBroker broker)
        {
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(broker, "broker");
            this.broker = broker;
        }

        /// <summary>
        /// Leaves the broker null. The parameterless UpdatePortMappings then only logs, and the
        /// overload attaches mapping entries to devices without storing them anywhere.
        /// </summary>
        public PortMappingManager()
        {
        }

        public void UpdatePortMappings()
        {
            if (this.broker == null)
            {
                Logger.Error("Port mapping cannot be upated because its object broker is null.");
                return;
            }

            PortMappingSettingsDataObject portMappingSettingsDataObject =
                this.broker[typeof(PortMappingSettingsDataObject)].GetFirst<PortMappingSettingsDataObject>();
            // A missing settings object is treated the same as mapping being disabled.
            if (portMappingSettingsDataObject == null || !portMappingSettingsDataObject.PortMappingEnabled)
            {
                Logger.Debug("Port mapping not enabled. Removing all mappings.");
                this.RemoveAllMappings();
                this.unmappedDevices.Clear();
                return;
            }

            IList<DeviceInformation> devices = this.GetRelevantNetworkDevices();

            // The settings ranges are copied into PortRange objects. These are used both to test
            // whether a kept port is in range and to hand out new ports.
            PortRange[] portRanges = portMappingSettingsDataObject.PortRanges.Select(portRange => new PortRange(portRange.Min, portRange.Max)).ToArray();
            string serverLocalAddress = portMappingSettingsDataObject.ServerLocalAddress;
            
            this.UpdatePortMappings(devices, portRanges, serverLocalAddress);
        }

        /// <summary>
        /// The devices list is modified: each device matched to a stored entry is removed, so the
        /// devices left afterwards are those that need a new entry.
        /// </summary>
        public void UpdatePortMappings(IList<DeviceInformation> devices, IEnumerable<PortRange> enumerablePortRanges, string serverLocalAddress)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            if (enumerablePortRanges == null)
            {
                throw new ArgumentNullException("enumerablePortRanges");
            }

            PortRange[] portRanges = enumerablePortRanges.ToArray();
            List<int> foundServerEntries = new List<int>();
            int deleted = 0;

            // Keyed by address. ToDictionary throws if two devices share an address; lists from
            // GetRelevantNetworkDevices keep one device per address.
            Dictionary<string, DeviceInformation> devicesMap =
                devices.Where(d => d.Device != null).ToDictionary(d => d.Address);

            // usedPublicPorts collects the public ports already taken and entriesForUpdate what
            // still needs a port. privateAddresses holds each (host, private port) pair already
            // claimed, so one target is not queued twice.
            List<int> usedPublicPorts = new List<int>();
            List<DeviceInformation> entriesForUpdate = new List<DeviceInformation>();
            HashSet<PrivateAddressAndPort> privateAddresses = new HashSet<PrivateAddressAndPort>();

            if (this.broker != null)
            {
                foreach (PortMappingDataObject mappingEntry in
                    this.broker[typeof(PortMappingDataObject)])
                {
                    if (IsServerEntry(mappingEntry.LocalAddress))
                    {
                        // Only the public port is recorded. Server entries are not changed here,
                        // and the recorded ports stop DoUpdatePortMappings from adding them again.
                        foundServerEntries.Add(mappingEntry.PublicPort);
                        continue;
                    }

                    DeviceInformation associatedDevice;

                    devicesMap.TryGetValue(mappingEntry.LocalAddress, out associatedDevice);

                    // A manual entry with a fixed public port is kept and its port reserved. Any
                    // other manual entry is queued with a null device, so its public port is
                    // reassigned from the ranges on every update.
                    if (mappingEntry.ManualEntry)
                    {
                        if (mappingEntry.PublicPortFixed)
                        {
                            RemoveEntryFromFurtherProcessing(mappingEntry, usedPublicPorts, privateAddresses);
                        }
                        else
                        {
                            AddEntryForUpdate(new DeviceInformation(null, mappingEntry.LocalAddress, mappingEntry.PrivatePort, mappingEntry.Protocol) { MappingEntry = mappingEntry }, entriesForUpdate, privateAddresses, null);
                        }

                        // If this manual added device corresponds to an existing device, then we want to change it to a non-manual entry
                        if (associatedDevice != null && mappingEntry.PrivatePort == associatedDevice.PrivatePort)
                        {
                            // The device is also removed from the list, so no second entry is
                            // created for it.
                            mappingEntry.ManualEntry = false;
                            mappingEntry.Device = (DeviceDataObject)associatedDevice.Device;
                            devices.Remove(associatedDevice);
                        }

                        continue;
                    }

                    // For mobile video service entries this may rewrite LocalAddress and the
                    // ports. It can also find the device by its own address when the stored
                    // address no longer matches.
                    UpdateMvsPortMapping(mappingEntry, devicesMap, ref associatedDevice, serverLocalAddress);

                    if (associatedDevice != null)
                    {
                        // An entry whose public port is still inside the ranges, or is fixed,
                        // keeps that port and reserves it. Otherwise it is queued with its entry
                        // attached, so only its public port is replaced.
                        if (IsPortWithinRanges(portRanges, mappingEntry.PublicPort) || mappingEntry.PublicPortFixed)
                        {
                            RemoveEntryFromFurtherProcessing(mappingEntry, usedPublicPorts, privateAddresses);
                        }
                        else
                        {
                            associatedDevice.MappingEntry = mappingEntry;
                            AddEntryForUpdate(associatedDevice, entriesForUpdate, privateAddresses, serverLocalAddress);
                        }

                        // Removing the matched device keeps it out of the new-device pass below.
                        devices.Remove(associatedDevice);
                    }
                    else if (mappingEntry.PublicPortFixed)
                    {
                        // This entry has no device !
                        RemoveEntryFromFurtherProcessing(mappingEntry, usedPublicPorts, privateAddresses);
                        // A fixed entry without a device survives as a manual entry, and its ports
                        // stay reserved.
                        mappingEntry.Device = null;
                        mappingEntry.ManualEntry = true;
                    }
                    else
                    {
                        // Entries with neither a device nor a fixed port are deleted.
                        this.broker.Remove(mappingEntry);
                        ++deleted;
                    }
                }
            }

            Logger.DebugFormat("Update port mappings: updating {0}, adding {1}, deleting {2}", entriesForUpdate.Count, devices.Count, deleted);

            // Devices still in the list had no entry. They are queued after the stored entries, so
            // when a (host, private port) pair clashes, the stored entry wins.
            foreach (DeviceInformation device in devices)
            {
                AddEntryForUpdate(device, entriesForUpdate, privateAddresses, serverLocalAddress);
            }

            this.DoUpdatePortMappings(entriesForUpdate, usedPublicPorts, portRanges, foundServerEntries, serverLocalAddress);
        }

        private void DoUpdatePortMappings(List<DeviceInformation> entriesForUpdate, List<int> usedPublicPorts, IEnumerable<PortRange> portRanges, List<int> foundServerEntries, string serverLocalAddress)
        {
            // Sorting by address makes port assignment follow address order, so the same inputs
            // give the same ports.
            entriesForUpdate.Sort((a,b) => IpAddressStringComparer.Instance.Compare(a.Address, b.Address));
            ISet<DeviceInformation> processedDevices = null;

            // Without a broker, processedDevices stays null, and mobile video service devices get
            // ports from the ranges like any other device.
            if (this.broker != null)
            {
                // Create new mapping entries for mapped devices and remove duplicates
                processedDevices = CreateMvsPortMappings(entriesForUpdate, usedPublicPorts, serverLocalAddress);
            }

            // Update or assign port mappings
            this.UpdateOrCreateMappings(entriesForUpdate, usedPublicPorts, portRanges, processedDevices);

            if (this.broker != null)
            {
                // Duplicates are pruned after the new entries are added, so clashes between new
                // and stored entries are caught as well.
                this.RemoveDuplicatePortMappings();

                // let's add mapping for VMS port if missing
                foreach (int port in ServerPortsInformation.VmsBackendPorts)
                {
                    // A server entry counts as present when its public port matches. A missing one
                    // is added as a fixed mapping whose public and target ports are equal.
                    if (!foundServerEntries.Contains(port))
                    {
                        PortMappingDataObject serverMapping = CreateServerMapping(port);
                        this.broker.Add(serverMapping);
                    }
                }
            }
        }

        private static void UpdateMvsPortMapping(PortMappingDataObject mappingEntry, Dictionary<string, DeviceInformation> devicesMap, ref DeviceInformation associatedDevice, string serverLocalAddress)
        {
            // Check if the local address has changed and update it
            MobileVideoServiceDataObject mvsDevice = mappingEntry.Device as MobileVideoServiceDataObject;
            // Only entries bound to a mobile video service device are adjusted.
            if (mvsDevice != null)
            {
                if (associatedDevice == null)
                {
                    // The stored local address may hold the server's local address in place of the
                    // device's own, so a lookup by it can fail; this falls back to the device's
                    // own network address.
                    devicesMap.TryGetValue(mvsDevice.NetworkAddress, out associatedDevice);
                }

                if (associatedDevice != null)
                {
                    PrivateAddressAndPort newPrivateAddressAndPort = GetPrivateAddressAndPort(associatedDevice.Address, associatedDevice.PrivatePort, serverLocalAddress);

                    if (newPrivateAddressAndPort.ToString() != mappingEntry.LocalAddress)
                    {
                        mappingEntry.LocalAddress = newPrivateAddressAndPort.ToString();

                        // This compares the old ports, so it must run before PrivatePort is
                        // overwritten below. With both ports at 8443 and the device now on 9443,
                        // both become 9443. A fixed entry whose two ports differ keeps its public
                        // port.
                        if (mappingEntry.PublicPortFixed && mappingEntry.PrivatePort == mappingEntry.PublicPort)
                        {
                            // Here, we're in the case where the private port is the optimal public port (= the most common case)
                            mappingEntry.PublicPort = newPrivateAddressAndPort.Port;
                        }

                        mappingEntry.PrivatePort = newPrivateAddressAndPort.Port;
                    }
                }
            }
        }

        private static void AddEntryForUpdate(DeviceInformation entryForUpdate, List<DeviceInformation> entriesForUpdate, HashSet<PrivateAddressAndPort> privateAddresses, string serverLocalAddress)
        {
            // The server local address is passed only for mobile video service devices, so only
            // their localhost addresses are replaced. The key is the host alone plus the private
            // port.
            PrivateAddressAndPort privateAddressAndPort = GetPrivateAddressAndPort(entryForUpdate.Address, entryForUpdate.PrivatePort, entryForUpdate.Device is MobileVideoServiceDataObject ? serverLocalAddress : null);

            if (privateAddresses.Contains(privateAddressAndPort))
            {
                // There is already an entry with the same (local address, private port) so is does not make sense to add an entry here again
                Logger.InfoFormat("Don't add {0} to port mapping because there is a conflicting device with same ip and private port", entryForUpdate.Address);
                return;
            }

            // The first claim wins; recording the pair makes later entries with the same target
            // get skipped.
            entriesForUpdate.Add(entryForUpdate);
            privateAddresses.Add(privateAddressAndPort);
        }

        private static void RemoveEntryFromFurtherProcessing(PortMappingDataObject mappingEntry, List<int> usedPublicPorts, HashSet<PrivateAddressAndPort> privateAddresses)
        {
            // Reserves the public port so the enumerator skips it. The stored local address is
            // claimed as written, without localhost replacement.
            usedPublicPorts.Add(mappingEntry.PublicPort);
            privateAddresses.Add(new PrivateAddressAndPort(mappingEntry.LocalAddress, mappingEntry.PrivatePort));
        }

        private void RemoveAllMappings()
        {
            // Every entry matches, server entries included.
            this.RemoveMappings(address => true);
        }

        private void RemoveMappings(Func<string, bool> predicate)
        {
            foreach (PortMappingDataObject po in this.broker[typeof(PortMappingDataObject)])
            {
                // The predicate sees only the local address string.
                if (predicate.Invoke(po.LocalAddress))
                {
                    this.broker.Remove(po);
                }
            }
        }

        private ISet<DeviceInformation> CreateMvsPortMappings(IList<DeviceInformation> devices, List<int> usedPublicPorts, string serverLocalAddress)
        {
            ISet<DeviceInformation> processedDevices = new HashSet<DeviceInformation>();
            foreach (DeviceInformation device in devices)
            {
                // A mobile video service device without an entry gets a fixed mapping whose public
                // port equals its private port, but only if that port is not already taken.
                // Otherwise it falls through to allocation from the ranges.
                if (device.Device is MobileVideoServiceDataObject && device.MappingEntry == null && !usedPublicPorts.Contains(device.PrivatePort))
                {
                    PrivateAddressAndPort privateAddressAndPort = GetPrivateAddressAndPort(device.Address, device.PrivatePort, serverLocalAddress);
                    
                    // The local address is stored as host:port, after localhost replacement.
                    PortMappingDataObject newMappingEntry = new PortMappingDataObject((DeviceDataObject)device.Device, privateAddressAndPort.ToString(), privateAddressAndPort.Port, privateAddressAndPort.Port, device.Protocol) { PublicPortFixed = true };
                    if (this.broker != null)
                    {
                        this.broker.Add(newMappingEntry);
                    }

                    device.MappingEntry = newMappingEntry;
                    // Reserving the port here stops a later device with the same private port from
                    // getting it as a fixed port.
                    usedPublicPorts.Add(device.PrivatePort);
                    // Devices marked here are skipped by UpdateOrCreateMappings.
                    processedDevices.Add(device);
                }
            }

            return processedDevices;
        }

        private void UpdateOrCreateMappings(IList<DeviceInformation> devices, List<int> usedPublicPorts, IEnumerable<PortRange> portRanges, ISet<DeviceInformation> processedDevices)
        {
            this.unmappedDevices.Clear();
            // The enumerator copies the reserved ports and walks the ranges forward, so each port
            // it hands out here is returned only once.
            PortEnumerator portEnumerator = new PortEnumerator(usedPublicPorts, portRanges);
            foreach (DeviceInformation device in devices)
            {
                if (processedDevices == null || !processedDevices.Contains(device))
                {
                    int nextFreePort;
                    if (portEnumerator.TryGetNextFreePort(out nextFreePort))
                    {
                        // Queued stored entries, including manual ones with a null device, only
                        // take the new public port.
                        if (device.MappingEntry != null)
                        {
                            device.MappingEntry.PublicPort = nextFreePort;
                            continue;
                        }

                        // New entries store the device address as given, unlike mobile video
                        // service entries, which use host:port.
                        PortMappingDataObject newMappingEntry = new PortMappingDataObject((DeviceDataObject)device.Device, device.Address, nextFreePort, device.PrivatePort, device.Protocol);
                        if (this.broker != null)
                        {
                            this.broker.Add(newMappingEntry);
                        }

                        device.MappingEntry = newMappingEntry;
                    }
                    else
                    {
                        // When the ranges run out, the device gets no mapping and is listed in
                        // UnmappedDevices.
                        this.unmappedDevices.Add(device);
                    }
                }
            }
        }

        private void RemoveDuplicatePortMappings()
        {
            List<PortMappingDataObject> mappings = this.broker[typeof(PortMappingDataObject)].Cast<PortMappingDataObject>().ToList();
            // Entries are put in local address order before the first-wins pass below.
            mappings.Sort((a,b) => IpAddressStringComparer.Instance.Compare(a.LocalAddress, b.LocalAddress));
            HashSet<PrivateAddressAndPort> privateAddressesAndPorts = new HashSet<PrivateAddressAndPort>();

            // keep only one mapping per (localAddress, privatePort)
            foreach (PortMappingDataObject mapping in mappings)
            {
                // The key takes only the host from the local address. Entries whose addresses
                // differ only in the written port still collide when their private ports match.
                var addressAndPort = new PrivateAddressAndPort(mapping.LocalAddress, mapping.PrivatePort);
                if (!privateAddressesAndPorts.Contains(addressAndPort))
                {
                    privateAddressesAndPorts.Add(addressAndPort);
                }
                else
                {
                    // this mapping has a duplicate entry in port mapping --> remove it
                    this.broker.Remove(mapping);
                    Logger.InfoFormat("Remove port mapping entry for \"{0}\" device because there is a conflicting device with same ip and private port", (mapping.Device != null ? mapping.Device.DisplayName : string.Empty));
                }
            }
        }

        public static PortMappingDataObject CreateServerMapping(int port)
        {
            // The local address is the placeholder host plus the port, which IsServerEntry
            // recognises by its prefix.
            string vmsAddress = new FullNetworkAddress(ServerDummyAddress, port).ToString();
            return new PortMappingDataObject(null, vmsAddress, port, port, Protocol.Undefined) { PublicPortFixed = true };
        }

        public static PortMappingDataObject CreateServerMapping(int publicPort, int targetPort)
        {
            // Same as above, except the public port may differ from the server port it targets.
            string vmsAddress = new FullNetworkAddress(ServerDummyAddress, targetPort).ToString();
            return new PortMappingDataObject(null, vmsAddress, publicPort, targetPort, Protocol.Undefined) { PublicPortFixed = true };
        }

        private static bool IsPortWithinRanges(IEnumerable<PortRange> portRanges, int port)
        {
            // Both bounds are inclusive.
            return portRanges.Any(range => port >= range.Min && port <= range.Max);
        }

        private static bool IsServerEntry(string localAddress)
        {
            // Ordinal prefix test against the placeholder host.
            return localAddress.StartsWith(ServerDummyAddress, StringComparison.Ordinal);
        }

        public IList<DeviceInformation> GetRelevantNetworkDevices()
        {
            return GetRelevantNetworkDevices(this.broker);
        }

        public static IList<DeviceInformation> GetRelevantNetworkDevices(IObjectBroker broker)
        {
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(broker, "broker");

            var result = new List<DeviceInformation>();

            if (broker != null)
            {
                // Every object the broker lists as mappable is considered.
                return GetRelevantNetworkDevices(broker[typeof(IMappableNetworkDevice)].Cast<IMappableNetworkDevice>());
            }

            return result;
        }

        public static IList<DeviceInformation> GetRelevantNetworkDevices(IEnumerable<IMappableNetworkDevice> mappableDevices)
        {
            Infrastructure.ArgumentGuard.ArgumentGuard.VerifyNullObject(mappableDevices, "mappableDevices");

            var result = new List<DeviceInformation>();

            var networkAddresses = new HashSet<string>();

            foreach (IMappableNetworkDevice device in mappableDevices)
            {
                string networkAddress = GetNetworkAddress(device);
                // The first device with a given non-empty address wins. Later devices with the
                // same address, and devices without an address, are skipped.
                if (!string.IsNullOrEmpty(networkAddress) && !networkAddresses.Contains(networkAddress))
                {
                    // This is a relevant device
                    PortInformation portAndProtocol = GetPrivatePortAndProtocol(device);
                    networkAddresses.Add(networkAddress);
                    result.Add(new DeviceInformation(device, networkAddress, portAndProtocol.PrivatePort, portAndProtocol.Protocol));
                }
            }

            // Sorted with the same address comparer that orders port assignment.
            result.Sort((a,b) => IpAddressStringComparer.Instance.Compare(a.Address, b.Address));

            return result;
        }

        internal struct PortInformation
        {
            public int PrivatePort { get; private set; }

            public Protocol Protocol { get; private set; }

            public PortInformation(int privatePort, Protocol protocol)
                : this()
            {
                this.PrivatePort = privatePort;
                this.Protocol = protocol;
            }
        }

        /// <summary>
        /// Port precedence: the first supported routed access port, else a positive port in the
        /// device's address, else 443. The protocol comes from the access port or is deduced from
        /// the port. For example, with no access ports an address on port 80 gives Http, and an
        /// address without a port gives 443 and Https.
        /// </summary>
        private static PortInformation GetPrivatePortAndProtocol(IMappableNetworkDevice device)
        {
            int port = 0;
            Protocol protocol = Protocol.Undefined;

            IExtendedMappableNetworkDevice extendedMappableNetworkDevice = device as IExtendedMappableNetworkDevice;
            if (extendedMappableNetworkDevice != null)
            {
                var accessPorts = new List<PortAndProtocol>(extendedMappableNetworkDevice.SupportedRoutedAccessPorts);
                if (accessPorts.Count > 0)
                {
                    port = accessPorts[0].Port;
                    protocol = accessPorts[0].Protocol;
                }
            }

            FullNetworkAddress networkAddress;
            // Also reached when the first access port is 0; that access port's protocol is then
            // kept.
            if (port == 0 && FullNetworkAddress.TryParse(GetNetworkAddress(device), Protocol.Undefined, out networkAddress) && networkAddress.Port > 0)
            {
                port = networkAddress.Port;
            }

            if (port == 0)
            {
                // Undefined port, set standard https one
                port = 443;
            }

            if (protocol == Protocol.Undefined)
            {
                // Undefined protocol, deduce it
                switch (port)
                {
                    case 80:
                        protocol = Protocol.Http;
                        break;
                    case 1756:
                        protocol = Protocol.Rcpp;
                        break;
                    default:
                        protocol = Protocol.Https;
                        break;
                }
            }

            return new PortInformation(port, protocol);
        }

        private static string GetNetworkAddress(IMappableNetworkDevice device)
        {
            VideoSDKConnectable videoSdkConnectable = device as VideoSDKConnectable;
            if (videoSdkConnectable != null)
            {
                // For video SDK connectables, the address comes from parsing the connection string
                // rather than from the NetworkAddress property.
                DeviceUrl deviceUrl = new DeviceUrl(videoSdkConnectable.ConnectionString);
                return deviceUrl.NetworkAddress;
            }

            return device.NetworkAddress;
        }

        /// <summary>
        /// Inherits Tuple, so equality and hashing compare host and port by value, which the
        /// HashSet lookups rely on.
        /// </summary>
        internal class PrivateAddressAndPort : Tuple<string, int>
        {
            public string Address { get { return this.Item1; } }
            public int Port { get { return this.Item2; } }

            /// <summary>
            /// Only the host of the parsed address is kept; any port written in the address is
            /// replaced by the port given.
            /// </summary>
            public PrivateAddressAndPort(string address, int port)
                : base(FullNetworkAddress.Parse(address).Host, port)
            {
            }

            public override string ToString()
            {
                return string.Format("{0}:{1}", Address, Port);
            }
        }

        private static PrivateAddressAndPort GetPrivateAddressAndPort(string deviceAddress, int privatePort, string serverLocalAddress)
        {
            var privateAddressAndPort = new PrivateAddressAndPort(deviceAddress, privatePort);

            // The host is replaced only when it is a local host address and a server local address
            // was given; otherwise the device's host is kept.
            if (Network.IsLocalHostAddress(privateAddressAndPort.Address) && !string.IsNullOrEmpty(serverLocalAddress))
            {
                // Remove localhost address, at client side we don't know server local address
                privateAddressAndPort = new PrivateAddressAndPort(serverLocalAddress, privatePort);
            }

            return privateAddressAndPort;
        }
    }
}
