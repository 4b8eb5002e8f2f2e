namespace ObjectRepository.Packages.Network
{
    using System.Runtime.Remoting.Services;
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// Network device protocol enumeration.
    /// </summary>
    [StaticEnum(Keys = new int[] { (int) Protocol.Undefined, (int) Protocol.Http, (int) Protocol.Https, (int) Protocol.Rcpp })]
    [EnumFormats(FormatWithPrefix = new string[] { "Undefined", "HTTP", "HTTPS", "RCP+" }, FormatWithoutPrefix = new string[] { "Undefined", "HTTP", "HTTPS", "RCP+" })]
    public enum Protocol : int
    {
       // Undefined is 0, the default; RCP+ is shown as the display name for Rcpp.
       Undefined = 0,
       Http = 1,
       Https = 2,
       Rcpp = 3
    }
}
