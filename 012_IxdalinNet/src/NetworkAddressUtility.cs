/*
 * Decides whether a string is a network address of the kind a validation mode asks for. The nested
 * Address class first tries FullNetworkAddress parsing and sorts the host into an IP literal or a
 * hostname. Only if that parse fails does it try an absolute Uri. IsValid then combines that
 * classification with mode-specific host and port checks, and rejects null or whitespace input
 * before any parsing.
 */
using System;


namespace Ixdalin.Net
{
    public static class NetworkAddressUtility
    {
        public static bool IsValid(string networkAddress, NetworkAddressValidationMode networkAddressValidationFunc)
        {
            if (string.IsNullOrWhiteSpace(networkAddress))
            {
                return false;
            }

            Address address;

            bool parseResult = Address.TryParse(networkAddress, out address);

            // The two plain IP modes need a port below zero, meaning no port was parsed. The
            // WithPort mode ignores the port. Any value outside the listed cases accepts whatever
            // parsed.
            switch (networkAddressValidationFunc)
            {
                case NetworkAddressValidationMode.IpAddress:
                    return parseResult && address.IsIpv4 && address.Port < 0 && IpAddress.IsValid(address.Host);

                case NetworkAddressValidationMode.ClassAbcIpaddresses:
                    return parseResult && address.IsIpv4 && address.Port < 0 && ClassAbcIPAddress.IsValid(address.Host);

                case NetworkAddressValidationMode.ClassAbcIpaddressesWithPort:
                    return parseResult && address.IsIpv4 && FullNetworkAddress.IsValidClassAbcIpAddress(address.Host);

                case NetworkAddressValidationMode.Hostname:
                    return parseResult && address.IsHostname;

                case NetworkAddressValidationMode.IpAddressAndHostname:
                    return parseResult && (address.IsIpv4 || address.IsHostname);

                case NetworkAddressValidationMode.FullUri:
                    return parseResult && address.IsUri;

                default:
                    return parseResult;
            }
        }

        private sealed class Address
        {
            /// <summary>
            /// -1 marks that no port is present, and it stays so unless a parse supplies one.
            /// </summary>
            public int Port { get; private set; } = -1;

            Address()
            {
            }

            public string Host { get; private set; }

            public bool IsIpv4 { get; private set; }

            public bool IsHostname  { get; private set; }

            public bool IsUri { get; private set; }

            public Uri Uri { get; private set; }

            internal static bool TryParse(string networkAddress, out Address address)
            {
                address = null;
                FullNetworkAddress result;
                // This parse runs first, so input that both it and Uri.TryCreate accept is classed
                // as IP or hostname, never as Uri.
                if (FullNetworkAddress.TryParse(networkAddress, -1, out result))
                {
                    address = new Address();

                    // A host is marked as a hostname whenever System.Net.IPAddress cannot parse
                    // it.
                    if (System.Net.IPAddress.TryParse(result.Host, out _))
                    {
                        address.IsIpv4 = true;
                    }
                    else
                    {
                        address.IsHostname = true;
                    }
                    address.Host = result.Host;
                    address.Port = result.Port;
                    return true;
                }

                Uri uri;

                if (Uri.TryCreate(networkAddress, UriKind.Absolute, out uri))
                {
                    address = new Address();
                    address.IsUri = true;
                    address.Host = uri.Host;
                    address.Port = uri.Port;
                    address.Uri = uri;

                    return true;
                }


                return false;
            }
        }
    }
}
