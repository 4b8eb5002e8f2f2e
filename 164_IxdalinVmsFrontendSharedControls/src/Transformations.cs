/*
 * Converts between geographic locations, projected coordinates and viewport pixels for a tiled
 * map, and scales meters to pixels. CreateMatrix maps viewport pixels to the coordinates of
 * WebMercatorProjection.Transform, and CreateInvertedMatrix maps them back. Both take their scale
 * from the zoom level, at which the world spans 2^zoom times 256 pixels. The geo/pixel conversions
 * chain these matrices with the projection, while the meter conversions use the circumference
 * shrunk by the cosine of latitude.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public static class Transformations
    {
        public const double Wgs84EquatorialRadius = 6378137.0; // https://en.wikipedia.org/wiki/WGS_84#Definition_of_WGS.C2.A084

        public const double Wgs84EquatorialCircumference = 40075016.685578485; // 6378137.0m * 2.0 * Math.PI;
        public const int BaseSizeInPixels = 256; // Tiles are always 256 x 256 pixels
        public const double SmallEpsilon = 1e-09;

        public static Matrix CreateMatrix(ViewportState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            return CreateMatrix(state, state.RenderSize);
        }

        public static Matrix CreateMatrix(ViewportStateBase state, Size viewPortSize)
        {
            // Use the actual render size to make use of the complete content area
            var viewPortCenter = new Point(viewPortSize.Width / 2, viewPortSize.Height / 2);
            return CreateMatrix(state, viewPortCenter);
        }

        internal static Matrix CreateMatrix(ViewportStateBase state, Point viewPortCenter)
        {
            // The pixel width of the whole world at this zoom; at zoom 2 it is 1024. One pixel is
            // 1/size projected units, so moving size pixels changes the projected coordinate by
            // exactly 1.
            var size = Math.Pow(2, state.ZoomLevel) * BaseSizeInPixels;
            var scale = 1 / size;

            var translation = WebMercatorProjection.Transform(state.Center);

            // Note to transforms. Is computed from the part (factors) to the entirety (in reverse order)
            // Projection is in meter, input pixel coordinates (zoom==18) are in pixel
            // Result is in projected coordinates, i.e. pixel

            return CreateMatrix(
                viewPortCenter, // In gradian (due to next rotate)
                scale,
                -state.ViewportRotation,
                translation);
        }

        /// <summary>
        /// Maps a point p to ((p - translation1) * scale), rotated by rotation degrees, plus
        /// translation2. Rotate and Translate append to the matrix, so they act after the initial
        /// scale.
        /// </summary>
        public static Matrix CreateMatrix(Point translation1, double scale, double rotation, Point translation2)
        {
            var matrix = new Matrix(
                scale,
                0,
                0,
                scale,
                -translation1.X * scale,
                -translation1.Y * scale);
            matrix.Rotate(rotation);
            matrix.Translate(translation2.X, translation2.Y);
            return matrix;
        }

        public static Matrix CreateInvertedMatrix(ViewportState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            // Use the actual render size to make use of the complete content area
            var viewPortCenter = new Point(state.RenderSize.Width / 2, state.RenderSize.Height / 2);
            return CreateInvertedMatrix(state, viewPortCenter);
        }

        internal static Matrix CreateInvertedMatrix(ViewportStateBase state, Point viewPortCenter)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            // Inverse of the forward matrix: forward maps p to R(-θ)((p - c)/size) + t, and this
            // maps q to R(θ)((q - t)·size) + c. Scaling and rotation commute, so the two undo each
            // other exactly.
            var size = Math.Pow(2, state.ZoomLevel) * BaseSizeInPixels;

            var translation = WebMercatorProjection.Transform(state.Center);

            // Comparable to CreateMatrix above: scale is missing (factors)
            return CreateMatrix(
                translation,
                size,
                state.ViewportRotation,
                viewPortCenter);
        }


        /// <summary>
        /// Projects the location, then maps it into pixel coordinates of the viewport render area.
        /// </summary>
        public static Point GeoLocationToPixelCoordinates(GeoLocation location, ViewportState state)
        {
            var inversedMatrix = CreateInvertedMatrix(state);
            var mercator = WebMercatorProjection.Transform(location);
            return inversedMatrix.Transform(mercator);

        }

        public static GeoLocation PixelCoordinatesToGeoLocation(Point point, ViewportState state)
        {
            return WebMercatorProjection.Transform(CreateMatrix(state).Transform(point));
        }

        public static double MetersToPixels(double lengthInMeters, ViewportState state, GeoLocation location)
        {
            // Returns 0 for a null state or location, which callers see as an empty size.
            if (state == null || location == null)
            {
                return 0;
            }

            // The circle of latitude is shorter than the equator by the cosine, and size pixels
            // span it at this zoom. At the equator and zoom 0, 256 pixels cover about 40,075 km,
            // so one pixel is about 156,543 m. At latitude 60° each pixel covers half as many
            // meters.
            var latitudeEquatorialCircumference
                = Math.Cos(location.Latitude * Math.PI / 180.0) * Wgs84EquatorialCircumference;

            var size = Math.Pow(2, state.ZoomLevel) * BaseSizeInPixels;
            return lengthInMeters * size / latitudeEquatorialCircumference;
        }

        public static double PixelsToMeters(double lengthInPixels, ViewportState state, GeoLocation location)
        {
            if (state == null || location == null)
            {
                return 0;
            }

            var latitudeEquatorialCircumference
                = Math.Cos(location.Latitude * Math.PI / 180.0) * Wgs84EquatorialCircumference;

            var size = Math.Pow(2, state.ZoomLevel) * BaseSizeInPixels;
            // Exact inverse of MetersToPixels at the same latitude and zoom.
            return lengthInPixels * latitudeEquatorialCircumference / size;
        }

        public static Point TransformLocallyToMeters(GeoLocation location, GeoLocation referencePoint)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            var referencePointInMeters = WebMercatorProjection.Transform(referencePoint);

            // Scales the projected difference by the reference latitude's circumference, treating
            // one projected unit as a full circumference there. This gives a local offset in
            // meters from the reference point.
            var distance = (WebMercatorProjection.Transform(location) - referencePointInMeters)
                           * Math.Cos(referencePoint.Latitude * Math.PI / 180.0)
                           * Wgs84EquatorialCircumference;

            return new Point(distance.X, distance.Y);
        }

        public static double GetMinZoomLevel(double pixelExtent, double cartesianBounds)
        {
            // Smallest zoom at which cartesianBounds projected units span at least pixelExtent
            // pixels, clamped at 0. pixelExtent 1024 with bounds 1 gives log2(4) = 2. A negative
            // result, or a zero extent (log of 0 is negative infinity), yields 0.
            return Math.Max(Math.Log(pixelExtent / 256.0 / cartesianBounds) / Math.Log(2), 0.0);
        }

        public static Point[] GetVertexes(Size size)
        {
            return GetVertexes(new Rect(size));
        }

        public static Point[] GetVertexes(Rect rect)
        {
            // Returns the corners clockwise on screen (Y downward), starting at the top-left. The
            // Size overload places the rectangle at the origin.
            return new[] { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft };
        }

        public static bool ApproximatelyEquals(double val1, double val2, double precision = SmallEpsilon)
        {
            // Uses a strict comparison, so a difference exactly equal to the precision counts as
            // unequal.
            return Math.Abs(val1 - val2) < precision;
        }

    }
}
