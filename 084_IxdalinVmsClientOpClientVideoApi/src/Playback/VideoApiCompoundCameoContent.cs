/*
 * Joins two contents into one pane. The Video API picture provides the control, name, displayable,
 * zoom, click handling and availability event. The archive content is marked hidden at
 * construction and only serves the timeline. TearDown ends both, picture first, and then hands the
 * archive content back to the playback mode for its final release.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Playback
{
    /// <summary>
    /// A playback content made of a Video API picture, shown in the pane, and a hidden archive content that keeps the
    /// timeline; the pane, its zoom and its visibility are the picture's.
    /// </summary>
    public class VideoApiCompoundCameoContent : ICameoContent, IDigitalZoomProvider
    {
        private readonly VideoApiPlaybackCameoContent cameoContentVideo;
        private readonly IDibosArchiveHiddenCameoContent cameoContentTimeline;
        private readonly IPlaybackMode playbackMode;
        private bool viewable;

        internal VideoApiCompoundCameoContent(VideoApiPlaybackCameoContent cameoContentVideo, IDibosArchiveHiddenCameoContent cameoContentTimeline, IPlaybackMode playbackMode)
        {
            this.cameoContentVideo = cameoContentVideo;
            this.cameoContentTimeline = cameoContentTimeline;
            this.playbackMode = playbackMode;
            // Set before any other use of the archive content, which this class never shows.
            cameoContentTimeline.IsHidden = true;
        }

        /// <summary>
        /// Subscriptions go straight to the picture content, so only its arrival is reported; the
        /// archive content's events never reach these handlers.
        /// </summary>
        public event ContentAvailableHandler ContentAvailable
        {
            add { cameoContentVideo.ContentAvailable += value; }
            remove { cameoContentVideo.ContentAvailable -= value; }
        }

        public string DisplayName => cameoContentVideo.DisplayName;

        public ICameoDisplayable CameoDisplayable => cameoContentVideo.CameoDisplayable;

        public Control Control => cameoContentVideo.Control;

        public IDigitalZoom DigitalZoom => cameoContentVideo.DigitalZoom;

        public Control ReplaceView(ICameoContent oldContent)
        {
            return cameoContentVideo.ReplaceView(oldContent);
        }

        public void SetUp(Control control)
        {
            // Only the picture is set up on the host control; the archive content gets no control.
            cameoContentVideo.SetUp(control);
        }

        public void TearDown(ICameoContent newContent)
        {
            cameoContentVideo.TearDown(newContent);
            cameoContentTimeline.TearDown(newContent);
            // Runs after both teardowns, so the playback mode gets the archive content back once
            // it has been torn down.
            playbackMode.FinalReleaseTimeline(cameoContentTimeline);
        }

        public bool NeedsClick(Point p)
        {
            return cameoContentVideo.NeedsClick(p);
        }

        /// <summary>Whether the pane is seen now.</summary>
        public void SetViewable(bool viewable)
        {
            this.viewable = viewable;
        }
    }
}
