/*
 * Wraps one DiBos relay reached over DCOM: Close activates the output control, Open deactivates
 * it, and status callbacks become RelayStateChanged events. The control is registered with an
 * InputCtrlEvents sink by casting it to IInputCtrl, so the object given to SetDiBosPointer must
 * implement both control interfaces, as the server's input-group rows do. The lifecycle matches
 * the input wrapper: Initialize records identifiers, SetDiBosPointer publishes the current status
 * and registers the sink, Stop unregisters it, and SetError drops the control and reports Unknown.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;
using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Server.DCOM
{
    internal class DibosDcomRelay : IDibosDcomDevice, IDibosRelay
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosDcomRelay));

        private IOutputCtrl outputCtrl;
        /// <summary>
        /// Only status callbacks are hooked here; the sink's metadata event has no subscriber.
        /// </summary>
        private readonly InputCtrlEvents inputEvent;
        private long dibosId;
        private string dibosServer;
        private string name;

        public event Action<IDibosRelay, RelayState> RelayStateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DibosDcomRelay"/> class.
        /// </summary>
        internal DibosDcomRelay()
        {
            inputEvent = new InputCtrlEvents();
            inputEvent.StatusEventHandler += inputEvent_StatusEventHandler;
        }

        /// <summary> Initializes the device interface. Called by WCF if using WCF. </summary>
        /// <param name="deviceId"> device identifier </param>
        /// <param name="relayName"> relay name </param>
        /// <param name="adapter"> device adapter </param>
        /// <param name="args"> additional device specific arguments </param>
        public void Initialize(Guid deviceId, string relayName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            name = relayName;
            // As with inputs, ids outside the int range make Convert.ToInt32 throw.
            dibosId = Convert.ToInt32(args["DibosId"]);
            dibosServer = (string)args["DibosServer"];
        }

        public void Stop()
        {
            if (null != outputCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Relay '{1}' - unregistering event sink interface", 
                                       dibosServer, name);
                }
                ((IInputCtrl)outputCtrl).UnregisterEventInterface(inputEvent);
                outputCtrl = null;
            }
        }

        public void Shutdown()
        {
            Stop();
        }

        /// <summary>
        /// Without a control, Close and Open do nothing and raise no error.
        /// </summary>
        public void Close()
        {
            outputCtrl?.Activate();
        }

        public void Open()
        {
            outputCtrl?.Deactivate();
        }

        private void inputEvent_StatusEventHandler(interop.commoninterfaceslib.IInputInfo info)
        {
            // Unlisted statuses stay Unknown.
            var state = RelayState.Unknown;
            switch (info.Status)
            {
                case interop.commoninterfaceslib.enumInputStatus.INPUTSTATUS_ACTIVE:
                    state = RelayState.Active;
                    break;
                case interop.commoninterfaceslib.enumInputStatus.INPUTSTATUS_INACTIVE:
                    state = RelayState.Inactive;
                    break;
                case interop.commoninterfaceslib.enumInputStatus.INPUTSTATUS_OUTOFORDER:
                    state = RelayState.Unknown;
                    break;
            }
            RelayStateChanged.Raise(this, state);
        }

        /// <summary>
        /// Sets DiBos device pointers
        /// </summary>
        /// <param name="info">relay info pointer</param>
        /// <param name="ctrl">relay control pointer</param>
        public void SetDiBosPointer(object info, object ctrl)
        {
            // A control that isn't an IOutputCtrl leaves outputCtrl null, so Close, Open and
            // registration all have no effect.
            outputCtrl = ctrl as IOutputCtrl;
            if (null != info)
            {
                // The initial status is published before the sink is registered.
                inputEvent_StatusEventHandler(info as interop.commoninterfaceslib.IInputInfo);
            }
            if (null != outputCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Relay '{1}' - registering event sink interface",
                                       dibosServer, name); 
                }
                ((IInputCtrl)outputCtrl).RegisterEventInterface(inputEvent);
            }
        }

        public void SetError()
        {
            // Only the reference is dropped; Close and Open become no-ops until the next
            // SetDiBosPointer.
            outputCtrl = null;
            RelayStateChanged.Raise(this, RelayState.Unknown);
        }

        /// <summary>
        /// Used by the server to find this relay among its children.
        /// </summary>
        public long GetDibosId()
        {
            return dibosId;
        }
    }
}
