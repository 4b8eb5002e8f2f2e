using System.Collections.Generic;
using System.Net;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>Orders IP addresses by their bytes (as <see cref="IpAddressStringComparer"/> orders their texts).</summary>
    public sealed class IpAddressComparer : IComparer<IPAddress>
    {
        public static readonly IpAddressComparer Instance = new IpAddressComparer();

        public int Compare(IPAddress x, IPAddress y)
        {
            return IpAddressStringComparer.Instance.Compare(x?.ToString(), y?.ToString());
        }
    }
}
