namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables
{
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>A displayable of a VRM-recorded camera: which recording (primary, secondary...) the pane plays.</summary>
    public interface IVrmCameoDisplayable : ICameoDisplayable
    {
        BvipPlaybackMode PlaybackMode { get; }
    }
}
