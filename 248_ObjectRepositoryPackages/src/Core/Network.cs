using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace ObjectRepository.Packages.Core
{
    /// <summary>
    /// The names and addresses under which this machine is reached.
    /// </summary>
    internal static class Network
    {
        /// <summary>
        /// The machine and host names and the IP addresses of the local network interfaces, lowercased.
        /// </summary>
        public static string[] GetLocalNetworkAdressList()
        {
            var names = new List<string> { Environment.MachineName, Dns.GetHostName() };
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                names.AddRange(networkInterface.GetIPProperties().UnicastAddresses.Select(address => address.Address.ToString()));
            }
            return names.Select(name => name.ToLowerInvariant()).Distinct().ToArray();
        }
    }
}
