/*
 * Holds one zoom level and inclusive tile index bounds as an immutable value with member-wise
 * equality, so two layouts with the same five numbers count as the same layout even when they are
 * different instances.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// The tiles a tile layer shows: a whole zoom level and the inclusive range of tile indexes.
    /// </summary>
    internal sealed class TileLayout : IEquatable<TileLayout>
    {
        public TileLayout(int zoomLevel, int xMin, int yMin, int xMax, int yMax)
        {
            ZoomLevel = zoomLevel;
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public int ZoomLevel { get; }

        public int XMin { get; }

        public int YMin { get; }

        public int XMax { get; }

        public int YMax { get; }

        public bool Equals(TileLayout other) =>
            other != null && ZoomLevel == other.ZoomLevel && XMin == other.XMin && YMin == other.YMin &&
            XMax == other.XMax && YMax == other.YMax;

        public override bool Equals(object obj) => Equals(obj as TileLayout);

        /// <summary>
        /// Each step multiplies by 397 before the XOR, because multiplication binds tighter: zoom 2
        /// and XMin 1 give 794 ^ 1 = 795 before the next factor.
        /// </summary>
        public override int GetHashCode() => (((ZoomLevel * 397 ^ XMin) * 397 ^ YMin) * 397 ^ XMax) * 397 ^ YMax;
    }
}
