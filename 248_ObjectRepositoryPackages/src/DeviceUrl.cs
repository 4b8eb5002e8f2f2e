/*
 * Splits a URL-like string into protocol, user, password, network address and path with one
 * lenient regex, URL-decoding each captured part, and ToString joins the parts back into a string,
 * URL-encoding the credentials. Every part is a plain settable property, so a URL can come from a
 * string or be built piece by piece. Host and Port further split NetworkAddress through
 * FullNetworkAddress.TryParse. NetworkAddressWithoutDefaultPort drops the port only when it is the
 * standard one for the protocol.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Ixdalin.Net;
using ObjectRepository.Packages.Vms;
using Res = ObjectRepository.Packages.Resources.Resources;

namespace ObjectRepository.Packages
{
  public class DeviceUrl
  {
    private const string ProtocolHttp = "http";
    private const string ProtocolHttps = "https";
    private const string Port80 = ":80";
    private const string Port443 = ":443";
    public string Protocol { get; set; }
    public string NetworkAddress { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Path { get; set; }
    public System.Net.NetworkCredential Credentials
    {
      get { return new System.Net.NetworkCredential(UserName, Password); }
    }

    /// <summary>
    /// A null string leaves every part null. Any other string is matched leniently, and a part
    /// missing from it stays null rather than empty.
    /// </summary>
    /// <summary>An empty URL whose parts are set one by one (045's scan).</summary>
    public DeviceUrl()
    {
    }

    public DeviceUrl(string s)
    {
      if (s != null)
      {
        Match match = UrlRegex.Match(s);
        Protocol = GetValue(match.Groups["protocol"]);
        NetworkAddress = GetValue(match.Groups["address"]);
        UserName = GetValue(match.Groups["user"]);
        Password = GetValue(match.Groups["password"]);
        Path = GetValue(match.Groups["path"]);
      }
    }

    /// <summary>
    /// Groups that did not take part in the match give null rather than Group.Value's empty string,
    /// which lets ToString skip them. Matched text is URL-decoded, so "p%40ss" becomes "p@ss" and a
    /// "+" becomes a space.
    /// </summary>
    private static string GetValue(Group g)
    {
      if (!g.Success)
      {
        return null;
      }

      return HttpUtility.UrlDecode(g.Value);
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();

      if (Protocol != null)
      {
        sb.Append(Protocol).Append("://");
      }

      if (UserName != null)
      {
        sb.Append(HttpUtility.UrlEncode(UserName));
      }

      if (Password != null)
      {
        sb.Append(":").Append(HttpUtility.UrlEncode(Password));
      }

      if (UserName != null || Password != null)
      {
        sb.Append("@");
      }

      if (NetworkAddress != null)
      {
        sb.Append(NetworkAddress);
      }

      if (Path != null)
      {
        if (!Path.StartsWith("/"))
          sb.Append("/");
        sb.Append(Path);
      }

      return sb.ToString();
    }

    public string Host
    {
      // Even when there is no port specified FullNetworkAddress.TryParse defaults to port 0, rather
      // than -1, so we need to specify the default here: 
      get
      {
        FullNetworkAddress fullAddress;
        if (!FullNetworkAddress.TryParse(NetworkAddress, -1, out fullAddress))
        {
          // When the address cannot be parsed, the raw NetworkAddress is returned instead of
          // nothing.
          return NetworkAddress;
        }
        return fullAddress.Host;
      }
    }

    public int? Port
    {
      get
      {
        FullNetworkAddress fullAddress;
        if (FullNetworkAddress.TryParse(NetworkAddress, -1, out fullAddress) && fullAddress.Port != -1)
        {
          return fullAddress.Port;
        }
        return null;
      }
    }

    public string NetworkAddressWithoutDefaultPort
    {
      get
      {
        string networkAddressWithoutPort= NetworkAddress;
        // The string comparison is ordinal and case-sensitive, and only the pairing of protocol
        // with its own port is stripped. "http" with "host:80" gives "host", while "https" with
        // "host:80" is left as it is.
        if (Protocol == ProtocolHttp && NetworkAddress.EndsWith(Port80))
        {
          networkAddressWithoutPort = NetworkAddress.Replace(Port80, "");
        }       
        if (Protocol == ProtocolHttps && NetworkAddress.EndsWith(Port443))
        {
          networkAddressWithoutPort = NetworkAddress.Replace(Port443, "");
        }
        return networkAddressWithoutPort;
      }
    }

    /// <summary>
    /// The user group is taken only when an "@" follows it. The address stops at the first "/" or
    /// whitespace, and everything after that slash becomes the path.
    /// </summary>
    private static readonly Regex UrlRegex =
      new Regex(@"\s*((?'protocol'\w+)://)?((?'user'[^:]*)(:(?'password'.*))?@)?(?'address'[^/\s]+)?(/(?'path'.*))?\s*");
  }
}
