using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Ixdalin.Net
{
    /// <summary>
    /// A host (IP address or name) with a port, written "host", "host:port", an IPv6 address
    /// alone, or "[IPv6]:port". Two addresses are equal when their hosts match, ignoring case, and
    /// their ports match.
    /// </summary>
    public class FullNetworkAddress
    {
        /// <summary>
        /// Characters that cannot be part of a host here; they belong to URIs ("http://host/path",
        /// "user@host") or are white space.
        /// </summary>
        private static readonly char[] NonHostCharacters = { '/', '\\', '@', '?', '#', '[', ']', ' ', '\t', '\r', '\n' };

        public FullNetworkAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }

        /// <summary>
        /// The host without brackets, also for IPv6.
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// The port written in the address, or the default port given to the parse.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// An address without port gets port 0.
        /// </summary>
        public static FullNetworkAddress Parse(string s)
        {
            return Parse(s, 0);
        }

        /// <exception cref="FormatException">s is null or no network address.</exception>
        public static FullNetworkAddress Parse(string s, int defaultPort)
        {
            FullNetworkAddress result;
            if (!TryParse(s, defaultPort, out result))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid network address.", s));
            }

            return result;
        }

        /// <summary>
        /// Only hosts of the given family pass; AddressFamily.Unknown takes any host, names
        /// included. An address without port gets port 0.
        /// </summary>
        public static bool TryParse(string s, AddressFamily addressFamily, out FullNetworkAddress result)
        {
            IPAddress ip;
            if (TryParse(s, 0, out result)
                && (addressFamily == AddressFamily.Unknown || (IPAddress.TryParse(result.Host, out ip) && ip.AddressFamily == addressFamily)))
            {
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// The protocol gives the default port: its enum value is read by name, since the protocol
        /// enums live in assemblies that use this one. Http is 80, Https 443, Rtsp 554; any other
        /// protocol, NotSpecified among them, leaves an address without port at port 0.
        /// </summary>
        public static bool TryParse(string s, Enum protocol, out FullNetworkAddress result)
        {
            int defaultPort;
            switch (protocol == null ? null : protocol.ToString())
            {
                case "Http":
                    defaultPort = 80;
                    break;
                case "Https":
                    defaultPort = 443;
                    break;
                case "Rtsp":
                    defaultPort = 554;
                    break;
                default:
                    defaultPort = 0;
                    break;
            }

            return TryParse(s, defaultPort, out result);
        }

        /// <summary>
        /// A written port must be decimal digits, 0 to 65535. A host must not be empty, and an
        /// IPv6 host must be a valid IPv6 address: bracketed when a port follows, and text with
        /// more than one colon is read as IPv6 without port.
        /// </summary>
        public static bool TryParse(string s, int defaultPort, out FullNetworkAddress result)
        {
            result = null;
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            string host;
            string portText;
            bool isIpv6;
            if (s[0] == '[')
            {
                int end = s.IndexOf(']');
                if (end < 0 || (end + 1 < s.Length && s[end + 1] != ':'))
                {
                    return false;
                }

                host = s.Substring(1, end - 1);
                portText = end + 1 < s.Length ? s.Substring(end + 2) : null;
                isIpv6 = true;
            }
            else
            {
                int colon = s.IndexOf(':');
                isIpv6 = colon >= 0 && colon != s.LastIndexOf(':');
                host = colon >= 0 && !isIpv6 ? s.Substring(0, colon) : s;
                portText = colon >= 0 && !isIpv6 ? s.Substring(colon + 1) : null;
            }

            IPAddress ip;
            if (isIpv6 ? !(IPAddress.TryParse(host, out ip) && ip.AddressFamily == AddressFamily.InterNetworkV6)
                       : (host.Length == 0 || host.IndexOfAny(NonHostCharacters) >= 0))
            {
                return false;
            }

            int port = defaultPort;
            if (portText != null
                && !(int.TryParse(portText, NumberStyles.None, CultureInfo.InvariantCulture, out port) && port <= 65535))
            {
                return false;
            }

            result = new FullNetworkAddress(host, port);
            return true;
        }

        /// <summary>
        /// Checks the host part of an address that may carry a port; see <see cref="ClassAbcIPAddress"/>.
        /// </summary>
        public static bool IsValidClassAbcIpAddress(string host)
        {
            return ClassAbcIPAddress.IsValid(host);
        }

        /// <summary>
        /// "host:port", with an IPv6 host in brackets; a port of 0 or less is left out.
        /// </summary>
        public override string ToString()
        {
            string host = Host != null && Host.IndexOf(':') >= 0 ? "[" + Host + "]" : Host;
            return Port > 0 ? host + ":" + Port.ToString(CultureInfo.InvariantCulture) : host;
        }

        public override bool Equals(object obj)
        {
            var other = obj as FullNetworkAddress;
            return other != null && Port == other.Port && string.Equals(Host, other.Host, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Host ?? string.Empty) ^ Port;
        }
    }
}
