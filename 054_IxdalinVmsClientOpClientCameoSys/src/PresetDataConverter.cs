using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Turns a view state or a dewarper state into a CameraPosition so it can be stored as preset
    /// data or sent as a PTZ command.
    /// </summary>
    public static class PresetDataConverter
    {
        /// <summary>
        /// Converts the CameraPosition as PresetData from either a dewarperState or if this is null from CameoViewState.
        /// In case of zero or unknown returns an empty camera position.
        /// </summary>
        /// <param name="dewarperState">The dewarper state.</param>
        /// <param name="cameoViewState">State of the cameo view.</param>
        /// <returns>Non null valid CameraPosition.</returns>
        public static CameraPosition ConvertTo(IDewarperState dewarperState, CameoViewState cameoViewState)
        {
            // A dewarper state takes precedence; the view state is used only when no dewarper
            // state is given.
            if (dewarperState == null)
            {
                // An absent or invalid view state yields an empty position, so callers always
                // receive a non-null result.
                return cameoViewState != null && cameoViewState.IsValid ? ConvertTo(cameoViewState) : PresetDataConverterBase.EmptyCameraPosition();
            }

            return ConvertTo(dewarperState);
        }

        /// <summary>
        /// Converts the CameoViewState as PresetData to a camera position.
        /// </summary>
        /// <param name="cameoViewState">State of the cameo view.</param>
        public static CameraPosition ConvertTo(this CameoViewState cameoViewState)
        {
            if (cameoViewState != null && cameoViewState.IsValid)
            {
                // X and Y are divided by 1000 and the zoom is 1000 / W, so a W of 500 gives a zoom
                // of 2.0 and a W of 1000 gives 1.0.
                return new CameraPosition
                    {
                        useCoordinates = enumCoordinateTypes.ctCDCoordinates,
                        displayMode = enumDisplayMode.dmZoom,
                        value1 = cameoViewState.X / 1000f,
                        value2 = cameoViewState.Y / 1000f,
                        value3 = cameoViewState.W > 0 ? 1000f / cameoViewState.W : 0f,
                    };
            }

            return PresetDataConverterBase.EmptyCameraPosition();
        }

        /// <summary>
        /// Converts the original dewarper state as PresetData to a CameraPosition for PTZ commands.
        /// </summary>
        /// <param name="dewarperState">State of the dewarper.</param>
        public static CameraPosition ConvertTo(this IDewarperState dewarperState)
        {
            // Pan, tilt and angle of view are passed through unscaled, together with the display
            // mode mapped from the panoramic view mode.
            if (dewarperState != null)
            {
                return new CameraPosition
                    {
                        useCoordinates = enumCoordinateTypes.ctOriginalOSD,
                        displayMode = PanoramicCameraViewModeConverter.ConvertToDisplayMode(dewarperState.ViewMode),
                        value1 = dewarperState.PanAngle,
                        value2 = dewarperState.TiltAngle,
                        value3 = dewarperState.AngleOfView,
                    };
            }

            return PresetDataConverterBase.EmptyCameraPosition();
        }
    }
}
