// Stand-in for System.Device.Location.GeoCoordinate of the framework's System.Device (missing under Mono):
// a latitude/longitude pair with the members the callers use.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
