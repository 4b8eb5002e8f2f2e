namespace Ixdalin.Vms.Client.OpClient.VideoApi.Playback
{
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;

    /// <summary>
    /// Compound cameo content for transcoded video based on internal cameo contents implementing the IVideoApi. 
    /// </summary>
    public class VideoApiTranscodedCompoundCameoContent : VideoApiCompoundCameoContent, ITranscodedVideoCameoContent, IViewableSensitiveCameoContent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoApiTranscodedCompoundCameoContent"/> class.
        /// </summary>
        /// <param name="cameoContentVideo">The cameo content video.</param>
        /// <param name="cameoContentTimeline">The cameo content timeline.</param>
        /// <param name="playbackMode">The playback mode.</param>
        internal VideoApiTranscodedCompoundCameoContent(
            VideoApiPlaybackCameoContent cameoContentVideo,
            IDibosArchiveHiddenCameoContent cameoContentTimeline,
            IPlaybackMode playbackMode)
            : base(cameoContentVideo, cameoContentTimeline, playbackMode)
        {
        }
    }
}
