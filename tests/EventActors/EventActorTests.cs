/*
 * Checks that the event/action engine forwards a camera's motion event to the actor named in the
 * IoC wiring only when a log schedule applies. The constructor writes a one-object wiring file and
 * pushes it as the service provider's context. It then fills a temporary object store with an
 * "Always" schedule, a motion condition that logs on that schedule, and a mapping that gives the
 * second camera an empty setting of its own. Each test loads the index from the store, attaches
 * its Perform to the manager's raised events, fires a sink, and reads the actor's private
 * last-processed id by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.EventActors
{
    /// <summary>
    /// Fake camera that serves as its own adapter and owns one peak sink for the shared motion
    /// type. The sink is created with this device as owner, so events fired through it are reported
    /// for this device's Id.
    /// </summary>
    internal sealed class MotionDevice : IDeviceLocal, IDeviceAdapter
    {
        /// <summary>
        /// Shared by both cameras; its second argument matches the MemberName of the stored
        /// condition's event type, which is how both cameras' events meet that condition.
        /// </summary>
        internal static readonly PeakEventTypeDesc Motion = new PeakEventTypeDesc("MotionId", "MotionEvent");
        internal readonly IPeakEventSink Sink;

        /// <summary>
        /// The Id is supplied by the caller so that the second camera can take the Id of the stored
        /// relay object its mapping is keyed on.
        /// </summary>
        public MotionDevice(Guid id)
        {
            Id = id;
            Sink = Motion.CreateInstance(this);
            TypeDescriptor = new DeviceTypeDesc("Camera", typeof(MotionDevice), new IPeakEventTypeDesc[] { Motion }, new IStateEventTypeDesc[0]);
        }

        public Guid Id { get; }
        public string Name => "Camera";
        public string QualifiedTypeName => "Camera";
        public IDeviceTypeDesc TypeDescriptor { get; }
        public IDeviceAdapter DeviceAdapter => this;
        public IEnumerable<IDeviceTypeDesc> DeviceTypes => new[] { TypeDescriptor };
        public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks => new IEventSink<IPeakEventTypeDesc>[] { Sink };
        public IEnumerable<IStateEventSink> StateEventSinks => new IStateEventSink[0];
    }

    internal sealed class Schedules : IScheduleMgr, ISchedule
    {
        public bool Active = true;
        public int IsActive(DateTime timeUtc) => Active ? 1 : 0;
        public ISchedule GetSchedule(Guid scheduleId) => this;
        public ISchedule GetRecordingSchedule(Guid scheduleId) => this;
        /// <summary>
        /// The assignment yields this, which is never null, so the lookup always succeeds and
        /// always hands back this same object.
        /// </summary>
        public bool TryGetSchedule(Guid scheduleId, out ISchedule schedule) => (schedule = this) != null;
    }

    /// <summary>
    /// The event/action engine (DeviceIndex) as P1 wires it, with the test actor named in the wiring: events of the
    /// event manager's devices reach the actor through the event setting of their event.
    /// </summary>
    public class EventActorTests : IDisposable
    {
        /// <summary>
        /// The random Guid gives each test instance its own store file; Dispose deletes it.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "actors-" + Guid.NewGuid() + ".gartevo");
        private readonly StorageManager storage;
        private readonly ObjectBroker broker;
        private readonly EventManager manager = new EventManager();
        private readonly MotionDevice camera = new MotionDevice(Guid.NewGuid());
        /// <summary>
        /// Assigned in the constructor only after the store is persisted, because its Id must be
        /// the Id of the relay object that the mapping below names.
        /// </summary>
        private readonly MotionDevice other;
        private readonly Schedules schedules = new Schedules();
        private readonly DeviceIndex index;

        public EventActorTests()
        {
            string wiring = Path.Combine(Path.GetTempPath(), "actors-" + Guid.NewGuid() + ".xml");
            // The id "TestActor" must match both the name passed to DeviceIndex and the name Actor
            // resolves, or the engine and the test would not see the same actor.
            File.WriteAllText(wiring, "<objects><object id='TestActor' type='Ixdalin.Vms.Server.TestActor, Ixdalin.Vms.Server.TestActor'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            File.Delete(wiring);

            // The package types are registered before the storage and broker exist, so that the
            // data objects added below can be stored.
            RegisterCorePackages.Register();
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            // Everything added from here on is written by the single Persist call below.
            broker.Transaction.Begin();
            var always = new ScheduleDataObject { DisplayName = "Always" };
            broker.Add(always);
            var condition = new EventStateConditionDataObject
            {
                EventType = new EventTypeDataObject { MemberName = "MotionEvent" },
                DefaultEventSetting = new EventSettingItem { LogSchedule = always }
            };
            broker.Add(condition);
            // The other camera's own setting runs nothing.
            var otherObject = new RelayDataObject { DisplayName = "Other camera" };
            broker.Add(otherObject);
            // The mapping is keyed by the relay object, so its empty setting applies only to the
            // device built with that object's Id and replaces the condition's default for it.
            broker.Add(new DeviceEventMappingDataObject { Device = otherObject, EventStateCondition = condition, EventSetting = new EventSettingItem() });
            broker.Transaction.Persist();

            other = new MotionDevice(otherObject.Id);
            manager.AddDevice(camera);
            manager.AddDevice(other);
            // The index holds no actions until Load is called in each test; only InitializeModule
            // runs here.
            index = new DeviceIndex(manager, "TestActor");
            index.InitializeModule();
        }

        /// <summary>
        /// The broker is disposed before the storage it wraps, and the file is deleted only after
        /// both have closed it.
        /// </summary>
        public void Dispose()
        {
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// Reads the actor's private lastEventProcessed field; it stays Guid.Empty while no event
        /// has been performed.
        /// </summary>
        private Guid LastProcessed => (Guid)Actor.GetType().GetField("lastEventProcessed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Actor);

        /// <summary>
        /// Resolved from the service provider on every access by the same id that the engine was
        /// given.
        /// </summary>
        private static object Actor => ServiceProvider.GetObject<IEventActor>("TestActor");

        [Fact]
        public void AnEventWithAnActiveLogScheduleReachesTheTestActor()
        {
            index.Load(broker, schedules);
            manager.EventRaised += index.Perform;
            Guid raised = Guid.Empty;
            // Captures the id of the event the manager raised, so it can be compared with the id
            // the actor recorded.
            manager.Event += ev => raised = ev.Id;

            camera.Sink.Fire(camera, new LogContainer(DateTime.UtcNow));

            Assert.NotEqual(Guid.Empty, raised);
            Assert.Equal(raised, LastProcessed);
        }

        [Fact]
        public void AnInactiveScheduleOrTheDevicesOwnEmptySettingPerformsNothing()
        {
            index.Load(broker, schedules);
            manager.EventRaised += index.Perform;
            // Exactly one entry is expected, which shows that the other camera's empty setting
            // adds no signature of its own.
            Assert.Single(index.EventActions);

            // Switching the flag makes the "Always" log schedule inactive. Neither fire below may
            // then change the actor's last processed id.
            schedules.Active = false;
            camera.Sink.Fire(camera, new LogContainer(DateTime.UtcNow));
            other.Sink.Fire(other, new LogContainer(DateTime.UtcNow));

            Assert.Equal(Guid.Empty, LastProcessed);
        }
    }
}
