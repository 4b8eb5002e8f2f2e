using System.Net;

namespace Ixdalin.Net
{
    public static class IpAddressExtensions
    {
        /// <summary>
        /// The address that many steps on (a negative step goes back), counting the address as
        /// one big-endian number; past the last or first address it wraps around.
        /// </summary>
        public static IPAddress GetNextIpAddress(this IPAddress ipAddress, int step)
        {
            byte[] bytes = ipAddress.GetAddressBytes();
            long carry = step;
            for (int i = bytes.Length - 1; i >= 0 && carry != 0; i--)
            {
                long sum = bytes[i] + carry;
                bytes[i] = (byte)(sum & 0xFF);
                carry = sum >> 8;
            }

            return new IPAddress(bytes);
        }
    }
}
