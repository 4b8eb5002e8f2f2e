/*
 * Tests the intrusion panel area menu and the arming path, with the client wiring and the server's
 * device control service joined in one process. StateReports stands in for the state client, and
 * Report raises StateChange for a state. LogOn supplies what the bootstrap names by factory
 * method: permissions that allow arm, disarm and silence, and a server manager whose server runs
 * each device control call on a new DeviceControlServiceImpl. The constructor registers one area
 * as both data object and device, starts the service host and takes the area menu provider from
 * the wiring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelDevices;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using Xunit;

namespace Ixdalin.Tests.OpClientIntrusionPanel
{
    /// <summary>The states the servers report (what the central server manager's multisite device state client hands on).</summary>
    public sealed class StateReports : IMultisiteClient, IDeviceStateServiceClient
    {
        public event EventHandler<DeviceStateClient.StateChangedEventArgs> StateChange;
        public void Report(InstanceId id, object value, StateEventType name) =>
            StateChange?.Invoke(this, new DeviceStateClient.StateChangedEventArgs(id, value.GetType(), name.ToString(), value, name.ToString(), value.ToString()));
        public Type ClientType => typeof(IDeviceStateServiceClient);
        /// <summary>
        /// The connection and subscription members do nothing here; states arrive only through
        /// Report.
        /// </summary>
        public void SetMainServerSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient) { }
        public void RemoveMainServerClient() { }
        public void AddSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient) { }
        public void RemoveServiceProxy(ICentralServerProxyInfo serverProxyInfo) { }
        public void Dispose() { }
        public void SetServerConnectionState(ServerConnectionState serverConnectionState) { }
        public void AddDeviceSubscription(InstanceId deviceId) { }
        public void RemoveDeviceSubscription(InstanceId device) { }
        public void Resubscribe(InstanceId[] instanceIds) { }
        public void TriggerServerStateChangeEvent() { }
        public void ConnectAsynchronously() { }
        public void DisconnectAsynchronously() { }
        public bool SetRelayState(InstanceId relayDeviceId, bool newStateIsOn) => throw new NotSupportedException();
    }

    /// <summary>
    /// What the log-on's wiring gives: the operator's permissions and the server manager whose server answers through its
    /// device control service (023's, on this process's session) to the panel's devices.
    /// </summary>
    public static class LogOn
    {
        /// <summary>
        /// These statics are shared by every test in the process, and each test constructor adds
        /// its area to the same Devices and Session.
        /// </summary>
        internal static readonly StateReports States = new StateReports();
        internal static readonly Session Session = new Session();
        internal static readonly Devices Devices = new Devices();

        /// <summary>
        /// Each read builds a new proxy that answers true for the three area permissions.
        /// </summary>
        public static IUserPermissions UserPermissions => Answering.Of<IUserPermissions>(new Dictionary<string, Func<object[], object>>
        {
            ["get_IntrusionPanelArmAreas"] = a => true, ["get_IntrusionPanelDisarmAreas"] = a => true, ["get_IntrusionPanelSilenceBellsForAreas"] = a => true,
        });

        /// <summary>
        /// Every GetMultisiteClient call yields the one States instance, so a Report reaches
        /// whatever subscribed through the manager.
        /// </summary>
        public static ICentralServerManager CentralServerManager => Answering.Of<ICentralServerManager>(new Dictionary<string, Func<object[], object>>
        {
            ["GetMultisiteClient"] = a => States,
            ["TryGetServer"] = a => Server,
        });

        private static ICentralServerProxy Server
        {
            get
            {
                // server is still null when the lambdas are built and is assigned afterwards.
                // GetClient reads it only when called, so the client receives the finished proxy.
                ICentralServerProxy server = null;
                var session = Answering.Of<ISession<IDeviceControlService>>(new Dictionary<string, Func<object[], object>>
                {
                    ["CallOperation"] = a => { ((Action<IDeviceControlService>)a[0])(new DeviceControlServiceImpl()); return null; },
                });
                var client = Answering.Of<IClient<IDeviceControlService>>(new Dictionary<string, Func<object[], object>> { ["get_Session"] = a => session });
                server = Answering.Of<ICentralServerProxy>(new Dictionary<string, Func<object[], object>>
                {
                    ["GetClient"] = a => new DeviceControlServiceClient(server, client),
                    ["GetServiceVersions"] = a => new[] { new Version(1, 0) },
                });
                return server;
            }
        }
    }

    /// <summary>Intrusion panel commands (066) as 243's ComponentWiring (IntrusionPanel.xml) makes them.</summary>
    public class IntrusionPanelTests
    {
        private readonly IntrusionPanelArea device;
        private readonly IntrusionPanelAreaDataObject area;
        private readonly MenuProvider areaMenu;

        public IntrusionPanelTests()
        {
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            area = new IntrusionPanelAreaDataObject("Hall", 1);
            // The device is created with the data object's Id, so an arm command for the area
            // reaches this device.
            device = new IntrusionPanelArea(area.Id, "Hall");
            LogOn.Devices.All.Add(device);
            // Concat keeps the entities added by earlier test instances, since Session is shared.
            LogOn.Session.Entities = LogOn.Session.Entities.Concat(new[] { new Entity { Id = area.Id, EntityType = (int)EntityTypeAll.IntrusionPanel } }).ToArray();
            // The host is constructed and not kept, and all its other arguments are null.
            new DeviceControlServiceHost(LogOn.Session, null, LogOn.Devices, null, null, null, null, null);

            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='UserPermissions' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='UserPermissions'/>"
                + $"<object id='CentralServerManager' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='CentralServerManager'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(bootstrap);
            areaMenu = ServiceProvider.GetObject<MenuProvider>("IntrusionPanelAreaMenuProvider");
        }

        /// <summary>
        /// Menu returns null until a state has been reported, and Items then gives null as well.
        /// </summary>
        private string[] Items() => areaMenu.Menu(area)?.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();

        private void Report(AreaStateValue state) => LogOn.States.Report(new InstanceId(area.Id, area.ServerId), state, StateEventType.Main_IntrusionPanel_Area_State);

        [Fact]
        public void ArmOnTheMenuOfADisarmedAreaArmsTheAreaOnThePanel()
        {
            Report(AreaStateValue.Disarmed);

            areaMenu.Menu(area).MenuItems.Cast<MenuItem>().Single(i => i.Text == "Arm").PerformClick();
            // Arming may finish after the click returns. The loop polls Armed every 20 ms up to
            // 100 times, about two seconds, and stops as soon as it is set.
            for (int i = 0; i < 100 && !device.Armed; i++) Thread.Sleep(20);

            Assert.True(device.Armed);
        }

        /// <summary>Arm is offered for a disarmed area, disarm for an armed one; the menu waits for a reported state.</summary>
        [Fact]
        public void TheAreaMenuFollowsTheReportedStateAndThePermissions()
        {
            // No state has been reported for this area yet, so there is no menu.
            Assert.Null(areaMenu.Menu(area));

            Report(AreaStateValue.Disarmed);
            // Silence bells is offered in both states; only the arm or disarm item follows the
            // reported state.
            Assert.Equal(new[] { "Arm", "Silence bells" }, Items());

            Report(AreaStateValue.Armed);
            Assert.Equal(new[] { "Disarm", "Silence bells" }, Items());
        }

        /// <summary>The server refuses an id that is no area of a panel it holds; no area is switched.</summary>
        [Fact]
        public void TheServerRefusesAnIdThatIsNoArea()
        {
            var service = new DeviceControlServiceImpl();

            // A new random Guid matches no area the server holds, so the call fails with an
            // InvalidArgumentFault fault.
            Assert.Throws<System.ServiceModel.FaultException<InvalidArgumentFault>>(() => service.ArmIntrusionPanelArea(Guid.NewGuid(), TypeOfArming.ArmSingleArea, null));
            Assert.False(device.Armed);
        }
    }
}
