using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using Xunit;

namespace Ixdalin.Tests.ClientAlarms
{
    public class TestApplication : IApplication
    {
        public string Name => "OperatorClient";
        public ApplicationStatus Status { get; set; } = ApplicationStatus.Started;
        public AuthenticationData AuthenticationData => null;
        public event EventHandler Starting { add { } remove { } }
        public event EventHandler Started;
        public event EventHandler<ApplicationStopEventArgs> Stopping { add { } remove { } }
        public void Start() { Status = ApplicationStatus.Started; Started?.Invoke(this, EventArgs.Empty); }
        public bool IsApplicationStopping() => Status == ApplicationStatus.Stopping;
        public void AccidentalRestart(string message) { }
        public void Restart(string message, bool restartingApplication, bool restartWithNewLogon = false) { }
    }

    public class TestConnectionMonitor : IMultisiteConnectionMonitor
    {
        public bool IsAtLeastOneServerConnected => true;
        public bool IsMainServerConnected => true;
        public bool IsAtLeastOneServerConnectedAndInSync => true;
        public event EventHandler<ServerConnectionStateChangedEventArgs> MainServerConnectionChanged { add { } remove { } }
        public event EventHandler<ServerConnectionStateChangedEventArgs> AnyServerConnectionStateChanged { add { } remove { } }
        public ServerConnectionState MainServerServerConnectionState() => ServerConnectionState.OnlineUpToDateConfig;
        public ServerConnectionState GetServerConnectionState(Guid serverId) => ServerConnectionState.OnlineUpToDateConfig;
    }

    internal class Alarm : IAlarmItem
    {
        public InstanceId Id { get; set; }
        public AlarmState State { get; set; }
        public DateTime TriggeringEventTimeUtc { get; set; }
        public string EventTypeId => "InputStateId";
        public bool IsStateEvent => true;
        public string EventDetailsText => "";
        public int DescriptorKey => 1;
        public AlarmItemDescriptor Descriptor { get; } = new AlarmItemDescriptor { Title = "Door", Priority = 1 };
        public int EventType => (int)Vms.Shared.WebServices.Contracts.EventsAndStates.StateEventType.Digital;
        public Vms.Frontend.OpClient.Wcf.AdditionalDataEntry[] GetAdditionalData() => null;
    }

    public class AlarmServiceTests
    {
        private static string Type<T>() => typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;

        private const string Imp = "Ixdalin.Vms.Client.Services.AlarmServiceImp.{0}, Ixdalin.Vms.Client.Services.AlarmServiceImp";

        /// <summary>
        /// Alarms handed to the remoting sink go through its queue into the alarm service, which
        /// keeps the uncleared ones: a new alarm is listed, its clearing removes it.
        /// </summary>
        [Fact]
        public void SinkFeedsAlarmServiceWhichDropsClearedAlarms()
        {
            string objects =
            $"<object id='App' type='{Type<TestApplication>()}'/>" +
            $"<object id='Monitor' type='{Type<TestConnectionMonitor>()}'/>" +
            $"<object id='Mediator' type='{Type<Mediator>()}'/>" +
            $"<object id='AlarmService' type='{string.Format(Imp, "AlarmService")}'>" +
                "<constructor-arg><null/></constructor-arg><constructor-arg ref='App'/>" +
                "<constructor-arg ref='Monitor'/><constructor-arg ref='Mediator'/></object>" +
            $"<object id='AlarmSink' type='{string.Format(Imp, "DispatchingAlarmSink")}'>" +
                "<constructor-arg value='100'/><constructor-arg ref='AlarmService'/>" +
                "<constructor-arg ref='App'/><constructor-arg ref='AlarmService'/></object>";
            string path = Path.Combine(Path.GetTempPath(), "alarms-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<objects xmlns='http://www.springframework.net'>" + objects + "</objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            File.Delete(path);

            var service = ServiceProvider.GetObject<IAlarmService>();
            var sink = ServiceProvider.GetObject<IRemotingAlarmSinkOpCl>();
            var id = new InstanceId(Guid.NewGuid(), Guid.NewGuid());
            var received = new List<AlarmState>();
            service.Alarm += a => { lock (received) received.Add(a.State); };

            sink.OnAlarm(new[] { new Alarm { Id = id, State = AlarmState.Active, TriggeringEventTimeUtc = DateTime.UtcNow } });
            Wait(() => service.AlarmCount == 1);
            Assert.Equal(AlarmState.Active, service.GetAlarm(id).State);

            sink.OnAlarm(new[] { new Alarm { Id = new InstanceId(id.ObjectId, id.ServerId), State = AlarmState.Cleared } });
            Wait(() => service.AlarmCount == 0);
            Assert.Null(service.GetAlarm(id));
            Wait(() => { lock (received) return received.Count == 2; });
            lock (received) Assert.Equal(new[] { AlarmState.Active, AlarmState.Cleared }, received.ToArray());
        }

        private static void Wait(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        }
    }
}
