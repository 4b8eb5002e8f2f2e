using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Static Helper class for scaling.<br />
    /// Ixdalin.Security.DataObjects.DewarperState.PanAngle, Ixdalin.Security.DataObjects.DewarperState.TiltAngle, Ixdalin.Security.DataObjects.DewarperState.AngleOfView are defined as following:
    /// </summary>
    /// <remarks>
    /// The values for pan (rotation about the Z-axis), tilt (rotation about the X-axis), and zoom (angular angle of the field of view) are expressed in terms of the equirectangular
    /// radius of 1.0 (regardless of the actual radius of the panoramic image).<br />
    /// 
    /// (0.0, 0.0, 1.5707963705062866) is the center of projection.<br />
    /// (1.5707963705062866, 0.0, 1.5707963705062866) is the right side of the equirectangular plane.<br />
    /// (0.0, 1.5707963705062866, 1.5707963705062866) is the top of the equirectangular plane.<br />
    /// (0.0, -1.5707963705062866, 1.5707963705062866) is the bottom of the equirectangular plane.<br />
    /// (-1.5707963705062866, 0.0, 1.5707963705062866) is the left side of the equirectangular plane.<br />
    /// 
    /// (0.0, 0.0, -1.5707963705062866) is the center of projection which is located on the opposite side of the equirectangular plane.<br />
    /// (-1.5707963705062866, 0.0, -1.5707963705062866) is the right side of the equirectangular plane.<br />
    /// (0.0, -1.5707963705062866, -1.5707963705062866) is the top of the equirectangular plane.<br />
    /// (0.0, 1.5707963705062866, -1.5707963705062866) is the bottom of the equirectangular plane.<br />
    /// (1.5707963705062866, 0.0, -1.5707963705062866) is the left side of the equirectangular plane.<br />
    /// 
    /// Zoom is not governed by a panoramic plane, since zoom is the angle of the field of view within the panoramic sphere. For our purposes, zoom is defined as the vertical
    /// field of view. The valid range of zoom is [0.174489, 3.141593] in unit spherical coordinates (10.0 to 180.0 degrees in multiples of 10).<br />
    /// 
    /// Please remember to repeatedly wrap the angle values so that the viewer doesnt hit a dead position when a value becomes either -Pi or Pi.
    /// </remarks>
    public class DewarpingHelper
    {
        /// <summary>
        /// Factor for panorama zoom.
        /// </summary>
        private const float ScaleFactorZoomPanorama = 2.3f;

        /// <summary>
        /// Factor for dewarping zoom.
        /// </summary>
        private const float ScaleFactorZoomDewarping = 0.9f;

        /// <summary>
        /// Factor for dewarping tilt.
        /// </summary>
        private const float FactorTiltDewarping = 0.97f;

        /// <summary>
        /// Pi as single precision value.
        /// </summary>
        private const float Pi = 3.1415927f;

        /// <summary>
        /// Half of <see cref="Pi"/>.
        /// </summary>
        private const double HalfPi = Pi / 2.0;

        /// <summary>
        /// The maximum allowed zoom in panorama mode
        /// </summary>
        public const float MaxScaleInPanoramaMode = 0.999999f;

        /// <summary>
        /// The minimum allowed zoom in panoramic or dewarping mode.
        /// Level of panorama zoom control (vertical FOV): up to 10 degree to 180. Dewarp zoom: 0.1 to 1 (Android is using this!).
        /// </summary>
        public const float MinScaleInDewarpingMode = 1f;

        /// <summary>
        /// Convert vertical field of view to Gpac zoom value
        /// </summary>
        /// <param name="verticalFieldOfView">View angle in Pi/180 [0 .. Pi]</param>
        /// <param name="isPanoramaMode">Returns true if the 360Â° mode is active; otherwise false.</param>
        /// <returns>Returns the zoom value, interplolated from the view angle value and the current mode.</returns>
        public static float VerticalFieldOfViewToVsdkScale(float verticalFieldOfView, bool isPanoramaMode)
        {
            // Panorama scales stay below 1 (capped at 0.999999) and dewarp scales stay at or above
            // 1, so VsdkScaleToVerticalFieldOfView can tell the two modes apart from the value
            // alone. Panorama example: Pi*0.8 gives 2.3*0.2 = 0.46, and any angle narrower than
            // about 0.565*Pi hits the cap. Dewarp example: Pi/2 gives 0.9*Pi/(Pi/2) = 1.8, and Pi
            // gives 0.9, which is raised to 1. The 0.01 floor keeps a zero angle from dividing by
            // zero; that case gives about 282.7.
            var scale = isPanoramaMode
                            ? Math.Min(MaxScaleInPanoramaMode, ScaleFactorZoomPanorama * (1f - verticalFieldOfView / Pi))
                            : Math.Max(MinScaleInDewarpingMode, ScaleFactorZoomDewarping * Pi / Math.Max(0.01f, verticalFieldOfView));

            return (float)scale;
        }

        /// <summary>
        /// Convert GPAC zoom value to vertical field of view
        /// </summary>
        /// <param name="scale">GPAC zoom</param>
        /// <returns>Vertical field of view in Pi/180 [0 .. Pi]</returns>
        public static float VsdkScaleToVerticalFieldOfView(float scale)
        {
            float verticalFieldOfView;
            // A scale below 1 is read as panorama: 0.46 gives back Pi*0.8, and a negative scale
            // would exceed Pi, so it is clamped to Pi. Capped values do not round-trip: 0.999999
            // returns about 0.565*Pi. Dewarp example: 1.8 gives Pi/2, and 1 gives 0.9*Pi.
            if (scale < 1f)
                verticalFieldOfView = Math.Min(Pi, Pi * (1f - scale / ScaleFactorZoomPanorama));
            else
                verticalFieldOfView = ScaleFactorZoomDewarping * Pi / Math.Max(0.01f, scale);

            return (float)verticalFieldOfView;
        }

        /// <summary>
        /// Convert pan to VSDK value
        /// </summary>
        /// <param name="pan">View pan in Pi/180 [-Pi .. Pi]</param>
        /// <returns>Returns the pan value to the correct angle according to the current mode.</returns>
        public static float ConvertPan(float pan)
        {
            // Pan is negated between the two conventions; applying this twice returns the input.
            return -pan;
        }

        /// <summary>
        /// Convert value of tilt axis to VSDK value
        /// </summary>
        /// <param name="tilt">View tilt angle in Pi/180 [-Pi .. Pi]</param>
        /// <returns>Returns the tilt angle with an offset to get the correct viewing angle.</returns>
        public static float ConvertTiltToVsdk(float tilt)
        {
            // Example: 1.0 becomes -0.97. ConvertTiltFromVsdk divides by the same factor and must
            // keep it identical to stay the exact inverse.
            return -tilt * FactorTiltDewarping;
        }

        /// <summary>
        /// Convert value of tilt axis from VSDK value
        /// </summary>
        /// <param name="tilt">View tilt angle in Pi/180 [-Pi .. Pi]</param>
        /// <returns>Returns the tilt angle with an offset to get the correct viewing angle.</returns>
        public static float ConvertTiltFromVsdk(float tilt)
        {
            return -tilt / FactorTiltDewarping;
        }

        /// <summary>
        /// Transforms the coordinates of the DewarperState including pan and tilt in a way that the x axis in the coordinate system becomes the y axis and
        /// the y axis becomes the x axis
        /// </summary>
        /// <param name="dewarperState">Dewarper state</param>
        /// <returns>Returns a transformed structure by the specified parameters.</returns>
        public static IDewarperState TransformCoordinateSystemByXAxis(IDewarperState dewarperState)
        {
            // Works on a copy, so the caller's state is left unmodified; ViewMode and AngleOfView
            // pass through unchanged.
            var dewarperStateResult = new DewarperState(dewarperState.ViewMode, dewarperState.PanAngle, dewarperState.TiltAngle, dewarperState.AngleOfView);

            // Convert angles into rectangular coordinates, rotate around Y axis and angles into a cartesian coordinate system
            var panCurrent = HalfPi - dewarperState.PanAngle;
            double tiltCurrent = dewarperState.TiltAngle;
            // Spherical to cartesian with tilt measured from the y axis; the following lines swap
            // x and z and flip y.
            var zCurrent = Math.Sin(tiltCurrent) * Math.Cos(panCurrent);
            var xCurrent = Math.Sin(tiltCurrent) * Math.Sin(panCurrent);
            var yCurrent = Math.Cos(tiltCurrent);
            var xNew = zCurrent;
            var yNew = -yCurrent;
            var zNew = xCurrent;

            // Convert the coordinates back to pan and tilt values
            var panNew = Math.Atan(yNew / xNew);
            // Atan, not Atan2, so both angles come back in (-Pi/2, Pi/2) and the quadrant is lost.
            // A zero denominator gives plus or minus infinity in double, which Atan maps to plus
            // or minus Pi/2. Example: pan 0 and tilt 0 give xNew 0, yNew -1 and zNew 0, so panNew
            // is -Pi/2 and tiltNew is Pi/2.
            var tiltNew = Math.Atan(Math.Sqrt(xNew * xNew + yNew * yNew) / zNew);

            // Convert the angles in the cartersian coordinate system to equirectangular coordinates
            dewarperStateResult.PanAngle = Normalize((float)(panNew - HalfPi));
            dewarperStateResult.TiltAngle = Normalize((float)(HalfPi - tiltNew));
            return dewarperStateResult;
        }

        private static float Normalize(float angle)
        {
            // Folds in steps of Pi, not 2*Pi, into [-Pi/2, Pi/2]: 2.0 becomes 2.0 - Pi, about
            // -1.14. NaN fails both comparisons and is returned unchanged.
            while (angle < -HalfPi)
            {
                angle = angle + Pi;
            }

            while (angle > HalfPi)
            {
                angle = angle - Pi;
            }

            return angle;
        }
    }
}
