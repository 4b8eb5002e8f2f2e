namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
    using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
    using Ixdalin.Vms.Client.Shared.StreamVisualization;
    using log4net;
    using ObjectRepository.Packages.Vcs;
    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// Base class for all video cameo contents.
    /// </summary>
    /// <typeparam name="TControlType">The type of the target control.</typeparam>
    public abstract class VideoCameoContentBase<TControlType> : CameoContentBase, IVideoCameoContent, IControllableVisualContent, IDigitalZoomProvider
        where TControlType : Control, new()
    {
        /// <summary>
        /// The default image.
        /// </summary>
        private const Image DefaultImage = null;
        /// <summary>
        /// The camera is used for its instance id, for the Camera property, and in the constructor
        /// to read stream resolutions and the live stream setting.
        /// </summary>
        private readonly ICamera camera;

        /// <summary>
        /// The cameo content mouse event service ICameoContentMouseEventService
        /// </summary>
        private readonly ICameoContentMouseEventService cameoContentMouseEventService;
        private readonly IDigitalZoomFactory digitalZoomFactory;
        private TControlType control;
        protected IDigitalZoom digitalZoom;

        private IVideoCameoContentStream stream;

        /// <summary>Stored resolutions (width and height) of stream 1 (index 0) and stream 2 (index 1).</summary>
        protected readonly HdResolution[] streamResolutions = new HdResolution[2];

        /// <summary>Minimum required video resolution for a stream (dpi setting).</summary>
        protected readonly double minVideoDpi;

        /// <summary>Current width display factor including digital zoom.</summary>
        protected double streamWidthFactor = 1.0;

        /// <summary>Current height display factor including digital zoom.</summary>
        protected double streamHeightFactor = 1.0;

        /// <summary>Format string for debug messages (high resolution stream 1 selected)</summary>
        protected const string HighResolutionStream1TextFormat = "AppropriateStream[{0}]: Take high resolution stream 1 with {1:0.0} dpi (minimum {2} dpi)";

        /// <summary>Format string for debug messages (high resolution stream 2 selected)</summary>
        protected const string HighResolutionStream2TextFormat = "AppropriateStream[{0}]: Take high resolution stream 2 with {1:0.0} dpi (minimum {2} dpi)";

        /// <summary>Format string for debug messages (low resolution stream 1 selected)</summary>
        protected const string LowResolutionStream1TextFormat = "AppropriateStream[{0}]: Take low resolution stream 1 with {1:0.0} dpi (minimum {2} dpi)";

        /// <summary>Format string for debug messages (low resolution stream 2 selected)</summary>
        protected const string LowResolutionStream2TextFormat = "AppropriateStream[{0}]: Take low resolution stream 2 with {1:0.0} dpi (minimum {2} dpi)";

        /// <summary>Format string for debug messages (same resolutions of stream 1 and 2, selecting configured stream)</summary>
        protected const string SameResolutionStreamTextFormat = "AppropriateStream[{0}]: Take configured stream {1}, because both streams have the same resolution";

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCameoContentBase{TControlType}"/> class.
        /// </summary>
        /// <param name="camera">The corresponding camera.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="defaultStatusImage">The default status image.</param>
        /// <param name="cameoDisplayable">CameoDisplayable</param>
        /// <param name="cameoContentMouseEventService">The cameo content mouse event service.</param>
        /// <param name="digitalZoomFactory">The digital zoom factory.</param>
        protected VideoCameoContentBase(
            ICamera camera,
            string displayName,
            Image defaultStatusImage,
            ICameoDisplayable cameoDisplayable,
            ICameoContentMouseEventService cameoContentMouseEventService,
            IDigitalZoomFactory digitalZoomFactory)
            : base(displayName, defaultStatusImage, cameoDisplayable)
        {
            this.camera = camera;
            this.cameoContentMouseEventService = cameoContentMouseEventService;
            this.digitalZoomFactory = digitalZoomFactory;

            // Falls back to 96 dpi when the setting is not configured; stream selection compares
            // computed dpi against this minimum.
            this.minVideoDpi = ConfigReader.GetInt("MinDpiForAutomaticStreamSwitch", 96);

            // Stays at 1 when the camera is not a VcsCameraDataObject, because the switch below
            // runs only for that type.
            this.ConfiguredLiveStream = 1; // Default configured stream.
            // Only this camera type provides per-stream settings; for any other type both
            // resolutions remain null and GetStreamDisplayDpi reports 0 dpi for both streams.
            VcsCameraDataObject cdo = camera as VcsCameraDataObject;
            if (cdo != null)
            {
                IVideoStream streamSettings = cdo.VideoStreamSettings(1);
                if (streamSettings != null)
                {
                    // Index 0 holds stream 1 and index 1 holds stream 2; a missing settings object
                    // leaves the entry null.
                    this.streamResolutions[0] = streamSettings.Resolution();
                }

                streamSettings = cdo.VideoStreamSettings(2);
                if (streamSettings != null)
                {
                    this.streamResolutions[1] = streamSettings.Resolution();
                }

                // Only AlternateSecond selects stream 2; every other live stream setting maps to
                // stream 1.
                switch (cdo.LiveStream)
                {
                    case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.Alternate:
                    case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.AlternateMain:
                        this.ConfiguredLiveStream = 1;
                        break;
                    case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.AlternateSecond:
                        this.ConfiguredLiveStream = 2;
                        break;
                    default: // Use stream 1 by default.
                        this.ConfiguredLiveStream = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCameoContentBase{TControlType}"/> class.
        /// </summary>
        /// <param name="camera">The corresponding camera.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="cameoDisplayable">CameoDisplayable</param>
        /// <param name="cameoContentMouseEventService">The cameo content mouse event service.</param>
        /// <param name="digitalZoomFactory">The digital zoom factory.</param>
        protected VideoCameoContentBase(ICamera camera, string displayName, ICameoDisplayable cameoDisplayable, ICameoContentMouseEventService cameoContentMouseEventService, IDigitalZoomFactory digitalZoomFactory)
            : this(camera, displayName, DefaultImage, cameoDisplayable, cameoContentMouseEventService, digitalZoomFactory)
        {
        }

        /// <summary>
        /// Occurs, when MouseDown event of the "Control" is handled.
        /// </summary>
        private event MouseEventHandler MouseDown;

        /// <summary>
        /// Occurs, when MouseUp event of the "Control" is handled.
        /// </summary>
        private event MouseEventHandler MouseUp;

        /// <summary>
        /// Occurs, when MouseMove event of the "Control" is handled.
        /// </summary>
        private event MouseEventHandler MouseMove;

        /// <summary>
        /// Occurs, when MouseWheel event of the "Control" is handled.
        /// </summary>
        private event MouseEventHandler MouseWheel;

        /// <summary>
        /// Occurs, when content size is changed.
        /// </summary>
        private event EventHandler<SizeChangedEventArgs> SizeChanged;

        /// <summary>
        /// The private events are exposed only through these explicit interface implementations, so
        /// subscribers attach through IControllableVisualContent or IVideoCameoContent.
        /// </summary>
        event MouseEventHandler IControllableVisualContent.MouseDown
        {
            add { this.MouseDown += value; }
            remove { this.MouseDown -= value; }
        }

        event MouseEventHandler IControllableVisualContent.MouseUp
        {
            add { this.MouseUp += value; }
            remove { this.MouseUp -= value; }
        }

        event MouseEventHandler IControllableVisualContent.MouseMove
        {
            add { this.MouseMove += value; }
            remove { this.MouseMove -= value; }
        }

        event MouseEventHandler IControllableVisualContent.MouseWheel
        {
            add { this.MouseWheel += value; }
            remove { this.MouseWheel -= value; }
        }

        event EventHandler<SizeChangedEventArgs> IVideoCameoContent.SizeChanged
        {
            add { this.SizeChanged += value; }
            remove { this.SizeChanged -= value; }
        }

        IVideoCameoContentStream IVideoCameoContent.Stream
        {
            get
            {
                return this.Stream;
            }

            set
            {
                this.Stream = value;
            }
        }

        /// <summary>
        /// Gets the connected video stream.
        /// </summary>
        protected IVideoCameoContentStream Stream
        {
            get
            {
                return this.stream;
            }

            private set
            {
                this.stream = value;
            }
        }

        /// <summary>
        /// Gets the instance id of the corresponding camera.
        /// </summary>
        protected InstanceId CameraId
        {
            get
            {
                return this.camera.InstanceId;
            }
        }

        /// <summary>
        /// Configured LiveStream. Default Value 1.
        /// </summary>
        protected int ConfiguredLiveStream { get; private set; }

        /// <summary>
        /// Raises the <see cref="E:MouseDown" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected virtual void OnMouseDown(MouseEventArgs e)
        {
            // Raising does nothing when nobody has subscribed.
            if (this.MouseDown != null)
            {
                this.MouseDown(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseUp" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            if (this.MouseUp != null)
            {
                this.MouseUp(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseMove" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            if (this.MouseMove != null)
            {
                this.MouseMove(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseWheel" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        protected virtual void OnMouseWheel(MouseEventArgs e)
        {
            if (this.MouseWheel != null)
            {
                this.MouseWheel(this, e);
            }
        }

        #region Implementatuin of IVideoCameoContent

        ICamera IVideoCameoContent.Camera
        {
            get
            {
                return this.camera;
            }
        }

        Size IVideoCameoContent.Size
        {
            get
            {
                // Reports an empty size before a control is assigned or after it has been
                // disposed, instead of reading from a disposed control.
                if (this.control == null || this.control.IsDisposed)
                {
                    return Size.Empty;
                }

                return this.control.Size;
            }
        }

        #endregion Implementatuin of IVideoCameoContent

        #region Overrides of AbstractCameoContent

        /// <summary>
        /// Replaces the control of the old decorated AbstractContent by its own one or create one.
        /// </summary>
        /// <param name="oldContent">The old AbstractContent.</param>
        /// <returns>The decorated decorator AbstractContent by its own one or create one.</returns>
        public override Control ReplaceView(ICameoContent oldContent)
        {
            // When the previous content is of the same control type, its control is reused rather
            // than replaced with a new one.
            VideoCameoContentBase<TControlType> oldVideoContent = oldContent as VideoCameoContentBase<TControlType>;
            this.control = oldVideoContent != null ? oldVideoContent.Control as TControlType : new TControlType();
            return this.control;
        }

        /// <summary>
        /// Sets up the main functions of the content.
        /// </summary>
        /// <param name="targetControl">The new content control.</param>
        protected override void SetUpContent(System.Windows.Forms.Control targetControl)
        {
            // Assigning Control hooks the size events first, and digital zoom is created
            // afterwards because its target is taken from the control.
            this.Control = targetControl;
            this.InitializeControl();
            this.digitalZoom = this.digitalZoomFactory.Create(this.DigitalZoomTarget);
            this.InitializeDigitalZoom(this.digitalZoom);
            this.FinalizeSetup();
        }

        /// <summary>
        /// Tears down the main functions of the content.
        /// </summary>
        /// <param name="newContent">The new content.</param>
        protected override void TearDownContent(ICameoContent newContent)
        {
            // Events are unhooked before the control might be disposed, because a disposed control
            // is skipped by UnhookEventsImp.
            this.UnhookEventsImp();
            this.FinalizeTearDown();

            // A successor of the same type takes over this control through ReplaceView, so the
            // control is disposed only when the successor is of a different type.
            if (!(newContent is VideoCameoContentBase<TControlType>))
            {
                this.Control.Dispose();
            }
        }

        /// <summary>
        /// Gets the video time stamp.
        /// </summary>
        /// <returns>Time stamp for the image.</returns>
        public abstract DateTime GetVideoTimeStamp();

        /// <summary>
        /// Is click needed
        /// </summary>
        /// <param name="p">Point</param>
        /// <returns>True if click is needed</returns>
        public override bool NeedsClick(Point p)
        {
            return base.NeedsClick(p) || this.cameoContentMouseEventService.NeedsClick(this);
        }

        #endregion Overrides of AbstractCameoContent;

        #region Protected methods

        /// <summary>
        /// Finalizes teardown.
        /// </summary>
        protected virtual void FinalizeTearDown()
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Finalizes the setup.
        /// </summary>
        protected virtual void FinalizeSetup()
        {
            // Nothing to do here
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        protected virtual void InitializeControl()
        {
            // Nothing to do here
        }

        /// <summary>
        /// Initializes the digital zoom.
        /// </summary>
        /// <param name="dz">The dz.</param>
        protected virtual void InitializeDigitalZoom(IDigitalZoom dz)
        {
            // Nothing to do here
        }

        /// <summary>
        /// Hooks the target control events.
        /// </summary>
        protected virtual void HookTargetControlEvents()
        {
            this.control.SizeChanged += this.ControlSizeChanged;
        }

        /// <summary>
        /// Unhooks the target control events.
        /// </summary>
        protected virtual void UnhookTargetControlEvents()
        {
            this.control.SizeChanged -= this.ControlSizeChanged;
        }

        /// <summary>
        /// Gets the target object for the digital zoom.
        /// </summary>
        /// <value>
        /// The digital zoom target.
        /// </value>
        protected virtual object DigitalZoomTarget
        {
            get
            {
                return this.Control;
            }
        }

        /// <summary>
        /// Sets up the control.
        /// </summary>
        protected virtual void SetupControl()
        {
            // Nothing to do here
        }

        #endregion Protected methods

        #region Public methods

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>The control.</value>
        public override Control Control
        {
            get
            {
                return this.control;
            }

            set
            {
                // Handlers are moved from the old control to the new one; a value of another type
                // becomes null and is left unhooked.
                this.UnhookEventsImp();
                this.control = value as TControlType;
                this.SetupControl();
                this.HookEventsImp();
            }
        }

        /// <summary>
        /// Gets the target control.
        /// </summary>
        public TControlType TargetControl
        {
            get
            {
                return this.control;
            }
        }
        /// <summary>
        /// Determines the current used monitor with its DPI settings and returns the calculated streams' DPI settings.
        /// </summary>
        /// <param name="log">Caller's log class for error handling.</param>
        /// <param name="dpiStream1">Resulting dpi for stream 1.</param>
        /// <param name="dpiStream2">Resulting dpi for stream 2.</param>
        /// <param name="resolutionsAreEqual">Stream resolutions are equal or not.</param>
        protected void GetStreamDisplayDpi(ILog log, out double dpiStream1, out double dpiStream2, out bool resolutionsAreEqual)
        {
            // The screen position of the control's client area is used to decide which monitor the
            // control is on.
            System.Drawing.Rectangle tcEdges = this.TargetControl.RectangleToScreen(this.TargetControl.ClientRectangle);
            uint monitorDpiX = 0;
            uint monitorDpiY = 0;
            dpiStream1 = 0.0;
            dpiStream2 = 0.0;

            MonitorApiInterop.PointStruct MouseLocation;
            MouseLocation.x = tcEdges.X;
            MouseLocation.y = tcEdges.Y;

            IntPtr ptrMonitor = IntPtr.Zero;
            try
            {
                // A flag value of 2 makes the call return the nearest monitor when the point lies
                // on no monitor.
                ptrMonitor = MonitorApiInterop.MonitorFromPoint(MouseLocation, 2);
            }
            catch (Exception ex)
            {
                log.DebugFormat("GetStreamDisplayDpi[{0}]:  MonitorFromPoint() couldn't be called: {1}", this.DisplayName, ex.Message);
            }

            if (ptrMonitor != IntPtr.Zero)
            {
                IntPtr dpiReturnValue = IntPtr.Zero;
                try
                {
                    dpiReturnValue = MonitorApiInterop.GetDpiForMonitor(ptrMonitor, MonitorApiInterop.DpiType.Raw, out monitorDpiX, out monitorDpiY);
                }
                catch (Exception ex)
                {
                    log.DebugFormat("GetStreamDisplayDpi[{0}]:  GetDpiForMonitor() couldn't be called: {1}", this.DisplayName, ex.Message);
                }

                // A non-zero HRESULT or a zero dpi on either axis is treated as failure, and 96
                // dpi is used instead.
                if ((dpiReturnValue != IntPtr.Zero) || (monitorDpiX == 0) || (monitorDpiY == 0))
                {
                    log.DebugFormat("GetStreamDisplayDpi[{0}]:  GetDpiForMonitor() returned error 0x{1:X}, assuming 96dpi", this.DisplayName, dpiReturnValue.ToInt64());
                    monitorDpiX = 96;
                    monitorDpiY = 96;
                }
                else
                {
                    log.DebugFormat("GetStreamDisplayDpi[{0}]:  GetDpiForMonitor() returned x[{1} dpi] and y[{2} dpi]", this.DisplayName, monitorDpiX, monitorDpiY);
                }
            }
            else
            {
                log.DebugFormat("GetStreamDisplayDpi[{0}]:  MonitorFromPoint() didn't returned a valid monitor, assuming 96dpi", this.DisplayName);
                monitorDpiX = 96;
                monitorDpiY = 96;
            }

            // Get width and height of the target at monitor for the streams
            double targetWidthAtMonitor = (double)this.TargetControl.Width / monitorDpiX;            // Width of grid in inch
            double targetHeightAtMonitor = (double)this.TargetControl.Height / monitorDpiY;          // Height of grid in inch
            int streamSize1 = 0;
            int streamSize2 = 0;
            // Unknown or missing resolutions leave the stream's dpi and size at 0.
            if ((this.streamResolutions[0] != null) && (!this.streamResolutions[0].IsUnknown))
            {
                streamSize1 = this.streamResolutions[0].Horizontal * this.streamResolutions[0].Vertical;
                double width = (this.streamResolutions[0].Horizontal * this.streamWidthFactor) / targetWidthAtMonitor;      // Width of the grid after transforming the stream into this target
                double height = (this.streamResolutions[0].Vertical * this.streamHeightFactor) / targetHeightAtMonitor;    // Height of the grid after transforming the stream into this target
                // The diagonal combines horizontal and vertical density; for example, 1920x1080
                // shown in a 10" x 5.625" area at factor 1.0 gives 192 x 192, about 271.5 dpi.
                dpiStream1 = Math.Sqrt((width * width) + (height * height));
                log.DebugFormat("GetStreamDisplayDpi[{0}]:  Calculated {1:0.0} dpi for stream 1 with resolution {2} and target size {3:0.0}\" x {4:0.0}\" including {5:0.0}% x {6:0.0}% digital zoom resolution", this.DisplayName, dpiStream1, this.streamResolutions[0], targetWidthAtMonitor, targetHeightAtMonitor, this.streamWidthFactor * 100.0, this.streamHeightFactor * 100.0);
            }

            if ((this.streamResolutions[1] != null) && (!this.streamResolutions[1].IsUnknown))
            {
                streamSize2 = this.streamResolutions[1].Horizontal * this.streamResolutions[1].Vertical;
                double width = (this.streamResolutions[1].Horizontal * this.streamWidthFactor) / targetWidthAtMonitor;      // Width of the grid after transforming the stream into this target
                double height = (this.streamResolutions[1].Vertical * this.streamHeightFactor) / targetHeightAtMonitor;     // Height of the grid after transforming the stream into this target
                dpiStream2 = Math.Sqrt((width * width) + (height * height));
                log.DebugFormat("GetStreamDisplayDpi[{0}]:  Calculated {1:0.0} dpi for stream 2 with resolution {2} and target size {3:0.0}\" x {4:0.0}\" including {5:0.0}% x {6:0.0}% digital zoom resolution", this.DisplayName, dpiStream2, this.streamResolutions[1], targetWidthAtMonitor, targetHeightAtMonitor, this.streamWidthFactor * 100.0, this.streamHeightFactor * 100.0);
            }

            // Compares pixel counts rather than dimensions, so 1920x1080 and 1080x1920 count as
            // equal, and two unknown streams (both 0) also count as equal.
            resolutionsAreEqual = (streamSize1 == streamSize2);
        }

        #endregion Public methods

        /// <summary>
        /// Hooks the events imp.
        /// </summary>
        private void HookEventsImp()
        {
            // Skipped when there is no control or it is disposed, so subclasses can assume a live
            // control in HookTargetControlEvents.
            if (this.Control != null && !this.Control.IsDisposed)
            {
                this.HookTargetControlEvents();
            }
        }

        /// <summary>
        /// Unhooks the events imp.
        /// </summary>
        private void UnhookEventsImp()
        {
            if (this.Control != null && !this.Control.IsDisposed)
            {
                this.UnhookTargetControlEvents();
            }
        }

        private void ControlSizeChanged(object sender, EventArgs e)
        {
            // Forwards the control's new size; nothing is raised when there are no subscribers or
            // no control.
            if (this.SizeChanged != null && this.control != null)
            {
                this.SizeChanged(this, new SizeChangedEventArgs(this.control.Size));
            }
        }

        /// <summary>
        /// Null until SetUpContent has run the digital zoom factory.
        /// </summary>
        public IDigitalZoom DigitalZoom
        {
            get
            {
                return digitalZoom;
            }
        }
    }
}
