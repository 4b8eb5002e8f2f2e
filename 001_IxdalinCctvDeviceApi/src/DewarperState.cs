using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Simple container that provides properties such as pan angle, tilt angle and angle of view (zoom).
    /// </summary>
    [Serializable]
    public class DewarperState : IDewarperState
    {
        #region Constructors

        /// <summary>
        /// Initializes a default structure of a DewarperState.
        /// </summary>
        public DewarperState()
        {
            // The default is Unaltered with all three angles at zero; a pan of 0 and a tilt of 0
            // are the center of projection described on DewarpingHelper.
            ViewMode = PanoramicCameraViewMode.Unaltered;
            PanAngle = 0;
            TiltAngle = 0;
            AngleOfView = 0;
        }

        /// <summary>
        /// Initializes a new structure of a DewarperState with the specified parameters.
        /// </summary>
        /// <param name="viewMode">Specifies the view Mode.</param>
        /// <param name="panAngle">Angle to pan</param>
        /// <param name="tiltAngle">Angle to tilt</param>
        /// <param name="angleOfView">Zoom value</param>
        public DewarperState(PanoramicCameraViewMode viewMode, float panAngle, float tiltAngle, float angleOfView)
        {
            // Values are stored as given, with no range check and no angle wrapping, so callers
            // keep them within range.
            ViewMode = viewMode;
            PanAngle = panAngle;
            TiltAngle = tiltAngle;
            AngleOfView = angleOfView;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get and sets the viewmode
        /// </summary>
        public PanoramicCameraViewMode ViewMode { get; set; }

        /// <summary>
        /// Get and sets the pan angle
        /// </summary>
        public float PanAngle { get; set; }

        /// <summary>
        /// Get and sets the tilt angle
        /// </summary>
        public float TiltAngle { get; set; }

        /// <summary>
        /// Get and sets the angle  of view
        /// </summary>
        public float AngleOfView { get; set; }

        #endregion
    }
}
