using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Imp;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Tests.VideoApi;
using Ixdalin.Utilities;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DragAndDrop.DragAndDropFormats;
using Ixdalin.Vms.Client.OpClient.VideoApi;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>The GUI application of the log-on (the licence refuses a real one), keeping the forms added to it.</summary>
    public class FormsApplication : TestGuiApplication, IGuiApplication
    {
        private readonly List<Form> forms = new List<Form>();

        public new ReadOnlyCollection<Form> Forms() => forms.AsReadOnly();

        public new void AddForm(Form newForm) => forms.Add(newForm);
    }

    /// <summary>
    /// The operator's forms after a log-on (243's ApplicationUI.xml): the wired loader gives the control monitor a
    /// full-screen form of the layout the user's monitor setup names, holding the controls the plug-ins' factories make.
    /// </summary>
    public class ApplicationUITests : IDisposable
    {
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private ObjectBroker configuration;

        public void Dispose()
        {
            LogOnObjects.Configuration = null;
            LogOnObjects.AlarmDisplay = true;
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            storage.Dispose();
        }

        /// <summary>A run with IXDALIN_SHOT set saves a screenshot of the (Xvfb) screen, once drawn, as that file.</summary>
        internal static void Screenshot(string name)
        {
            string shot = Environment.GetEnvironmentVariable("IXDALIN_SHOT");
            if (shot != null)
            {
                for (int i = 0; i < 20; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                Process.Start("import", $"-window root {shot}-{name}.png").WaitForExit();
            }
        }

        /// <summary>
        /// 243's wiring pushed as the application does after a log-on, on a configuration with the user group's monitor
        /// setup as the configuration client makes it (the server's configuration, also as the components' object broker);
        /// the objects made as OperatorClientApplication.Authenticated does, then its forms loaded as its OnReadyToAddForms
        /// does. Gives the control monitor's form and the alarm connector.
        /// </summary>
        private Form LoadForms(out object connector, string otherLogOnObjects = "")
        {
            Configure();
            LogOnObjects.Push<FormsApplication>(otherLogOnObjects);

            connector = ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
            ServiceProvider.GetObject<object>("AlarmListController");
            ServiceProvider.GetObject<object>("AlarmListAlarmTabController");
            ServiceProvider.GetObject<object>("CameoSequenceController");
            ServiceProvider.GetObject<IApplicationUILoader>("ApplicationUILoader").Load();
            return ((FormsApplication)ServiceProvider.GetObject<IGuiApplication>("GuiApplication")).Forms().Single();
        }

        /// <summary>The main server's configuration with the user group's monitor setup, as the log-on leaves it.</summary>
        private void Configure()
        {
            RegisterCorePackages.Register();
            storage.Open(string.Empty);
            configuration = new ObjectBroker(storage);
            configuration.Transaction.Begin();
            var monitorSetup = new MonitorSetupDataObject();
            Helper.SetDefaultLayout(monitorSetup);
            configuration.Add(monitorSetup);
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(configuration).GetTransparentProxy());
            LogOnObjects.Configuration = configuration;
            LogOnObjects.MonitorSetupId = monitorSetup.DataObjectId;
        }

        private static Dictionary<string, string> PaneControls(Form form) =>
            AlarmListWiringTests.All(form).Where(c => c.Parent is Infragistics.Win.UltraWinDock.DockableWindow).ToDictionary(c => c.Name, c => c.GetType().Name);

        /// <summary>Drops the devices on the control at the point on the screen, as the logical tree's drag does.</summary>
        private static void Drop(Control target, System.Drawing.Point screenPoint, params InstanceId[] devices)
        {
            var data = new System.Windows.Forms.DataObject(typeof(MultiDeviceDragAndDropFormat).FullName, new MultiDeviceDragAndDropFormat(devices));
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(target, new object[] { new DragEventArgs(data, 0, screenPoint.X, screenPoint.Y, DragDropEffects.Copy, DragDropEffects.Copy) });
        }

        [Fact]
        public void TheControlMonitorsFormHoldsTheAlarmListAndMapDisplayOfThePlugIns()
        {
            using (Form form = LoadForms(out object connector))
            {
                form.Show();
                ServiceProvider.GetObject<FormsApplication>().Start();
                LogOnObjects.Raise(connector, AlarmState.New, null);
                var grid = AlarmListWiringTests.All(form).OfType<DataGridView>().Single();
                AlarmListWiringTests.Pump(() => grid.Rows.Count > 0);
                Screenshot("operator-client");

                Assert.Equal("OperatorClient - Control", form.Text);
                Assert.Equal(Screen.PrimaryScreen.Bounds, form.Bounds);
                Assert.Equal(new Dictionary<string, string> { ["MapDisplay"] = "OptionalMapContentDisplay", ["ImagePanes"] = "CameoSpacePanel", ["Timeline"] = "TimelineAdapterPanel", ["AlarmList"] = "AlarmList" }, PaneControls(form));
                Assert.Contains(grid, AlarmListWiringTests.All(ServiceProvider.GetObject<IControlFactory>("AlarmListControlFactory").Create(null)));
                Assert.Contains("Door", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)));
            }
        }

        /// <summary>
        /// A camera of the Video API stand-in's device dropped (as the tree drags it) on the second image pane of the
        /// control monitor's form shows its live stream there: 053's controller runs it in the pane, which gets its content
        /// from the live content factory (084's Video API service). A camera no content service works with (a VCS camera:
        /// none is wired) leaves its pane empty. The pane's close tool empties it, closes the stream and ends the run.
        /// </summary>
        [Fact]
        public void ACameraDroppedOnAnImagePaneShowsItsLiveStreamInIt()
        {
            const string Device = "127.0.0.1";
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            StandInDevices.Add(Device, 1);
            VideoLogOn.Workstation = new WorkstationDataObject("Desk") { CameraDefaultProtocol = StreamingProtocol.Rtsp };
            try
            {
                using (Form form = LoadForms(out _, $"<object id='WorkstationProfileProvider' type='{typeof(VideoLogOn).FullName}, Ixdalin.Tests' factory-method='WorkstationProfileProvider'/>"))
                {
                    var encoder = new AnyEncoderDataObject { NetworkAddress = Device };
                    var lobby = new AnyCameraDataObject(encoder, "Lobby") { VideoInputNumber = 1 };
                    var vcsEncoder = new VcsEncoderDeviceDataObject();
                    var gate = new VcsCameraDataObject(vcsEncoder) { DisplayName = "Gate" };
                    foreach (var configured in new global::ObjectRepository.DataObject[] { encoder, lobby, vcsEncoder, gate, VideoLogOn.Workstation })
                    {
                        configuration.Add(configured);
                    }

                    form.Show();
                    ServiceProvider.GetObject<FormsApplication>().Start();
                    var space = AlarmListWiringTests.All(form).Single(c => c.Name == "ImagePanes");
                    var panes = (IFlexibleCameoSpace)space;
                    var discovery = ServiceProvider.GetObject<ICameoSequenceDiscoveryService>("CameoSequenceDiscoveryService");
                    try
                    {
                        var pane = (Control)panes.GetCameo(1);
                        Drop(space, pane.PointToScreen(new System.Drawing.Point(pane.Width / 2, pane.Height / 2)), new InstanceId(lobby.Id, Guid.Empty));
                        Drop(space, ((Control)panes.GetCameo(0)).PointToScreen(new System.Drawing.Point(10, 10)), new InstanceId(gate.Id, Guid.Empty));
                        Screenshot("image-pane");
                        ICameoContent content = panes.GetCameo(1).Content;
                        var renderer = Assert.IsType<AxCameo>(content.Control);
                        var shown = Assert.IsType<StandInStream>(renderer.VideoStream);

                        Assert.Same(panes, CameoService.GetCameoSpaceFromMonitor(1));
                        Assert.Equal("Lobby", content.DisplayName);
                        Assert.True(((VideoApiCameoContentBase)content).IsAvailable);
                        Assert.Equal(Device, shown.Input.Device);
                        Assert.Equal(1, shown.Input.Number);
                        Assert.Same(pane, renderer.Parent);
                        Assert.True(renderer.Visible);
                        Assert.Equal("Gate", panes.GetCameo(0).Content.CameoDisplayable.DisplayName);
                        Assert.All(new[] { 0, 2, 3 }, i => Assert.IsAssignableFrom<IDefaultCameoContent>(panes.GetCameo(i).Content));

                        panes.GetCameo(1).CloseTool.OnClick();

                        Assert.IsAssignableFrom<IDefaultCameoContent>(panes.GetCameo(1).Content);
                        Assert.Null(renderer.VideoStream);
                        Assert.Null(discovery.Find(panes.GetCameo(1)));
                    }
                    finally
                    {
                        discovery.FindAll().ToList().ForEach(sequence => sequence.Dispose());
                    }
                }
            }
            finally
            {
                StandInDevices.Remove(Device);
            }
        }

        /// <summary>
        /// P2's own application (Bootstrap's OperatorClientApplication) behind the refused log-on, with the log-on's objects
        /// and this computer's workstation: its Authenticated pushes the component wiring and makes its controllers (each
        /// object they ask for by name comes from 243's wiring), and its OnReadyToAddForms makes the control monitor's form.
        /// </summary>
        [Fact]
        public void AfterTheLogOnTheApplicationMakesItsControllersAndTheControlMonitorsForm()
        {
            Configure();
            configuration.Add(VideoLogOn.Workstation = new WorkstationDataObject("Desk"));
            GartevoConfigurationManager.AddConfiguration(@"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config");
            var section = GartevoConfigurationManager.GetSection<Vms.Client.Shared.ClientFoundation.ConfigSection.WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(section.ObjectDefinitions("Bootstrap", Vms.Client.Shared.ClientFoundation.ConfigSection.Condition.Allways));
            provider.PushContext(section.ObjectDefinitions("Authentication", Vms.Client.Shared.ClientFoundation.ConfigSection.Condition.Allways));
            provider.PushContext(new[] { LogOnObjects.LogOn($"<object id='WorkstationProfileProvider' type='{typeof(VideoLogOn).FullName}, Ixdalin.Tests' factory-method='WorkstationProfileProvider'/>") });
            var application = ServiceProvider.GetObject<IGuiApplication>("GuiApplication");
            try
            {
                foreach (string step in new[] { "Authenticated", "OnReadyToAddForms" })
                {
                    application.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(application, null);
                }

                using (Form form = application.Forms().Single())
                {
                    Assert.EndsWith(" - Control", form.Text);
                }
            }
            finally
            {
                UserOptionsRestartTests.Unhook((GuiApplication)application);
            }
        }

        /// <summary>A user without the alarm display permission gets the form without the alarm list (its factory refuses).</summary>
        [Fact]
        public void WithoutTheAlarmDisplayPermissionTheFormOpensWithoutTheAlarmList()
        {
            LogOnObjects.AlarmDisplay = false;
            using (Form form = LoadForms(out _))
            {
                form.Show();
                Assert.Equal(new Dictionary<string, string> { ["MapDisplay"] = "OptionalMapContentDisplay", ["ImagePanes"] = "CameoSpacePanel", ["Timeline"] = "TimelineAdapterPanel" }, PaneControls(form));
            }
        }
    }
}
