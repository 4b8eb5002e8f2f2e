namespace Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic
{
    using System;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;

    /// <summary>
    /// Maps a panoramic camera's view mode to the renderer's display mode of the same name.
    /// </summary>
    public static class PanoramicCameraViewModeConverter
    {
        public static enumDisplayMode ConvertToDisplayMode(PanoramicCameraViewMode viewMode)
        {
            return (enumDisplayMode)Enum.Parse(typeof(enumDisplayMode), "dm" + viewMode);
        }
    }
}
