using System;
using System.Globalization;
using System.Net;

namespace Ixdalin.Net
{
    /// <summary>
    /// A network address whose host is an IP address (see <see cref="FullNetworkAddress"/> for
    /// the forms). Equal when IP and port are equal; converts to and from IPEndPoint.
    /// </summary>
    public sealed class IpAddressWithPort
    {
        private IpAddressWithPort(IPAddress ip, int port)
        {
            Ip = ip;
            Port = port;
        }

        public IPAddress Ip { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// An address without port gets port 0.
        /// </summary>
        /// <exception cref="FormatException">s is null or no IP address with optional port.</exception>
        public static IpAddressWithPort Parse(string s)
        {
            IpAddressWithPort result;
            if (!TryParse(s, 0, out result))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "{0} '{1}'", Resource.InvalidIpAddress, s));
            }

            return result;
        }

        public static bool TryParse(string s, int defaultPort, out IpAddressWithPort result)
        {
            result = null;
            FullNetworkAddress address;
            IPAddress ip;
            if (!FullNetworkAddress.TryParse(s, defaultPort, out address) || !IpAddress.TryParse(address.Host, out ip))
            {
                return false;
            }

            result = new IpAddressWithPort(ip, address.Port);
            return true;
        }

        public static explicit operator IPEndPoint(IpAddressWithPort address)
        {
            return new IPEndPoint(address.Ip, address.Port);
        }

        public static explicit operator IpAddressWithPort(IPEndPoint endPoint)
        {
            return new IpAddressWithPort(endPoint.Address, endPoint.Port);
        }

        public override string ToString()
        {
            return new FullNetworkAddress(Ip.ToString(), Port).ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as IpAddressWithPort;
            return other != null && Port == other.Port && Ip.Equals(other.Ip);
        }

        public override int GetHashCode()
        {
            return Ip.GetHashCode() ^ Port;
        }
    }
}
