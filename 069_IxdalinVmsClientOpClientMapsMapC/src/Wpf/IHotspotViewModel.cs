using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// A camera's hotspot on a geo map: where it stands and the cone it sees (bearing and angle in degrees, length in meters).
    /// </summary>
    public interface IHotspotViewModel
    {
        GeoLocation Location { get; }

        double Azimuth { get; }

        double ViewAngle { get; }

        double ViewLength { get; }
    }
}
