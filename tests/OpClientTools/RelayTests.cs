/*
 * RelayServer stands in for every server-side role of the relay controller. It raises the state
 * changes that the ObjectStateTable is built over, records the on/off value of a switch request,
 * and records which logbook call arrived. The test wires ObjectStateTable, RelayController and
 * RelayToggleMenuProvider from an XML object file, with RelayServer passed for every server
 * argument. It then checks that the menu text follows the reported state, that a click switches
 * the relay and logs it, and that a disconnected relay gets no menu.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoC;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.OpClientTools
{
    /// <summary>The server side of the relay: its reported states and the switch requests it receives.</summary>
    public sealed class RelayServer : IDeviceStateServiceClient, IDeviceStateControllerClient, ILogbookWriter
    {
        public event EventHandler<DeviceStateClient.StateChangedEventArgs> StateChange;
        public OnOffStateValue? Switched;
        public string Logged;
        /// <summary>
        /// Set by either logbook call, so the test can wait for the switch that the click starts
        /// asynchronously.
        /// </summary>
        public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

        /// <summary>
        /// Raises a state change carrying the instance, the value's type and name, and the value
        /// with its ToString text.
        /// </summary>
        public void Report(InstanceId id, Type type, string name, object value) =>
            StateChange?.Invoke(this, new DeviceStateClient.StateChangedEventArgs(id, type, name, value, name, value.ToString()));

        public T GetCurrentState<T>(InstanceId instanceId, StateEventType stateType, Func<TypedState, T> convert, Func<TypedState, bool> isWanted) => throw new NotSupportedException();
        /// <summary>
        /// Converts the value through the caller's toState delegate and keeps its On/Off value; the
        /// cast expects the resulting state to be an OnOffState.
        /// </summary>
        public bool SetDeviceState<T>(InstanceId instanceId, T value, Func<T, TypedState> toState) { Switched = ((OnOffState)toState(value).StateValue).Value; return true; }
        public void PtzAction(CameraItem camera, string securityContext) { }
        public void Logon(Guid serverId, string computerName) { }
        public void ExecuteScript(Guid serverId, Guid scriptletId, string scriptName) { }
        public void SetReferenceImage(CameraItem camera, string text) { }
        public void CallupCamera(CameraItem camera) { }
        public void CloseCamera(CameraItem camera) { }
        /// <summary>
        /// Here turning the relay off arrives as RelayOpen, which is logged as "open"; turning it
        /// on arrives as RelayClose.
        /// </summary>
        public void RelayOpen(RelayItem relay) { Logged = "open"; Done.Set(); }
        public void RelayClose(RelayItem relay) { Logged = "close"; Done.Set(); }
        public Type ClientType => typeof(IDeviceStateServiceClient);
        public void SetServerConnectionState(ServerConnectionState serverConnectionState) { }
        public void AddDeviceSubscription(InstanceId deviceId) { }
        public void RemoveDeviceSubscription(InstanceId device) { }
        public void Resubscribe(InstanceId[] instanceIds) { }
        public void TriggerServerStateChangeEvent() { }
        public void ConnectAsynchronously() { }
        public void DisconnectAsynchronously() { }
        public bool SetRelayState(InstanceId relayDeviceId, bool newStateIsOn) => throw new NotSupportedException();
    }

    public class RelayTests
    {
        /// <summary>
        /// Format for type names in the RelayController assembly; {0} is the class name.
        /// </summary>
        private const string Relay = "Ixdalin.Vms.Client.OpClient.RelayController.{0}, Ixdalin.Vms.Client.OpClient.RelayController";

        [Fact]
        public void TheRelayMenuOffersTheOppositeOfTheReportedStateAndSwitchesAndLogsIt()
        {
            var path = Path.Combine(Path.GetTempPath(), "relay-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'>" +
                "<object id='Server' type='Ixdalin.Tests.OpClientTools.RelayServer, Ixdalin.Tests'/>" +
                "<object id='ObjectStateTable' type='Ixdalin.Vms.Frontend.OpClient.ObjectStateTable.ObjectStateTable, Ixdalin.Vms.Frontend.OpClient.ObjectStateTable'><constructor-arg ref='Server'/></object>" +
                $"<object id='RelayController' type='{string.Format(Relay, "RelayController")}'><constructor-arg ref='ObjectStateTable'/><constructor-arg ref='Server'/><constructor-arg ref='Server'/></object>" +
                $"<object id='RelayToggleMenuProvider' type='{string.Format(Relay, "RelayToggleMenuProvider")}'><constructor-arg ref='RelayController'/></object>" +
                "</objects>");
            // The definitions are read when the context is pushed, so the temp file can be deleted
            // right away.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            File.Delete(path);
            var server = ServiceProvider.GetObject<RelayServer>("Server");
            var menuProvider = ServiceProvider.GetObject<MenuProvider>("RelayToggleMenuProvider");
            // Runs before the RelayDataObject below is created.
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            var relay = new RelayDataObject { DisplayName = "Gate" };
            var id = new InstanceId(relay.Id, relay.ServerId);

            // Connected is reported as well as On, because only a connected relay gets a menu
            // (checked at the end).
            server.Report(id, typeof(OnOffStateValue), "Digital", OnOffStateValue.On);
            server.Report(id, typeof(ConnectionStateValue), "Connection", ConnectionStateValue.Connected);
            // Single() requires the provider to offer exactly one item: the opposite of the
            // reported state.
            var item = menuProvider.Menu(relay).MenuItems.Cast<MenuItem>().Single();
            Assert.Equal("Turn relay off", item.Text);

            item.PerformClick();
            // The switch and the log call happen asynchronously after the click, so the test waits
            // up to 5 s.
            Assert.True(server.Done.Wait(5000));
            Assert.Equal(OnOffStateValue.Off, server.Switched);
            Assert.Equal("open", server.Logged);

            // After Disconnected the provider returns no menu at all.
            server.Report(id, typeof(ConnectionStateValue), "Connection", ConnectionStateValue.Disconnected);
            Assert.Null(menuProvider.Menu(relay));
        }
    }
}
