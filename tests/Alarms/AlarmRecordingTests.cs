/*
 * Runs the alarm recording manager next to the alarm list, built from the same wiring file.
 * RecordingCameraDevice logs every start and stop it is asked for, and the tests check which
 * cameras start recording and when they stop. WithWiredManager owns the shared setup and teardown
 * and hands each test the broker, the event manager and the alarm list. AddCamera pairs a
 * repository camera with a device of the same id, so an alarm setting that names the camera
 * reaches the device. One test stops on the triggering device's next state change; the other waits
 * for a one-second recording time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventObjects;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>A server camera whose recording control notes the alarm recordings started and stopped on it.</summary>
    internal sealed class RecordingCameraDevice : IDeviceLocal, IDeviceAdapter, Ixdalin.Vms.Core.ICamera, IRecordingCtrl
    {
        /// <summary>
        /// A single relay state event type shared by all devices. Its ids match those of the
        /// StateChangedEvent built in Raise, so a raised alarm's triggering event refers to this
        /// type.
        /// </summary>
        internal static readonly StateEventTypeDesc<RelayState> Relay = new StateEventTypeDesc<RelayState>("RelayStateId", "RelayState");
        /// <summary>
        /// Tests push state changes into this sink to make the device change state after an alarm
        /// is raised.
        /// </summary>
        internal readonly IStateEventSink<RelayState> Sink;
        /// <summary>
        /// Writers lock on the list itself because stops may be logged from another thread, as in
        /// the timed test. That test's final read takes the same lock.
        /// </summary>
        internal readonly List<string> Calls = new List<string>();

        public RecordingCameraDevice(Guid id)
        {
            Id = id;
            Sink = Relay.CreateInstance(this);
            // The descriptor declares no peak events and exactly one state event, the relay.
            TypeDescriptor = new DeviceTypeDesc("Camera", typeof(RecordingCameraDevice), new IPeakEventTypeDesc[0], new IStateEventTypeDesc[] { Relay });
        }

        public Guid Id { get; }
        public string Name => "Entrance";
        public string QualifiedTypeName => "Camera";
        public IDeviceTypeDesc TypeDescriptor { get; }
        public IDeviceAdapter DeviceAdapter => this;
        public IEnumerable<IDeviceTypeDesc> DeviceTypes => new[] { TypeDescriptor };
        public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks => new IEventSink<IPeakEventTypeDesc>[0];
        public IEnumerable<IStateEventSink> StateEventSinks => new IStateEventSink[] { Sink };
        public int LogicalNumber => 1;
        public bool CanBeHwDecoded => false;
        /// <summary>
        /// The device is its own recording control, so start and stop calls the manager makes on it
        /// land in Calls.
        /// </summary>
        public IRecordingCtrl GetRecordingCtrl() => this;

        public bool StartAlarmRecording(bool protect, AlarmData data, Guid triggeringEventId)
        {
            // An entry reads "start True <alarm id> <device id>", letting a test check the protect
            // flag, the alarm and the camera with one string comparison.
            lock (Calls) Calls.Add("start " + protect + " " + data.AlarmId + " " + data.DeviceId);
            return true;
        }

        public bool StopAlarmRecording()
        {
            lock (Calls) Calls.Add("stop");
            return true;
        }
    }

    /// <summary>
    /// The alarm recording manager (174) as P1's wiring builds and starts it beside the alarm list: an Active alarm
    /// records the cameras its setting marks for recording, until its recording time has passed or, for "until state
    /// change", until the triggering device's state changes again.
    /// </summary>
    public class AlarmRecordingTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "alarmrec174_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
            File.Delete(file + ".xml");
        }

        private void WithWiredManager(Action<ObjectBroker, EventManager, IAlarmList> test)
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                    // Core packages are registered as well, since alarm settings and their camera
                    // items are repository objects here.
                    global::ObjectRepository.Packages.RegisterCorePackages.Register();
                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new AmgServerComponentTests.Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Starts the alarm list and the recording manager in that order, so the
                    // manager can react to alarms added to the list.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg").SetAttributeValue("value", "AlarmList;AlarmRecordingManager");
                    wiring.Save(file + ".xml");
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        // The event manager is where AddCamera registers devices; the alarm list
                        // is where Raise adds alarms.
                        test(broker, ServiceProvider.GetObject<EventManager>("EventManager"), ServiceProvider.GetObject<IAlarmList>("AlarmList"));
                    }
                    finally
                    {
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }

        private static RecordingCameraDevice AddCamera(ObjectBroker broker, EventManager manager, AlarmSettingItem setting, bool recording)
        {
            // The repository camera is built under an encoder, so the encoder is added first.
            var encoder = new VcsEncoderDeviceDataObject();
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Entrance" };
            broker.Add(camera);
            // ProtectRecording is always true here, which is why expected start entries contain
            // "True".
            setting.AlarmCameraSettings.Add(new AlarmCameraItem { Camera = camera, Recording = recording, ProtectRecording = true });
            // The device takes the repository camera's id, which is how the manager's camera
            // setting and this device refer to the same camera.
            var device = new RecordingCameraDevice(camera.Id);
            manager.AddDevice(device);
            return device;
        }

        private static Alarm Raise(IAlarmList list, AlarmSettingItem setting, RecordingCameraDevice trigger)
        {
            // A relay change from RelayOff to RelayOn on the trigger device is the alarm's
            // triggering event.
            var triggeringEvent = new StateChangedEvent(Guid.NewGuid(), Guid.Empty, "RelayStateId", "RelayState", "RelayState", DateTime.UtcNow, trigger, RelayState.RelayOff, RelayState.RelayOn);
            // Alarm's non-public constructor is called through reflection with the setting and the
            // triggering event; adding it to the list makes it Active.
            var alarm = (Alarm)Activator.CreateInstance(typeof(Alarm), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { setting, triggeringEvent }, null);
            list.Add(alarm);
            return alarm;
        }

        [Fact]
        public void AnActiveAlarmRecordsItsRecordingCamerasUntilTheTriggeringDeviceChangesStateAgain()
        {
            WithWiredManager((broker, manager, list) =>
            {
                broker.Transaction.Begin();
                var setting = new AlarmSettingItem { Title = "Door", RecordingTime = (int)RecordingTime.UntilStateChange };
                broker.Add(setting);
                var recorded = AddCamera(broker, manager, setting, true);
                // Both cameras share the setting, but only the first is marked for recording, so
                // only it should receive a start.
                var notRecorded = AddCamera(broker, manager, setting, false);

                var alarm = Raise(list, setting, recorded);
                // The start is asserted straight after Raise, so it must happen during list.Add.
                Assert.Equal(new[] { "start True " + alarm.Id + " " + recorded.Id }, recorded.Calls);
                Assert.Empty(notRecorded.Calls);

                // A state change on a device that is not the trigger must leave the recording
                // running: Calls still holds only the start.
                notRecorded.Sink.SetState(RelayState.RelayOn, null);
                Assert.Single(recorded.Calls);
                // The trigger's own next state change ends an "until state change" recording,
                // adding "stop" as the second entry.
                recorded.Sink.SetState(RelayState.RelayOn, null);
                Assert.Equal("stop", recorded.Calls.Last());
                // A further change after the stop adds nothing; the count stays at 2.
                recorded.Sink.SetState(RelayState.RelayOff, null);
                Assert.Equal(2, recorded.Calls.Count);
            });
        }

        [Fact]
        public void ARecordingTimeStopsTheRecordingAfterThatManySeconds()
        {
            WithWiredManager((broker, manager, list) =>
            {
                broker.Transaction.Begin();
                // RecordingTime 1 is one second, so the stop should follow about a second after
                // the alarm.
                var setting = new AlarmSettingItem { Title = "Door", RecordingTime = 1 };
                broker.Add(setting);
                var camera = AddCamera(broker, manager, setting, true);

                Raise(list, setting, camera);
                // Under a timed setting, a state change on the trigger must not stop the recording
                // early.
                camera.Sink.SetState(RelayState.RelayOn, null);
                Assert.Single(camera.Calls);
                // Polls every 100 ms for up to 50 rounds, 5 s in all, which leaves room past the
                // one-second recording time.
                for (int i = 0; i < 50 && camera.Calls.Count < 2; i++)
                {
                    Thread.Sleep(100);
                }

                // Read under the lock because the stop is logged from the manager's timing thread.
                lock (camera.Calls) Assert.Equal("stop", camera.Calls.Last());
            });
        }
    }
}
