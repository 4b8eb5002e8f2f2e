/*
 * Exposes a Dibos input to the device framework and hands the actual connection to a web-service
 * or DCOM backend, chosen in Initialize from the "UseWebServices" argument. The backend reports
 * back through two handlers. One stores input-state changes in the state sink. The other fires the
 * data-input sink and DataInputEvent for each metadata event. Each handler compares the sender
 * with the current backend, so events from a backend that has been replaced or detached are
 * ignored. Stop and Shutdown detach the backend atomically and unhook both handlers before passing
 * the call on and running the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Server.DCOM;
using Ixdalin.Vms.Server.WebServices;

using ObjectRepository.Packages.Dibos;

namespace Ixdalin.Vms.Server
{
    [DeviceCategory(typeof(DiBosInputDataObject), "IdDiBosCategory", "IdDiBosInputDevice")]
    public class DibosInput : Device, IInput, IDataInput
    {
        /// <summary>
        /// Declares one peak event type, data input, and one state event type, input state; the
        /// constructor creates a sink from each of these same descriptors.
        /// </summary>
        public static readonly DeviceTypeDesc DeviceTypeDesc =
            new DeviceTypeDesc(typeof(DibosInput), new[] {
                                                            Device.EventTypeProvider.DataInputDesc,
                                                        },
                                                   new[] {
                                                            Device.EventTypeProvider.InputStateDesc,
                                                        });

        private readonly IStateEventSink<InputState> inputStateSink;
        private readonly IPeakEventSink dataInputSink;

        /// <summary>
        /// Volatile so every read sees the latest assignment; it is null before Initialize and
        /// after Stop or Shutdown clear it with Interlocked.Exchange.
        /// </summary>
        private volatile IDibosInput dibosInput;

        public DibosInput()
            : base(DeviceTypeDesc)
        {
            this.dataInputSink = Device.EventTypeProvider.DataInputDesc.CreateInstance(this);
            this.inputStateSink = Device.EventTypeProvider.InputStateDesc.CreateInstance(this);
        }

        public InputState InputState
        {
            get
            {
                return this.inputStateSink.CurrentState;
            }

            private set
            {
                this.inputStateSink.CurrentState = value;
            }
        }

        /// <summary>
        /// Event signaled when Dibos raised a meta data event
        /// </summary>
        [EventDescriptionAttribute("IdDataInput", "Ixdalin.Vms.Core.Resources.Resources")]
        public event DataInputDlgt DataInputEvent;

        /// <summary>
        /// Returns a reference to the DiBosWsInput 
        /// </summary>
        internal IDibosWsDevice DiBosWsDevice
        {
            get
            {
                // Null when the backend is the DCOM variant or no backend is set, because the
                // as-cast fails.
                return this.dibosInput as IDibosWsDevice;
            }
        }

        /// <summary>
        /// Returns a reference to the DiBosDomInput 
        /// </summary>
        internal IDibosDcomDevice DiBosDomDevice
        {
            get
            {
                return this.dibosInput as IDibosDcomDevice;
            }
        }

        internal void InvokeDataInputEvent(LogContainer logContainer)
        {
            // Copies the delegate to a local so it cannot turn null between the check and the
            // call; a null logContainer is dropped without raising anything.
            DataInputDlgt onDataInputEvent = this.DataInputEvent;

            if (logContainer != null && onDataInputEvent != null)
            {
                onDataInputEvent(logContainer);
            }
        }

        public override void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            base.Initialize(deviceId, deviceName, adapter, args);

            // Throws if the key is absent or its value is not a boxed bool; true picks
            // DibosWsInput, false picks DibosDcomInput.
            var useWebServices = (bool)args["UseWebServices"];

            IDibosInput newDibosInput = null;

            if (useWebServices)
            {
                newDibosInput = new DibosWsInput();
            }
            else
            {
                newDibosInput = new DibosDcomInput();
            }

            this.dibosInput = newDibosInput;
            // Handlers are attached before the backend's own Initialize, so events it raises while
            // initializing already reach this device.
            this.dibosInput.InputStateChanged += this.InputStateChanged;
            this.dibosInput.MetaDataEvent += this.MetaDataEvent;
            this.dibosInput.Initialize(deviceId, deviceName, adapter, args);
        }

        private void InputStateChanged(IDibosInput sender, InputState newInputState)
        {
            // Drops callbacks from a backend that Stop, Shutdown or a later Initialize has
            // replaced, so a stale instance cannot overwrite the current state.
            if (ReferenceEquals(sender, this.dibosInput))
            {
                InputState = newInputState;
            }
        }

        private void MetaDataEvent(IDibosInput sender, LogContainer logContainer)
        {
            if (ReferenceEquals(sender, this.dibosInput))
            {
                // The framework sink fires before the .NET event, and both receive the same
                // container.
                dataInputSink.FireEvent(this, logContainer);
                InvokeDataInputEvent(logContainer);
            }
        }

        public override void Stop()
        {
            // Exchange takes the backend and clears the field in one step, so a repeated or
            // concurrent Stop or Shutdown finds null and only runs the base call.
            IDibosInput currentInstance = Interlocked.Exchange(ref this.dibosInput, null);

            if (currentInstance != null)
            {
                currentInstance.InputStateChanged -= this.InputStateChanged;
                currentInstance.MetaDataEvent -= this.MetaDataEvent;
                currentInstance.Stop();
                // Reset only when a backend was actually stopped; Shutdown leaves the last state
                // unchanged.
                InputState = InputState.Unknown;
            }

            base.Stop();
        }

        public override void Shutdown()
        {
            IDibosInput currentInstance = Interlocked.Exchange(ref this.dibosInput, null);

            if (currentInstance != null)
            {
                currentInstance.InputStateChanged -= this.InputStateChanged;
                currentInstance.MetaDataEvent -= this.MetaDataEvent;
                currentInstance.Shutdown();
            }

            base.Shutdown();
        }
    }
}
