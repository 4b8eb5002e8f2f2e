using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using log4net;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;

namespace ObjectRepository.Vms.Network
{
    /// <summary>
    /// One port forwarding rule: the externally reachable port, the port on the device and the
    /// protocol to report to remote clients.
    /// </summary>
    internal struct PortData
    {
        public Protocol Protocol { get; private set; }
        public int PublicPort { get; private set; }
        public int PrivatePort { get; private set; }

        public PortData(int publicPort, int privatePort, Protocol protocol)
            : this()
        {
            PublicPort = publicPort;
            PrivatePort = privatePort;
            Protocol = protocol;
        }
    }

    /// <summary>
    /// Provides the logic of translating an arbitrary local address/protocol combination to an address and protocol that is
    /// visible for a BVC application instance running outside the local network on another <see cref="INetworkName" />.
    /// </summary>
    public class PortMappingAddressTranslator : INetworkAddressTranslator
    {
        private readonly IObjectBroker broker;
        /// <summary>
        /// Keys are either a bare local address or "host:port"; the latter only exist for local
        /// addresses that appear in several rules.
        /// </summary>
        private readonly IDictionary<string, PortData> lanAddressToPort = new Dictionary<string, PortData>();
        private readonly string remoteHostAddress;
        private static readonly ILog Logger = LogManager.GetLogger(typeof (PortMappingAddressTranslator));

        /// <summary>
        /// Constructs a <see cref="PortMappingAddressTranslator" /> instance.
        /// </summary>
        /// <param name="broker">reference to the <see cref="IObjectBroker" /> instance to install this object into</param>
        /// <param name="remoteHostAddress">the network address of the host that can be reached externally</param>
        /// <param name="portMappingDataObjects">a collection of <see cref="PortMappingDataObject" /> instances used for
        /// address translation</param>
        public PortMappingAddressTranslator(IObjectBroker broker, string remoteHostAddress,
                                            IEnumerable<PortMappingDataObject> portMappingDataObjects)
        {
            this.broker = broker;
            this.remoteHostAddress = remoteHostAddress;
            InitializeMappingDictionary(portMappingDataObjects);
        }

        /// <summary>
        /// Constructs a <see cref="PortMappingAddressTranslator" /> instance.
        /// </summary>
        /// <param name="broker">reference to the <see cref="IObjectBroker" /> instance to install this object into</param>
        /// <param name="remoteHostAddress">the network address of the host that can be reached externally</param>
        public PortMappingAddressTranslator(IObjectBroker broker, string remoteHostAddress)
        {
            this.broker = broker;
            this.remoteHostAddress = remoteHostAddress;
            // Loads every port mapping the broker holds.
            PortMappingDataObject[] dataObjects = broker[typeof(PortMappingDataObject)].ToArray<PortMappingDataObject>();
            InitializeMappingDictionary(dataObjects);
        }

        /// <summary>
        /// Initializes the map that contains the port mappings for this <see cref="PortMappingAddressTranslator" />. As TCP
        /// ports are independent from UDP ones a local address may occur multiple times in the input collection. Only the
        /// first entry is entered into the translation map.
        /// </summary>
        /// <param name="portMappingDataObjects">the collection of <see cref="PortMappingDataObject" /> instances that
        /// contain address translation related information</param>
        private void InitializeMappingDictionary(IEnumerable<PortMappingDataObject> portMappingDataObjects)
        {
            PortMappingDataObject[] dataArray = portMappingDataObjects.ToArray();
            // Sorting by address, then private port, then public port makes the bare-address entry
            // deterministic: it is the rule with the lowest private port.
            Array.Sort(dataArray, ComparePortMappingDataObjects);

            // Create mapping of lan addresses to ports
            foreach (PortMappingDataObject data in dataArray)
            {
                PortData portData = new PortData(data.PublicPort, data.PrivatePort, data.Protocol);

                // Add mapping of 'lan-address' -> 'host-address:PublicPort'
                PortData oldMapping;
                // The first rule for an address claims the bare key; later rules for the same
                // address are only reachable through "host:privatePort" keys.
                if (!lanAddressToPort.TryGetValue(data.LocalAddress, out oldMapping))
                {
                    lanAddressToPort.Add(data.LocalAddress, portData);
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat(
                            "Host {0} - added port-mapping for local address {1}: (PublicPort: {2,5}, PrivatePort: {3}, Protocol: {4})",
                            remoteHostAddress, data.LocalAddress, data.PublicPort, data.PrivatePort, data.Protocol);
                    }
                }
                else
                {
                    // Both the current and the earlier rule get port-specific keys; the earlier
                    // one is re-added on every further duplicate but skipped once its key exists.
                    AddLanAddressToPort(GetFullAddress(data.LocalAddress, data.PrivatePort), portData);
                    AddLanAddressToPort(GetFullAddress(data.LocalAddress, oldMapping.PrivatePort), oldMapping);
                }
            }
            Logger.DebugFormat("created address translator with {0} port mappings", lanAddressToPort.Count);
        }

        private static string GetFullAddress(string address, int port)
        {
            // Parsing with port 0 strips any port from the local address so the host can be
            // recombined with the private port.
            string host = Ixdalin.Net.FullNetworkAddress.Parse(address, 0).Host;
            return new Ixdalin.Net.FullNetworkAddress(host, port).ToString();
        }

        private void AddLanAddressToPort(string address, PortData data)
        {
            if (!lanAddressToPort.ContainsKey(address))
            {
                lanAddressToPort.Add(address, data);
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat(
                        "Host {0} - added port-mapping for local address {1}: (PublicPort: {2,5}, PrivatePort: {3}, Protocol: {4})",
                        remoteHostAddress, address, data.PublicPort, data.PrivatePort, data.Protocol);
                }
            }
            else
            {
                // A second rule for the same host and private port is dropped; the sort order
                // decides that the one with the lower public port stays.
                Logger.InfoFormat(
                    "Host {0} - skipped further port-mapping for local address {1}: (PublicPort: {2,5}, PrivatePort: {3}, Protocol: {4})",
                    remoteHostAddress, address, data.PublicPort, data.PrivatePort, data.Protocol);
            }
        }


        /// <summary>
        /// Installs this <see cref="PortMappingAddressTranslator" /> using the constructor supplied <see cref="IObjectBroker" />.
        /// </summary>
        public void Install()
        {
            NetworkAddressTranslatorProvider.Add(broker, this);
        }

        /// <summary>
        /// Returns the translated address as reachable from a remote network.
        /// </summary>
        /// <param name="address">the address to translate</param>
        /// <returns>the translated address</returns>
        public string TranslateAddress(string address)
        {
            PortData data;
            // Unmapped addresses pass through unchanged, so callers can translate every address
            // without checking first.
            if (!lanAddressToPort.TryGetValue(address, out data))
            {
                Logger.Debug("no port mapping available for " + address);
                return address;
            }
            // Only the public port is used; the remote host address replaces the local host
            // entirely.
            return remoteHostAddress + ":" + data.PublicPort;
        }

        public string TranslateProtocol(string protocol, string address)
        {
            PortData data;
            if (!lanAddressToPort.TryGetValue(address, out data))
            {
                Logger.Debug("no port mapping available for " + address);
                return protocol;
            }
            // Protocol.None means the rule does not force a protocol, so the caller's protocol is
            // kept.
            if (data.Protocol == Protocol.Undefined)
            {
                Logger.Debug("undefined protocol for " + address);
                return protocol;
            }
            return ProtocolToString(data.Protocol);
        }

        public StreamingProtocol TranslateStreamingProtocol(StreamingProtocol streamingProtocol, string address)
        {
            PortData data;
            if (!lanAddressToPort.TryGetValue(address, out data))
            {
                Logger.Debug("no port mapping available for " + address);
                return streamingProtocol;
            }
            // Any mapped address is switched to the public-network streaming protocol regardless
            // of the rule's protocol.
            return StreamingProtocol.PublicNetwork;
        }

        public string TranslateConnectionString(string connectionString)
        {
            DeviceUrl newUrl = new DeviceUrl(connectionString);
            PortData data;
            // The lookup key is the URL's network address exactly as written, so it must match a
            // key form stored at initialisation.
            if (!lanAddressToPort.TryGetValue(newUrl.NetworkAddress, out data))
            {
                Logger.Debug("no port mapping available for " + connectionString);
                return connectionString;
            }

            newUrl.NetworkAddress = remoteHostAddress + ":" + data.PublicPort;
            // A URL without a protocol is left without one even when the rule names a protocol.
            if (newUrl.Protocol != null)
            {
                if (data.Protocol != Protocol.Undefined)
                {
                    newUrl.Protocol = ProtocolToString(data.Protocol);
                }
                else
                {
                    Logger.Debug("undefined protocol for " + newUrl.NetworkAddress);
                }
            }

            return newUrl.ToString();
        }

        public static string GetLocalNetworkAddress(ICamera camera)
        {
            IMappableCamera mappableCamera = camera as IMappableCamera;
            // Mappable cameras keep their LAN address separately; for other cameras the current
            // address is assumed to be the local one.
            return mappableCamera != null ? mappableCamera.LocalNetworkAddress : camera.NetworkAddress;
        }

        public static string GetLocalProtocol(ICamera camera)
        {
            IMappableCamera mappableCamera = camera as IMappableCamera;
            return mappableCamera != null ? mappableCamera.LocalProtocol : camera.Protocol;
        }

        private static string ProtocolToString(Protocol protocol)
        {
            // Enum names are lowercased to form the protocol text; None maps to an empty string.
            return protocol != Protocol.Undefined ? protocol.ToString().ToLowerInvariant() : string.Empty;
        }


        /// <summary>
        /// Compares two <see cref="PortMappingDataObject" /> instances with each other. Key of the comparison is the local IP
        /// address of each <see cref="PortMappingDataObject" /> instance. If the local addresses are equal, the private ports
        /// and then the public ports of <paramref name="x" /> and <paramref name="y" /> are compared.
        /// </summary>
        /// <param name="x">the left <see cref="PortMappingDataObject" /> instance</param>
        /// <param name="y">the right <see cref="PortMappingDataObject" /> instance</param>
        /// <returns>
        /// Less than zero if <paramref name="x" /> is left from <paramref name="y" />; greater than zero if <paramref name="x" />
        /// is right from <paramref name="y" />; otherwise zero when <paramref name="x" /> is equal to <paramref name="y" />
        /// </returns>
        public static int ComparePortMappingDataObjects(PortMappingDataObject x, PortMappingDataObject y)
        {
            // Ordinal comparison keeps the sort independent of the current culture.
            int result = String.Compare(x.LocalAddress, y.LocalAddress, StringComparison.Ordinal);
            if (result == 0)
            {
                result = x.PrivatePort.CompareTo(y.PrivatePort);
            }
            if (result == 0)
            {
                result = x.PublicPort.CompareTo(y.PublicPort);
            }
            return result;
        }
    }
}
