using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Ixdalin.Net
{
    /// <summary>
    /// Checks IP address text more strictly than System.Net.IPAddress.TryParse, which also takes
    /// short forms such as "10.1" or "1".
    /// </summary>
    public static class IpAddress
    {
        /// <summary>
        /// True for an IPv4 address in dotted-quad form or an IPv6 address that names a host:
        /// 0.0.0.0, :: and 255.255.255.255 do not.
        /// </summary>
        public static bool IsValid(string ipAddress)
        {
            IPAddress address;
            return TryParse(ipAddress, out address) && IsValid(address);
        }

        /// <summary>
        /// True for an IPv4 or IPv6 address other than the unspecified and the broadcast address.
        /// </summary>
        public static bool IsValid(IPAddress ipAddress)
        {
            return ipAddress != null
                   && (ipAddress.AddressFamily == AddressFamily.InterNetwork || ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                   && !ipAddress.Equals(IPAddress.Any)
                   && !ipAddress.Equals(IPAddress.Broadcast)
                   && !ipAddress.Equals(IPAddress.IPv6Any);
        }

        /// <summary>
        /// Like <see cref="IsValid(string)"/>, for IPv4 addresses only.
        /// </summary>
        public static bool IsValidV4(string ipAddress)
        {
            IPAddress address;
            return TryParseV4(ipAddress, out address) && IsValid(address);
        }

        /// <summary>
        /// Gets the host of an absolute URL, such as a recorder connection URI, when it is an IP
        /// address. The host is handed out even when it is not an IP address; ip is null only
        /// when the text is no absolute URL.
        /// </summary>
        public static bool TryGetIpFromUrl(string url, out string ip)
        {
            ip = null;
            System.Uri uri;
            if (!System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
            {
                return false;
            }

            ip = uri.HostNameType == System.UriHostNameType.IPv6 ? uri.Host.Trim('[', ']') : uri.Host;
            return IsValid(ip);
        }

        /// <summary>
        /// Text with a colon is read as IPv6, any other as dotted-quad IPv4.
        /// </summary>
        internal static bool TryParse(string ipAddress, out IPAddress address)
        {
            address = null;
            if (ipAddress == null || ipAddress.IndexOf(':') < 0)
            {
                return TryParseV4(ipAddress, out address);
            }

            return IPAddress.TryParse(ipAddress, out address) && address.AddressFamily == AddressFamily.InterNetworkV6;
        }

        /// <summary>
        /// Exactly four dot-separated decimal parts of one to three digits, each 0 to 255.
        /// </summary>
        internal static bool TryParseV4(string ipAddress, out IPAddress address)
        {
            address = null;
            if (ipAddress == null)
            {
                return false;
            }

            string[] parts = ipAddress.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }

            var bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int value;
                if (parts[i].Length == 0 || parts[i].Length > 3
                    || !int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > 255)
                {
                    return false;
                }

                bytes[i] = (byte)value;
            }

            address = new IPAddress(bytes);
            return true;
        }
    }
}
