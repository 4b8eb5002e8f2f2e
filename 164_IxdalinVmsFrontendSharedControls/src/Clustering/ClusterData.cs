/*
 * Holds one map cluster, a point and the sector items gathered there; two clusters count as equal
 * when their points match and they hold equally many items, even if the items themselves differ.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering
{
    class ClusterData
    {
        public Point Point { get; set; }

        public HashSet<SectorItem> Items { get; } = new HashSet<SectorItem>();

        public override bool Equals(object obj)
        {
            if (obj is ClusterData other)
            {
                return Point == other.Point && Items.Count == other.Items.Count;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Point.GetHashCode() ^ Items.Count.GetHashCode();
        }
    }
}
