/*
 * Port constants for HTTP, HTTPS and Rcpp, plus a second set under the Vsg prefix.
 */
namespace ObjectRepository.Packages.Network
{
    public static class WellKnownPorts
    {
        public const int Http = 80;
        public const int Https = 443;
        public const int Rcpp = 1756;
        public const int VsgHttp = 8080;
        public const int VsgHttps = 8443;
        public const int VsgRcpp = 8756;
    }
}
