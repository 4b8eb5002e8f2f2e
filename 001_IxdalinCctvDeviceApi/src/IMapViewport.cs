using System.Device.Location;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A viewport on a map.
    /// </summary>
    public interface IMapViewport
    {
        GeoCoordinate Center { get; }

        double CartesianWidth { get; }

        double Altitude { get; }
    }
}
