namespace Ixdalin.Vms.Core
{
    /// <summary>The outcome of showing a live camera on a monitor of an analog monitor group.</summary>
    public enum AmgShowLiveResult
    {
        Ok,
        ShowCameraFailed,
        VideoCodecNotSupported,
        AcquireTrunklineFailed
    }
}
