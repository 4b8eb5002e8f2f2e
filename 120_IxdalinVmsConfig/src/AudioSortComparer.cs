/*
 * Orders audio entries by network address using the toolkit's IP address string comparer; entries
 * with equal addresses fall back to ordinal display-name order, so "Mic A" sorts before "Mic B".
 */
using System;
using System.Collections.Generic;

using Ixdalin.Net;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    internal class AudioSortComparer : IComparer<AudioData>
    {
        readonly IComparer<string> ipComparer = Ixdalin.Controls.Toolkit.IpAddressStringComparer.Instance;

        public int Compare(AudioData x, AudioData y)
        {
            if (x.NetworkAddress.Equals(y.NetworkAddress))
            {
                return string.CompareOrdinal(x.DisplayName, y.DisplayName);
            }

            return this.ipComparer.Compare(x.NetworkAddress, y.NetworkAddress);
        }
    }
}
