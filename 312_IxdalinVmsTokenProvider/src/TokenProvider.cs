using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalin.Vms.TokenProvider
{
    /// <summary>
    /// The computer's signature: a SHA-1 hash of the machine name and the physical addresses of its network adapters.
    /// </summary>
    public class TokenProvider : Ixdalin.Core.Remote.ITokenProvider
    {
        public static TokenProvider Instance { get; } = new TokenProvider();

        public byte[] GetToken()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(adapter => BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes()))
                .OrderBy(address => address, StringComparer.Ordinal);
            using (var sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + string.Join("|", addresses)));
            }
        }
    }
}
