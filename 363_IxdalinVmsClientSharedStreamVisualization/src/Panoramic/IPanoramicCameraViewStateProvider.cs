namespace Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic
{
    /// <summary>A picture of a panoramic camera whose view (mode, pan, tilt, angle of view) can be read and set.</summary>
    public interface IPanoramicCameraViewStateProvider
    {
        PanoramicCameraViewState PanoramicCameraViewState { get; set; }
    }
}
