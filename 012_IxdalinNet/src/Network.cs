using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Ixdalin.Net
{
    /// <summary>
    /// Facts about the network addresses of this machine.
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// True when the address names this machine: "localhost", a loopback address, the machine
        /// or host name, or an address of one of its network interfaces.
        /// </summary>
        public static bool IsLocalHostAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            address = address.Trim();
            if (string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(address, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(address, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (!IPAddress.TryParse(address, out var ipAddress))
            {
                return false;
            }

            return IPAddress.IsLoopback(ipAddress)
                   || NetworkInterface.GetAllNetworkInterfaces()
                                      .SelectMany(networkInterface => networkInterface.GetIPProperties().UnicastAddresses)
                                      .Any(unicastAddress => unicastAddress.Address.Equals(ipAddress));
        }
    }
}
