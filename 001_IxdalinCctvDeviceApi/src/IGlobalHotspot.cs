namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Holds the properties of a global hotspot
    /// </summary>
    public interface IGlobalHotspot
    {
        /// <summary>
        /// Gets the device linked to the hotspot
        /// </summary>
        IDeviceDataObject LinkedObject { get; }

        /// <summary>
        /// Gets the latitude of the hotspot
        /// </summary>
        double Latitude { get; }

        /// <summary>
        /// Gets the longitude of the hotspot
        /// </summary>
        double Longitude { get; }

        /// <summary>
        /// Gets the altitude of the hotspot
        /// </summary>
        double Altitude { get; }

        /// <summary>
        /// Gets the azimuth of the hotspot
        /// </summary>
        double Azimuth { get; }

        /// <summary>
        /// Gets the dome azimuth of the hotspot
        /// </summary>
        double DomeAzimuth { get; }

        /// <summary>
        /// Gets the flat tilt value of the dome
        /// </summary>
        double DomeTiltFlat { get; }

        /// <summary>
        /// Gets the View cone angle of the camera range bar
        /// </summary>
        double ViewConeAngle { get; }

        /// <summary>
        /// Gets the view cone length of the camera range bar
        /// </summary>
        double ViewConeLength { get; }

        /// <summary>
        /// True if the hotspot should be visible on all map layers.
        /// If false the visibility level depends on the altitude value.
        /// </summary>
        bool IsVisibleOnAllLevels { get; }
    }
}
