namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Simple container that provides properties such as pan angle, tilt angle and angle of view (zoom).
    /// </summary>
    public interface IDewarperState
    {
        /// <summary>
        /// Gets and sets the viewmode.
        /// </summary>
        PanoramicCameraViewMode ViewMode { get; set; }

        /// <summary>
        /// Gets and sets the pan angle.
        /// </summary>
        float PanAngle { get; set; }

        /// <summary>
        /// Gets and sets the tilt angle.
        /// </summary>
        float TiltAngle { get; set; }

        /// <summary>
        /// Gets and sets the angle of view.
        /// </summary>
        float AngleOfView { get; set; }
    }
}
