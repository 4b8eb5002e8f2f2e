/*
 * Selects which address forms NetworkAddressUtility.IsValid accepts; any other value needs only a
 * successful parse.
 */
using System.Runtime.CompilerServices;

namespace Ixdalin.Net
{
    public enum NetworkAddressValidationMode
    {
        IpAddress,
        ClassAbcIpaddresses,
        ClassAbcIpaddressesWithPort,
        Hostname,
        IpAddressAndHostname,
        FullUri
    }
}
