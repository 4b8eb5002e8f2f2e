/*
 * Checks how the alarm service's cache turns the alarm actions in a device index into a numbered
 * list of alarm descriptors. The constructor registers the core and event/alarm object packages
 * and pushes an IoC context whose AlarmProvider is NoAlarms, so the cache sees no live alarms.
 * CreateCache builds the non-public cache over an in-memory index by reflection. Each test fills
 * EventActions before it calls Invalidate, and only then reads descriptors by page or by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.EventServices
{
    /// <summary>
    /// Provider with no alarms: the event accessors drop every handler, the list is empty and the
    /// indexer gives null for any id.
    /// </summary>
    public class NoAlarms : IAlarmProvider
    {
        public event Action<IAlarm> Alarm { add { } remove { } }
        public IEnumerable<IAlarm> Alarms => new IAlarm[0];
        public IAlarm this[Guid alarmId] => null;
    }

    /// <summary>
    /// Each instance gets a fresh Id; the Name is what the cache reports as DeviceName.
    /// </summary>
    internal sealed class Camera : IDevice
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Camera 1";
        public string QualifiedTypeName => "Camera";
    }

    /// <summary>
    /// Bare index whose dictionaries the tests fill directly; it has no scripts and no device
    /// types.
    /// </summary>
    internal sealed class DeviceIndex : IDeviceIndex
    {
        public IDictionary<string, IDeviceTypeDesc> DeviceTypeDescs { get; } = new Dictionary<string, IDeviceTypeDesc>();
        public IDictionary<EventSignature, ICollection<IEventAction>> EventActions { get; } = new Dictionary<EventSignature, ICollection<IEventAction>>();
        public IEnumerable<Ixdalin.Vms.Server.DataStorage.DataObjects.IScriptData> Scripts => new Ixdalin.Vms.Server.DataStorage.DataObjects.IScriptData[0];
    }

    public class AlarmServiceCacheTests
    {
        /// <summary>
        /// Motion is a peak event type and Signal a state event type over DayOfWeek, so a signature
        /// on Signal carries a state string such as "Monday".
        /// </summary>
        private static readonly IDeviceEventBinding<IEventTypeDesc> Motion = new DeviceEventBinding<IEventTypeDesc>(new PeakEventTypeDesc("MotionDetectedEventId", "MotionDetectedEvent"));
        private static readonly IDeviceEventBinding<IEventTypeDesc> Signal = new DeviceEventBinding<IEventTypeDesc>(new StateEventTypeDesc<DayOfWeek>("SignalLossEventId", "SignalLossEvent"));
        private readonly DeviceIndex index = new DeviceIndex();

        public AlarmServiceCacheTests()
        {
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(EventAndAlarmPackage));
            string path = Path.Combine(Path.GetTempPath(), "ioc-" + Guid.NewGuid() + ".xml");
            // The type is written as "full name, assembly name", which makes the provider
            // resolvable by the id "AlarmProvider".
            File.WriteAllText(path, $"<objects><object id='AlarmProvider' type='{typeof(NoAlarms).FullName}, {typeof(NoAlarms).Assembly.GetName().Name}'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + path });
            File.Delete(path);
        }

        private IAlarmServiceCache CreateCache()
        {
            Type type = typeof(IAlarmServiceCache).Assembly.GetType("Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache.AlarmServiceCache", true);
            // The cache's constructor is non-public and takes the index plus a second argument,
            // which is null here.
            return (IAlarmServiceCache)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { index, null }, null);
        }

        [Fact]
        public void TheCurrentListHoldsOneDescriptorPerAlarmSettingAndDevice()
        {
            var camera = new Camera();
            var setting = new AlarmSettingItem { Title = "Intruder", Priority = 3 };
            // One signature with one alarm action gives a single descriptor, so total is 1 and its
            // key is 0.
            index.EventActions.Add(new EventSignature(Motion, null, camera), new List<IEventAction> { new AlarmAction(null, Guid.Empty, null, setting) });
            var cache = CreateCache();

            cache.Invalidate();
            var list = cache.LookupAlarmData(0, 10, out int total).ToList();

            Assert.Equal(1, total);
            // Key 0 is the list position. The event type id comes from the binding's descriptor,
            // and the device id and name come from the Camera.
            Assert.Equal(new object[] { 0, "Intruder", 3, "MotionDetectedEventId", camera.Id, "Camera 1" },
                new object[] { list[0].Key, list[0].Title, list[0].Priority, list[0].EventTypeId, list[0].DeviceId, list[0].DeviceName });
        }

        [Fact]
        public void TheSameAlarmSettingForTheSameDeviceIsDescribedOnceAndKeysAreListPositions()
        {
            var camera = new Camera();
            var setting = new AlarmSettingItem { Title = "Intruder" };
            var other = new AlarmSettingItem { Title = "Signal lost" };
            index.EventActions.Add(new EventSignature(Motion, null, camera), new List<IEventAction> { new AlarmAction(null, Guid.Empty, null, setting) });
            // The second signature repeats the same setting for the same camera and adds another
            // one. The repeat collapses, leaving key 0 "Intruder" and key 1 "Signal lost"; the
            // latter carries the signature's state "Monday".
            index.EventActions.Add(new EventSignature(Signal, "Monday", camera), new List<IEventAction> { new AlarmAction(null, Guid.Empty, null, setting), new AlarmAction(null, Guid.Empty, null, other) });
            var cache = CreateCache();

            cache.Invalidate();

            Assert.Equal(new[] { "Intruder", "Signal lost" }, cache.LookupAlarmData(0, 10, out int total).Select(d => d.Title));
            Assert.True(cache.TryGetAlarmDescriptor(1, out var second) && second.Key == 1 && second.EventState == "Monday");
            // With two descriptors, keys run 0 to 1, so key 2 is not found.
            Assert.False(cache.TryGetAlarmDescriptor(2, out _));
        }
    }
}
