/*
 * Exercises the static CameoService through the Space and Pane test panels. Each test registers a
 * 2 x 2 space under a monitor number, then fills, selects, navigates or unregisters panes and
 * checks what the service reports and the order of its events. The service keeps its
 * registrations, selection and alarm space in static state, so Dispose clears the selection and
 * unregisters every space a test registered before the next test starts. The helpers VideoContent,
 * CameraObject and Camera are internal static so that other test classes build panes and cameras
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using Xunit;

namespace Ixdalin.Tests.CameoSystem
{
    /// <summary>
    /// The operator client's register of its panes (286's CameoService), as the cameo spaces of the monitors
    /// register with it and their panes report their contents.
    /// </summary>
    public class CameoServiceTests : IDisposable
    {
        /// <summary>
        /// Every space made by Register is kept here so Dispose can unregister it, even when a test
        /// fails before its end.
        /// </summary>
        private readonly List<ICameoSpace> spaces = new List<ICameoSpace>();

        /// <summary>
        /// Content factory for panes: an Answering stub of IVideoCameoContent whose
        /// CameoDisplayable getter returns the displayable it was made for, so a pane's content can
        /// be traced back to what was assigned.
        /// </summary>
        internal static ICameoContent VideoContent(ICameoDisplayable displayable) =>
            Answering.Of<IVideoCameoContent>(new Dictionary<string, Func<object[], object>> { ["get_CameoDisplayable"] = a => displayable });

        internal static VcsCameraDataObject CameraObject(string name)
        {
            // The core packages and the VCS package are registered before the camera data object
            // is built, and on every call, so each caller can use it without a separate setup
            // step.
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            // Two encoder streams give the camera the "Stream 1" and "Stream 2" entries that the
            // context menu tests expect under "Show stream".
            return new VcsCameraDataObject(new VcsEncoderDeviceDataObject { NumEncoderStreams = 2 }) { DisplayName = name };
        }

        /// <summary>
        /// Wraps the camera in a Shown displayable, which passes the name, the instance id and
        /// Extract straight through to the camera.
        /// </summary>
        internal static Shown Camera(string name) => new Shown(CameraObject(name));

        private Space Register(int monitorNr)
        {
            // Panes are added row by row, so in this 2 x 2 space index 0 is top left, 1 top right,
            // 2 bottom left and 3 bottom right.
            var space = new Space(2, 2, VideoContent);
            CameoService.RegisterCameoSpace(space, monitorNr);
            spaces.Add(space);
            return space;
        }

        public void Dispose()
        {
            // The selection is cleared first, so the spaces are unregistered with nothing selected
            // in them.
            CameoService.SelectedCameo = null;
            spaces.ForEach(CameoService.UnregisterCameoSpace);
        }

        /// <summary>What a pane shows of a camera is made as the operator client wires it (243's ComponentWiring).</summary>
        [Fact]
        public void ACameraPutIntoAPaneIsFoundThereAndFollowsTheSelection()
        {
            // The wiring file is found relative to the test's base directory, so the AppData
            // folder must be deployed one level above it.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            // Pushes the ComponentWiring object definitions, so the factory fetched next is built
            // exactly as the operator client wires it.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            var factory = ServiceProvider.GetObject<ICameoDisplayableProxyFactory>("CameoDisplayableProxyFactory");
            VcsCameraDataObject entrance = CameraObject("Entrance");
            Space space = Register(2);
            // The bottom-right pane of the space on monitor 2.
            Pane pane = space[3];
            var seen = new List<string>();
            // Each handler records whether the event names this pane and whether the previous
            // content or displayable argument is null, turning the event sequence into comparable
            // strings.
            CameoContentChangedHandler changed = (c, old) => seen.Add("changed " + (c == pane) + " " + (old == null));
            CameoContentChangedHandler selectedContent = (c, old) => seen.Add("selected content " + (c == pane) + " " + (old == null));
            SelectedCameoChangedHandler selected = (s, d) => seen.Add("selected " + (s == pane) + " " + (d == null));
            CameoService.CameoContentChanged += changed;
            CameoService.SelectedCameoContentChanged += selectedContent;
            CameoService.SelectedCameoChanged += selected;
            try
            {
                // First fill of an empty pane: the pane's setter reports a content change with a
                // null old content, giving "changed True True".
                pane.Displayable = factory.CreateCameoDisplayable(entrance);
                ICameoContent first = pane.Content;
                // Selecting the pane raises SelectedCameoChanged with no previous selection, then
                // SelectedCameoContentChanged for the content it already holds.
                CameoService.SelectedCameo = pane;
                // Replacing the content of the selected pane raises both content events, now with
                // the earlier content as the non-null old value.
                pane.Displayable = factory.CreateCameoDisplayable(CameraObject("Hall"));

                Assert.Equal("Entrance", first.CameoDisplayable.DisplayName);
                Assert.Same(entrance, first.CameoDisplayable.Extract<ICamera>());
                Assert.Same(pane, CameoService.FindCameo(pane.Content));
                // The earlier content is no longer held by any pane, so the lookup by content
                // finds nothing.
                Assert.Null(CameoService.FindCameo(first));
                Assert.Same(pane, CameoService.FindCameo(pane.ID));
                Assert.Same(space, CameoService.SelectedCameoSpace);
                Assert.True(CameoService.IsLiveCameo(pane));
                Assert.Equal(2, CameoService.GetMonitorNr(pane));
                Assert.Same(space, CameoService.GetCameoSpaceFromMonitor(2));
                // The expected order is content change, selection, selected-content change on
                // selecting, then content change and selected-content change on replacement.
                Assert.Equal(new[] { "changed True True", "selected True True", "selected content True True", "changed True False", "selected content True False" }, seen);
            }
            finally
            {
                // The events are static, so the handlers are removed in finally; otherwise they
                // would keep writing into this test's list during later tests.
                CameoService.CameoContentChanged -= changed;
                CameoService.SelectedCameoContentChanged -= selectedContent;
                CameoService.SelectedCameoChanged -= selected;
            }
        }

        [Fact]
        public void TheNeighbourOfAPaneIsTheNearestShownPaneOfItsSpaceInThatDirection()
        {
            Space space = Register(3);

            // In the 2 x 2 grid, right of pane 0 is pane 1 and below it is pane 2; left of pane 3
            // is pane 2 and above it is pane 1.
            Assert.Same(space[1], CameoService.FindRightAdjacentCameo(space[0]));
            Assert.Same(space[2], CameoService.FindBottomAdjacentCameo(space[0]));
            Assert.Same(space[2], CameoService.FindLeftAdjacentCameo(space[3]));
            Assert.Same(space[1], CameoService.FindTopAdjacentCameo(space[3]));
            // Pane 0 sits at the left edge, so it has no left neighbour.
            Assert.Null(CameoService.FindLeftAdjacentCameo(space[0]));
            // Hiding pane 1 makes its Viewable false, and since the row holds no further pane,
            // pane 0 then has no right neighbour at all.
            space[1].Visible = false;
            Assert.Null(CameoService.FindRightAdjacentCameo(space[0]));
        }

        [Fact]
        public void ClosingTheSpaceOfTheSelectedPaneDeselectsIt()
        {
            Space space = Register(4);
            // A one-pane space used as the alarm space, never registered under a monitor.
            var alarmSpace = new Space(1, 1, VideoContent);
            CameoService.AlarmCameoSpace = alarmSpace;
            ICameo deselected = null;
            SelectedCameoChangedHandler selected = (s, d) => deselected = d;
            // The pane is selected before the handler is added, so the handler only sees the
            // deselection.
            CameoService.SelectedCameo = space[0];
            CameoService.SelectedCameoChanged += selected;
            try
            {
                // Unregistering the space that holds the selected pane must clear the selection
                // and report that pane as the one deselected.
                CameoService.UnregisterCameoSpace(space);

                Assert.Null(CameoService.SelectedCameo);
                Assert.Same(space[0], deselected);
                Assert.Null(CameoService.GetCameoSpaceFromMonitor(4));
                // Only panes of the alarm space count as alarm cameos; the monitor space's pane
                // does not.
                Assert.True(CameoService.IsAlarmCameo(alarmSpace[0]));
                Assert.False(CameoService.IsAlarmCameo(space[0]));
                // Cameos includes the alarm space's pane although the alarm space was never
                // registered under a monitor.
                Assert.Contains(alarmSpace[0], CameoService.Cameos);
            }
            finally
            {
                CameoService.SelectedCameoChanged -= selected;
                // The alarm space is static service state, so it is reset for the tests that
                // follow.
                CameoService.AlarmCameoSpace = null;
            }
        }
    }
}
