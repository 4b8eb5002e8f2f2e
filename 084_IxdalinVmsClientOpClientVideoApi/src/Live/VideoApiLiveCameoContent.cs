/*
 * Shows a camera's live video in a cameo pane and picks which of up to two streams to present.
 * When streams arrive, CreateStreamPresenter builds a presenter and an event provider for each
 * non-null stream and copies the displayable's overlay flags onto them. Activate then asks
 * GetAppropriateStreamPresenter for the presenter to use, compares each stream's display dpi with
 * minVideoDpi, and switches presenters only when the choice changes. Digital zoom changes and pane
 * resizes both rerun Activate, and a zoom change first updates the stream size factors. The
 * object-tracker members convert between the client's enums and the SDK's, and keep AxControl's
 * click mode in step with the track mode.
 */
using System;
using System.Windows.Forms;
using AxCAMEOINPROCLib;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.StreamPresentation;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using Ixdalin.Vms.Client.OpClient.VideoApi.DigitalZoom;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Utilities;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.CameoLib;
using Ixdalin.VideoSDK.GCALib;
using log4net;
namespace Ixdalin.Vms.Client.OpClient.VideoApi.Live
{
    /// <summary>
    /// Activate keeps at most one of the two presenters running and records it in
    /// lastActivatedStreamPresenter.
    /// </summary>
    internal class VideoApiLiveCameoContent : VideoApiCameoContentBase, ILiveVideoCameoContent, IVideoCameoContent, ICameoContent, IContentMessage, IVisualContent, IControllableVisualContent, ITracker, _IObjectTrackerEvents
    {
        private static ILog logger = LogManager.GetLogger(typeof(VideoApiLiveCameoContent));
        private IStreamPresenter presenter1;
        private IStreamPresenter presenter2;
        /// <summary>
        /// These start as NullPresenterEventProvider so that DeleteStreamPresenter can pass them to
        /// UnhookStreamPresenterEvents even when no stream ever arrived.
        /// </summary>
        private IStreamPresenterEventProvider presenterEvents1 = new NullPresenterEventProvider();
        private IStreamPresenterEventProvider presenterEvents2 = new NullPresenterEventProvider();
        /// <summary>
        /// Compared by reference in Activate, so repeated calls that pick the same presenter
        /// restart nothing. DeleteStreamPresenter clears it so the next Activate starts a presenter
        /// again.
        /// </summary>
        private IStreamPresenter lastActivatedStreamPresenter;
        /// <summary>
        /// Holds the base DigitalZoom cast to the concrete type, or null when it is some other
        /// type. The zoom-change handler is hooked only when the cast succeeds.
        /// </summary>
        private VideoApiDigitalZoomImpl videoApiDigitalZoom;
        public override bool VcaOverlayEnabled
        {
            get
            {
                return CameoDisplayable.VcaOverlaysVisible;
            }
            set
            {
                // The flag is stored on the displayable first so that presenters created later
                // pick it up in CreateStreamPresenter. Current presenters without
                // IStreamPresenterVcaDisplayMode keep their state.
                CameoDisplayable.VcaOverlaysVisible = value;
                if (presenter1 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode1)
                {
                    streamPresenterVcaDisplayMode1.Enabled = value;
                }
                if (presenter2 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode2)
                {
                    streamPresenterVcaDisplayMode2.Enabled = value;
                }
            }
        }

        public override bool DisplayIvaRulesOverlayEnabled
        {
            get
            {
                return CameoDisplayable.DisplayIvaRulesOverlaysVisible;
            }
            set
            {
                // Same pattern as VcaOverlayEnabled, but it drives ConfigEnabled instead of
                // Enabled on each presenter that supports it.
                CameoDisplayable.DisplayIvaRulesOverlaysVisible = value;
                if (presenter1 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode1)
                {
                    streamPresenterVcaDisplayMode1.ConfigEnabled = value;
                }
                if (presenter2 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode2)
                {
                    streamPresenterVcaDisplayMode2.ConfigEnabled = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the base SizeChanged, so subscribers that go through IVideoCameoContent
        /// share the base class's event.
        /// </summary>
        event EventHandler<SizeChangedEventArgs> IVideoCameoContent.SizeChanged
        {
            add
            {
                base.SizeChanged += value;
            }
            remove
            {
                base.SizeChanged -= value;
            }
        }

        public event EventHandler<TrackingModeEventArgs> ControlTrackerModeChanged;
        internal VideoApiLiveCameoContent(ICamera camera, string displayName, IStreamPresenterFactory streamPresenterFactory, ICameoDisplayable displayable, ICameoContentMouseEventService cameoContentMouseEventService, IDigitalZoomFactory digitalZoomFactory)
            : base(camera, displayName, streamPresenterFactory, displayable, cameoContentMouseEventService, digitalZoomFactory)
        {
        }

        /// <summary>
        /// The two handlers hooked here are what make Activate reselect a stream after a zoom or a
        /// resize. TearDownInternal unhooks only the zoom handler.
        /// </summary>
        protected override void SetUpContent(Control control)
        {
            base.SetUpContent(control);
            videoApiDigitalZoom = base.DigitalZoom as VideoApiDigitalZoomImpl;
            if (videoApiDigitalZoom != null)
            {
                videoApiDigitalZoom.OnZoomChanged += videoApiDigitalZoom_OnZoomChanged;
            }
            base.SizeChanged += OnSizeChanged;
        }

        private void videoApiDigitalZoom_OnZoomChanged(object sender, EventArgs e)
        {
            // The visible width and height come in thousandths of the full image. For example,
            // zooming to half the width gives newWidth 500 and a factor of 0.5.
            digitalZoom.GetVisibleRectPermille(out ushort _, out ushort _, out ushort newWidth, out ushort newHeight);
            streamWidthFactor = newWidth / 1000.0;
            streamHeightFactor = newHeight / 1000.0;
            // The factors are updated before Activate, so the reselection runs with the new values
            // in place.
            Activate();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Activate();
        }

        protected override void CreateStreamPresenter(Control cameo, StreamAvailableEventArgs streamArgs)
        {
            // Both Streams[0] and Streams[1] are read, so the args must carry at least two
            // entries. A null entry leaves that slot's presenter as it was, which is null after
            // DeleteStreamPresenter.
            if (streamArgs.Streams[0] != null)
            {
                presenter1 = StreamPresenterFactory.DoMake(cameo, streamArgs.Streams[0]);
                presenterEvents1 = StreamPresenterFactory.DoMake(presenter1);
                // Events are hooked before the overlay flags are applied. Nothing is activated
                // here; that is left to Activate.
                HookStreamPresenterEvents(presenterEvents1);
                if (presenter1 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode1)
                {
                    streamPresenterVcaDisplayMode1.Enabled = CameoDisplayable.VcaOverlaysVisible;
                    streamPresenterVcaDisplayMode1.ConfigEnabled = CameoDisplayable.DisplayIvaRulesOverlaysVisible;
                }
            }
            if (streamArgs.Streams[1] != null)
            {
                presenter2 = StreamPresenterFactory.DoMake(cameo, streamArgs.Streams[1]);
                presenterEvents2 = StreamPresenterFactory.DoMake(presenter2);
                HookStreamPresenterEvents(presenterEvents2);
                if (presenter2 is IStreamPresenterVcaDisplayMode streamPresenterVcaDisplayMode2)
                {
                    streamPresenterVcaDisplayMode2.Enabled = CameoDisplayable.VcaOverlaysVisible;
                    streamPresenterVcaDisplayMode2.ConfigEnabled = CameoDisplayable.DisplayIvaRulesOverlaysVisible;
                }
            }
            string name = DisplayName;
            // The two booleans show which slots received a presenter.
            logger.InfoFormat("Connection established. Video displayed with AxCameo for {0}; Streams available: 1:{1}, 2:{2}", name, presenter1 != null, presenter2 != null);
        }

        protected override void DeleteStreamPresenter()
        {
            // Events are unhooked before the presenters are stopped. The presenterEvents fields
            // keep their old providers afterwards.
            UnhookStreamPresenterEvents(presenterEvents1);
            UnhookStreamPresenterEvents(presenterEvents2);
            presenter1?.Deactivate();
            presenter2?.Deactivate();
            presenter1 = null;
            presenter2 = null;
            // Without this reset, an Activate that picks a new presenter would first call
            // Deactivate on a presenter already stopped above.
            lastActivatedStreamPresenter = null;
        }

        protected override void TearDownInternal(ICameoContent newContent)
        {
            if (videoApiDigitalZoom != null)
            {
                // Unhooked before the base teardown. The SizeChanged subscription made in
                // SetUpContent stays in place.
                videoApiDigitalZoom.OnZoomChanged -= videoApiDigitalZoom_OnZoomChanged;
            }
            base.TearDownInternal(newContent);
        }

        /// <summary>
        /// Presents the stream suited to the pane now and stops the one presented before.
        /// </summary>
        protected override void Activate()
        {
            IStreamPresenter presenter = GetAppropriateStreamPresenter();
            // A matching reference, including null on both sides, means the current presenter
            // stays as it is.
            if (presenter == lastActivatedStreamPresenter)
            {
                return;
            }
            // The old presenter is stopped before the new one starts. When no stream is available,
            // the old one is stopped and nothing is started.
            lastActivatedStreamPresenter?.Deactivate();
            presenter?.Activate();
            lastActivatedStreamPresenter = presenter;
        }

        private IStreamPresenter GetAppropriateStreamPresenter()
        {
            // When only one slot is filled, it is returned without any dpi comparison.
            if (presenter1 == null && presenter2 == null)
            {
                logger.DebugFormat("GetAppropriateStreamPresenter[{0}]: No stream available", this.DisplayName);
                return null;
            }
            if (presenter1 != null && presenter2 == null)
            {
                logger.DebugFormat("GetAppropriateStreamPresenter[{0}]: Use stream 1 (only this one is available)", this.DisplayName);
                return presenter1;
            }
            if (presenter1 == null && presenter2 != null)
            {
                logger.DebugFormat("GetAppropriateStreamPresenter[{0}]: Use stream 2 (only this one is available)", this.DisplayName);
                return presenter2;
            }
            // GetStreamDisplayDpi fills in each stream's display dpi and whether the two
            // resolutions match. These are used only when both presenters exist.
            GetStreamDisplayDpi(logger, out var streamDpi, out var streamDpi2, out var resolutionsAreTheSame);
            if (resolutionsAreTheSame)
            {
                logger.DebugFormat("AppropriateStream[{0}]: Take configured stream {1}, because both streams have the same resolution", this.DisplayName, base.ConfiguredLiveStream);
                // Any configured value other than 2, including 1 or 0, selects stream 1.
                if (base.ConfiguredLiveStream != 2)
                {
                    return presenter1;
                }
                return presenter2;
            }
            // The lower-dpi stream wins if its dpi is above minVideoDpi; otherwise the higher one
            // is used. For example, with minVideoDpi 60, stream 1 at 120 and stream 2 at 80 gives
            // stream 2, while stream 2 at 50 gives stream 1.
            if (streamDpi > streamDpi2)
            {
                if (streamDpi2 > minVideoDpi)
                {
                    logger.DebugFormat("AppropriateStream[{0}]: Take low resolution stream 2 with {1:0.0} dpi (minimum {2} dpi)", this.DisplayName, streamDpi2, minVideoDpi);
                    return presenter2;
                }
                logger.DebugFormat("AppropriateStream[{0}]: Take high resolution stream 1 with {1:0.0} dpi (minimum {2} dpi)", this.DisplayName, streamDpi, minVideoDpi);
                return presenter1;
            }
            // This branch also covers equal dpi with differing resolutions. In that case stream 1
            // is taken if it exceeds minVideoDpi, and stream 2 otherwise.
            if (streamDpi > minVideoDpi)
            {
                logger.DebugFormat("AppropriateStream[{0}]: Take low resolution stream 1 with {1:0.0} dpi (minimum {2} dpi)", this.DisplayName, streamDpi, minVideoDpi);
                return presenter1;
            }
            logger.DebugFormat("AppropriateStream[{0}]: Take high resolution stream 2 with {1:0.0} dpi (minimum {2} dpi)", this.DisplayName, streamDpi2, minVideoDpi);
            return presenter2;
        }

        public bool IsSupported()
        {
            // Reports false when there is no tracker or the base content is not available,
            // regardless of the tracker's own flag.
            if (objectTracker != null && base.IsAvailable)
            {
                return objectTracker.IsSupported;
            }
            return false;
        }

        public void SetClickMode(ClickModeForObjectTracker clickMode)
        {
            // When no control exists the call does nothing, but an unmapped value still throws in
            // the converter.
            if (AxControl != null)
            {
                AxControl.ClickMode = ConvertToVsdkClickModeEnum(clickMode);
            }
        }

        private ClickModeEnum ConvertToVsdkClickModeEnum(ClickModeForObjectTracker clickMode)
        {
            switch (clickMode)
            {
                case ClickModeForObjectTracker.None:
                    return ClickModeEnum.None;
                case ClickModeForObjectTracker.Pan:
                    return ClickModeEnum.Pan;
                case ClickModeForObjectTracker.RubberBandZoom:
                    return ClickModeEnum.RubberBandZoom;
                default:
                    throw new ArgumentOutOfRangeException("clickMode");
            }
        }

        public void SetTrackMode(ObjectTrackerMode objectTrackerModeParam)
        {
            // The conversion runs before the guard, so an unmapped value throws even when there is
            // no control or tracker.
            ObjectTrackerModeEnum objectTrackerMode = ConvertToVsdkObjectTrackerModeEnum(objectTrackerModeParam);
            // The mode is written only when it differs from the current one. Setting the same mode
            // again leaves the click mode untouched.
            if (AxControl != null && objectTracker != null && objectTracker.IsSupported && objectTracker.TrackMode != objectTrackerMode)
            {
                objectTracker.TrackMode = objectTrackerMode;
                switch (objectTrackerMode)
                {
                    case ObjectTrackerModeEnum.Disabled:
                        AxControl.ClickMode = ClickModeEnum.None;
                        break;
                    case ObjectTrackerModeEnum.Preview:
                        AxControl.ClickMode = ClickModeEnum.None;
                        break;
                    case ObjectTrackerModeEnum.Track:
                        // Track mode enables rubber-band selection on the control, and the other
                        // two modes turn clicks off. TrackModeChanged applies the same mapping.
                        AxControl.ClickMode = ClickModeEnum.RubberBandZoom;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("objectTrackerModeParam");
                }
            }
        }

        private ObjectTrackerModeEnum ConvertToVsdkObjectTrackerModeEnum(ObjectTrackerMode objectTrackerModeParam)
        {
            switch (objectTrackerModeParam)
            {
                case ObjectTrackerMode.Disabled:
                    return ObjectTrackerModeEnum.Disabled;
                case ObjectTrackerMode.Preview:
                    return ObjectTrackerModeEnum.Preview;
                case ObjectTrackerMode.Track:
                    return ObjectTrackerModeEnum.Track;
                default:
                    throw new ArgumentOutOfRangeException("objectTrackerModeParam");
            }
        }

        private ObjectTrackerMode ConvertToGartevoObjectTrackerMode(ObjectTrackerModeEnum trackMode)
        {
            switch (trackMode)
            {
                case ObjectTrackerModeEnum.Disabled:
                    return ObjectTrackerMode.Disabled;
                case ObjectTrackerModeEnum.Preview:
                    return ObjectTrackerMode.Preview;
                case ObjectTrackerModeEnum.Track:
                    return ObjectTrackerMode.Track;
                default:
                    throw new ArgumentOutOfRangeException("trackMode");
            }
        }

        public ObjectTrackerMode GetTrackMode()
        {
            // When the tracker is missing, unsupported, or the content is unavailable, the result
            // is Disabled.
            if (objectTracker != null && objectTracker.IsSupported && base.IsAvailable)
            {
                return ConvertToGartevoObjectTrackerMode(objectTracker.TrackMode);
            }
            return ConvertToGartevoObjectTrackerMode(ObjectTrackerModeEnum.Disabled);
        }

        public void ObjectTracked(IObject pObject)
        {
        }

        public void ObjectUntracked(IObject pObject)
        {
        }

        public void ObjectLost(IObject pObject)
        {
        }

        public void TrackModeChanged(ObjectTrackerModeEnum mode)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            EventHandler<TrackingModeEventArgs> controlTrackerModeChanged = this.ControlTrackerModeChanged;
            if (controlTrackerModeChanged != null)
            {
                controlTrackerModeChanged(this, new TrackingModeEventArgs(ConvertToGartevoObjectTrackerMode(mode)));
            }
            // Subscribers are notified before the click mode is changed.
            switch (mode)
            {
                case ObjectTrackerModeEnum.Disabled:
                    AxControl.ClickMode = ClickModeEnum.None;
                    break;
                case ObjectTrackerModeEnum.Preview:
                    AxControl.ClickMode = ClickModeEnum.None;
                    break;
                case ObjectTrackerModeEnum.Track:
                    AxControl.ClickMode = ClickModeEnum.RubberBandZoom;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        public void ClearContentIfDisconnected()
        {
        }

        public void ClearImageIfCameoContentToBeReplaced(InstanceId newInstanceId)
        {
        }
    }
}
