namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Cctv.VideoApi.Streaming;

    /// <summary>A playback content that already has its archive open.</summary>
    public interface IArchiveAccessDataProvider
    {
        ArchiveAccessData ArchiveAccessData { get; }
    }
}
