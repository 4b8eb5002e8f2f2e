/*
 * Builds a quadtree over screen points for map clustering, and defines the bindable cluster view
 * model it feeds. Each SectorItem pairs a point with its geo item and carries the clustering state
 * assigned to it. A SectorTree leaf holds items until it has more than MaxItems. It then splits
 * into four quadrants around its center and pushes every item down one level. Search descends only
 * into quadrants that intersect the query rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering
{
    public class ClusterViewModel : Ixdalin.Frontend.Framework.Common.BindableBase
    {
        private GeoLocation location;
        private List<IGeoLocatedItem> items;

        internal ClusterViewModel(GeoLocation location, List<IGeoLocatedItem> items)
        {
            this.location = location;
            this.items = items;
        }
    
        public GeoLocation Location
        {
            get { return this.location; }
            set { this.location = value; RaisePropertyChanged(nameof(Location)); }
        }
    
        public List<IGeoLocatedItem> Items
        {
            get { return this.items; }
            set { this.items = value; RaisePropertyChanged(nameof(Items)); }
        }
    }

    internal class SectorItem
    {
        public SectorItem(Point point, IGeoLocatedItem payload, 
            bool isClusteringEnabled)
        {
            Point = point;
            Payload = payload;
            IsClusteringEnabled = isClusteringEnabled;
        }

        public bool IsClusteringEnabled { get; }

        public Point Point { get; }
        public IGeoLocatedItem Payload { get; }

        /// <summary>
        /// These are set only from inside the assembly, and so are not fixed when the item is
        /// created.
        /// </summary>
        public double SquaredDistanceToCluster { get; internal set; }
        public ClusterData Cluster { get; internal set; }
    }

    internal class SectorTree
    {
        /// <summary>
        /// The depth cap stops endless splitting when many items share one point. At depth 30 a
        /// leaf keeps growing past MaxItems.
        /// </summary>
        private const int MaxDepth = 30;
        private const int MaxItems = 40;
        private List<SectorItem> items = new List<SectorItem>();

        /// <summary>
        /// This stays null while the node is a leaf. Once it is set, items is null and all items
        /// live in the children.
        /// </summary>
        private SectorTree[] sectors;

        public SectorTree(Rect rect)
        {
            Rect = rect;
        }

        public Rect Rect { get; }

        public void Add(SectorItem item)
        {
            this.Add(item, 0);
        }

        private void Add(SectorItem item, int depth)
        {
            if (this.sectors != null)
            {
                this.AddItemToSector(item, depth);
            }
            else
            {
                this.items.Add(item);
                // With MaxItems at 40, adding the 41st item to a leaf splits it.
                if (this.items.Count > MaxItems && depth < MaxDepth)
                {
                    this.DivideSelf(depth);
                }
            }
        }

        public void Remove(SectorItem item)
        {
            if (this.sectors != null)
            {
                // The item is routed by its point, so the point must be the one it was added with.
                // In a leaf, the payload is matched by reference, and First throws if there is no
                // match.
                this.sectors.First(s => s.Rect.Contains(item.Point)).Remove(item);
            }
            else
            {
                var removed = this.items.First(s => s.Payload == item.Payload);
                this.items.Remove(removed);
            }
        }

        /// <summary>
        /// Results are yielded lazily. Rect.Contains includes the edges, so points on the border of
        /// the query are returned.
        /// </summary>
        public IEnumerable<SectorItem> Search(Rect rect)
        {
            if (this.sectors != null)
            {
                foreach (var child in this.sectors)
                {
                    if (child.Rect.IntersectsWith(rect))
                    {
                        foreach (var foundItem in child.Search(rect))
                        {
                            yield return foundItem;
                        }
                    }
                }
            }
            else
            {
                foreach (var foundItem in this.items)
                {
                    if (rect.Contains(foundItem.Point))
                    {
                        yield return foundItem;
                    }
                }
            }
        }

        private void DivideSelf(int depth)
        {
            // Each quadrant spans from one corner of the rectangle to the center. For
            // (0,0,100,100), the center is (50,50), and top-left covers 0–50 on both axes.
            Point center = new Point(this.Rect.Left + this.Rect.Width / 2, this.Rect.Top + this.Rect.Height / 2);
            this.sectors = new[]
            {
                new SectorTree(new Rect(this.Rect.TopLeft, center)),
                new SectorTree(new Rect(this.Rect.TopRight, center)),
                new SectorTree(new Rect(this.Rect.BottomLeft, center)),
                new SectorTree(new Rect(this.Rect.BottomRight, center))
            };
            
            this.items.ForEach(i => this.AddItemToSector(i, depth));
            // All items now belong to the children.
            this.items = null;
        }

        private void AddItemToSector(SectorItem item, int depth)
        {
            // Quadrants share edges, and Contains is inclusive, so a point such as (50,10) lies in
            // both top quadrants and goes to top-left, the first in array order. A point outside
            // every quadrant makes First throw.
            var sector = this.sectors.First(s => s.Rect.Contains(item.Point));
            sector.Add(item, depth + 1);
        }
    }
}
