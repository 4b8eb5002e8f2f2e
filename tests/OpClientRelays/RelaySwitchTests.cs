/*
 * Drives a relay switch end to end through the operator client's configured wiring. On the server
 * side there is a test device and the events-and-states service over it. On the client side the
 * multisite clients are fed stub sessions that call straight into local service objects. The
 * constructor stacks object contexts from the application's wiring config and a few test objects,
 * then adds one single-site client each for device-state control and logbook writing. Tests report
 * states through the log-on's state table, click menu items or run the toggle action, and then
 * poll the device and the logbook stub, because the switch completes asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DeviceControl;
using Ixdalin.Tests.MalfunctionRelay;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Tests.OpClientIntrusionPanel;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.OpClientRelays
{
    /// <summary>
    /// Switching a relay from its menu as 243 wires it: the log-on's multisite clients (Authentication.xml) with the
    /// server's clients added as the central server manager adds them at the log-on, and the relay menu of the
    /// device-type menus (Relays.xml); the server's events-and-states service (024) sets the event manager's relay.
    /// </summary>
    public class RelaySwitchTests
    {
        private readonly RelayDataObject relay;
        private readonly TestDevice device;
        /// <summary>
        /// Receives every text the device-control stub gets through WriteToLogbook; the stub adds
        /// under a lock on this list, since the write may come from a thread other than the test's.
        /// </summary>
        private readonly List<string> logbook = new List<string>();
        private readonly IDeviceTypeMenuProviderMgr menus;

        /// <summary>
        /// Builds an IClient whose session stub answers CallOperation by invoking the passed
        /// delegate (a2[0]) with the given service, so a client call runs synchronously against the
        /// in-process object with no channel; the stubs define only get_Session and CallOperation.
        /// </summary>
        private static IClient<T> Client<T>(T service) => Answering.Of<IClient<T>>(new Dictionary<string, Func<object[], object>>
        {
            ["get_Session"] = a => Answering.Of<ISession<T>>(new Dictionary<string, Func<object[], object>>
            {
                ["CallOperation"] = a2 => ((Delegate)a2[0]).DynamicInvoke(service),
            }),
        });

        public RelaySwitchTests()
        {
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            relay = new RelayDataObject { DisplayName = "Gate" };
            device = new TestDevice(relay.Id, "Relay");
            var devices = new Devices();
            devices.All.Add(device);
            new EventsAndStatesServiceHost(devices);

            // Wraps an XML fragment in an objects element, writes it to a uniquely named temp file
            // and returns the path, so it can be pushed as a context like the config's own
            // definitions.
            string Objects(string xml)
            {
                string path = Path.Combine(Path.GetTempPath(), "relays-" + Guid.NewGuid() + ".xml");
                File.WriteAllText(path, "<objects>" + xml + "</objects>");
                return path;
            }

            // The wiring section is read from a config file relative to the test's base directory,
            // so the test depends on that folder layout being present in the output.
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            // The contexts are pushed in this order: GuiApplication, the log-on objects, the
            // test's CentralServerManager from LogOn's factory method, and finally the component
            // wiring.
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { Objects($"<object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>") });
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            // The server manager as the log-on leaves it: the states the server reports.
            provider.PushContext(new[] { Objects($"<object id='CentralServerManager' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='CentralServerManager'/>") });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));

            // The proxy stub answers only ServerId, with the relay's own server id, so both
            // single-site clients below are added for the server the relay belongs to.
            var server = Answering.Of<ICentralServerProxyInfo>(new Dictionary<string, Func<object[], object>> { ["get_ServerId"] = a => relay.ServerId });
            // A switch request from the client becomes a direct call on a fresh
            // EventsAndStatesServiceImpl over the test device.
            ServiceProvider.GetObject<IMultisiteClient>("DeviceStateControllerClient").AddSingleSiteClient(server, new DeviceStateControllerClient(server, Client<IEventsAndStates>(new EventsAndStatesServiceImpl())));
            // The stub records the text argument a[0] and returns null for the void call.
            var deviceControl = Answering.Of<IDeviceControlService>(new Dictionary<string, Func<object[], object>> { ["WriteToLogbook"] = a => { lock (logbook) logbook.Add((string)a[0]); return null; } });
            ServiceProvider.GetObject<IMultisiteClient>("LogbookWriter").AddSingleSiteClient(server, new LogbookWriterClient(server, Client(deviceControl)));
            menus = ServiceProvider.GetObject<IDeviceTypeMenuProviderMgr>("DeviceTypeMenuProviderMgr");
        }

        /// <summary>
        /// Returns null instead of throwing when the provider gives no menu for the relay.
        /// </summary>
        private MenuItem[] Menu() => menus.CurrentMenuProvider.Menu(relay)?.MenuItems.Cast<MenuItem>().ToArray();

        /// <summary>
        /// The connection state is reported along with the on/off state; in RelayTests the relay
        /// menu returns null once the relay is Disconnected.
        /// </summary>
        private void Report(OnOffStateValue state)
        {
            LogOn.States.Report(new InstanceId(relay.Id, relay.ServerId), state, StateEventType.Digital);
            LogOn.States.Report(new InstanceId(relay.Id, relay.ServerId), ConnectionStateValue.Connected, StateEventType.Connection);
        }

        [Fact]
        public void TurningAnOpenRelayOnFromItsMenuClosesItOnTheServerAndLogsIt()
        {
            device.Open();
            // The reported Off is what makes the menu offer "Turn relay on".
            Report(OnOffStateValue.Off);

            Menu().Single(i => i.Text == "Turn relay on").PerformClick();

            // The click completes asynchronously, so the test waits up to 5 s for the device to be
            // closed.
            Assert.True(device.Closed.Wait(5000));
            Assert.Equal(RelayState.RelayOn, device.RelayState);
            // The logbook entry arrives after the switch, so the test polls up to 100 × 20 ms = 2
            // s. It expects exactly one entry.
            for (int i = 0; i < 100 && logbook.Count == 0; i++) Thread.Sleep(20);
            Assert.Equal(new[] { "Relay close event: " + relay.Id }, logbook);
        }

        /// <summary>The toggle action reads the relay's state from the server and switches it to the other one.</summary>
        [Fact]
        public void TheToggleActionOpensAClosedRelay()
        {
            // No state is reported here; the toggle action finds the Closed state itself.
            device.Close();

            Assert.True(ServiceProvider.GetObject<Ixdalin.Vms.Shared.Infrastructure.Services.IAction>("RelayToggleAction").PerformAction(relay));
            // Polls for up to 2 s, since the switch may complete after PerformAction returns.
            for (int i = 0; i < 100 && device.RelayState != RelayState.RelayOff; i++) Thread.Sleep(20);

            Assert.Equal(RelayState.RelayOff, device.RelayState);
        }

        /// <summary>The server refuses a state other than On or Off, and an id that is no relay of its event manager.</summary>
        [Fact]
        public void TheServerSetsOnlyOnOrOffOfItsRelays()
        {
            var service = new EventsAndStatesServiceImpl();

            // Unknown is an on/off value that is neither On nor Off, so it is refused with a
            // fault.
            Assert.Throws<System.ServiceModel.FaultException>(() => service.SetState(relay.Id, new TypedState { StateType = StateEventType.Digital, StateValue = new OnOffState { Value = OnOffStateValue.Unknown } }));
            // A fresh Guid is not one of the service's relays, so even a valid On is refused.
            Assert.Throws<System.ServiceModel.FaultException>(() => service.SetState(Guid.NewGuid(), new TypedState { StateType = StateEventType.Digital, StateValue = new OnOffState { Value = OnOffStateValue.On } }));
        }
    }
}
