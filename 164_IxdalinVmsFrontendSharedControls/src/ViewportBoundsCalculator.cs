/*
 * Computes the cartesian rectangle the viewport may cover. For a non-geo map, it starts from a
 * default canvas whose size in meters depends on metric or imperial units. It grows that canvas to
 * contain every submap's rotated corners, each widened by a grow margin. It then snaps the edges
 * outward to multiples of that margin and adds a fixed canvas margin outside. When the geo map is
 * enabled, a shared unbounded-on-X result is returned instead. ViewportBounds carries the
 * rectangle, margin and snapping step, and compares instances by value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Levels;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// The margin around submaps around which the viewport can be extended
    /// </summary>
    public static class ViewportBoundsCalculator
    {
        /// <summary>
        /// The area that the canvas is extended on with submaps, metric
        /// </summary>
        private static readonly Thickness CanvasMarginInMeters = new Thickness(400, 300, 400, 300);

        /// <summary>
        /// Calculates the map bounds based on the provided submaps
        /// </summary>
        /// <param name="isGeoMapEnabled">Is geo map enabled or not</param>
        /// <typeparam name="TSubMaps">The type of the submaps</typeparam>
        /// <param name="subMaps">The submaps</param>
        public static ViewportBounds CalculateBounds<TSubMaps>(bool isGeoMapEnabled, IEnumerable<TSubMaps> subMaps)
            where TSubMaps : ISizedItem, IGeoLocatedItem
        {
            // The unit system is read from RegionInfo.CurrentRegion, so the same submaps can give
            // different bounds under different regional settings.
            return CalculateBounds(isGeoMapEnabled, subMaps, RegionInfo.CurrentRegion.IsMetric);
        }
        /// <summary>
        /// Calculates the map bounds based on the provided submaps
        /// </summary>
        /// <param name="isGeoMapEnabled">Is geo map enabled or not</param>
        /// <typeparam name="TSubMaps">The type of the submaps</typeparam>
        /// <param name="subMaps">The submaps</param>
        /// <param name="isMetric">The measurement system (metric or imperial)</param>
        /// <returns>The viewport bounds</returns>
        public static ViewportBounds CalculateBounds<TSubMaps>(bool isGeoMapEnabled, IEnumerable<TSubMaps> subMaps, bool isMetric)
            where TSubMaps : ISizedItem, IGeoLocatedItem
        {
            // The null check runs before the geo-map shortcut, so a null sequence throws even when
            // the geo map is enabled.
            if (subMaps == null)
            {
                throw new ArgumentNullException(nameof(subMaps));
            }

            if (isGeoMapEnabled)
            {
                return ViewportBounds.GeoBounds;
            }

            // The default canvas is a whole multiple of the grow margin: metric 50 m gives 1000 x
            // 550 m, imperial 15.24 m gives 914.4 x 502.92 m, so the snapping grid divides it
            // evenly in both systems.
            var canvasWholeGrowMarginMeters = 50d;
            var canvasWholeSizeMeters = new Size(canvasWholeGrowMarginMeters * 20, canvasWholeGrowMarginMeters * 11);
            if (!isMetric)
            {
                canvasWholeGrowMarginMeters = 15.24;
                canvasWholeSizeMeters = new Size(canvasWholeGrowMarginMeters * 60, canvasWholeGrowMarginMeters * 33);
            }

            var canvasMargin = new Thickness(
                MetersToCartesian(CanvasMarginInMeters.Left),
                MetersToCartesian(CanvasMarginInMeters.Top),
                MetersToCartesian(CanvasMarginInMeters.Right),
                MetersToCartesian(CanvasMarginInMeters.Bottom));

            var canvasWholeSize = new Size(
                MetersToCartesian(canvasWholeSizeMeters.Width),
                MetersToCartesian(canvasWholeSizeMeters.Height));

            // The divisor equals the one in MetersToCartesian, so this is the grow margin in
            // cartesian units; it also serves as the snapping step for Round and is returned as
            // the base cell size.
            var cartesianGrowMargin = canvasWholeGrowMarginMeters / 40075016.68557849;

            var canvasCenter = new {X = 0.5, Y = 0.5};

            //initialize the overall min (x,y), max (x,y) values with the whole canvas size, starting at the numeric center of the mercator
            var overallX = canvasCenter.X + canvasMargin.Left;
            // With no submaps the loop is skipped and these starting values alone define the
            // bounds.
            var overallX2 = overallX + canvasWholeSize.Width;
            var overallY = canvasCenter.Y + canvasMargin.Top;
            var overallY2 = overallY + canvasWholeSize.Height;

            foreach (var subMap in subMaps)
            {
                // Min and Max against the running values mean a submap can only enlarge the box,
                // never shrink it below the default canvas.
                var vertexes = GetSubMapVertexes(subMap);
                overallX = Math.Min(overallX, vertexes.Min(s => s.X - cartesianGrowMargin));
                overallY = Math.Min(overallY, vertexes.Min(s => s.Y - cartesianGrowMargin));
                overallX2 = Math.Max(overallX2, vertexes.Max(s => s.X + cartesianGrowMargin));
                overallY2 = Math.Max(overallY2, vertexes.Max(s => s.Y + cartesianGrowMargin));
            }

            // Lower edges are floored and upper edges ceiled to multiples of the grow margin
            // before the canvas margin goes outside them; because the start values already include
            // the left and top margin, subtracting it here cancels that offset for the default
            // canvas.
            return new ViewportBounds(
                Round(overallX, cartesianGrowMargin, true) - canvasMargin.Left,
                Round(overallY, cartesianGrowMargin, true) - canvasMargin.Top,
                Round(overallX2, cartesianGrowMargin, false) + canvasMargin.Right,
                Round(overallY2, cartesianGrowMargin, false) + canvasMargin.Bottom,
                canvasMargin,
                cartesianGrowMargin);
        }

        /// <summary>
        /// Same divisor as the grow-margin and submap-size conversions, which repeat it inline;
        /// changing one without the others would mix units.
        /// </summary>
        private static double MetersToCartesian(double val) => val / 4.007501668557849e7;

        private static Point[] GetSubMapVertexes<TSubMaps>(TSubMaps subMap)
            where TSubMaps : ISizedItem, IGeoLocatedItem
        {
            // The rectangle is centered on this projected point, so Location is treated as the
            // submap's middle, not a corner.
            var cartCoords = WebMercatorProjection.Transform(subMap.Location);

            var cartSubMapWidth = ((double)subMap.WidthInMeters) / 4.007501668557849e7;
            var cartSubMapHeight = ((double)subMap.HeightInMeters) / 4.007501668557849e7;

            var rectangle = new Rect(cartCoords.X - cartSubMapWidth / 2, cartCoords.Y - cartSubMapHeight / 2,
                cartSubMapWidth, cartSubMapHeight);

            // RotateAt takes degrees and keeps the rotation center fixed, so the corners turn by
            // Azimuth around the submap's middle.
            var matrix = new System.Windows.Media.Matrix();
            matrix.RotateAt(subMap.Azimuth, cartCoords.X, cartCoords.Y);

            return (Transformations.GetVertexes(rectangle))
                .Select(s => matrix.Transform(s))
                .ToArray();
        }

        /// <summary>
        /// Snaps to the step outward from the box: with step 2, 7.3 rounds down to 6 and up to 8,
        /// while an exact multiple such as 6 stays unchanged either way.
        /// </summary>
        private static double Round(double val, double step, bool down)
        {
            if (down)
            {
                return Math.Floor(val / step) * step;
            }
            return Math.Ceiling(val / step) * step;
        }
    }

    public class ViewportBounds
    {
        /// <summary>
        /// Left is negative infinity, so the width 0 - (-∞) is infinite and IsXLimited is false; Y
        /// spans 0 to 1 with a base cell size of 1.
        /// </summary>
        public static ViewportBounds GeoBounds { get; } =
            new ViewportBounds(double.NegativeInfinity, 0, 0, 1, new Thickness(), 1);

        public ViewportBounds(double cartesianX1, double cartesianY1, double cartesianX2, double cartesianY2,
            Thickness cartesianMargin, double cartesianBaseCellSize)
        {
            // Corner coordinates are turned into a width and height, so callers must pass X2 ≥ X1
            // and Y2 ≥ Y1 because Rect rejects negative sizes.
            CartesianBound = new Rect(
                cartesianX1,
                cartesianY1,
                cartesianX2 - cartesianX1,
                cartesianY2 - cartesianY1);

            CartesianMargin = cartesianMargin;

            CartesianBaseCellSize = cartesianBaseCellSize;
        }

        public bool IsXLimited => !double.IsInfinity(CartesianBound.Left);
        public Rect CartesianBound { get; set; }
        public Thickness CartesianMargin { get; set; }
        public double CartesianBaseCellSize { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ViewportBounds other 
                && CartesianBound == other.CartesianBound 
                && CartesianMargin.Equals(other.CartesianMargin) 
                && CartesianBaseCellSize == other.CartesianBaseCellSize;
        }

        /// <summary>
        /// Combines the same three values Equals compares, so equal instances get equal hash codes;
        /// unchecked lets the multiplications wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -1326039670;
                hashCode = hashCode * -1521134295 + CartesianBound.GetHashCode();
                hashCode = hashCode * -1521134295 + CartesianMargin.GetHashCode();
                hashCode = hashCode * -1521134295 + CartesianBaseCellSize.GetHashCode();
                return hashCode;
            }
        }
    }
}
