namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// View mode of a panoramic camera image.
    /// </summary>
    public enum PanoramicCameraViewMode
    {
        Unaltered,
        Roi,
        OnePP,
        TwoPPlusOne,
        Ceiling,
        Wall,
        SinglePanoramic,
        DoublePanoramic360,
        Cylindrical360,
        VideoSearch
    }
}
