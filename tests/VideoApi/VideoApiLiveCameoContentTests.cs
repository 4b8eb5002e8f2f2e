/*
 * Tests the live content service of the video API wiring on a temporary repository file. The
 * constructor registers the packages, opens the file and routes repository access through a broker
 * proxy. It then adds a workstation whose default protocol is RTSP, registers a device at the
 * local address, and pushes a bootstrap wiring followed by the component wiring read from the
 * client configuration file. Tests build a camera displayable and let the service create and
 * connect its stream and content, then inspect the renderer control. Dispose undoes the device,
 * the override and the files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Imp;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.DeviceApi;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using Ixdalin.Vms.Client.OpClient.VideoApi;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.VideoApi
{
    /// <summary>What the log-on's wiring gives the Video API client: the server manager (one local server) and the workstation.</summary>
    public static class VideoLogOn
    {
        /// <summary>
        /// Set by the test constructor; the profile provider returns it as the local workstation,
        /// which supplies the default protocol.
        /// </summary>
        internal static WorkstationDataObject Workstation;

        public static ICentralServerManager CentralServerManager => Answering.Of<ICentralServerManager>(new Dictionary<string, Func<object[], object>>());

        /// <summary>
        /// get_LocalWorkstation is the getter of LocalWorkstation, so reading that property returns
        /// Workstation.
        /// </summary>
        public static IWorkstationProfileProvider WorkstationProfileProvider => Answering.Of<IWorkstationProfileProvider>(new Dictionary<string, Func<object[], object>>
        {
            ["get_LocalWorkstation"] = a => Workstation,
        });
    }

    /// <summary>
    /// Live video through the Video API (084) as 243's ComponentWiring (VideoApi.xml) makes it, on a configuration with a
    /// camera of its own URL, whose device is the Video API stand-in's.
    /// </summary>
    public class VideoApiLiveCameoContentTests : IDisposable
    {
        /// <summary>
        /// Added to StandInDevices in the constructor and removed in Dispose; cameras at any other
        /// address have no device.
        /// </summary>
        private const string Device = "127.0.0.1";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "videoapi-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured when the field is initialised, before the constructor's override, so Dispose
        /// can restore it.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;

        public VideoApiLiveCameoContentTests()
        {
            Directory.CreateDirectory(dir);
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            VideoLogOn.Workstation = new WorkstationDataObject("Desk") { CameraDefaultProtocol = StreamingProtocol.Rtsp };
            broker.Add(VideoLogOn.Workstation);
            // Registers the device at Device; Camera and Dispose both depend on this address.
            StandInDevices.Add(Device, 1);

            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            string logOn = typeof(VideoLogOn).FullName + ", Ixdalin.Tests";
            // Objects the component wiring looks up: a test GUI application, LogOn.Instance as the
            // permission group provider, and the two factory properties of VideoLogOn.
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='PermissionGroupProvider' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='Instance'/>"
                + $"<object id='CentralServerManager' type='{logOn}' factory-method='CentralServerManager'/>"
                + $"<object id='WorkstationProfileProvider' type='{logOn}' factory-method='WorkstationProfileProvider'/></objects>");
            // The component wiring comes from the client's OpClientOnly.config, found relative to
            // the test base directory, and from its WiringDef section.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            // Pushed second, so it sits on top of the bootstrap context.
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
        }

        /// <summary>
        /// Undoes the constructor in reverse order. The broker is disposed before the storage it
        /// was built on, and the directory last.
        /// </summary>
        public void Dispose()
        {
            StandInDevices.Remove(Device);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        private static CameoContentServiceBase Service => ServiceProvider.GetObject<CameoContentServiceBase>("VideoApiLiveCameoContentService");

        /// <summary>A pane's displayable of a camera on input 1 of a device at the address, with a URL of its own.</summary>
        private ICameoDisplayable Camera(string address)
        {
            // The encoder and the camera on input 1 are both added to the broker, so the proxy
            // factory finds them through the repository access.
            var encoder = new AnyEncoderDataObject { NetworkAddress = address };
            broker.Add(encoder);
            var camera = new AnyCameraDataObject(encoder, "Lobby") { VideoInputNumber = 1 };
            broker.Add(camera);
            return ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory").CreateCameoDisplayable(camera);
        }

        /// <summary>What a pane does when a displayable is dropped on it: the service's stream, content and view.</summary>
        private static ICameoContent Show(ICameoDisplayable displayable, out ICameoContentStream stream)
        {
            // Fails early if the service would refuse the displayable.
            Assert.True(Service.WorksWith(displayable));
            stream = Service.CreateStream(displayable);
            ICameoContent content = Service.CreateContent(displayable);
            Service.ConnectStream(content, stream);
            // ReplaceView(null) supplies the view that SetUp receives, after the stream has been
            // connected to the content.
            content.SetUp(content.ReplaceView(null));
            return content;
        }

        [Fact]
        public void ACameraDroppedOnAPaneShowsTheStandInStreamUntilThePaneSwitchesToPlayback()
        {
            ICameoContent content = Show(Camera(Device), out ICameoContentStream stream);
            var renderer = (AxCameo)content.Control;

            // The renderer shows the device's stream for input 1 with the workstation's RTSP
            // default, since the displayable sets no protocol.
            var shown = Assert.IsType<StandInStream>(renderer.VideoStream);
            Assert.True(((VideoApiCameoContentBase)content).IsAvailable);
            Assert.Equal(Device, shown.Input.Device);
            Assert.Equal(1, shown.Input.Number);
            Assert.Equal(StreamingProtocol.Rtsp, ((StreamStyle)shown.Style).Data.StreamingProtocol);

            // Switched to playback: the live content leaves the pane and its stream is closed.
            content.TearDown(null);
            ((IDisposable)stream).Dispose();
            Assert.Null(renderer.VideoStream);
            Assert.False(((VideoApiCameoContentBase)content).IsAvailable);
        }

        [Fact]
        public void ZoomingInOnALivePaneZoomsTheRenderersPictureByOneStepAroundItsCentre()
        {
            ICameoContent content = Show(Camera(Device), out ICameoContentStream stream);
            var renderer = (AxCameo)content.Control;
            var zoomService = ServiceProvider.GetObject<IDigitalZoomService>("VideoApiDigitalZoomService");

            Assert.True(zoomService.WorksWith(content));
            // One IncreaseDigitalZoom. The asserted factor and centre X are read from the renderer
            // view's ZoomView, to two decimal places.
            zoomService.DigitalZoom(content).IncreaseDigitalZoom();

            var zoom = (Ixdalin.VideoSDK.ZoomView)renderer.View.Zoom;
            Assert.True(zoomService.DigitalZoomActivated(content));
            Assert.Equal(1.35, zoom.Factor, 2);
            Assert.Equal(0.5, zoom.X, 2);
            // Zooming changes only the view; the renderer keeps the same stream type.
            Assert.IsType<StandInStream>(renderer.VideoStream);
            content.TearDown(null);
            ((IDisposable)stream).Dispose();
        }

        [Fact]
        public void ACameraWhoseDeviceDoesNotAnswerShowsNoVideo()
        {
            // This address is never added to StandInDevices, so no stream reaches the renderer and
            // the content reports unavailable.
            ICameoContent content = Show(Camera("127.0.0.2"), out ICameoContentStream stream);

            Assert.False(((VideoApiCameoContentBase)content).IsAvailable);
            Assert.Null(((AxCameo)content.Control).VideoStream);
            content.TearDown(null);
            ((IDisposable)stream).Dispose();
        }

        [Fact]
        public void AProtocolChosenForThePaneWinsOverTheWorkstationsDefault()
        {
            ICameoDisplayable displayable = Camera(Device);
            // Set before Show, so the stream is created with UDP instead of the workstation's
            // RTSP.
            displayable.StreamingProtocol = StreamingProtocol.Udp;
            ICameoContent content = Show(displayable, out ICameoContentStream stream);

            var shown = (StandInStream)((AxCameo)content.Control).VideoStream;
            Assert.Equal(StreamingProtocol.Udp, ((StreamStyle)shown.Style).Data.StreamingProtocol);
            content.TearDown(null);
            ((IDisposable)stream).Dispose();
        }

        [Fact]
        public void ATranscodedPaneAndACameraWithoutAUrlOfItsOwnAreLeftToOtherServices()
        {
            ICameoDisplayable transcoded = Camera(Device);
            // The transcoded flag alone makes the service refuse a camera it would otherwise
            // accept.
            transcoded.TranscodedEnabled = true;
            // The VCS encoder gets no network address here, and the service refuses its camera as
            // well.
            var encoder = new VcsEncoderDeviceDataObject();
            broker.Add(encoder);
            var vcsCamera = new VcsCameraDataObject(encoder) { DisplayName = "Gate" };
            broker.Add(vcsCamera);

            Assert.False(Service.WorksWith(transcoded));
            Assert.False(Service.WorksWith(ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory").CreateCameoDisplayable(vcsCamera)));
        }
    }
}
