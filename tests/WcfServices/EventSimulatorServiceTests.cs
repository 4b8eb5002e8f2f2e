/*
 * Tests the event simulator service host and service. EventSimulatorHostRun sets the
 * SimulationMode domain data flag, starts the host and probes TCP port 5395 with a two-second
 * timeout; the first test expects the port to open only when the flag is true. The other tests
 * build the service directly on an EventManager holding one Input device, then either raise peak
 * and state events and read the manager's log output, or check the fault type returned for bad
 * requests.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Tests.EventServices;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Configuration;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Executor;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Ixdalin.Tests.WcfServices
{
    public class EventSimulatorHostRun : MarshalByRefObject
    {
        /// <summary>
        /// Starts the host in P1's settings with the launcher's simulation flag; says whether its endpoint listens.
        /// </summary>
        public bool Run(bool simulationMode)
        {
            // Set on the current domain before the host is created and started.
            AppDomain.CurrentDomain.SetData("SimulationMode", simulationMode);
            var host = new EventSimulatorServiceHost(new EventManager(), new SessionChannelRegistry());
            host.Start();
            try
            {
                using (var client = new System.Net.Sockets.TcpClient())
                {
                    // A connection made within 2000 ms means the endpoint listens; a refused
                    // connection surfaces as an AggregateException from Wait and counts as not
                    // listening.
                    return client.ConnectAsync("127.0.0.1", 5395).Wait(2000) && client.Connected;
                }
            }
            catch (AggregateException)
            {
                return false;
            }
            finally
            {
                // Stopped on every path, including after a failed connect.
                host.Stop();
            }
        }
    }

    public class EventSimulatorServiceTests
    {
        [Fact]
        public void TheHostOpensOnlyInSimulationMode()
        {
            Assert.False(P1Domain.Create<EventSimulatorHostRun>().Run(false));
            Assert.True(P1Domain.Create<EventSimulatorHostRun>().Run(true));
        }

        /// <summary>
        /// The service as its host makes it for a session: on P1's event manager (235), which holds a device.
        /// </summary>
        private static EventSimulatorServiceImpl Create(EventManager manager)
        {
            var registry = new SessionChannelRegistry();
            // The host is only constructed and then dropped; the service gets the same manager and
            // registry, an empty ConfigurationData and string.Empty as its last argument.
            new EventSimulatorServiceHost(manager, registry);
            return new EventSimulatorServiceImpl(manager, new ConfigurationData(), new EventExecutor(manager), registry, string.Empty);
        }

        [Fact]
        public void ListsTheEventManagersDevicesAndRaisesTheirPeakAndStateEventsThere()
        {
            var log = new MemoryAppender();
            // A MemoryAppender on the root of the log4net repository for the EventManager assembly
            // captures the manager's messages; Configured is set so the hierarchy logs, and the
            // appender is removed in finally.
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(EventManager).Assembly);
            hierarchy.Root.AddAppender(log);
            hierarchy.Configured = true;
            try
            {
                var manager = new EventManager();
                var input = new Input();
                manager.AddDevice(input);
                EventSimulatorServiceImpl service = Create(manager);

                // Asks for a first chunk of at most 10 devices; with one device in the manager the
                // operation is already finished.
                DevicesResult devices = service.GetDevicesFirst(10);
                EntityCategory device = devices.Devices.Single();
                service.RaiseEvent(new PeakEvent { EntityId = device.EntityId, EventTypeId = device.PeakEventTypeIds.Single() });
                // The state event moves the input's day state, which the log shows as Sunday ->
                // Monday.
                service.RaiseEvent(new StateChangeEvent { EntityId = device.EntityId, EventTypeId = device.StateEventTypeIds.Single(), NewStateValue = "Monday" });

                Assert.True(devices.IsOperationFinished);
                // Only EventManager logger messages are compared; the peak event has no state
                // change, so its text ends with "Simulated Event " and a trailing space.
                Assert.Equal(new[]
                {
                    $"Event DataInputEventId of device 'Input 1' ({input.Id}): Simulated Event ",
                    $"Event DayEventId of device 'Input 1' ({input.Id}): Sunday -> Monday Simulated Event"
                }, log.GetEvents().Where(e => e.LoggerName == typeof(EventManager).FullName).Select(e => e.RenderedMessage));
            }
            finally
            {
                hierarchy.Root.RemoveAppender(log);
            }
        }

        [Fact]
        public void AnUnknownDeviceOrAnOversizedChunkIsRefusedWithItsFault()
        {
            var manager = new EventManager();
            manager.AddDevice(new Input());
            EventSimulatorServiceImpl service = Create(manager);

            // A random entity id matches no device, so the manager's exception comes back as an
            // ExceptionFromEventManager fault.
            var unknown = Assert.Throws<FaultException<EventSimulatorFault>>(() => service.RaiseEvent(new PeakEvent { EntityId = Guid.NewGuid(), EventTypeId = "DataInputEventId" }));
            // A chunk size of 501 is refused with ExceededChunkSize, while 10 is accepted in the
            // test above.
            var chunk = Assert.Throws<FaultException<EventSimulatorFault>>(() => service.GetDevicesFirst(501));

            Assert.Equal(EventSimulatorFaultType.ExceptionFromEventManager, unknown.Detail.FaultType);
            Assert.Equal(EventSimulatorFaultType.ExceededChunkSize, chunk.Detail.FaultType);
        }
    }
}
