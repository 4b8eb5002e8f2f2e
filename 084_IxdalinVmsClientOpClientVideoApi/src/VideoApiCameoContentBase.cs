using System;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.StreamPresentation;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.VideoSDK.CameoLib;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.VideoApi
{
    /// <summary>
    /// Base of the Video API contents: shows its connected stream in the renderer control (AxCameo). When the stream
    /// reports its streams, the content makes their presenters, activates the one suited to the pane and is available;
    /// when the stream is lost, the presenters go. The renderer's object tracker reports to the content.
    /// </summary>
    public abstract class VideoApiCameoContentBase : VideoCameoContentBase<AxCameo>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VideoApiCameoContentBase));
        protected ObjectTracker objectTracker;
        private IVideoCameoContentStream connectedStream;

        protected VideoApiCameoContentBase(ICamera camera, string displayName, IStreamPresenterFactory streamPresenterFactory, ICameoDisplayable displayable, ICameoContentMouseEventService cameoContentMouseEventService, IDigitalZoomFactory digitalZoomFactory)
            : base(camera, displayName, displayable, cameoContentMouseEventService, digitalZoomFactory)
        {
            StreamPresenterFactory = streamPresenterFactory;
        }

        /// <summary>The pane's control changed its size.</summary>
        protected event EventHandler<SizeChangedEventArgs> SizeChanged;

        public abstract bool VcaOverlayEnabled { get; set; }

        public abstract bool DisplayIvaRulesOverlayEnabled { get; set; }

        /// <summary>True from the stream's arrival until it is lost or the content is torn down.</summary>
        public bool IsAvailable { get; private set; }

        protected IStreamPresenterFactory StreamPresenterFactory { get; }

        protected AxCameo AxControl => TargetControl;

        /// <summary>Live video: the picture shown is the present one.</summary>
        public override DateTime GetVideoTimeStamp()
        {
            return DateTime.Now;
        }

        /// <summary>Makes the presenters of the streams the stream reported, in the given control.</summary>
        protected abstract void CreateStreamPresenter(Control cameo, StreamAvailableEventArgs streamArgs);

        protected abstract void DeleteStreamPresenter();

        /// <summary>Presents the stream suited to the pane now.</summary>
        protected abstract void Activate();

        /// <summary>The Video API's presenters report no events of their own yet: nothing to hook.</summary>
        protected void HookStreamPresenterEvents(IStreamPresenterEventProvider presenterEvents)
        {
        }

        protected void UnhookStreamPresenterEvents(IStreamPresenterEventProvider presenterEvents)
        {
        }

        protected override void HookTargetControlEvents()
        {
            base.HookTargetControlEvents();
            TargetControl.SizeChanged += TargetControlSizeChanged;
        }

        protected override void UnhookTargetControlEvents()
        {
            TargetControl.SizeChanged -= TargetControlSizeChanged;
            base.UnhookTargetControlEvents();
        }

        /// <summary>
        /// Once the control and its zoom are set up, the tracker reports to the content and the stream's streams are
        /// presented as soon as the stream has them (at once when it has them already).
        /// </summary>
        protected override void FinalizeSetup()
        {
            objectTracker = AxControl.ObjectTracker;
            if (this is _IObjectTrackerEvents trackerEvents)
            {
                objectTracker.Advise(trackerEvents);
            }
            connectedStream = Stream;
            if (connectedStream != null)
            {
                connectedStream.Available += StreamAvailable;
                connectedStream.NotAvailable += StreamNotAvailable;
            }
        }

        protected override void TearDownContent(ICameoContent newContent)
        {
            TearDownInternal(newContent);
        }

        /// <summary>Leaves the stream and the tracker, drops the presenters and the control (unless the next content takes it).</summary>
        protected virtual void TearDownInternal(ICameoContent newContent)
        {
            if (connectedStream != null)
            {
                connectedStream.Available -= StreamAvailable;
                connectedStream.NotAvailable -= StreamNotAvailable;
                connectedStream = null;
            }
            DeleteStreamPresenter();
            IsAvailable = false;
            if (objectTracker != null && this is _IObjectTrackerEvents trackerEvents)
            {
                objectTracker.Unadvise(trackerEvents);
            }
            objectTracker = null;
            base.TearDownContent(newContent);
        }

        private void StreamAvailable(object sender, StreamAvailableEventArgs e)
        {
            DeleteStreamPresenter();
            CreateStreamPresenter(AxControl, e);
            IsAvailable = true;
            Activate();
            SetAvailable();
        }

        private void StreamNotAvailable(object sender, StreamNotAvailableEventArgs e)
        {
            DeleteStreamPresenter();
            IsAvailable = false;
            Logger.InfoFormat("No video for {0}: {1}", DisplayName, e.Reason);
        }

        private void TargetControlSizeChanged(object sender, EventArgs e)
        {
            SizeChanged?.Invoke(this, new SizeChangedEventArgs(TargetControl.Size));
        }
    }
}
