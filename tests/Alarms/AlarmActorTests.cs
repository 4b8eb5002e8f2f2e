/*
 * Runs the wired event/action engine against a file-backed repository and checks which motion
 * events end up as alarms in the wired alarm list. The test stores a state condition whose default
 * setting alarms always. One relay's mapping alarms with its own alarm setting, another's only
 * logs, and a third device is not in the repository at all. It swaps ObjectRepositoryAccess for a
 * proxy on this broker, starts the coordinator from a modified CentralServer.xml and hands the
 * broker and an EventActors.Schedules object to DeviceIndex. Each device then fires a motion event
 * through the EventManager. The original access is restored and the coordinator shut down in every
 * case.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Amg;
using Ixdalin.Tests.EventActors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Alarms
{
    /// <summary>
    /// P1's event/action engine (DeviceIndex) with the actors of its wiring and the wired alarm list: an event whose
    /// setting has an active alarm schedule raises an alarm of its alarm setting in the list.
    /// </summary>
    public class AlarmActorTests : IDisposable
    {
        /// <summary>
        /// A unique path per test instance; the modified wiring is saved beside it under the same
        /// name plus ".xml".
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "alarmactor_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
            File.Delete(file + ".xml");
        }

        /// <summary>
        /// Fires on the device's own sink with a LogContainer stamped at the current UTC time.
        /// </summary>
        private static void Raise(MotionDevice device) => device.Sink.Fire(device, new LogContainer(DateTime.UtcNow));

        [Fact]
        public void MappedEventsWithAnActiveAlarmScheduleRaiseAlarmsOfTheirAlarmSetting()
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    // The package registration runs after the broker is created but before the
                    // transaction that adds objects.
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                    global::ObjectRepository.Packages.RegisterCorePackages.Register();
                    broker.Transaction.Begin();
                    var always = new ScheduleDataObject { DisplayName = "Always" };
                    broker.Add(always);
                    var condition = new EventStateConditionDataObject
                    {
                        EventType = new EventTypeDataObject { MemberName = "MotionEvent" },
                        DefaultEventSetting = new EventSettingItem { AlarmSchedule = always },
                        DefaultAlarmSettingItem = new AlarmSettingItem { Title = "Motion" }
                    };
                    // Nested objects (event type, default setting, default alarm setting) are
                    // added along with the condition.
                    broker.Add(condition);
                    var gate = new RelayDataObject { DisplayName = "Gate" };
                    var logOnly = new RelayDataObject { DisplayName = "Log only" };
                    broker.Add(gate);
                    broker.Add(logOnly);
                    // Only this mapping carries its own AlarmSetting, whose title the gate's alarm
                    // must show instead of the default "Motion".
                    broker.Add(new DeviceEventMappingDataObject { Device = gate, EventStateCondition = condition, EventSetting = new EventSettingItem { AlarmSchedule = always }, AlarmSetting = new AlarmSettingItem { Title = "Motion at the gate" } });
                    // A log-only setting: no alarm schedule, so its event must not raise an alarm.
                    broker.Add(new DeviceEventMappingDataObject { Device = logOnly, EventStateCondition = condition, EventSetting = new EventSettingItem { LogSchedule = always } });
                    // Persisted before startup, so the started services and DeviceIndex.Load read
                    // these objects.
                    broker.Transaction.Persist();

                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    // Replaces the global repository access with a proxy for this broker; the
                    // original is kept so the finally block can restore it.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new AmgServerComponentTests.Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Sets the StartCoordinator's constructor argument in a copy of the wiring to
                    // "AlarmList", the id resolved as the alarm provider below.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg").SetAttributeValue("value", "AlarmList");
                    wiring.Save(file + ".xml");
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    // Init must run before Startup; the try starts only after both, so
                    // PerformShutdown is reached only for a coordinator that started.
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        var manager = ServiceProvider.GetObject<EventManager>("EventManager");
                        var index = ServiceProvider.GetObject<DeviceIndex>("DeviceIndex");
                        // The third device has a fresh id with no mapping, so its event falls back
                        // to the condition's default setting and alarm setting.
                        MotionDevice gateCamera = new MotionDevice(gate.Id), logOnlyCamera = new MotionDevice(logOnly.Id), unmapped = new MotionDevice(Guid.NewGuid());
                        manager.AddDevice(gateCamera);
                        manager.AddDevice(logOnlyCamera);
                        manager.AddDevice(unmapped);
                        var schedules = new EventActors.Schedules();
                        index.InitializeModule();
                        // The schedules object handed in here is the one switched off below.
                        index.Load(broker, schedules);
                        // Subscribed after Load, so every raise below passes through
                        // DeviceIndex.Perform with the mappings loaded.
                        manager.EventRaised += index.Perform;
                        var provider = ServiceProvider.GetObject<IAlarmProvider>("AlarmList");

                        Raise(gateCamera);
                        Raise(logOnlyCamera);
                        Raise(unmapped);
                        schedules.Active = false;
                        // With schedules inactive, this second gate event must add no alarm;
                        // ToDictionary would throw on a second alarm for gate.Id.
                        Raise(gateCamera);

                        var alarms = provider.Alarms.ToDictionary(a => a.TriggeringEvent.Device.Id);
                        // Two alarms: the gate with its own setting and the unmapped device with
                        // the default; the log-only relay adds none.
                        Assert.Equal(2, alarms.Count);
                        Assert.Equal("Motion at the gate", alarms[gate.Id].DisplayName);
                        Assert.Equal("Motion", alarms[unmapped.Id].DisplayName);
                        Assert.All(alarms.Values, a => Assert.Equal(AlarmState.Active, a.State));
                    }
                    finally
                    {
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
