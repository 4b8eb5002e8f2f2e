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

        public bool Equals(GeoLocation other) =>
            other != null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override bool Equals(object obj) => Equals(obj as GeoLocation);

        public override int GetHashCode() => Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();

        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");
    }
}
