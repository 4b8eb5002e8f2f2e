namespace Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback
{
    using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
    using Ixdalin.Vms.Dvs.Api;

    /// <summary>
    /// The playback's archive access: which service tells a playback content's archive, the synchronizer of the
    /// playback panes and the instant playback.
    /// </summary>
    public interface IPlaybackAccessService
    {
        PlaybackSynchronizer Synchronizer { get; }

        InstantPlaybackService InstantPlaybackService { get; }

        /// <summary>The archive info service that works with the content; null if none does.</summary>
        PlaybackArchiveInfoService PlaybackArchiveInfoService(IPlaybackVideoCameoContent content);
    }

    /// <summary>Plays the audio of the playback panes' archives with their video.</summary>
    public interface PlaybackSynchronizer
    {
        void AddAudioPlaybackContent(IAudioDecoderProvider audioDecoderProvider, ArchiveInfo archiveInfo);

        void RemoveAudioPlaybackContent(IAudioDecoderProvider audioDecoderProvider, ArchiveInfo archiveInfo);
    }

    /// <summary>Plays the audio of an instant playback content.</summary>
    public interface InstantPlaybackService
    {
        void StartInstantAudio(IPlaybackVideoCameoContent content, IAudioDecoderProvider audioDecoderProvider, ArchiveInfo archiveInfo);

        void StopInstantAudio(IPlaybackVideoCameoContent content, IAudioDecoderProvider audioDecoderProvider, ArchiveInfo archiveInfo);
    }
}
