namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>Marks a camera that is reached under a URL of its own (not one derived from its encoder), so that
    /// live video connects to that URL.</summary>
    public interface ISpecificCameraUrl
    {
    }
}
