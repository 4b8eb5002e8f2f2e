namespace Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic
{
    using Ixdalin.Cctv.DeviceApi;

    public static class PanoramicCameraViewStateProviderExtensions
    {
        /// <summary>Shows the panoramic picture in another view mode, keeping its pan, tilt and angle of view.</summary>
        public static void SetDisplayMode(this IPanoramicCameraViewStateProvider provider, PanoramicCameraViewMode viewMode)
        {
            PanoramicCameraViewState state = provider.PanoramicCameraViewState?.Clone() ?? new PanoramicCameraViewState();
            state.ViewMode = viewMode;
            provider.PanoramicCameraViewState = state;
        }
    }
}
