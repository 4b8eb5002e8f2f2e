using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Ixdalin.Net
{
    /// <summary>
    /// The IP address of a network device, given as an address or (with DNS lookup) a host name.
    /// An address that could not be had is held as the IPAddress.None instance itself, so callers
    /// can test IP != IPAddress.None; its text is empty. Addresses order by their numeric value.
    /// </summary>
    public class NetworkDeviceAddress
    {
        public enum enuDNSMode
        {
            /// <summary>
            /// A host name is resolved to its first IPv4 address.
            /// </summary>
            lookup,

            /// <summary>
            /// Only IP address text is taken; a host name gives no address.
            /// </summary>
            NoHostnameCheck
        }

        public enum enuIPValidMode
        {
            /// <summary>
            /// An address is held.
            /// </summary>
            notempty,

            /// <summary>
            /// An address is held and it is not the broadcast address 255.255.255.255.
            /// </summary>
            NoBroadcast
        }

        public NetworkDeviceAddress()
            : this(null)
        {
        }

        public NetworkDeviceAddress(IPAddress ip)
        {
            IP = ip ?? IPAddress.None;
        }

        public NetworkDeviceAddress(string address, enuDNSMode dnsMode)
        {
            IPAddress ip;
            if (IpAddress.TryParse(address, out ip))
            {
                IP = ip;
            }
            else if (dnsMode == enuDNSMode.lookup && DnsName.IsValid(address))
            {
                try
                {
                    IP = Dns.GetHostAddresses(address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.None;
                }
                catch (SocketException)
                {
                    IP = IPAddress.None;
                }
            }
            else
            {
                IP = IPAddress.None;
            }
        }

        public IPAddress IP { get; private set; }

        public bool IsIPValid(enuIPValidMode mode)
        {
            bool notEmpty = !ReferenceEquals(IP, IPAddress.None);
            return mode == enuIPValidMode.NoBroadcast ? notEmpty && !IP.Equals(IPAddress.Broadcast) : notEmpty;
        }

        public bool IsIPEqualTo(NetworkDeviceAddress other)
        {
            return Compare(other) == 0;
        }

        public bool IsIPGreaterThan(NetworkDeviceAddress other)
        {
            return Compare(other) > 0;
        }

        public bool IsIPGreaterOrEqual(NetworkDeviceAddress other)
        {
            return Compare(other) >= 0;
        }

        public bool IsIPLessThan(NetworkDeviceAddress other)
        {
            return Compare(other) < 0;
        }

        public bool IsIPLessOrEqual(NetworkDeviceAddress other)
        {
            return Compare(other) <= 0;
        }

        public override string ToString()
        {
            return IsIPValid(enuIPValidMode.notempty) ? IP.ToString() : string.Empty;
        }

        /// <summary>
        /// Compares the address bytes as one big-endian number; an IPv4 address is less than any
        /// IPv6 address.
        /// </summary>
        private int Compare(NetworkDeviceAddress other)
        {
            byte[] own = IP.GetAddressBytes();
            byte[] others = other.IP.GetAddressBytes();
            if (own.Length != others.Length)
            {
                return own.Length.CompareTo(others.Length);
            }

            for (int i = 0; i < own.Length; i++)
            {
                if (own[i] != others[i])
                {
                    return own[i].CompareTo(others[i]);
                }
            }

            return 0;
        }
    }
}
