/*
 * Tests the map context menu providers and the optional map display as the operator client's
 * wiring builds them. ClassicMap is a fake map pane with one camera hotspot, and Click is the
 * context a menu provider receives. The fixture pushes three contexts onto a stacked provider: a
 * log-on file naming TestGuiApplication, then the "Authentication" definitions, then the
 * "ComponentWiring" definitions from a mapped configuration file. It then registers a one-pane
 * cameo space whose content factory builds a ClassicMap and keeps it in the map field. Tests click
 * inside or outside the hotspot and check what each provider offers or does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.CameoSystem;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.PropertiesWindow;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Shared.Maps;
using Ixdalin.Vms.Shared.Maps.Hotspots;
using Xunit;

namespace Ixdalin.Tests.Maps
{
    /// <summary>A classic map in a pane (no part shows one): one camera hotspot at (10, 10, 20, 20).</summary>
    internal class ClassicMap : IMapCameoContent, IHotspotController, IMapZoom, IHotspot
    {
        /// <summary>
        /// Rectangle.Contains takes x from 10 up to but not including 30 (same for y), so (15, 15)
        /// hits the camera and (50, 50) is empty map area.
        /// </summary>
        private readonly Rectangle hotspot = new Rectangle(10, 10, 20, 20);
        public ClassicMap(ICameoDisplayable displayable, ICamera camera) { CameoDisplayable = displayable; LinkedObject = camera; }
        public object LinkedObject { get; }
        /// <summary>
        /// Counts calls to Reset so a test can check that "show whole map" reset the zoom exactly
        /// once.
        /// </summary>
        public int Resets;
        public string DisplayName => "Ground floor";
        public ICameoDisplayable CameoDisplayable { get; }
        public Control Control { get; private set; }
        public event ContentAvailableHandler ContentAvailable;
        public event MouseEventHandler MouseDown;
        public Control PreviewWindow { get; set; }
        public IHotspotController HotspotController => this;
        public IMapZoom MapZoom => this;
        public bool TextsEnabled { get; set; }
        /// <summary>
        /// Each call makes a new Panel and keeps it as Control; the display tests compare against
        /// that same instance.
        /// </summary>
        public Control ReplaceView(ICameoContent oldContent) => Control = new Panel();
        public void SetUp(Control control) { }
        public void TearDown(ICameoContent newContent) { }
        public bool NeedsClick(Point p) => true;
        public bool TryGetObjectAtPosition(Point location, out InstanceId objectId) => TryGetDeviceAtPosition(location, out objectId);
        public bool TryGetDeviceAtPosition(Point location, out InstanceId deviceId)
        {
            // The out id is the linked camera's InstanceId only on a hit, otherwise
            // InstanceId.Empty, and the return value uses the same test.
            deviceId = hotspot.Contains(location) ? ((IDisplayable)LinkedObject).InstanceId : InstanceId.Empty;
            return hotspot.Contains(location);
        }
        public InstanceId FindHotspot(Guid objectId) => InstanceId.Empty;
        /// <summary>
        /// The map is its own single hotspot, so any hit returns this.
        /// </summary>
        public IHotspot GetHotspotFromPoint(Point point) => hotspot.Contains(point) ? this : null;
        public void CenterHotspot(InstanceId hotspotId) { }
        public void BlinkHotspot(InstanceId hotspotId, Effect effect) { }
        public void Reset() => Resets++;
    }

    internal class Click : IContext
    {
        /// <summary>
        /// The point is stored in screen coordinates, as a real mouse click would report it, so
        /// providers must convert back to the control's client area.
        /// </summary>
        public Click(Control control, Point point) { Control = control; Point = control.PointToScreen(point); }
        public Control Control { get; }
        public Point Point { get; }
    }

    /// <summary>The map controllers (070) as the operator client's ComponentWiring (243's MapControllers.xml) makes them.</summary>
    public class MapControllerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mapctl-" + Guid.NewGuid().ToString("N"));
        private readonly Space space;
        private ClassicMap map;

        public MapControllerTests()
        {
            Directory.CreateDirectory(dir);
            string logOn = Path.Combine(dir, "logon.xml");
            // A minimal wiring file that defines GuiApplication as the test application type.
            File.WriteAllText(logOn, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/></objects>");
            // The configuration file is found relative to the application base directory, so the
            // test depends on the output layout containing the client's wiring data.
            var fileMap = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { logOn });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            var gate = CameoServiceTests.CameraObject("Gate");
            // The factory runs when the pane needs content, and it records the ClassicMap it makes
            // so the tests can inspect it.
            space = new Space(1, 1, d => map = new ClassicMap(d, gate));
            CameoService.RegisterCameoSpace(space, 1);
            space[0].Displayable = CameoServiceTests.Camera("Ground floor");
            // Gives the map its Panel control, which the clicks are made on.
            space[0].Content.ReplaceView(null);
        }

        public void Dispose()
        {
            // The cameo service keeps registered spaces, so the space is removed to stop it
            // reaching later tests.
            CameoService.UnregisterCameoSpace(space);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ARightClickOnACameraOfAnOpenedMapShowsTheCameraInThePropertiesWindow()
        {
            var properties = ServiceProvider.GetObject<IPropertiesMenuProvider>("HotspotPropertiesWindowMenuProvider");
            var onCamera = new Click(space[0], new Point(15, 15));

            Assert.False(properties.WorksWith(new Click(space[0], new Point(50, 50))));
            Assert.True(properties.WorksWith(onCamera));
            properties.ShowPropertiesWindow(onCamera);

            // Finds the properties window as the one open form that holds a PropertyGrid; Single
            // fails if none or several are open.
            Form window = Application.OpenForms.Cast<Form>().Single(f => f.Controls.OfType<PropertyGrid>().Any());
            Assert.Same(map.LinkedObject, window.Controls.OfType<PropertyGrid>().Single().SelectedObject);
            Assert.Equal("Gate", window.Text);
            window.Close();
        }

        [Fact]
        public void ShowWholeMapIsOfferedOnlyOverTheMapsEmptyAreaAndResetsItsZoom()
        {
            var showWholeMap = ServiceProvider.GetObject<IContextMenuProvider>("ShowWholeMapMenuProvider");

            // Over the camera hotspot the provider offers no menu at all.
            Assert.Null(showWholeMap.Menu(new Click(space[0], new Point(15, 15))));
            var menu = showWholeMap.Menu(new Click(space[0], new Point(50, 50)));
            menu.MenuItems[0].PerformClick();

            Assert.Equal(1, map.Resets);
        }

        [Fact]
        public void AMapOpenedInTheMapDisplayIsClosedByItsCloseMenu()
        {
            var display = (ContentDisplay)ServiceProvider.GetObject<IControlFactory>("OptionalMapControlFactory").Create(null);
            var shown = new ClassicMap(null, null);
            display.CameoContent = shown;
            // Setting the content must put the content's own control in as the display's only
            // child.
            Assert.Same(shown.Control, display.Controls.Cast<Control>().Single());

            // The close menu is taken from a click inside the display; running its first item must
            // clear both the content and the child controls.
            ServiceProvider.GetObject<IContextMenuProvider>("CloseMapMenuProvider").Menu(new Click(display, new Point(5, 5))).MenuItems[0].PerformClick();

            Assert.Null(display.CameoContent);
            Assert.Empty(display.Controls);
        }
    }
}
