namespace Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback
{
    using Ixdalin.Cctv.VideoApi.Streaming;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
    using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

    /// <summary>
    /// The playback mode of the playback panes: a content whose archive is open joins the timeline (one archive of
    /// the timeline service, played by its media player) and leaves it when it goes. Shows no additional data.
    /// </summary>
    public class TimelinePlaybackMode : IPlaybackMode
    {
        private readonly ITimelineService timelineService;

        public TimelinePlaybackMode(ITimelineService timelineService)
        {
            this.timelineService = timelineService;
        }

        public void GetMediaPlayer(IPlaybackVideoCameoContent content, ref IMediaPlayer mediaPlayer)
        {
            mediaPlayer = timelineService.Player;
        }

        public void InitSyncronization(IPlaybackVideoCameoContent content)
        {
            if (content is IDibosArchiveCompatibleCameoContent archiveContent)
            {
                timelineService.CreateArchive(archiveContent);
            }
        }

        public void DeinitSyncronization(IPlaybackVideoCameoContent content)
        {
            ITimelineArchive archive = timelineService.FindArchive(content as IDibosArchiveCompatibleCameoContent);
            if (archive != null)
            {
                timelineService.RemoveArchive(archive);
            }
        }

        public object GetSynchronizationIdentity(IPlaybackVideoCameoContent content)
        {
            return timelineService;
        }

        public void FinalReleaseTimeline(IPlaybackVideoCameoContent content)
        {
            DeinitSyncronization(content);
        }

        public bool ShowAdditionalData()
        {
            return false;
        }
    }
}
