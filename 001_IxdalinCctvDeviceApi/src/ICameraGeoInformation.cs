namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Holds geo data related to device
    /// </summary>
    public interface ICameraGeoInformation : IGeoInformation
    {
        /// <summary>
        /// Gets or sets the azimuth of the device
        /// </summary>
        double Azimuth { get; set; }

        /// <summary>
        /// Gets or sets the dome azimuth of the device
        /// </summary>
        double DomeAzimuth { get; set; }

        /// <summary>
        /// Gets or sets the dome tilt flat of the device
        /// </summary>
        double DomeTiltFlat { get; set; }

        /// <summary>
        /// Gets or sets the view angle of the device
        /// </summary>
        double ViewAngle { get; set; }

        /// <summary>
        /// Gets or sets the view length of the device
        /// </summary>
        double ViewLength { get; set; }
    }
}
