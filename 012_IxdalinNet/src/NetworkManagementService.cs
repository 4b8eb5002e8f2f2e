using Ixdalin.Win32;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace Ixdalin.Net
{
    /// <summary>
    /// Gets or sets the network configuration.
    /// </summary>
    public class NetworkManagementService
    {
        /// <summary>
        /// Default subnet mask.
        /// Value: 255.255.255.0
        /// </summary>
        public const string DefaultSubnetMask = "255.255.255.0";

        /// <summary>
        /// Ends in a backslash so NetworkInterface.Id can be appended directly to form the
        /// per-adapter key.
        /// </summary>
        private const string InterfacesRegistryKey = @"SYSTEM\CurrentControlSet\services\Tcpip\Parameters\Interfaces\";

        private const string EnableDhcpRegistryValue = "EnableDHCP";
        private const string IpAddressRegistryValue = "IPAddress";
        private const string SubnetMaskRegistryValue = "SubnetMask";
        private const string DefaultGatewayRegistryValue = "DefaultGateway";
        private const string DnsRegistryValue = "NameServer";
        private const string DhcpServerRegistryValue = "DhcpServer";
        private const string DisableDhcpOnConnectRegistryValue = "DisableDhcpOnConnect";

        private const string NetshUtility = "netsh";
        /// <summary>
        /// The name is wrapped in quotes. GetValidatedNetworkInterfaceNameAndId rejects names that
        /// contain a quote, so a name cannot end the argument early.
        /// </summary>
        private const string NetshUtilityArguments = @"interface ip set address ""{0}"" dhcp";

        /// <summary>
        /// GetAllNetworkInterfaces lists only these adapter types. Create does not check them.
        /// </summary>
        internal static readonly NetworkInterfaceType[] SupportedNetworkInterfaceTypes = new[]
        {
            NetworkInterfaceType.Ethernet,
            NetworkInterfaceType.GigabitEthernet,
            NetworkInterfaceType.Ethernet3Megabit,
            NetworkInterfaceType.FastEthernetFx,
            NetworkInterfaceType.FastEthernetT,
            NetworkInterfaceType.Wireless80211
        };

        private readonly Func<NetworkInterface[]> getAllNetworkInterfacesFn;

        private string networkInterfaceName;
        private string networkInterfaceId;
        /// <summary>
        /// Null for services built through Create; otherwise the string form of the adapter's
        /// NetworkInterfaceType.
        /// </summary>
        private readonly string networkInterfaceType;

        private string NetworkInterfaceRegistryKey
        {
            get
            {
                return InterfacesRegistryKey + this.networkInterfaceId;
            }
        }

        /// <summary>
        /// Gets the name of this <see cref="NetworkManagementService"/>'s device.
        /// </summary>
        /// <returns>Returns a string that is the name of this <see cref="NetworkManagementService"/>'s device.</returns>
        public static string HostName
        {
            get
            {
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// Gets or sets the name of this <see cref="NetworkManagementService"/>'s network interface.
        /// </summary>
        /// <returns>Returns a string that is the name of this <see cref="NetworkManagementService"/>'s network interface.</returns>
        public string NetworkInterfaceName
        {
            get
            {
                return networkInterfaceName;
            }
            // Name and id are assigned only after validation succeeds, so a rejected name leaves
            // both previous values in place.
            set
            {
                var result = GetValidatedNetworkInterfaceNameAndId(getAllNetworkInterfacesFn, value);
                networkInterfaceName = result.name;
                networkInterfaceId = result.id;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="NetworkManagementService"/> uses a dynamically or manually configured IP Address.
        /// </summary>
        /// <returns>True, if IP Address is assigned dynamically; False, if IP Address is assigned manually.</returns>
        public bool IsDHCPMode
        {
            get
            {
                // A missing key or value reads as 0, so an adapter without registry settings
                // reports manual mode.
                return ReadRegistryValue<int>(EnableDhcpRegistryValue) == 1;
            }
        }

        /// <summary>
        /// Gets the IP Address of this <see cref="NetworkManagementService"/>.
        /// </summary>
        /// <returns>Returns an IPv4 address of this <see cref="NetworkManagementService"/>.</returns>
        public string IpAddress
        {
            // Unlike the other getters, this reads WMI first and the registry second. The result
            // may be null or empty when neither has a value.
            get
            {
                // Bug in IP Helper utilities - do not trust it always.
                string ipAddress = GetFirstCollectionItem(GetAdapterObject()[IpAddressRegistryValue]);

                // If IP helper utilities fail, try reading registry.
                if (string.IsNullOrEmpty(ipAddress))
                {
                    string[] ipAddressList = ReadRegistryValue<string[]>(IpAddressRegistryValue);
                    var firstIpv4AddressFromList = GetFirstCollectionItem(ipAddressList);

                    if (!string.IsNullOrEmpty(firstIpv4AddressFromList))
                    {
                        ipAddress = firstIpv4AddressFromList;
                    }
                }

                return ipAddress;
            }
        }

        /// <summary>
        /// Gets the subnet mask of this <see cref="NetworkManagementService"/>.
        /// </summary>
        /// <returns>Returns the subnet mask of this <see cref="NetworkManagementService"/>.</returns>
        public string SubnetMask
        {
            get
            {
                string[] subnetMasks = ReadRegistryValue<string[]>(SubnetMaskRegistryValue);
                string firstSubnetMaskFromList = GetFirstCollectionItem(subnetMasks);

                return (!string.IsNullOrEmpty(firstSubnetMaskFromList)) ? firstSubnetMaskFromList :
                                                                           GetFirstCollectionItem(GetAdapterObject()["IPSubnet"]);
            }
        }

        /// <summary>
        /// Gets the default gateway of this <see cref="NetworkManagementService"/>.
        /// </summary>
        /// <returns>Returns the default gateway of this <see cref="NetworkManagementService"/>.</returns>
        public string DefaultGateway
        {
            get
            {
                string[] gateways = ReadRegistryValue<string[]>(DefaultGatewayRegistryValue);
                string firstGatewayFromList = GetFirstCollectionItem(gateways);


                return (!string.IsNullOrEmpty(firstGatewayFromList)) ? firstGatewayFromList :
                                                                        GetFirstCollectionItem(GetAdapterObject()["DefaultIPGateway"]);
            }
        }

        /// <summary>
        /// Gets the DNS server address of this Network Management Service.
        /// </summary>
        /// <returns>Returns the DNS server address of this Network Management Service.</returns>
        public string DNSServer
        {
            get
            {
                string[] DNSAddresses = ReadRegistryCollectionValue(DnsRegistryValue, ",");
                string firstDNSAddressFromList = GetFirstCollectionItem(DNSAddresses);


                return (!string.IsNullOrEmpty(firstDNSAddressFromList)) ? firstDNSAddressFromList :
                                                                           GetFirstCollectionItem(GetAdapterObject()["DNSServerSearchOrder"]);
            }
        }

        /// <summary>
        /// Gets the DHCP server's address.
        /// </summary>
        /// <returns>Returns a string that is the DHCP server's address.</returns>
        public string DHCPServer
        {
            get
            {
                string dhcpServerAddress = ReadRegistryValue<string>(DhcpServerRegistryValue);

                // The WMI fallback yields null when the property is not a string.
                return (!string.IsNullOrEmpty(dhcpServerAddress)) ? dhcpServerAddress :
                                                                     GetAdapterObject()["DHCPServer"] as string;
            }
        }

        internal string NetworkInterfaceId
        {
            get
            {
                return this.networkInterfaceId;
            }
        }

        public static NetworkManagementService Create(Func<NetworkInterface[]> getAllNetworkInterfacesFn, string networkInterfaceName)
        {
            return new NetworkManagementService(getAllNetworkInterfacesFn, networkInterfaceName, networkInterfaceType: null);
        }

        internal NetworkManagementService(Func<NetworkInterface[]> getAllNetworkInterfacesFn, string networkInterfaceName, NetworkInterfaceType? networkInterfaceType)
        {
            // Checked before NetworkInterfaceName is set, because the setter calls this function
            // to resolve the id.
            this.getAllNetworkInterfacesFn = getAllNetworkInterfacesFn ?? throw new ArgumentNullException(nameof(getAllNetworkInterfacesFn));

            this.NetworkInterfaceName = networkInterfaceName;
            this.networkInterfaceType = networkInterfaceType?.ToString();
        }

        /// <summary>
        /// Identifies whether the logic uses the IE net interface types or not.
        /// This is used to filter out the virtual adapters created by other applications.
        /// </summary>
        public static bool IsSupported(NetworkInterfaceType type)
        {
            return SupportedNetworkInterfaceTypes.Contains(type);
        }

        /// <summary>
        /// Gets all the network interfaces API wrappers.
        /// </summary>
        public static IList<NetworkManagementService> GetAllNetworkInterfaces(Func<NetworkInterface[]> getAllNetworkInterfacesFn)
        {
            if (getAllNetworkInterfacesFn == null)
            {
                throw new ArgumentNullException(nameof(getAllNetworkInterfacesFn));
            }

            // The enumeration function runs once here, then once more for each constructed service
            // to look up its id by name.
            return getAllNetworkInterfacesFn()
                .Where(item => IsSupported(item.NetworkInterfaceType))
                .Select(item => new NetworkManagementService(getAllNetworkInterfacesFn, item.Name, item.NetworkInterfaceType))
                .ToList();
        }

        /// <summary>
        /// Gets all adapter configurations.
        /// </summary>
        public static IList<AdapterConfiguration> GetAllAdapterConfigurations(Func<NetworkInterface[]> getAllNetworkInterfacesFn)
        {
            if (getAllNetworkInterfacesFn == null)
            {
                throw new ArgumentNullException(nameof(getAllNetworkInterfacesFn));
            }

            var adapterConfigurations = new List<AdapterConfiguration>();

            var networkInterfaces = GetAllNetworkInterfaces(getAllNetworkInterfacesFn);
            foreach (var networkInterface in networkInterfaces)
            {
                // Each property does its own registry or WMI read, so the values are not taken at
                // a single instant.
                var adapterConfiguration = new AdapterConfiguration
                {
                    Name = networkInterface.NetworkInterfaceName,
                    IsDHCPMode = networkInterface.IsDHCPMode,
                    IpAddress = networkInterface.IpAddress,
                    SubnetMask = networkInterface.SubnetMask,
                    DefaultGateway = networkInterface.DefaultGateway,
                    DNSServer = networkInterface.DNSServer,
                    AdapterId = networkInterface.networkInterfaceId,
                    AdapterType = networkInterface.networkInterfaceType
                };

                adapterConfigurations.Add(adapterConfiguration);
            }

            return adapterConfigurations;
        }

        /// <summary>
        /// Sets both IPAddress and SubnetMask.
        /// </summary>
        /// <param name="ipAddress">IP Address of the device eg., sets 10.x.x.x</param>
        /// <param name="subnetMask">Subnet Mask of the device eg., sets 255.255.255.0</param>
        public void SetIPAndMask(string ipAddress, string subnetMask)
        {
            // Update the first entry of existing network interface with new ip address and subnet mask.             
            string[] ipAddresses = UpdateFirstItem<string>(ReadRegistryValue<string[]>(IpAddressRegistryValue), ipAddress);
            string[] subnetMasks = UpdateFirstItem<string>(ReadRegistryValue<string[]>(SubnetMaskRegistryValue), subnetMask);


            // EnableStatic pairs addresses with masks by position. Only the first pair changes;
            // any further entries are passed back unchanged.
            ManagementObject adapterObject = GetAdapterObject();
            ManagementBaseObject inputParams = adapterObject.GetMethodParameters("EnableStatic");

            UpdateElements<string>(inputParams, IpAddressRegistryValue, ipAddresses);
            UpdateElements<string>(inputParams, SubnetMaskRegistryValue, subnetMasks);

            adapterObject.InvokeMethod("EnableStatic", inputParams, null);

            // WMI is not able to update EnableDHCP key in registry for some reason.  
            if (IsDHCPMode)
            {
                WriteRegistryValue<int>(EnableDhcpRegistryValue, 0);
            }

            // WMI is not able to update IP address registry key. Have to update it.
            if (IpAddress != ipAddress)
            {
                // IpAddress reads WMI first, so this compares against WMI's view. The write stores
                // every entry, not just the first.
                WriteRegistryValue<string[]>(IpAddressRegistryValue, ipAddresses);
            }

            // WMI is not able to update Subnet Mask register key. Have to update it.
            if (SubnetMask != subnetMask)
            {
                WriteRegistryValue<string[]>(SubnetMaskRegistryValue, subnetMasks);
            }
        }

        /// <summary>
        /// Sets the device in dynamic IP Address assignment mode.
        /// </summary>
        /// <remarks>Reboot is required to reflect the changes.</remarks>
        public void EnableDHCPMode()
        {
            // Nothing is cleared or run when the registry already reports DHCP.
            if (IsDHCPMode)
            {
                return;
            }

            ManagementObject adapterObject = GetAdapterObject();
            ManagementBaseObject inputParams = adapterObject.GetMethodParameters("SetDNSServerSearchOrder");
            // An empty search order clears the static name servers before the switch to DHCP.
            inputParams["DNSServerSearchOrder"] = new string[] { };
            adapterObject.InvokeMethod("SetDNSServerSearchOrder", inputParams, null);

            // WMI is not able to update DNS address in registry for some reason.
            if (!string.IsNullOrEmpty(this.DNSServer))
            {
                WriteRegistryValue<string>(DnsRegistryValue, string.Empty);
            }

            var Proc = new Process();
            // The adapter name is the only input to the command line, and the setter has already
            // checked that it holds no quote.
            Proc.StartInfo = new ProcessStartInfo(NetshUtility, string.Format(NetshUtilityArguments, this.NetworkInterfaceName));
            Proc.StartInfo.UseShellExecute = false;
            Proc.StartInfo.RedirectStandardOutput = true;
            Proc.Start();
            Proc.WaitForExit();
        }

        /// <summary>
        /// Sets the default gateway.
        /// </summary>
        /// <param name="gateway">IPv4 address of the default gateway.</param>
        public void SetGateway(string gateway)
        {
            // Replaces only the first gateway; any others keep their order.
            string[] gatewaysArray = UpdateFirstItem<string>(ReadRegistryValue<string[]>(DefaultGatewayRegistryValue), gateway);

            ManagementObject adapterObject = GetAdapterObject();
            ManagementBaseObject inputParams = adapterObject.GetMethodParameters("SetGateways");


            // WMI names this parameter DefaultIPGateway, unlike the registry value.
            UpdateElements<string>(inputParams, "DefaultIPGateway", gatewaysArray);

            adapterObject.InvokeMethod("SetGateways", inputParams, null);
        }

        /// <summary>
        /// Sets the DNS Search order; that consists of DNS addresses.
        /// </summary>
        /// <remarks>The first IPv4 address is present in the DNSServer property of the <see cref="NetworkManagementService"/>.</remarks>
        /// <param name="dnsAddress">IPv4 address of the DNS server.</param>
        public void SetDNS(string dnsAddress)
        {
            string[] DNSServerArray = UpdateFirstItem<string>(ReadRegistryCollectionValue(DnsRegistryValue, ","), dnsAddress);

            ManagementObject adapterObject = GetAdapterObject();
            ManagementBaseObject inputParams = adapterObject.GetMethodParameters("SetDNSServerSearchOrder");

            UpdateElements<string>(inputParams, "DNSServerSearchOrder", DNSServerArray);


           adapterObject.InvokeMethod("SetDNSServerSearchOrder", inputParams, null);

            // WMI is not able to update DNS address in registry for when the DHCP is disabled.
            if (this.DNSServer != dnsAddress)
            {
                // Written back as one comma-joined string, to match how DNSServer reads it.
                WriteRegistryValue<string>(DnsRegistryValue, string.Join(",", DNSServerArray));
            }
        }

        /// <summary>
        /// Sets the host name; the device will be identified with this name.
        /// </summary>
        /// <param name="hostName">Host name of the device.</param>
        /// <remarks>Reboot is required after changing the host name.</remarks>
        public static bool SetComputerName(string hostName)
        {
            return Kernel.SetComputerNameEx(COMPUTER_NAME_FORMAT.ComputerNamePhysicalDnsHostname, hostName);
        }

        private T ReadRegistryValue<T>(string valueName)
        {
            RegistryKey networkInterfaceKey = Registry.LocalMachine.OpenSubKey(NetworkInterfaceRegistryKey);

            // A missing key or value gives default(T). A value of another registry kind makes the
            // cast throw, e.g. a REG_SZ read as string[].
            return (networkInterfaceKey == null) ? default(T) : (T)networkInterfaceKey.GetValue(valueName, default(T));
        }

        private string[] ReadRegistryCollectionValue(string valueName, string separator)
        {
            string value = ReadRegistryValue<string>(valueName);

            // Returns null, not an empty array, for a missing or empty value. Empty pieces between
            // separators are dropped.
            return (string.IsNullOrEmpty(value)) ? null : value.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void WriteRegistryValue<T>(string valueName, T value)
        {
            // Key needs to be writable
            RegistryKey networkInterfaceKey = Registry.LocalMachine.OpenSubKey(NetworkInterfaceRegistryKey, true);

            // When DHCP is disbaled; the key itself doesn't exists. In that case, the key will remain read-only.
            if (networkInterfaceKey != null)
            {
                // SetValue picks the registry kind from the runtime type: int as DWORD, string as
                // REG_SZ, string[] as REG_MULTI_SZ.
                networkInterfaceKey.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// Changes the passed array in place when it has entries; null or empty gives a new
        /// one-element array. Example: { "a", "b" } with "c" gives { "c", "b" }.
        /// </summary>
        private static T[] UpdateFirstItem<T>(T[] items, T firstItem)
        {
            if (items != null && items.Length > 0)
            {
                items[0] = firstItem;
            }
            else
            {
                items = new[] { firstItem };
            }

            return items;
        }

        private static void UpdateElements<T>(ManagementBaseObject managementObject, string writeParameterName, T[] items)
        {
            managementObject[writeParameterName] = items;
        }

        private static string GetFirstCollectionItem(object items)
        {
            // Null gives an empty string but an empty array gives null, so callers test with
            // IsNullOrEmpty. A value that is not a string[] throws.
            return (items == null) ? string.Empty : ((string[])items).FirstOrDefault();
        }

        private ManagementObject GetAdapterObject()
        {
            return NetworkAdapterProvider.GetAdapterById(this.networkInterfaceId);
        }

        /// <summary>
        /// Throws ArgumentNullException for an empty name as well as for null. Matching is exact
        /// and case-sensitive, and the first adapter with that name supplies the id.
        /// </summary>
        internal static (string name, string id) GetValidatedNetworkInterfaceNameAndId(Func<NetworkInterface[]> getAllNetworkInterfacesFn, string networkInterfaceName)
        {
            if (string.IsNullOrEmpty(networkInterfaceName))
            {
                throw new ArgumentNullException(nameof(networkInterfaceName), "Network interface name must not be 'null' or empty");
            }

            if (networkInterfaceName.Contains('"'))
            {
                throw new ArgumentException("Network interface name must not contain quotes", nameof(networkInterfaceName));
            }

            var networkInterfaceId = getAllNetworkInterfacesFn()
                .FirstOrDefault(item => item.Name == networkInterfaceName)?.Id;

            if (networkInterfaceId == null)
            {
                throw new ArgumentException($"Network interface '{networkInterfaceName}' does not exist", nameof(networkInterfaceName));
            }

            return (name: networkInterfaceName, id: networkInterfaceId);
        }
    }
}
