namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using Ixdalin.Vms.Dvs.Api;

    /// <summary>
    /// Tells the archive a playback content of its kind plays.
    /// </summary>
    public interface PlaybackArchiveInfoService
    {
        bool WorksWith(IPlaybackVideoCameoContent content);

        ArchiveInfo ArchiveInfo(IPlaybackVideoCameoContent content);
    }
}
