using System.Device.Location;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Support.Infrastructure.Support.GeoLocation
{
    /// <summary>
    /// Converts between the map control's locations and the coordinates the configuration stores.
    /// </summary>
    public static class GeoLocationExtensions
    {
        public static GeoCoordinate ToGeoCoordinate(this Frontend.Shared.Controls.MapControl.GeoLocation location) =>
            new GeoCoordinate(location.Latitude, location.Longitude);

        public static Frontend.Shared.Controls.MapControl.GeoLocation ToGeoLocation(this GeoCoordinate coordinate) =>
            new Frontend.Shared.Controls.MapControl.GeoLocation(coordinate.Latitude, coordinate.Longitude);
    }
}
