/*
 * Wraps a Dibos relay as an IRelay device. Open and Close are forwarded to a web-service or DCOM
 * backend chosen in Initialize from the "UseWebServices" argument. The backend reports relay
 * position through RelayStateChanged, which stores it in the framework's relay-state sink if the
 * sender is still the current backend. Stop and Shutdown detach the backend atomically and unhook
 * the handler; only Stop resets the state to Unknown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.DCOM;
using Ixdalin.Vms.Server.WebServices;

using ObjectRepository.Packages.Dibos;

namespace Ixdalin.Vms.Server
{
    [DeviceCategory(typeof(DiBosRelayDataObject), "IdDiBosCategory", "IdDiBosRelayDevice")]
    public class DibosRelay : Device, IRelay
    {
        /// <summary>
        /// No peak event types, only the relay-state type; the empty array fills the descriptor's
        /// peak-event list.
        /// </summary>
        public static readonly DeviceTypeDesc DeviceTypeDesc =
            new DeviceTypeDesc(typeof(DibosRelay), new IPeakEventTypeDesc[0],
                                                   new[] {
                                                            Device.EventTypeProvider.RelayStateDesc,
                                                        });

        private volatile IDibosRelay dibosRelay;
        private readonly IStateEventSink<RelayState> relayState;

        public DibosRelay()
            : base(DeviceTypeDesc)
        {
            this.relayState = Device.EventTypeProvider.RelayStateDesc.CreateInstance(this);
        }

        /// <summary>
        /// Returns a reference to the DiBosWsRelay 
        /// </summary>
        internal IDibosWsDevice DiBosWsDevice
        {
            get
            {
                return this.dibosRelay as IDibosWsDevice;
            }
        }

        /// <summary>
        /// Returns a reference to the DiBosDomRelay 
        /// </summary>
        internal IDibosDcomDevice DiBosDomDevice
        {
            get
            {
                return this.dibosRelay as IDibosDcomDevice;
            }
        }

        public void Open()
        {
            // The volatile field is read once into a local so a concurrent Stop that nulls it
            // cannot cause a null call; before Initialize or after Stop, Open does nothing.
            IDibosRelay tmp = this.dibosRelay;
            if (tmp != null)
            {
                tmp.Open();
            }
        }

        public void Close()
        {
            // Same single read as Open; with no backend the request is silently ignored.
            IDibosRelay tmp = this.dibosRelay;
            if (tmp != null)
            {
                tmp.Close();
            }
        }

        public RelayState RelayState
        {
            get
            {
                return this.relayState.CurrentState;
            }

            private set
            {
                this.relayState.CurrentState = value;
            }
        }

        public override void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            base.Initialize(deviceId, deviceName, adapter, args);

            // Throws if the key is absent or its value is not a boxed bool; true selects
            // DibosWsRelay, false DibosDcomRelay.
            var useWebServices = (bool)args["UseWebServices"];

            IDibosRelay newDibosRelay = null;

            if (useWebServices)
            {
                newDibosRelay = new DibosWsRelay();
            }
            else
            {
                newDibosRelay = new DibosDcomRelay();
            }

            this.dibosRelay = newDibosRelay;
            // Subscribed before the backend initializes so a state it reports during Initialize is
            // already handled.
            this.dibosRelay.RelayStateChanged += this.RelayStateChanged;
            this.dibosRelay.Initialize(deviceId, deviceName, adapter, args);
        }

        private void RelayStateChanged(IDibosRelay sender, RelayState newRelayState)
        {
            // Ignores a backend that has been swapped out, so its late reports cannot overwrite
            // the state.
            if (ReferenceEquals(sender, this.dibosRelay))
            {
                RelayState = newRelayState;
            }
        }

        public override void Stop()
        {
            // Atomic swap to null means only one of Stop or Shutdown ever unhooks and stops a
            // given backend.
            IDibosRelay currentInstance = Interlocked.Exchange(ref this.dibosRelay, null);

            if (currentInstance != null)
            {
                currentInstance.RelayStateChanged -= this.RelayStateChanged;
                currentInstance.Stop();
                // Unknown because no backend remains to report the real relay position.
                RelayState = RelayState.Unknown;
            }

            base.Stop();
        }

        public override void Shutdown()
        {
            IDibosRelay currentInstance = Interlocked.Exchange(ref this.dibosRelay, null);

            if (currentInstance != null)
            {
                currentInstance.RelayStateChanged -= this.RelayStateChanged;
                currentInstance.Shutdown();
            }

            base.Shutdown();
        }
    }
}
