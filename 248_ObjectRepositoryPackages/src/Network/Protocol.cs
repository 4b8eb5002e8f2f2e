namespace ObjectRepository.Packages.Network
{
    using System.Runtime.Remoting.Services;
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// Network device protocol enumeration.
    /// </summary>
    [StaticEnum(Keys = new int[] { (int) Protocol.Undefined, (int) Protocol.Http, (int) Protocol.Https, (int) Protocol.Rcpp, (int) Protocol.Tcp, (int) Protocol.HttpWsUdp, (int) Protocol.HttpsWsUdp })]
    [EnumFormats(FormatWithPrefix = new string[] { "Undefined", "HTTP", "HTTPS", "RCP+", "TCP", "HTTP+WS/UDP", "HTTPS+WS/UDP" }, FormatWithoutPrefix = new string[] { "Undefined", "HTTP", "HTTPS", "RCP+", "TCP", "HTTP+WS/UDP", "HTTPS+WS/UDP" })]
    public enum Protocol : int
    {
       // Undefined is 0, the default; RCP+ is shown as the display name for Rcpp.
       Undefined = 0,
       Http = 1,
       Https = 2,
       Rcpp = 3,
       // Ports of the streaming gateway (plain TCP) and of DVRs (HTTP or HTTPS with web socket and UDP).
       Tcp = 4,
       HttpWsUdp = 5,
       HttpsWsUdp = 6
    }
}
