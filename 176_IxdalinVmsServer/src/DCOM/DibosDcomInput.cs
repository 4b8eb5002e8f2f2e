/*
 * Wraps one DiBos input reached over DCOM and turns the server's callbacks into InputStateChanged
 * and MetaDataEvent notifications. Initialize only records the name, DiBos id and server name. The
 * owning server later calls SetDiBosPointer, which publishes the current status at once and
 * registers the shared event sink with the input control. Stop unregisters that same sink and
 * forgets the control, while SetError forgets both pointers and reports Unknown. The initial
 * status and later status callbacks both go through InputEventStatusEventHandler, so subscribers
 * always see the same mapping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;
using interop.commoninterfaceslib;
using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Server.DCOM
{
    internal class DibosDcomInput : IDibosDcomDevice, IDibosInput
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosDcomInput));

        private IInputInfo inputInfo;
        /// <summary>
        /// One sink for the object's lifetime. The instance registered in SetDiBosPointer is the
        /// one Stop passes to UnregisterEventInterface.
        /// </summary>
        private readonly InputCtrlEvents inputEvent = new InputCtrlEvents();
        private IInputCtrl inputCtrl;
        private long dibosId;
        private string dibosServer;
        private string name;
        /// <summary>
        /// Environment.TickCount in milliseconds at the start of the current statistics interval; 0
        /// means no interval has started yet.
        /// </summary>
        private int lastTickCount;
        /// <summary>
        /// Counted only while debug logging is enabled, and reset to 0 by Stop.
        /// </summary>
        private int totalStateChanges;

        public event Action<IDibosInput, InputState> InputStateChanged;
        public event Action<IDibosInput, LogContainer> MetaDataEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="DibosDcomInput"/> class.
        /// </summary>
        internal DibosDcomInput()
        {
            inputEvent.StatusEventHandler += InputEventStatusEventHandler;
            inputEvent.MetaDataEvent += InputEventMetaDataEvent;
        }

        public void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            name = deviceName;
            // Convert.ToInt32 throws OverflowException for ids outside the int range even though
            // the field is a long. The server matches this value against each control's ID.
            dibosId = Convert.ToInt32(args["DibosId"]);
            dibosServer = (string)args["DibosServer"];
        }

        public void Stop()
        {
            if (null != inputCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Input '{1}' - unregistering event sink interface",
                                       dibosServer, name);
                }
                inputCtrl.UnregisterEventInterface(inputEvent);
                inputCtrl = null;
                totalStateChanges = 0; // reset counter
            }
        }

        public void Shutdown()
        {
            Stop();
        }

        private void InputEventStatusEventHandler(IInputInfo info)
        {
            if (Logger.IsDebugEnabled)
            {
                TraceStatistics();
            }
            // Statuses not listed below keep Unknown; out-of-order is mapped to Unknown
            // explicitly.
            var state = InputState.Unknown;
            switch (info.Status)
            {
                case enumInputStatus.INPUTSTATUS_ACTIVE:
                    state = InputState.Active;
                    break;
                case enumInputStatus.INPUTSTATUS_INACTIVE:
                    state = InputState.Inactive;
                    break;
                case enumInputStatus.INPUTSTATUS_OUTOFORDER:
                    state = InputState.Unknown;
                    break;
            }
            InputStateChanged.Raise(this, state);
        }

        /// <summary>
        /// The first call only starts the interval; later calls log the running total at most once
        /// per 300000 ms. Example: a first call at tick 1000 stores 1000, a call at 200000 logs
        /// nothing, and a call at 301000 logs and restarts the interval at 301000.
        /// </summary>
        private void TraceStatistics()
        {
            totalStateChanges++;
            if (0 == lastTickCount)
            {
                lastTickCount = Environment.TickCount;
                return;
            }
            if ((Environment.TickCount - lastTickCount) >= 300000 /* 5 Minutes */)
            {
                lastTickCount = Environment.TickCount;
                Logger.DebugFormat("DiBos {0}: Input '{1}' received {2} state changes",
                    dibosServer, name, totalStateChanges);
            }
        }
        /// <summary>
        /// Null metadata is ignored; otherwise DibosDcomMetaData builds the LogContainer handed to
        /// subscribers.
        /// </summary>
        private void InputEventMetaDataEvent(IInputInfo2 info2)
        {
            if (null != info2)
            {
                var metaData = new DibosDcomMetaData(info2);
                LogContainer logContainer = metaData.CreateLogContainer();
                MetaDataEvent.Raise(this, logContainer);
            }
        }

        /// <summary> Sets DiBos device pointers. </summary>
        /// <param name="info"> input info pointer </param>
        /// <param name="ctrl"> input control pointer </param>
        public void SetDiBosPointer(object info, object ctrl)
        {
            inputCtrl = ctrl as IInputCtrl;
            if (null != info)
            {
                inputInfo = info as IInputInfo;
                // Publishes the current status before the sink is registered, so subscribers get
                // an initial state without waiting for a change.
                InputEventStatusEventHandler(inputInfo);
            }
            if (null != inputCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Input '{1}' - registering event sink interface", 
                                       dibosServer, name);
                }
                inputCtrl.RegisterEventInterface(inputEvent);
            }
        }

        public void SetError()
        {
            inputCtrl = null;
            inputInfo = null;
            InputStateChanged.Raise(this, InputState.Unknown);
        }

        public long GetDibosId()
        {
            return dibosId;
        }
    }
}
