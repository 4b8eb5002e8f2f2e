using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.ClientAlarms;
using Ixdalin.Tests.EventActors;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Frontend.OpClient.Wcf.CentralServerServices.Alarms;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;
using IClientAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// P1 in an application domain of its own, as its CentralServer.xml wires it (the coordinator cut to the user
    /// authentication and the alarm list; the alarm service host made), on a configuration whose motion event of the
    /// gate raises the alarm "Motion at the gate". A session begins where the refused operator client log-on ends: anna
    /// authenticated through 188 under the session's security context. The session's alarm service is made as its host
    /// makes it and called under that context, as 034's session context initializer sets it for a WCF call; the
    /// contract's objects cross the domain boundary as the DataContractSerializer writes them.
    /// </summary>
    public sealed class P1Alarms : MarshalByRefObject, IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "p1alarms_" + Guid.NewGuid().ToString("N") + ".gartevo");
        private readonly Dictionary<string, AlarmServiceImpl> sessions = new Dictionary<string, AlarmServiceImpl>();
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly IStartCoordinator coordinator;
        private readonly UserAuthenticationServiceBase authentication;
        private readonly MotionDevice gate;
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;

        public P1Alarms() : this(false)
        {
        }

        /// <param name="forceWorkflow">Whether the alarm's setting forces the workflow before the alarm is cleared.</param>
        public P1Alarms(bool forceWorkflow)
        {
            storage.Open(file);
            broker = new ObjectBroker(storage);
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            UserMaker.AddAnna(broker);
            broker.Transaction.Begin();
            var always = new ScheduleDataObject { DisplayName = "Always" };
            broker.Add(always);
            var condition = new EventStateConditionDataObject { EventType = new EventTypeDataObject { MemberName = "MotionEvent" } };
            broker.Add(condition);
            var device = new RelayDataObject { DisplayName = "Gate" };
            broker.Add(device);
            broker.Add(new DeviceEventMappingDataObject { Device = device, EventStateCondition = condition, EventSetting = new EventSettingItem { AlarmSchedule = always }, AlarmSetting = new AlarmSettingItem { Title = "Motion at the gate", ForceWorkflow = forceWorkflow } });
            broker.Transaction.Commit();
            broker.Transaction.Begin();

            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new AmgServerComponentTests.Access(broker).GetTransparentProxy());
            var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
            wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg").SetAttributeValue("value", "UserAuthenticationService;AlarmList");
            wiring.Save(file + ".xml");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
            coordinator = ServiceProvider.GetObject<IStartCoordinator>();
            coordinator.PerformInit();
            coordinator.PerformStartup();
            authentication = ServiceProvider.GetObject<UserAuthenticationServiceBase>("UserAuthenticationService");

            var index = ServiceProvider.GetObject<DeviceIndex>("DeviceIndex");
            gate = new MotionDevice(device.Id);
            ServiceProvider.GetObject<EventManager>("EventManager").AddDevice(gate);
            index.InitializeModule();
            index.Load(broker, new EventActors.Schedules());
            ServiceProvider.GetObject<EventManager>("EventManager").EventRaised += index.Perform;
            ServiceProvider.GetObject<AlarmServiceHost>("AlarmServiceHost");
        }

        public void Dispose()
        {
            authentication.LocalThreadSecurity.RemoveCurrentThreadSecurityContext();
            coordinator.PerformShutdown();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
            File.Delete(file + ".xml");
        }

        public void RaiseAlarm() => gate.Sink.Fire(gate, new LogContainer(DateTime.UtcNow));

        /// <summary>The alarm's state in P1's alarm list; empty once it has left the list.</summary>
        public string State(Guid alarmId) => ServiceProvider.GetObject<IAlarmProvider>("AlarmList")[alarmId]?.State.ToString() ?? string.Empty;

        /// <summary>The session of the calling thread, as 034's session context initializer sets it for a WCF call.</summary>
        public void In(string session) => authentication.LocalThreadSecurity.SetCurrentThreadSecurityContext(session);

        /// <summary>The session's alarm service, in the session (made at its first call, once anna is authenticated).</summary>
        public AlarmServiceImpl Session(string session)
        {
            In(session);
            lock (sessions)
            {
                if (!sessions.TryGetValue(session, out AlarmServiceImpl service))
                {
                    Assert.Equal(AuthenticationResult.Ok, authentication.Authenticate(new PasswordUserCredentials("anna", UserMaker.Password), AuthApplicationType.ManagementClient));
                    sessions.Add(session, service = new AlarmServiceImpl(session));
                }

                return service;
            }
        }

        /// <summary>A call of the session's alarm service.</summary>
        public string Call(string session, string operation, string[] arguments)
        {
            try
            {
                AlarmServiceImpl service = Session(session);
                MethodInfo method = typeof(IAlarmService).GetMethod(operation);
                object result = method.Invoke(service, method.GetParameters().Select((parameter, i) => Read(parameter.ParameterType, arguments[i])).ToArray());
                return method.ReturnType == typeof(void) ? null : Write(result);
            }
            finally
            {
                authentication.LocalThreadSecurity.RemoveCurrentThreadSecurityContext();
            }
        }

        internal static string Write(object value)
        {
            var text = new StringWriter();
            using (var xml = XmlWriter.Create(text))
            {
                new DataContractSerializer(value.GetType()).WriteObject(xml, value);
            }

            return text.ToString();
        }

        internal static object Read(Type type, string text)
        {
            using (var xml = XmlReader.Create(new StringReader(text)))
            {
                return new DataContractSerializer(type).ReadObject(xml);
            }
        }
    }

    public sealed class P1AlarmsDomain : IDisposable
    {
        private readonly AppDomain domain;

        public P1AlarmsDomain()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            domain = AppDomain.CreateDomain("P1-Alarms", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config") });
            P1 = (P1Alarms)domain.CreateInstanceAndUnwrap(typeof(P1Alarms).Assembly.FullName, typeof(P1Alarms).FullName);
        }

        public P1Alarms P1 { get; }

        public void Dispose()
        {
            P1.Dispose();
            X11.Unload(domain);
        }
    }

    /// <summary>
    /// P2's end of the hop P2 -> P1: each call of the alarm service contract goes to the session's service in P1's domain.
    /// </summary>
    internal sealed class AlarmServiceHop : RealProxy
    {
        private readonly P1Alarms p1;
        private readonly string session = "p2-" + Guid.NewGuid();

        public AlarmServiceHop(P1Alarms p1) : base(typeof(IAlarmService))
        {
            this.p1 = p1;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            string result = p1.Call(session, method.Name, call.Args.Select(P1Alarms.Write).ToArray());
            return new ReturnMessage(result == null ? null : P1Alarms.Read(method.ReturnType, result), null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// P1's alarms in the operator client as 243's wiring makes it after a log-on: 086's connector subscribes to the main
    /// server's alarm pull client and hands the alarms to the client alarm service; "AlarmStateController" changes their
    /// states through "ServerAlarmStateController"; 047's screen saver break ends the screen saver (stubs/user32) where the
    /// user's group says so. The main server's alarm clients (314) reach P1's alarm service over the hop.
    /// </summary>
    public class ServerAlarmsTests : IClassFixture<P1AlarmsDomain>, IDisposable
    {
        private readonly P1Alarms p1;
        private readonly AlarmPullClient pullClient;
        private IClientAlarmService alarms;
        private IAlarmStateController controller;

        public ServerAlarmsTests(P1AlarmsDomain domain)
        {
            p1 = domain.P1;
            LogOnObjects.AlarmService = (IAlarmService)new AlarmServiceHop(p1).GetTransparentProxy();
            pullClient = new AlarmPullClient(LogOnObjects.Server, LogOnObjects.AlarmClient());
            LogOnObjects.AlarmServers.Add(Tests.DeviceControl.Answering.Of<ICentralServerProxy>(new Dictionary<string, Func<object[], object>> { ["GetClient"] = a => pullClient }));
        }

        public void Dispose()
        {
            pullClient.Dispose();
            LogOnObjects.AlarmServers.Clear();
            LogOnObjects.AlarmService = LogOnObjects.Recording;
            LogOnObjects.InterruptScreenSaver = false;
        }

        /// <summary>The log-on of a user whose group does or does not interrupt the screen saver, then the application's start.</summary>
        private void LogOn(bool interruptScreenSaver = false)
        {
            LogOnObjects.InterruptScreenSaver = interruptScreenSaver;
            LogOnObjects.Push<TestApplication>(wiredAlarmConfiguration: true);
            ServiceProvider.GetObject<object>("ServerAlarmPullConnector");
            alarms = ServiceProvider.GetObject<IClientAlarmService>("AlarmService");
            controller = ServiceProvider.GetObject<IAlarmStateController>("AlarmStateController");
            ServiceProvider.GetObject<object>("AlarmBreakController");
            ((TestApplication)ServiceProvider.GetObject<IApplication>("GuiApplication")).Start();
        }

        private IAlarmItem Raise()
        {
            DateTime raised = DateTime.UtcNow;
            p1.RaiseAlarm();
            AlarmListWiringTests.Pump(() => alarms.Alarms.Any(a => a.TriggeringEventTimeUtc >= raised));
            return alarms.Alarms.Single(a => a.TriggeringEventTimeUtc >= raised);
        }

        /// <summary>
        /// Asked off the test's thread: under Mono an await goes on through the Windows Forms synchronization context of
        /// the first thread that made one, which an earlier test's thread may have made and nobody pumps.
        /// </summary>
        private ChangeStateResult Change(IAlarmItem alarm, AlarmState state)
        {
            Task<ChangeStateResult> change = Task.Run(() => controller.TryChangeStateAsync(alarm, state));
            AlarmListWiringTests.Pump(() => change.IsCompleted);
            return change.Result;
        }

        [Fact]
        public void AnAlarmOfP1ArrivesInTheClientsAlarmServiceAndItsAcceptAndClearShowOnBothSides()
        {
            LogOn();
            IAlarmItem alarm = Raise();
            Assert.Equal(new object[] { "Motion at the gate", AlarmState.New }, new object[] { alarm.Descriptor.Title, alarm.State });
            Assert.True(Vms.Client.OpClient.Alarms.AlarmTools.AlarmValidator.CanAcceptSelected(alarm, controller));

            Assert.Equal(ChangeStateResult.Success, Change(alarm, AlarmState.Accepted));
            AlarmListWiringTests.Pump(() => alarm.State == AlarmState.Accepted);
            Assert.Equal(new[] { "Accepted", "Accepted" }, new[] { p1.State(alarm.Id.ObjectId), alarms.GetAlarm(alarm.Id)?.State.ToString() });

            Assert.Equal(ChangeStateResult.Success, Change(alarm, AlarmState.Cleared));
            AlarmListWiringTests.Pump(() => alarms.GetAlarm(alarm.Id) == null);
            Assert.Equal(new[] { string.Empty, null }, new[] { p1.State(alarm.Id.ObjectId), alarms.GetAlarm(alarm.Id)?.State.ToString() });
        }

        /// <summary>Clearing needs the session to hold the alarm: P1 refuses an alarm nobody accepted.</summary>
        [Fact]
        public void ClearingAnAlarmNotAcceptedComesBackWithP1sRefusal()
        {
            LogOn();
            IAlarmItem alarm = Raise();

            Assert.Equal(ChangeStateResult.NotOwned, Change(alarm, AlarmState.Cleared));
            Assert.Equal(new[] { "Active", "New" }, new[] { p1.State(alarm.Id.ObjectId), alarms.GetAlarm(alarm.Id)?.State.ToString() });
        }

        /// <summary>
        /// A new alarm ends the running screen saver of the user32 stand-in where the user's group interrupts the screen
        /// saver; where it does not, the screen saver keeps running.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ANewAlarmEndsTheScreenSaverOnlyWhereTheUsersGroupInterruptsIt(bool interruptScreenSaver)
        {
            string dir = Path.Combine(Path.GetTempPath(), "user32-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("USER32_STANDIN_DIR", dir);
            try
            {
                LogOn(interruptScreenSaver);
                File.WriteAllText(Path.Combine(dir, "screensaver"), "running=1\nsecure=1\n");
                // Handed the alarm after the break, which the application's start subscribed first.
                bool handed = false;
                alarms.Alarm += a => handed = true;

                Raise();
                AlarmListWiringTests.Pump(() => handed);

                Assert.True(handed);
                Assert.Equal(interruptScreenSaver ? "running=0" : "running=1", File.ReadAllLines(Path.Combine(dir, "screensaver"))[0]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("USER32_STANDIN_DIR", null);
                Directory.Delete(dir, true);
            }
        }
    }
}
