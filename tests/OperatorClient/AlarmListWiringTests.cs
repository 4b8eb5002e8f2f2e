using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Xunit;
using IServerAlarmService = Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService.IAlarmService;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// What the log-on's wiring would give the alarm list: the user's permissions, the alarm configuration and the server
    /// manager with the main server (and, for the context menu manager's other providers, its device state client and the
    /// user's group and VRM credentials); the main server's configuration and the user's monitor setup where a test gives
    /// them. The main server's alarm state client, as the manager links it to "ServerAlarmStateController", reaches an
    /// alarm service that records the state changes asked of it.
    /// </summary>
    public class LogOnObjects
    {
        public static readonly List<Tuple<Guid, AlarmState>> Requested = new List<Tuple<Guid, AlarmState>>();

        public static global::ObjectRepository.IObjectBroker Configuration;

        public static Guid MonitorSetupId;

        public static bool AlarmDisplay = true;

        /// <summary>Whether the user's group interrupts the screen saver at an alarm.</summary>
        public static bool InterruptScreenSaver;

        public static Vms.Shared.UserService.IUserPermissions Permissions => Tests.DeviceControl.Answering.Of<Vms.Shared.UserService.IUserPermissions>(
            new Dictionary<string, Func<object[], object>> { ["get_AlarmDisplay"] = a => AlarmDisplay, ["get_AlarmProcessing"] = a => true, ["get_MonitorSetupId"] = a => MonitorSetupId,
                ["get_InterruptScreenSaver"] = a => InterruptScreenSaver });

        public static readonly Guid ServerId = Guid.NewGuid();

        /// <summary>The server manager once the log-on has connected the main server.</summary>
        public static Vms.Frontend.OpClient.Communication.ICentralServerManager Servers => Answers<Vms.Frontend.OpClient.Communication.ICentralServerManager>.With(
            new Dictionary<string, object>
            {
                { "GetServerDisplayName", "Server 1" }, { "GetMultisiteClient", new OpClientIntrusionPanel.StateReports() }, { "MainServerId", Guid.Empty }, { "TryGetServer", null },
                { "AllServersWithAvailableConfig", AlarmServers },
                { "MainServer", Tests.DeviceControl.Answering.Of<Vms.Frontend.OpClient.Communication.ICentralServerProxy>(new Dictionary<string, Func<object[], object>>
                    { ["GetClient"] = a => Configuration, ["get_ServerDisplayName"] = a => "Server 1" }) },
            });

        private static string Type<T>() => typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;

        /// <summary>A wiring file of the objects the log-on gives (and any others given).</summary>
        public static string LogOn(string otherLogOnObjects)
        {
            string logOn = Path.Combine(Path.GetTempPath(), "logon-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(logOn, "<objects>" +
                $"<object id='UserPermissions' type='{Type<LogOnObjects>()}' factory-method='Permissions'/>" +
                $"<object id='PermissionGroupProvider' type='{Type<DeviceApi.LogOn>()}' factory-method='Instance'/>" +
                $"<object id='CentralServerManager' type='{Type<LogOnObjects>()}' factory-method='Servers'/>{otherLogOnObjects}</objects>");
            return logOn;
        }

        /// <summary>
        /// 243's wiring pushed as the application does after a log-on, with these objects (and any others given) as the
        /// log-on's; the alarm configuration is the answer below, or Authentication.xml's (086) on the log-on's user permissions.
        /// </summary>
        public static void Push<TApplication>(string otherLogOnObjects = "", bool wiredAlarmConfiguration = false)
        {
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            string alarmConfiguration = wiredAlarmConfiguration
                ? XDocument.Load(section.ObjectDefinitions("Authentication", Condition.Allways).Single(f => f.EndsWith("Authentication.xml"))).Root.Elements()
                    .Single(e => (string)e.Attribute("id") == "AlarmConfigurationProvider").ToString()
                : $"<object id='AlarmConfigurationProvider' type='{Type<LogOnObjects>()}' factory-method='AlarmConfiguration'/>";
            string logOn = LogOn($"<object id='GuiApplication' type='{Type<TApplication>()}'/>{alarmConfiguration}{otherLogOnObjects}");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
            provider.PushContext(new[] { logOn });
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            File.Delete(logOn);

            // The main server's state controller, as the server manager links it after the log-on.
            ServiceProvider.GetObject<Vms.Frontend.OpClient.Communication.IMultisiteClient>("ServerAlarmStateController").AddSingleSiteClient(Server, new AlarmStateControllerClient(Server, AlarmClient()));
        }

        /// <summary>
        /// The main server's alarm service: one that records the state changes asked of it (or, end to end, the hop to
        /// P1's); its clients call it in-process.
        /// </summary>
        public static IServerAlarmService AlarmService = Recording;

        public static IServerAlarmService Recording => Tests.DeviceControl.Answering.Of<IServerAlarmService>(new Dictionary<string, Func<object[], object>>
            { ["ChangeState"] = a => { lock (Requested) Requested.Add(Tuple.Create((Guid)a[0], (AlarmState)a[1])); return ChangeStateResult.Success; } });

        /// <summary>The servers whose alarm pull clients the client's connector subscribes to (none unless a test gives them).</summary>
        public static readonly List<Vms.Frontend.OpClient.Communication.ICentralServerProxy> AlarmServers = new List<Vms.Frontend.OpClient.Communication.ICentralServerProxy>();

        public static Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo Server => Tests.DeviceControl.Answering.Of<Vms.Frontend.OpClient.Communication.ICentralServerProxyInfo>(
            new Dictionary<string, Func<object[], object>> { ["get_ServerId"] = a => ServerId, ["get_ServerName"] = a => "Server 1" });

        public static Vms.Shared.Communication.Client.IClient<IServerAlarmService> AlarmClient()
        {
            var session = Tests.DeviceControl.Answering.Of<Vms.Shared.Communication.Client.ISession<IServerAlarmService>>(new Dictionary<string, Func<object[], object>>
            {
                ["CallOperation"] = a => ((Delegate)a[0]).DynamicInvoke(AlarmService),
                ["TryCallOperation"] = a => { ((Delegate)a[0]).DynamicInvoke(AlarmService); return true; },
            });
            return Tests.DeviceControl.Answering.Of<Vms.Shared.Communication.Client.IClient<IServerAlarmService>>(new Dictionary<string, Func<object[], object>> { ["get_Session"] = a => session });
        }

        /// <summary>What the alarm connector hands on from a server's pull client.</summary>
        public static IAlarmItem Raise(object connector, AlarmState state, InstanceId id)
        {
            var alarm = new Alarm { Id = id ?? new InstanceId(Guid.NewGuid(), ServerId), State = state, TriggeringEventTimeUtc = DateTime.UtcNow };
            connector.GetType().GetMethod("OnAlarmRaised", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(connector, new object[] { new List<IAlarmItem> { alarm } });
            return alarm;
        }

        public static IAlarmConfigurationProvider AlarmConfiguration => Answers<IAlarmConfigurationProvider>.With(
            new Dictionary<string, object> { { "IsAutoPopupAlarm", false }, { "GetResourceDisplayname", "" } });
    }

    /// <summary>
    /// The operator client's alarm list (048) in 243's component wiring: an alarm from the alarm service shows in the list
    /// with its event's name from the event type registry (149), a new one blinks the list's tab, and a double click opens it
    /// through the state controller.
    /// </summary>
    public class AlarmListWiringTests
    {
        [Fact]
        public void AnAlarmShowsInTheAlarmListAndADoubleClickOpensIt()
        {
            var client = new Client();
            var alarm = client.Raise(AlarmState.New, null);
            Pump(() => client.Grid.Rows.Count > 0);

            var shown = client.Cells();
            Assert.Contains("Door", shown);
            Assert.Contains("Input", shown);
            // A new alarm blinks the alarm list's tab.
            Pump(() => client.Pane.Settings.TabAppearance.BackColor == System.Drawing.Color.Red);
            Assert.Equal(System.Drawing.Color.Red, client.Pane.Settings.TabAppearance.BackColor);

            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(client.Grid, new object[] { new DataGridViewCellEventArgs(client.Grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index, 0) });
            Pump(() => { lock (LogOnObjects.Requested) return LogOnObjects.Requested.Any(r => r.Item1 == alarm.Id.ObjectId); });
            client.Form.Dispose();

            lock (LogOnObjects.Requested) Assert.Equal(AlarmState.SecondPage, LogOnObjects.Requested.Single(r => r.Item1 == alarm.Id.ObjectId).Item2);
        }

        /// <summary>
        /// The state column follows the alarm's state changes and adds the video verification state published for it.
        /// </summary>
        [Fact]
        public void TheStateColumnFollowsStateChangesAndVideoVerification()
        {
            var client = new Client();
            var alarm = client.Raise(AlarmState.New, null);
            Pump(() => client.Grid.Rows.Count > 0);
            Assert.Contains("New", client.Cells());

            ServiceProvider.GetObject<IMediator>("Mediator").Publish(new Vms.Client.OpClient.Alarms.AlarmControllers.VideoVerificationAlarmUpdateMessage(new[]
            {
                new Vms.Client.OpClient.Alarms.AlarmControllers.VideoVerificationAlarmUpdateEntry { AlarmId = alarm.Id, RemainingTime = TimeSpan.FromSeconds(30.9) },
            }));
            Pump(() => client.Cells().Contains("New (30 s left)"));
            Assert.Contains("New (30 s left)", client.Cells());

            client.Raise(AlarmState.Cleared, alarm.Id);
            Pump(() => client.Grid.Rows.Count > 0 && client.Cells().Contains("Cleared (30 s left)"));

            Assert.Equal(1, client.Grid.Rows.Count);
            Assert.Contains("Cleared (30 s left)", client.Cells());
            client.Form.Dispose();
        }

        /// <summary>
        /// 243's wiring pushed as the application does after a log-on, the list made by its factory as the control manager
        /// does, shown in a dock pane's window, and the application started.
        /// </summary>
        private sealed class Client
        {
            private readonly object connector;

            public Client()
            {
                LogOnObjects.Push<TestApplication>();

                // As OperatorClientApplication.Authenticated does.
                connector = ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
                ServiceProvider.GetObject<object>("AlarmListController");
                ServiceProvider.GetObject<object>("AlarmListAlarmTabController");
                var list = ServiceProvider.GetObject<IControlFactory>("AlarmListControlFactory").Create(null);
                Pane = new Infragistics.Win.UltraWinDock.DockableControlPane("AlarmList") { Control = list };
                var window = new Infragistics.Win.UltraWinDock.DockableWindow { Pane = Pane, Dock = DockStyle.Fill };
                window.Controls.Add(list);
                Form = new Form();
                Form.Controls.Add(window);
                Form.Show();
                ((TestApplication)ServiceProvider.GetObject<Ixdalin.HostApplication.ApiHost.IApplication>("GuiApplication")).Start();
                Grid = All(list).OfType<DataGridView>().First();
            }

            public Form Form { get; }

            public Infragistics.Win.UltraWinDock.DockableControlPane Pane { get; }

            public DataGridView Grid { get; }

            public List<string> Cells() => Grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToList();

            public IAlarmItem Raise(AlarmState state, InstanceId id) => LogOnObjects.Raise(connector, state, id);
        }

        internal static IEnumerable<Control> All(Control control) =>
            new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));

        internal static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
