/*
 * Reads port-mapping objects from the repository broker and turns them into MappingEntry values
 * with resolved addresses, sorted by private endpoint. ConvertAddress resolves each address by
 * trying a literal IP, then the nameLookup cache, then DNS, and it caches every DNS outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Net;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using PortMappingDataObject = ObjectRepository.Packages.Network.PortMappingDataObject;
using PortMappingSettingsDataObject = ObjectRepository.Packages.SystemSettings.PortMappingSettingsDataObject;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data
{
    internal class RepositoryMappingProvider : IMappingProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RepositoryMappingProvider));

        private readonly IObjectBroker broker;
        /// <summary>
        /// Keys are host names upper-cased with ToUpperInvariant, so lookups ignore case; a null
        /// value marks a name that could not be resolved.
        /// </summary>
        private readonly IDictionary<string, System.Net.IPAddress> nameLookup = new Dictionary<string, System.Net.IPAddress>();

        /// <summary>
        /// Initializes an instance of the <see cref="RepositoryMappingProvider"/> class.
        /// </summary>
        /// <param name="broker">The repository broker.</param>
        public RepositoryMappingProvider(IObjectBroker broker)
        {
            this.broker = broker;

            // Get GARTEVO server address (for public addresses)
            PortMappingSettingsDataObject settings = (PortMappingSettingsDataObject)broker[typeof(PortMappingSettingsDataObject)].GetFirst();
            if (settings != null)
            {
                // Seeds the cache so a host written as <server>, in any case, resolves to the
                // configured server local address; if that address is empty or cannot be resolved,
                // the key holds null and such entries are skipped.
                nameLookup.Add("<server>".ToUpperInvariant(), ConvertAddress(settings.ServerLocalAddress));
            }
        }

        public ICollection<MappingEntry> GetMappings()
        {
            var result = new List<MappingEntry>();
            foreach (PortMappingDataObject entry in broker[typeof(PortMappingDataObject)])
            {
                System.Net.IPAddress address = ConvertAddress(entry.LocalAddress);
                if (address != null)
                {
                    result.Add(new MappingEntry(address, entry.PrivatePort, entry.PublicPort));
                }
                else
                {
                    Logger.WarnFormat("skipping port mapping entry with address {0}", entry.LocalAddress);
                }
            }
            // Sorts by private IP and port through IpEndPointComparer, so the scripts receive
            // mappings in endpoint order rather than repository order.
            result.Sort((a, b) => IpEndPointComparer.Instance.Compare(new System.Net.IPEndPoint(a.PrivateIp, a.PrivatePort), new System.Net.IPEndPoint(b.PrivateIp, b.PrivatePort)));
            return result;
        }

        internal System.Net.IPAddress ConvertAddress(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            if (FullNetworkAddress.TryParse(s, 0, out var addr))
            {
                // Hosts that Network.IsLocalHostAddress accepts yield null, which makes
                // GetMappings skip the entry with a warning.
                if (Network.IsLocalHostAddress(addr.Host))
                {
                    return null;
                }

                if (System.Net.IPAddress.TryParse(addr.Host, out var ipAddr))
                {
                    return ipAddr;
                }

                if (nameLookup.TryGetValue(addr.Host.ToUpperInvariant(), out ipAddr))
                {
                    return ipAddr;
                }

                try
                {
                    // Takes the first resolved address that IpAddress.IsValid accepts; a
                    // SocketException leaves ipAddr null.
                    ipAddr = System.Net.Dns.GetHostAddresses(addr.Host).Where(IpAddress.IsValid).FirstOrDefault();
                    if (ipAddr != null)
                    {
                        Logger.DebugFormat("DNS lookup for {0}: got IP address {1}", addr.Host, ipAddr);
                    }
                    else
                    {
                        Logger.InfoFormat("DNS lookup for {0}: no valid IP address", addr.Host);
                    }
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    Logger.InfoFormat("DNS lookup for {0} returned an error: {1}", addr.Host, e.Message);
                }

                // The outcome is cached even when it is null, so repeated entries with an
                // unresolvable host query DNS only once.
                nameLookup[addr.Host.ToUpperInvariant()] = ipAddr; // avoid too many timeouts
                return ipAddr;
            }

            return null;
        }
    }
}
