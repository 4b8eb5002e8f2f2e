/*
 * Tests map viewport panes in the real control monitor form after a log-on. The fixture opens a
 * file-backed broker in a temporary folder and routes repository access through it. It logs on
 * with a default-layout monitor setup, loads the application UI and shows its single form, then
 * finds the "ImagePanes" space. OpenMap stores a viewport data object, puts it into pane 0 and
 * checks the hosted control chain. It then reads the content's private view model, which the tests
 * use for hotspots, double clicks and saved view state. Dispose clears the selected cameo before
 * disposing the form, and restores repository access before disposing the broker and storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Device.Location;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSequences;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClient;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Maps
{
    /// <summary>
    /// Map panes (069) in the image panes of the control monitor's form as 243's wiring makes it after a log-on
    /// (ApplicationUI.xml, Maps.xml): a map put into a pane gets the map's content from the live content factory, whose
    /// view in the pane hosts the map viewport control (on the WPF stand-ins, which draw nothing).
    /// </summary>
    public class MapViewportTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "maps-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before any override so Dispose can restore the process-wide access
        /// implementation.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly Form form;
        private readonly IFlexibleCameoSpace panes;

        public MapViewportTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            var monitorSetup = new MonitorSetupDataObject();
            Helper.SetDefaultLayout(monitorSetup);
            broker.Add(monitorSetup);
            LogOnObjects.Configuration = broker;
            LogOnObjects.MonitorSetupId = monitorSetup.DataObjectId;
            LogOnObjects.Push<FormsApplication>();
            ServiceProvider.GetObject<IApplicationUILoader>("ApplicationUILoader").Load();
            form = ((FormsApplication)ServiceProvider.GetObject<IGuiApplication>("GuiApplication")).Forms().Single();
            form.Show();
            panes = (IFlexibleCameoSpace)AlarmListWiringTests.All(form).Single(c => c.Name == "ImagePanes");
        }

        public void Dispose()
        {
            CameoService.SelectedCameo = null;
            form.Dispose();
            LogOnObjects.Configuration = null;
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        private MapViewportCameoViewModel OpenMap(GeoCoordinate center)
        {
            // The width 0.001 is the value the persistence test later expects to get back.
            var viewport = new MapViewportDataObject { DisplayName = "Site", Center = center, CartesianWidth = 0.001, Altitude = 0 };
            broker.Add(viewport);
            panes.GetCameo(0).Displayable = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory").CreateCameoDisplayable(viewport);
            ICameoContent content = panes.GetCameo(0).Content;
            Assert.IsAssignableFrom<IMapViewportCameoContent>(content);
            // The content's control must be an ElementHost whose child is the WPF viewport
            // control, placed directly in the pane.
            Assert.IsType<MapViewportControl>(Assert.IsAssignableFrom<ElementHost>(content.Control).Child);
            Assert.Same(panes.GetCameo(0), content.Control.Parent);
            ApplicationUITests.Screenshot("map-pane");
            // Reads the private field "viewModel" by reflection, so renaming that field breaks
            // every test that opens a map.
            return (MapViewportCameoViewModel)content.GetType().GetField("viewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(content);
        }

        [Fact]
        public void ADoubleClickOnACameraOfAnOpenedMapShowsTheCameraInTheSelectedPane()
        {
            var gate = CameoServiceTests.CameraObject("Gate");
            broker.Add(gate);
            // The camera's geo information sits at the same coordinates as the map center, so it
            // shows up as the viewport's only hotspot.
            broker.Add(new GeoInformationCameraDataObject { Device = gate, Latitude = 48.1, Longitude = 11.5, Azimuth = 90, ViewAngle = 60, ViewLength = 30 });
            MapViewportCameoViewModel map = OpenMap(new GeoCoordinate(48.1, 11.5));
            // The double-click result goes to the selected pane, pane 1, not to the map's own pane
            // 0.
            CameoService.SelectedCameo = panes.GetCameo(1);

            HotspotViewModel camera = map.Hotspots.Single();
            map.HotspotDoubleClickCommand.Execute(camera);

            Assert.Equal("Gate", camera.Name);
            Assert.Same(gate, panes.GetCameo(1).Displayable.Extract<ICamera>());
        }

        [Fact]
        public void APaneKeepsTheMapsViewportOnceLaidOutAndRestoresASavedOne()
        {
            MapViewportCameoViewModel map = OpenMap(new GeoCoordinate(48.1, 11.5));
            var state = (ICameoContentPersistentViewState)panes.GetCameo(0).Content;
            // No view state is available before the map has a render size.
            Assert.Null(state.CameoViewState);

            map.MapCore.SetRenderSize(new System.Windows.Size(400, 300));
            CameoViewState saved = state.CameoViewState;
            map.SetViewport(new GeoCoordinate(10, 20), 0.5, 0, true);
            // Restoring the saved state must undo the viewport moved to (10, 20) just before.
            state.CameoViewState = saved;

            Assert.Equal(48.1, map.MapCore.ViewportState.Center.Latitude, 6);
            Assert.Equal(0.001, map.MapCore.ViewportState.CartesianWidth, 9);
            // A saved state whose width is NaN must leave the current viewport unchanged; the
            // center stays at 48.1.
            state.CameoViewState = new CameoViewState { ComplementaryData = "{\"CartesianWidth\":\"NaN\"}" };
            Assert.Equal(48.1, map.MapCore.ViewportState.Center.Latitude, 6);
        }

        [Fact]
        public void ACameraConeThatCrossesNorthContainsPointsOnBothSides()
        {
            // The cone starts at the origin and spans north.
            var camera = new HotspotViewModel(null, new GeoLocation(0, 0), 0, 350, 40, 1000);

            // These two points lie about 0.005° north (roughly 556 m), just east and just west of
            // due north, so both must be inside.
            Assert.True(camera.Contains(new GeoLocation(0.005, 0.0005)));
            Assert.True(camera.Contains(new GeoLocation(0.005, -0.0005)));
            // This point lies almost due east, so it is outside the cone's angle. The next lies
            // due north but about 5.6 km away, so it is beyond the cone's reach.
            Assert.False(camera.Contains(new GeoLocation(0.0005, 0.005)));
            Assert.False(camera.Contains(new GeoLocation(0.05, 0)));
        }
    }
}
