namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Base interface for (cameras, dynamic content and glocal hotspot) geo information
    /// </summary>
    public interface IGeoInformation
    {
        /// <summary>
        /// Gets the linked device
        /// </summary>
        IDeviceDataObject Device { get; }

        /// <summary>
        /// Gets or sets the latitude of the device
        /// </summary>
        double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of the device
        /// </summary>
        double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the altitude of the device
        /// </summary>
        double Altitude { get; set; }

        /// <summary>
        /// True if the device should be visible on all map layers
        /// </summary>
        bool IsVisibleOnAllLevels { get; set; }
    }
}
