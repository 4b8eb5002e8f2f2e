/*
 * Tests the malfunction relay module against a file-backed object repository and two in-memory
 * devices. The fixture stores a relay data object and a malfunction setting that triggers when the
 * recorder type's connection state becomes "Disconnected". It registers a relay device with the
 * relay object's id and a recorder device of the matching type with a counting event manager, then
 * initializes and starts the module. Tests raise states through the devices' sinks and wait on the
 * relay's Closed signal, since the module may react on another thread. Dispose stops and shuts
 * down the module before disposing the broker and storage and deleting the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.MalfunctionRelay;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.MalfunctionRelay;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.MalfunctionRelay
{
    /// <summary>
    /// A device with a connection state, or a relay: closing the relay makes it active.
    /// </summary>
    internal sealed class TestDevice : IDeviceLocal, IDeviceAdapter, IRelay
    {
        /// <summary>
        /// The descriptors are static, so every TestDevice shares them. The id given here is the
        /// one the malfunction setting's trigger names.
        /// </summary>
        internal static readonly StateEventTypeDesc<ConnectionState> Connection = new StateEventTypeDesc<ConnectionState>("ConnectionStateId", "ConnectionState");
        internal static readonly StateEventTypeDesc<RelayState> Relay = new StateEventTypeDesc<RelayState>("RelayStateId", "RelayState");
        internal readonly IStateEventSink<ConnectionState> ConnectionSink;
        internal readonly IStateEventSink<RelayState> RelaySink;
        /// <summary>
        /// Set only by Close. Tests wait on it with a timeout to learn whether the module closed
        /// the relay.
        /// </summary>
        internal readonly ManualResetEventSlim Closed = new ManualResetEventSlim();

        public TestDevice(Guid id, string typeName)
        {
            Id = id;
            QualifiedTypeName = typeName;
            ConnectionSink = Connection.CreateInstance(this);
            RelaySink = Relay.CreateInstance(this);
            // The device type has no peak events and two state event types. Its type name is what
            // the module compares against the trigger's device type.
            TypeDescriptor = new DeviceTypeDesc(typeName, typeof(TestDevice), new IPeakEventTypeDesc[0], new IStateEventTypeDesc[] { Connection, Relay });
        }

        public Guid Id { get; }
        public string Name => QualifiedTypeName;
        public string QualifiedTypeName { get; }
        public IDeviceTypeDesc TypeDescriptor { get; }
        public IDeviceAdapter DeviceAdapter => this;
        public IEnumerable<IDeviceTypeDesc> DeviceTypes => new[] { TypeDescriptor };
        public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks => new IEventSink<IPeakEventTypeDesc>[0];
        public IEnumerable<IStateEventSink> StateEventSinks => new IStateEventSink[] { ConnectionSink, RelaySink };
        public RelayState RelayState => RelaySink.CurrentState;
        public void Open() => RelaySink.CurrentState = RelayState.Inactive;

        public void Close()
        {
            // The state is set before the signal, so a test that wakes from the wait already sees
            // Active.
            RelaySink.CurrentState = RelayState.Active;
            Closed.Set();
        }
    }

    /// <summary>
    /// The server's event manager with the system errors it is asked to send counted.
    /// </summary>
    internal sealed class CountingEventManager : EventManager, IEventManager
    {
        public readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Because IEventManager is implemented again on this class, calls through the interface
        /// land here and are recorded instead of reaching the base implementation.
        /// </summary>
        void IEventManager.SendSystemError(string text) => Errors.Add(text);
    }

    /// <summary>
    /// The malfunction relay as P1 wires it: the configuration's broker, the event manager as manager and
    /// event provider, and the events cache.
    /// </summary>
    public class MalfunctionRelayTests : IDisposable
    {
        /// <summary>
        /// Used both as the recorder device's type name and as the trigger's device type; the two
        /// must match for a disconnect to fire.
        /// </summary>
        private const string RecorderType = "Ixdalin.Vms.Server.DibosServer, Ixdalin.Vms.Server.DibosAdapter";
        private readonly string file = Path.Combine(Path.GetTempPath(), "malfunction-" + Guid.NewGuid() + ".gartevo");
        private readonly StorageManager storage;
        private readonly ObjectBroker broker;
        private readonly CountingEventManager manager = new CountingEventManager();
        private readonly MalfunctionRelayImp module;
        private readonly TestDevice relay;
        private readonly TestDevice recorder = new TestDevice(Guid.NewGuid(), RecorderType);

        public MalfunctionRelayTests()
        {
            // Registers the core packages before the storage is opened and data objects are
            // created.
            RegisterCorePackages.Register();
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            var relayObject = new RelayDataObject { DisplayName = "Malfunction relay" };
            broker.Add(relayObject);
            var setting = new MalfunctionRelayDataObject { MalfunctionRelay = relayObject };
            setting.TriggerEvents.Add(new TriggerEventDataObject(RecorderType, "ConnectionStateId", "Disconnected"));
            broker.Add(setting);
            // Persists the relay and the setting that references it, before the module is created
            // and reads its configuration from the broker.
            broker.Transaction.Persist();

            // The relay device takes the data object's id; that shared id is what links the
            // configured relay to this device.
            relay = new TestDevice(relayObject.Id, "Relay");
            manager.AddDevice(relay);
            manager.AddDevice(recorder);
            // The counting manager is passed twice, as event manager and as event provider, so
            // state events and system errors both go through it.
            module = new MalfunctionRelayImp(broker, manager, manager, new MalfunctionRelayEventsCache());
            // Initialized before it is started; Dispose reverses this with stop then shutdown.
            module.InitializeModule();
            module.StartModule(StartContext.Startup);
        }

        public void Dispose()
        {
            module.StopModule(StartContext.Destruct);
            module.ShutdownModule();
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void ARecorderGoingOfflineClosesTheRelayAndOtherStatesDoNot()
        {
            recorder.ConnectionSink.CurrentState = ConnectionState.Connected;
            recorder.ConnectionSink.CurrentState = ConnectionState.Reconnect;
            // Connected and Reconnect are not the trigger state, so the relay must stay open for
            // the whole 300 ms wait.
            Assert.False(relay.Closed.Wait(300));

            recorder.ConnectionSink.CurrentState = ConnectionState.Disconnected;
            // Disconnected matches the trigger; the close may arrive asynchronously, hence the
            // generous timeout.
            Assert.True(relay.Closed.Wait(5000));
            Assert.Equal(RelayState.Active, relay.RelayState);
        }

        [Fact]
        public void ARelayInErrorIsReportedOnceUntilItRecoversAndIsNotClosed()
        {
            // The relay is in Error before the trigger fires. The expected count is two: one
            // report on each entry into Error, with the pass through Unknown in between. The
            // disconnect itself must add no report and close nothing.
            relay.RelaySink.CurrentState = RelayState.Error;
            recorder.ConnectionSink.CurrentState = ConnectionState.Connected;
            recorder.ConnectionSink.CurrentState = ConnectionState.Disconnected;
            relay.RelaySink.CurrentState = RelayState.Unknown;
            relay.RelaySink.CurrentState = RelayState.Error;

            Assert.Equal(2, manager.Errors.Count);
            Assert.False(relay.Closed.Wait(300));
        }
    }
}
