/*
 * Wraps one DiBos camera reached over DCOM and turns each status callback from the
 * VideoCtrlStatusEvents sink into seven events: signal presence, too bright, too dark, too noisy,
 * adjustment, motion and recording mode. Initialize records the name, DiBos id and server name.
 * SetDiBosPointer, called by the owning server, publishes the current status and registers the
 * sink. Stop unregisters the sink and forgets the control, while SetError drops both pointers and
 * reports the signal as Disabled.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Core;
using interop.jobserver;
using log4net;

namespace Ixdalin.Vms.Server.DCOM
{
    internal class DibosDcomVideo : IDibosDcomDevice, IDibosVideo
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DibosDcomVideo));

        private IVideoInfo            videoInfo;
        private IVideoCtrl            videoCtrl;
        /// <summary>
        /// One sink for the object's lifetime, passed as the first argument to both
        /// RegisterEventInterfaces and UnregisterEventInterfaces; the second argument is always
        /// null.
        /// </summary>
        private readonly VideoCtrlStatusEvents statusEvent;

        private string dibosServer;
        private long   dibosLongId;
        private string name;

        public event Action<IDibosVideo, SignalPresence>        SignalPresenceChanged;
        public event Action<IDibosVideo, SignalQuality>         SignalTooBrightChanged;
        public event Action<IDibosVideo, SignalQuality>         SignalTooDarkChanged;
        public event Action<IDibosVideo, SignalQuality>         SignalTooNoisyChanged;
        public event Action<IDibosVideo, AdjustmentState>       AdjustmentChanged;
        public event Action<IDibosVideo, MotionDetectionState>  MotionDetectChanged;
        public event Action<IDibosVideo, RecordingMode>         RecordingModeChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DibosDcomVideo"/> class.
        /// </summary>
        internal DibosDcomVideo()
        {
            statusEvent = new VideoCtrlStatusEvents();
            statusEvent.StatusEventHandler += statusEvent_StatusEventHandler;
        }

        public void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            name = deviceName;
            // Convert.ToInt64 accepts the full long range, unlike the Convert.ToInt32 used for
            // inputs and relays.
            dibosLongId = Convert.ToInt64(args["DibosId"]);
            dibosServer = (string)args["DibosServer"];
            Logger.DebugFormat("name={0}, dibosid={1}", name, dibosLongId);
        }

        public void Stop()
        {
            // Logs whether a control is held before deciding whether there is anything to
            // unregister.
            Logger.DebugFormat("name={0}, dibosid={1}, videoctrl={2}", name, dibosLongId, null != videoCtrl);
            if (null != videoCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Camera '{1}' - unregistering event sink interface", 
                                       dibosServer, name);
                }
                videoCtrl.UnregisterEventInterfaces(statusEvent, null);
                videoCtrl = null;
            }
        }

        public void Shutdown()
        {
            Stop();
        }

        private void statusEvent_StatusEventHandler(IVideoInfo info)
        {
            // All seven events are raised on every callback whatever actually changed, so
            // subscribers see repeated values. The four signal-quality events each decode the same
            // nSignalQuality through EnumHelper.
            SignalPresenceChanged.Raise(this, EnumHelper.ToSignalPresence(info.Status.signalPresence));
            SignalTooBrightChanged.Raise(this, EnumHelper.TooBright(info.Status.nSignalQuality));
            SignalTooDarkChanged.Raise(this, EnumHelper.TooDark(info.Status.nSignalQuality));
            SignalTooNoisyChanged.Raise(this, EnumHelper.TooNoisy(info.Status.nSignalQuality));
            AdjustmentChanged.Raise(this, EnumHelper.Adjustment(info.Status.nSignalQuality));
            MotionDetectChanged.Raise(this, info.Motion ? MotionDetectionState.Detected : MotionDetectionState.Idle);
            RecordingModeChanged.Raise(this, EnumHelper.ToRecordingMode(info.RecordingMode));
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("DiBos {0}: Camera '{1}', motion = {2}", 
                                   dibosServer, name, info.Motion);
            }
        }

        /// <summary>
        /// Sets DiBos device pointers
        /// </summary>
        /// <param name="info">video info pointer</param>
        /// <param name="ctrl">video control pointer</param>
        public void SetDiBosPointer(object info, object ctrl)
        {
            videoCtrl = ctrl as IVideoCtrl;
            if (null != info)
            {
                videoInfo = info as IVideoInfo;
                // Publishes the current status before registration, so subscribers start with a
                // known state.
                statusEvent_StatusEventHandler(videoInfo);
            }
            if (null != videoCtrl)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("DiBos {0}: Camera '{1}' - registering event sink interface", 
                                       dibosServer, name);
                }
                // Registered only when the control is an IVideoCtrl; otherwise the camera reports
                // its initial status and nothing after it.
                videoCtrl.RegisterEventInterfaces(statusEvent, null);
            }
        }

        public void SetError()
        {
            videoCtrl = null;
            videoInfo = null;
            // Only SignalPresenceChanged is raised on error; the other six events keep their last
            // values for subscribers.
            SignalPresenceChanged.Raise(this, SignalPresence.Disabled);
        }

        /// <summary>
        /// Used by the server to match control-table rows to this camera.
        /// </summary>
        public long GetDibosId()
        {
            return dibosLongId;
        }
    }
}
