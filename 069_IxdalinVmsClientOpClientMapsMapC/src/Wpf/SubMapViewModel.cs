/*
 * Holds one floor plan of a map: where it sits, its size in metres, its rotation, its level by
 * altitude and its raw image bytes, all fixed at construction. ImageData may be null when the
 * stored record had no image, so users of the bytes must allow for that.
 */
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Clustering;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Levels;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// A floor plan image laid on the map at its location, size, rotation and level.
    /// </summary>
    public class SubMapViewModel : ISizedItem, IGeoLocatedItem, ILeveledItem
    {
        public SubMapViewModel(GeoLocation location, double widthInMeters, double heightInMeters, double azimuth, double altitude, byte[] imageData)
        {
            Location = location;
            WidthInMeters = widthInMeters;
            HeightInMeters = heightInMeters;
            Azimuth = azimuth;
            Altitude = altitude;
            ImageData = imageData;
        }

        public GeoLocation Location { get; }

        public double WidthInMeters { get; }

        public double HeightInMeters { get; }

        public double Azimuth { get; }

        public double Altitude { get; }

        public byte[] ImageData { get; }
    }
}
