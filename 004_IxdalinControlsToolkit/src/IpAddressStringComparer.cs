using System;
using System.Collections.Generic;
using System.Net;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Orders address strings by their IP address (byte by byte, IPv4 before IPv6); strings that
    /// are no IP address come after all addresses, in ordinal order.
    /// </summary>
    public sealed class IpAddressStringComparer : IComparer<string>
    {
        public static readonly IpAddressStringComparer Instance = new IpAddressStringComparer();

        public int Compare(string x, string y)
        {
            IPAddress a, b;
            bool isA = IPAddress.TryParse(x ?? string.Empty, out a);
            bool isB = IPAddress.TryParse(y ?? string.Empty, out b);
            if (!isA || !isB)
            {
                return isA != isB ? (isA ? -1 : 1) : string.CompareOrdinal(x, y);
            }

            byte[] bytesA = a.GetAddressBytes();
            byte[] bytesB = b.GetAddressBytes();
            if (bytesA.Length != bytesB.Length)
            {
                return bytesA.Length.CompareTo(bytesB.Length);
            }

            for (int i = 0; i < bytesA.Length; i++)
            {
                if (bytesA[i] != bytesB[i])
                {
                    return bytesA[i].CompareTo(bytesB[i]);
                }
            }

            return 0;
        }
    }
}
