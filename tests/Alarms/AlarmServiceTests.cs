using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.EventActors;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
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
using AlarmData = Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService.AlarmData;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>
    /// P1's alarm service (020) as its wiring makes it, on the wired alarm list, event/action engine and user
    /// authentication (the coordinator cut to those), with a configuration whose motion event of the gate camera raises
    /// the alarm "Motion at the gate" (its setting forces the workflow). A session begins where a refused operator
    /// client log-on ends: anna authenticated through 188 under the session's thread security context, which the WCF
    /// call would carry.
    /// </summary>
    public class AlarmServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "alarmservice_" + Guid.NewGuid().ToString("N") + ".gartevo");
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly IStartCoordinator coordinator;
        private readonly UserAuthenticationServiceBase authentication;
        private readonly MotionDevice gateCamera;

        public AlarmServiceTests()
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
            var gate = new RelayDataObject { DisplayName = "Gate" };
            broker.Add(gate);
            broker.Add(new DeviceEventMappingDataObject { Device = gate, EventStateCondition = condition, EventSetting = new EventSettingItem { AlarmSchedule = always }, AlarmSetting = new AlarmSettingItem { Title = "Motion at the gate", ForceWorkflow = true } });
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

            var manager = ServiceProvider.GetObject<EventManager>("EventManager");
            var index = ServiceProvider.GetObject<DeviceIndex>("DeviceIndex");
            gateCamera = new MotionDevice(gate.Id);
            manager.AddDevice(gateCamera);
            index.InitializeModule();
            index.Load(broker, new EventActors.Schedules());
            manager.EventRaised += index.Perform;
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

        private AlarmServiceImpl LogOn(string session)
        {
            In(session);
            Assert.Equal(AuthenticationResult.Ok, authentication.Authenticate(new PasswordUserCredentials("anna", UserMaker.Password), AuthApplicationType.ManagementClient));
            return new AlarmServiceImpl(session);
        }

        /// <summary>The session of the calling thread, as 034's session context initializer sets it for a WCF call.</summary>
        private void In(string session) => authentication.LocalThreadSecurity.SetCurrentThreadSecurityContext(session);

        private AlarmData RaiseAlarm(AlarmServiceImpl service)
        {
            gateCamera.Sink.Fire(gateCamera, new LogContainer(DateTime.UtcNow));
            return service.GetChanges().Single();
        }

        [Fact]
        public void ASubscribedSessionGetsARaisedAlarmWithItsDescriptorAndThenItsStateChange()
        {
            AlarmServiceImpl service = LogOn("alarm-session-a");
            service.Subscribe();

            AlarmData alarm = RaiseAlarm(service);
            AlarmDescriptor descriptor = service.GetAlarmDescriptors(alarm.DescriptorKey, alarm.DescriptorKey + 1).Descriptors.Single();
            Assert.Equal(new object[] { AlarmState.New, "MotionId", "Motion at the gate", gateCamera.Id }, new object[] { alarm.State, alarm.EventTypeId, descriptor.Title, descriptor.DeviceId });

            Assert.Equal(ChangeStateResult.Success, service.ChangeState(alarm.Id, AlarmState.Accepted));
            AlarmData changed = service.GetChanges().Single();
            Assert.Equal(new object[] { alarm.Id, AlarmState.Accepted }, new object[] { changed.Id, changed.State });
            Assert.Empty(service.GetChanges());
        }

        /// <summary>
        /// The session that accepted the alarm holds it; another session, subscribing later, gets it among the open
        /// alarms and is refused; the alarm's setting forces the workflow before it is cleared.
        /// </summary>
        [Fact]
        public void AStateChangeGoesThroughForTheSessionHoldingTheAlarmAndTheServersRefusalComesBack()
        {
            AlarmServiceImpl a = LogOn("alarm-session-a"), b = LogOn("alarm-session-b");
            a.Subscribe();
            Guid id = RaiseAlarm(a).Id;
            In("alarm-session-a");
            Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.Accepted));

            b.Subscribe();
            Assert.Equal(AlarmState.Accepted, b.GetChanges().Single(c => c.Id == id).State);
            In("alarm-session-b");
            Assert.Equal(ChangeStateResult.TransitionFailure, b.ChangeState(id, AlarmState.Accepted));
            Assert.Equal(ChangeStateResult.NotOwned, b.ChangeState(id, AlarmState.Unaccepted));
            Assert.Equal(ChangeStateResult.NotFound, b.ChangeState(Guid.NewGuid(), AlarmState.Accepted));

            In("alarm-session-a");
            Assert.Equal(ChangeStateResult.TransitionFailure, a.ChangeState(id, AlarmState.Cleared));
            Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.SecondPage));
            Assert.Equal(ChangeStateResult.Success, a.ChangeState(id, AlarmState.Cleared));
            Assert.Equal(new[] { AlarmState.Workflow, AlarmState.Cleared }, b.GetChanges().Select(c => c.State).ToArray());
        }
    }
}
