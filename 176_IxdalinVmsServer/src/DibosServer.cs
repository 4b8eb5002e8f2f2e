/*
 * Represents a Dibos recorder as a device with a connection state plus reset and disk-failure
 * events, backed by a web-service or DCOM implementation chosen in Initialize. Initialize takes
 * the display name and network address from the "DibosDataObject" argument. It then wires three
 * backend events to handlers that drop anything coming from a backend that is no longer current.
 * Reset and disk-failure notifications are raised both as plain .NET events and through framework
 * peak sinks, and connection changes go to a state sink with a debug log line. Stop and Shutdown
 * swap the backend out atomically and unhook all three handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.DCOM;
using Ixdalin.Vms.Server.WebServices;

using ObjectRepository.Packages.Dibos;

namespace Ixdalin.Vms.Server
{
    [DeviceCategory(typeof(DiBosServerDeviceDataObject), "IdDiBosCategory", "IdDiBosDevice")]
    public class DibosServer : Device, IRecorderDevice, IConnection
    {
        /// <summary>
        /// Two peak event types, server reset and disk failed, and one state type, connection
        /// state; the constructor builds one sink from each of these descriptors.
        /// </summary>
        public static readonly DeviceTypeDesc DeviceTypeDesc =
            new DeviceTypeDesc(typeof(DibosServer), new[] {
                                                            Device.EventTypeProvider.ServerResetEventDesc,
                                                            Device.EventTypeProvider.DiskFailedEventDesc,
                                                        },
                                                   new[] {
                                                            Device.EventTypeProvider.ConnectionStateDesc,
                                                        });

        private readonly IPeakEventSink diskFailedSink;
        private readonly IPeakEventSink serverResetSink;
        private readonly IStateEventSink<ConnectionState> connectionState;

        /// <summary>
        /// Kept only to identify the recorder in the log messages of FireResetEvent and the
        /// ConnectionState setter.
        /// </summary>
        private volatile string networkAddress;
        private volatile IDibosServer dibosServer;

        public DibosServer()
            : base(DeviceTypeDesc)
        {
            this.connectionState = Device.EventTypeProvider.ConnectionStateDesc.CreateInstance(this);
            this.diskFailedSink = Device.EventTypeProvider.DiskFailedEventDesc.CreateInstance(this);
            this.serverResetSink = Device.EventTypeProvider.ServerResetEventDesc.CreateInstance(this);
        }

        public override void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            // The cast throws if the key is absent or holds another type; it is read before the
            // base call because its DisplayName replaces deviceName for the base class.
            var dibosDataObject = (DiBosServerDeviceDataObject)args["DibosDataObject"];

            base.Initialize(deviceId, dibosDataObject.DisplayName, adapter, args);

            this.networkAddress = dibosDataObject.NetworkAddress;

            // Throws if the key is absent or not a boxed bool; true picks DibosWsServer, false
            // DibosDcomServer.
            var useWebServices = (bool)args["UseWebServices"];

            IDibosServer newDibosServer = null;

            if (useWebServices)
            {
                newDibosServer = new DibosWsServer();
            }
            else
            {
                newDibosServer = new DibosDcomServer();
            }

            this.dibosServer = newDibosServer;
            // All three handlers are attached before the backend initializes, so events raised
            // during its Initialize are already routed here.
            this.dibosServer.ConnectionStateEvent += this.DibosServerConnectionStateEvent;
            this.dibosServer.ServerResetEvent += this.DibosServerResetEvent;
            this.dibosServer.DiskFailedEvent += this.DibosServerDiskFailedEvent;
            // The backend receives the original deviceName argument, not the display name given to
            // the base class.
            this.dibosServer.Initialize(deviceId, deviceName, adapter, args);
        }

        private void DibosServerConnectionStateEvent(IDibosServer sender, ConnectionState newConnectionState)
        {
            // Each handler checks the sender against the current backend, so a replaced or
            // detached instance cannot change state or fire events.
            if (ReferenceEquals(sender, this.dibosServer))
            {
                ConnectionState = newConnectionState;
            }
        }

        private void DibosServerResetEvent(IDibosServer sender)
        {
            if (ReferenceEquals(sender, this.dibosServer))
            {
                FireResetEvent();
            }
        }

        private void DibosServerDiskFailedEvent(IDibosServer sender, string drive)
        {
            if (ReferenceEquals(sender, this.dibosServer))
            {
                FireDiskFailedEvent(drive);
            }
        }

        public override void Stop()
        {
            // Exchange clears the field and returns the old backend in one step, so a second Stop
            // or a concurrent Shutdown sees null and skips the unhooking.
            IDibosServer currentInstance = Interlocked.Exchange(ref this.dibosServer, null);

            if (currentInstance != null)
            {
                currentInstance.ConnectionStateEvent -= this.DibosServerConnectionStateEvent;
                currentInstance.ServerResetEvent -= this.DibosServerResetEvent;
                currentInstance.DiskFailedEvent -= this.DibosServerDiskFailedEvent;

                currentInstance.Stop();
            }

            // Set even when no backend was present, so after Stop the device reports Disconnected;
            // Shutdown does not touch the state.
            ConnectionState = ConnectionState.Disconnected;

            base.Stop();
        }

        public override void Shutdown()
        {
            IDibosServer currentInstance = Interlocked.Exchange(ref this.dibosServer, null);

            if (currentInstance != null)
            {
                currentInstance.ConnectionStateEvent -= this.DibosServerConnectionStateEvent;
                currentInstance.ServerResetEvent -= this.DibosServerResetEvent;
                currentInstance.DiskFailedEvent -= this.DibosServerDiskFailedEvent;
                currentInstance.Shutdown();
            }

            base.Shutdown();
        }

        /// <summary>
        /// Event signaling that dibos has raised an reset event
        /// </summary>
        public event ResetDlgt ServerResetEvent;

        /// <summary>
        /// Event signaling that dibos has raised an disk failed event
        /// </summary>
        public event DiskEventDlgt DiskFailedEvent;

        /// <summary>
        /// Raises a reset event
        /// </summary>
        void FireResetEvent()
        {
            // Local copy avoids a null call if the last subscriber leaves between check and
            // invoke; the .NET event runs before the sink and the log line, so an exception from a
            // subscriber skips both.
            ResetDlgt resetEvent = ServerResetEvent;
            if (resetEvent != null)
            {
                resetEvent();
            }

            this.serverResetSink.FireEvent(this, null);
            logger.InfoFormat("Dibos {0}: Received reset event.", this.networkAddress);
        }

        /// <summary>
        /// Raises a disk failed event
        /// </summary>
        void FireDiskFailedEvent(string drive)
        {
            DiskEventDlgt diskFailedEvent = DiskFailedEvent;
            if (diskFailedEvent != null)
            {
                diskFailedEvent(drive);
            }

            // The drive name reaches the sink in a property dictionary under the key "drive", with
            // the second argument left null.
            this.diskFailedSink.FireEvent(this, null, new Dictionary<string, object>() { { "drive", drive } });
        }

        public ConnectionState ConnectionState
        {
            get
            {
                return this.connectionState.CurrentState;
            }

            // Public setter, so callers other than the backend handler can set the state too;
            // every set is logged at debug level before it reaches the sink.
            set
            {
                logger.DebugFormat("DiBos {0}: ConnectionState changed to {1}", this.networkAddress, value);
                this.connectionState.CurrentState = value;
            }
        }
    }
}
