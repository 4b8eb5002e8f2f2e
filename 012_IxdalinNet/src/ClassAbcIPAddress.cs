using System.Net;

namespace Ixdalin.Net
{
    /// <summary>
    /// Host addresses of the IPv4 classes A (1-126, 127 being loopback), B (128-191) and
    /// C (192-223), judged by the first octet. Class D (multicast) and E (reserved) are not.
    /// </summary>
    public static class ClassAbcIPAddress
    {
        public static bool IsValid(string ipAddress)
        {
            IPAddress address;
            if (!IpAddress.TryParseV4(ipAddress, out address))
            {
                return false;
            }

            byte firstOctet = address.GetAddressBytes()[0];
            return firstOctet >= 1 && firstOctet <= 223 && firstOctet != 127;
        }
    }
}
