using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// A WGS-84 position: latitude and longitude in degrees.
    /// </summary>
    public class GeoLocation : IEquatable<GeoLocation>
    {
        public GeoLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// The great-circle distance to the other location in meters (haversine, on the WGS-84 equatorial radius).
        /// </summary>
        public double GetDistanceTo(GeoLocation other)
        {
            double lat1 = ToRadians(Latitude), lat2 = ToRadians(other.Latitude);
            double dLat = lat2 - lat1, dLon = ToRadians(other.Longitude - Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Transformations.Wgs84EquatorialRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// The initial bearing towards the other location in degrees clockwise from north, 0 to 360.
        /// </summary>
        public double GetDegreeBearing(GeoLocation other)
        {
            double lat1 = ToRadians(Latitude), lat2 = ToRadians(other.Latitude), dLon = ToRadians(other.Longitude - Longitude);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) * 180.0 / Math.PI + 360.0) % 360.0;
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;

        public bool Equals(GeoLocation other) =>
            other != null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override bool Equals(object obj) => Equals(obj as GeoLocation);

        public override int GetHashCode() => Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();

        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");
    }
}
