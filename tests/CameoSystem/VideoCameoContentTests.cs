/*
 * Builds a VideoCameoContentService subclass whose factory makes Content over a Panel and whose
 * streams never report anything, then takes a camera through the content's life: create content,
 * connect a stream, make the view, set it up, resize it and tear it down. Along the way it checks
 * the display name, the stream, which control the digital zoom was made for, the reported size and
 * the configured live stream number, which follows from the camera's LiveStream setting. A second
 * test builds Content directly to check the other live stream setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using Xunit;

namespace Ixdalin.Tests.CameoSystem
{
    // A VCS camera goes into an image pane through the video content service (054) over the cameo core (362).
    public class VideoCameoContentTests
    {
        private class CameraDisplayable : ICameoDisplayable
        {
            private readonly ICamera camera;
            public CameraDisplayable(ICamera camera) { this.camera = camera; }
            public InstanceId InstanceId => camera.InstanceId;
            public string DisplayName => camera.DisplayName;
            public T Extract<T>() where T : class => camera as T;
            public bool TranscodedEnabled { get; set; }
            public StreamSelector LiveStreamNumber { get; set; }
            public StreamingProtocol StreamingProtocol { get; set; }
            public bool VcaOverlaysVisible { get; set; }
            public bool DisplayIvaRulesOverlaysVisible { get; set; }
        }

        /// <summary>
        /// Records the control the content asks to zoom and returns no zoom object, so the test can
        /// check the target without a real digital zoom.
        /// </summary>
        private class Zoom : IDigitalZoomFactory
        {
            public object Target;
            public IDigitalZoom Create(object targetControl) { Target = targetControl; return null; }
        }

        /// <summary>
        /// Exposes the protected ConfiguredLiveStream and Stream of the base class for the
        /// assertions.
        /// </summary>
        private class Content : VideoCameoContentBase<Panel>
        {
            public Content(ICamera camera, ICameoDisplayable d, IDigitalZoomFactory zoom) : base(camera, d.DisplayName, d, null, zoom) { }
            public int LiveStream => ConfiguredLiveStream;
            public new IVideoCameoContentStream Stream => base.Stream;
            /// <summary>
            /// A fixed timestamp, since no video ever arrives.
            /// </summary>
            public override DateTime GetVideoTimeStamp() => DateTime.MinValue;
        }

        private class Service : VideoCameoContentService
        {
            public Service(Zoom zoom) : base(new Factory(zoom)) { }
            /// <summary>
            /// Accepts any displayable that extracts to an ICamera.
            /// </summary>
            public override bool WorksWith(ICameoDisplayable d) => d.Extract<ICamera>() != null;
            public override ICameoContentStream CreateStream(ICameoDisplayable d) => new Stream();
        }

        private class Factory : ICameoContentFactory
        {
            private readonly Zoom zoom;
            public Factory(Zoom zoom) { this.zoom = zoom; }
            public ICameoContent CreateCameoContent(ICameoDisplayable d) => new Content(d.Extract<ICamera>(), d, zoom);
        }

        /// <summary>
        /// Its events ignore subscriptions, so the content never sees a stream become available or
        /// unavailable.
        /// </summary>
        private class Stream : IVideoCameoContentStream
        {
            public event EventHandler<StreamAvailableEventArgs> Available { add { } remove { } }
            public event EventHandler<StreamNotAvailableEventArgs> NotAvailable { add { } remove { } }
            public void Dispose() { }
        }

        /// <summary>
        /// The camera's LiveStream setting is what decides the content's configured live stream
        /// number.
        /// </summary>
        private static VcsCameraDataObject Camera(LiveStreamEnum liveStream)
        {
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            var camera = new VcsCameraDataObject(new VcsEncoderDeviceDataObject()) { DisplayName = "Entrance" };
            camera.LiveStream = liveStream;
            return camera;
        }

        [Fact]
        public void CameraShowsInPaneWithItsStreamZoomAndSize()
        {
            var zoom = new Zoom();
            var service = new Service(zoom);
            var displayable = new CameraDisplayable(Camera(LiveStreamEnum.AlternateMain));
            Assert.True(service.WorksWith(displayable));

            var content = (Content)service.CreateContent(displayable);
            // Hands the service's stream to the content, which is why content.Stream is of type
            // Stream below.
            service.ConnectStream(content, service.CreateStream(displayable));
            // ReplaceView with no old view makes the content's Panel view; SetUp must run on it
            // before the zoom target and size reporting are in place.
            Control pane = content.ReplaceView(null);
            content.SetUp(pane);
            Size reported = Size.Empty;
            ((IVideoCameoContent)content).SizeChanged += (s, e) => reported = e.Size;
            // The resize is reported through SizeChanged and mirrored by Size.
            pane.Size = new Size(320, 240);

            Assert.Equal("Entrance", content.DisplayName);
            Assert.IsType<Stream>(content.Stream);
            Assert.Same(pane, zoom.Target);
            Assert.Equal(new Size(320, 240), reported);
            Assert.Equal(new Size(320, 240), ((IVideoCameoContent)content).Size);
            // AlternateMain gives live stream 1.
            Assert.Equal(1, content.LiveStream);

            // TearDown disposes the view the content made.
            content.TearDown(null);
            Assert.True(pane.IsDisposed);
        }

        [Fact]
        public void AlternateSecondLiveStreamSelectsStreamTwo()
        {
            var displayable = new CameraDisplayable(Camera(LiveStreamEnum.AlternateSecond));
            // Built without the service, stream or view: the configured live stream follows from
            // the camera alone, AlternateSecond giving 2.
            var content = new Content(displayable.Extract<ICamera>(), displayable, new Zoom());
            Assert.Equal(2, content.LiveStream);
        }
    }
}
