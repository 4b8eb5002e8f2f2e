using System;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// The Web Mercator projection onto the unit square: x from 0 (180 degrees west) to 1 (180 degrees east), y from
    /// 0 (north edge, about 85.05 degrees) to 1 (south edge). Multiplied by the world size in pixels (2^zoom * 256)
    /// it gives the tile pixel coordinates.
    /// </summary>
    public static class WebMercatorProjection
    {
        public static Point Transform(GeoLocation location)
        {
            var x = (location.Longitude + 180.0) / 360.0;
            var sinLatitude = Math.Sin(location.Latitude * Math.PI / 180.0);
            var y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);
            return new Point(x, y);
        }

        public static GeoLocation Transform(Point point)
        {
            var longitude = point.X * 360.0 - 180.0;
            var latitude = 90.0 - 360.0 * Math.Atan(Math.Exp((point.Y - 0.5) * 2 * Math.PI)) / Math.PI;
            return new GeoLocation(latitude, longitude);
        }

        /// <summary>
        /// The same position with its longitude moved by whole turns to lie within 180 degrees of the reference
        /// longitude, so that it is drawn next to the reference rather than a world away.
        /// </summary>
        public static GeoLocation AdjustLongitude(GeoLocation location, double referenceLongitude)
        {
            var longitude = location.Longitude;
            while (longitude - referenceLongitude > 180.0)
            {
                longitude -= 360.0;
            }
            while (referenceLongitude - longitude > 180.0)
            {
                longitude += 360.0;
            }
            return new GeoLocation(location.Latitude, longitude);
        }
    }
}
