/*
 * Checks that an added device can be found by its id and its type, and that events from its sinks
 * are logged through EventManager's log4net logger. A MemoryAppender is attached to the root of
 * the repository for the manager's assembly to capture rendered messages. It is removed in
 * finally, so later tests do not feed it. The peak event is logged with its parameter and extra
 * values. The state event is logged once per change, so setting the same state twice gives one
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Ixdalin.Tests.EventServices
{
    /// <summary>
    /// Fake device that owns one peak sink and one DayOfWeek state sink, both created with this
    /// device as owner; it is registered under the type id "IdInput".
    /// </summary>
    internal sealed class Input : IDeviceLocal, IDeviceAdapter
    {
        internal static readonly PeakEventTypeDesc Data = new PeakEventTypeDesc("DataInputEventId", "DataInputEvent");
        internal static readonly StateEventTypeDesc<DayOfWeek> Day = new StateEventTypeDesc<DayOfWeek>("DayEventId", "DayEvent");
        internal readonly IPeakEventSink DataSink;
        internal readonly IStateEventSink<DayOfWeek> DaySink;

        public Input()
        {
            DataSink = Data.CreateInstance(this);
            DaySink = Day.CreateInstance(this);
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Input 1";
        public string QualifiedTypeName => "Input";
        public IDeviceTypeDesc TypeDescriptor { get; } = new DeviceTypeDesc("IdInput", typeof(Input), new IPeakEventTypeDesc[] { Data }, new IStateEventTypeDesc[] { Day });
        public IDeviceAdapter DeviceAdapter => this;
        public IEnumerable<IDeviceTypeDesc> DeviceTypes => new[] { TypeDescriptor };
        public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks => new[] { DataSink };
        public IEnumerable<IStateEventSink> StateEventSinks => new[] { DaySink };
    }

    public class EventManagerTests
    {
        [Fact]
        public void EventsOfAnAddedDeviceReachTheEventManagerAndAStateOnlyWhenItChanges()
        {
            var log = new MemoryAppender();
            // The repository is looked up through EventManager's assembly, which is the repository
            // the manager's logger writes to.
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(EventManager).Assembly);
            hierarchy.Root.AddAppender(log);
            // log4net treats an unconfigured hierarchy as disabled and drops every event, so the
            // flag must be set before the appender can receive anything.
            hierarchy.Configured = true;
            try
            {
                var manager = new EventManager();
                var input = new Input();
                manager.AddDevice(input);

                var data = new LogContainer(DateTime.UtcNow);
                // "door" appears after the colon in the first expected line, and the dictionary
                // entry appears after it as "Count=2".
                data.SetEventParams("door");
                input.DataSink.FireEvent(input, data, new Dictionary<string, object> { { "Count", 2 } });
                // The state starts at default(DayOfWeek), which is Sunday, so this logs "Sunday ->
                // Monday" together with the "test" text.
                input.DaySink.SetState(DayOfWeek.Monday, "test");
                // Assigning Monday again is no change, so the expected list holds no third line.
                input.DaySink.CurrentState = DayOfWeek.Monday;

                Assert.Same(input, manager.GetDevice(input.Id));
                Assert.Equal("IdInput", manager.DeviceTypes["IdInput"].DeviceTypeId);
                // Only messages from the EventManager logger are compared, so output from other
                // loggers is ignored.
                Assert.Equal(new[]
                {
                    $"Event DataInputEventId of device 'Input 1' ({input.Id}): door Count=2",
                    $"Event DayEventId of device 'Input 1' ({input.Id}): Sunday -> Monday test"
                }, log.GetEvents().Where(e => e.LoggerName == typeof(EventManager).FullName).Select(e => e.RenderedMessage));
            }
            finally
            {
                hierarchy.Root.RemoveAppender(log);
            }
        }
    }
}
