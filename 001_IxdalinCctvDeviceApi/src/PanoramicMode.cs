namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Panoramic (dewarping) mode of a camera.
    /// </summary>
    public enum PanoramicMode
    {
        Unspecified = -1,
        NoPanoramicMode = 0,
        NoPanoramic = NoPanoramicMode,
        None = NoPanoramicMode,
        NONE = NoPanoramicMode,
        Off = NoPanoramicMode,
        DevicePanoramic = 1
    }
}
