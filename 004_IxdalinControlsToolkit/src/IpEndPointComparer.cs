using System.Collections.Generic;
using System.Net;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Orders IP end points by address family, then address bytes, then port (96's device checker grid, 119's
    /// port mappings).
    /// </summary>
    public class IpEndPointComparer : IComparer<IPEndPoint>
    {
        public static readonly IpEndPointComparer Instance = new IpEndPointComparer();

        public int Compare(IPEndPoint x, IPEndPoint y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            byte[] a = x.Address.GetAddressBytes(), b = y.Address.GetAddressBytes();
            if (a.Length != b.Length) return a.Length.CompareTo(b.Length);
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return x.Port.CompareTo(y.Port);
        }
    }
}
