using System.Net;
using System.Net.Sockets;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService
{
    /// <summary>
    /// Checks the time server address that is sent to the encoders.
    /// </summary>
    public static class TimeServerAddressValidator
    {
        /// <summary>
        /// True for an IPv4 address in dotted form (a.b.c.d) other than 0.0.0.0: the encoders take
        /// the time server as an IPv4 address, which is why the local host's IPv4 address is the
        /// fallback. Null or empty is not valid.
        /// </summary>
        public static bool IsTimeServerAddressValid(string address)
        {
            IPAddress ipAddress;
            return !string.IsNullOrEmpty(address)
                   && address.Split('.').Length == 4
                   && IPAddress.TryParse(address, out ipAddress)
                   && ipAddress.AddressFamily == AddressFamily.InterNetwork
                   && !ipAddress.Equals(IPAddress.Any);
        }
    }
}
