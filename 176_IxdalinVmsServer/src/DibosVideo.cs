/*
 * Presents one camera channel to the server as a device with eight state events. Initialize picks
 * a web-service or a DCOM backend from the UseWebServices argument, subscribes to its change
 * events and then initializes it. Each handler copies the reported value into a state event sink,
 * whose CurrentState also backs the matching public property. Handlers drop events from any
 * backend other than the current one. Stop and Shutdown detach the backend atomically before
 * unsubscribing and stopping it, so events that arrive late are ignored.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.DCOM;
using Ixdalin.Vms.Server.WebServices;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using ICamera = Ixdalin.Vms.Core.ICamera;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// This class represents a video device of the DiBos. The class is using the dibos Connection Manager instance for all it's data.<br/>
    /// </summary>
    [DeviceCategory(typeof(ObjectRepository.Packages.Dibos.DiBosCameraDataObject), "IdDiBosCategory", "IdDiBosVideoDevice")]
    public class DibosVideo : Device, ICamera, ISignalPresence, IMotionDetect, IRecordingMode, ISignalQuality, IAdjustment, ICameraVisibilityState
    {
        /// <summary>
        /// Built once in the static constructor and passed to the base constructor. It lists no
        /// peak events and the eight state event types this class creates sinks for.
        /// </summary>
        public static readonly DeviceTypeDesc DeviceTypeDesc;
        /// <summary>
        /// Each sink holds the current value of one state event, and the matching property reads
        /// and writes its CurrentState.
        /// </summary>
        private readonly IStateEventSink<SignalPresence> signalPresence;
        private readonly IStateEventSink<SignalQuality> signalTooBright;
        private readonly IStateEventSink<SignalQuality> signalTooDark;
        private readonly IStateEventSink<SignalQuality> signalTooNoisy;
        private readonly IStateEventSink<AdjustmentState> adjustment;
        private readonly IStateEventSink<MotionDetectionState> motionDetect;
        private readonly IStateEventSink<RecordingMode> recordingMode;
        /// <summary>
        /// No backend handler feeds this sink; it changes only through the public VisibilityState
        /// setter.
        /// </summary>
        private readonly IStateEventSink<VisibilityState> visibilityState;
        /// <summary>
        /// Written in Initialize from the Number argument; volatile so readers on other threads see
        /// the written value.
        /// </summary>
        private volatile int logicalNr;
        /// <summary>
        /// The current backend, or null before Initialize and after Stop or Shutdown. The handlers
        /// compare each sender against it.
        /// </summary>
        private volatile IDibosVideo dibosVideo;

        static DibosVideo()
        {
            DeviceTypeDesc = new DeviceTypeDesc(typeof (DibosVideo),
                new IPeakEventTypeDesc[0],
                new IStateEventTypeDesc[]
                {
                    EventTypeProvider.AdjustmentStateDesc, EventTypeProvider.MotionDetectedDesc,
                    EventTypeProvider.RecordingModeDesc, EventTypeProvider.SignalPresenceStateDesc,
                    EventTypeProvider.SignalTooBrightStateDesc, EventTypeProvider.SignalTooDarkStateDesc,
                    EventTypeProvider.SignalTooNoisyStateDesc, EventTypeProvider.VisibilityStateDesc
                });
        }

        public DibosVideo()
          : base(DeviceTypeDesc)
        {
            // Sinks are created in the constructor, before Initialize, so the properties have a
            // state to return even if no backend event ever arrives.
            signalPresence = EventTypeProvider.SignalPresenceStateDesc.CreateInstance(this);
            signalTooBright = EventTypeProvider.SignalTooBrightStateDesc.CreateInstance(this);
            signalTooDark = EventTypeProvider.SignalTooDarkStateDesc.CreateInstance(this);
            signalTooNoisy = EventTypeProvider.SignalTooNoisyStateDesc.CreateInstance(this);
            adjustment = EventTypeProvider.AdjustmentStateDesc.CreateInstance(this);
            motionDetect = EventTypeProvider.MotionDetectedDesc.CreateInstance(this);
            recordingMode = EventTypeProvider.RecordingModeDesc.CreateInstance(this);
            visibilityState = EventTypeProvider.VisibilityStateDesc.CreateInstance(this);
        }

        #region Public members

        /// <summary>
        /// Null unless the backend is the web-service type; the DCOM accessor below is null in the
        /// opposite case, and both are null after Stop.
        /// </summary>
        internal IDibosWsDevice DiBosWsDevice { get { return dibosVideo as IDibosWsDevice; } }

        internal IDibosDcomDevice DiBosDomDevice { get { return dibosVideo as IDibosDcomDevice; } }

        public SignalPresence SignalPresence
        {
            get { return signalPresence.CurrentState; }
            private set { signalPresence.CurrentState = value; }
        }

        public SignalQuality SignalTooBright
        {
            get { return signalTooBright.CurrentState; }
            private set { signalTooBright.CurrentState = value; }
        }

        public SignalQuality SignalTooDark
        {
            get { return signalTooDark.CurrentState; }
            private set { signalTooDark.CurrentState = value; }
        }

        public SignalQuality SignalTooNoisy
        {
            get { return signalTooNoisy.CurrentState; }
            private set { signalTooNoisy.CurrentState = value; }
        }

        /// <summary>
        /// Declared for ISignalQuality but always throws NotSupportedException; there is no sink
        /// and no backend event for this state.
        /// </summary>
        public SignalQuality SignalTooBlurry
        {
            get { throw new NotSupportedException("SignalTooBlurry is not supported by the Dibos devices."); }
        }

        public AdjustmentState Adjustment
        {
            get { return adjustment.CurrentState; }
            private set { adjustment.CurrentState = value; }
        }

        public MotionDetectionState MotionDetect
        {
            get { return motionDetect.CurrentState; }
            private set { motionDetect.CurrentState = value; }
        }

        public RecordingMode RecordingMode
        {
            get { return recordingMode.CurrentState; }
            // Unlike the other states, this setter is public, so code outside the backend handlers
            // can also change the recording mode.
            set { recordingMode.CurrentState = value; }
        }

        /// <summary>
        /// A plain property with no sink, so changing it does not go through any state event.
        /// </summary>
        public RecordingMode SecondaryRecordingMode { get; set; }

        public int LogicalNumber
        {
            get { return logicalNr; }
        }

        /// <summary>
        /// Always returns null, so callers must handle the absence of a recording control.
        /// </summary>
        public IRecordingCtrl GetRecordingCtrl()
        {
            return null;
        }

        /// <summary>
        /// Always reports that this camera's video cannot be hardware decoded.
        /// </summary>
        public bool CanBeHwDecoded
        {
            get { return false; }
        }

        public VisibilityState VisibilityState
        {
            get { return visibilityState.CurrentState; }
            set { visibilityState.CurrentState = value; }
        }
        #endregion

        #region Device Overrides
        public override void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            base.Initialize(deviceId, deviceName, adapter, args);
            // args must contain a Number convertible to int and a UseWebServices entry holding a
            // boxed bool; otherwise Initialize throws before any backend is created.
            logicalNr = Convert.ToInt32(args["Number"]);
            bool useWebServices = (bool) args["UseWebServices"];
            IDibosVideo dibos = null;
            if (useWebServices)
            {
                dibos = new DibosWsVideo();
            }
            else
            {
                dibos = new DibosDcomVideo();
            }

            // The field is set before the handlers are attached, so events raised during the
            // backend's own Initialize already pass the ReferenceEquals check.
            dibosVideo = dibos;
            dibosVideo.AdjustmentChanged += AdjustmentChanged;
            dibosVideo.MotionDetectChanged += MotionDetectChanged;
            dibosVideo.RecordingModeChanged += RecordingModeChanged;
            dibosVideo.SignalPresenceChanged += SignalPresenceChanged;
            dibosVideo.SignalTooBrightChanged += SignalTooBrightChanged;
            dibosVideo.SignalTooDarkChanged += SignalTooDarkChanged;
            dibosVideo.SignalTooNoisyChanged += SignalTooNoisyChanged;
            // The backend receives the same identity, adapter and arguments as this device.
            dibosVideo.Initialize(deviceId, deviceName, adapter, args);
        }

        private void SignalTooNoisyChanged(IDibosVideo sender, SignalQuality value)
        {
            // Drops events from a backend that has been replaced, or detached by Stop or Shutdown,
            // because the field no longer refers to that sender.
            if (ReferenceEquals(sender, dibosVideo))
            {
                SignalTooNoisy = value; 
            }
        }

        private void SignalTooDarkChanged(IDibosVideo sender, SignalQuality value)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                SignalTooDark = value; 
            }
        }

        private void SignalTooBrightChanged(IDibosVideo sender, SignalQuality value)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                SignalTooBright = value; 
            }
        }

        private void SignalPresenceChanged(IDibosVideo sender, SignalPresence value)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                SignalPresence = value; 
            }
        }

        private void RecordingModeChanged(IDibosVideo sender, RecordingMode value)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                RecordingMode = value; 
            }
        }

        private void MotionDetectChanged(IDibosVideo sender, MotionDetectionState motionDetectionState)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                MotionDetect = motionDetectionState; 
            }
        }

        private void AdjustmentChanged(IDibosVideo sender, AdjustmentState adjustmentState)
        {
            if (ReferenceEquals(sender, dibosVideo))
            {
                Adjustment = adjustmentState; 
            }
        }

        public override void Stop()
        {
            // Interlocked.Exchange reads and clears the field in one step, so when Stop and
            // Shutdown run concurrently only one of them gets the backend and unsubscribes it.
            IDibosVideo dv = Interlocked.Exchange(ref dibosVideo, null);
            if (dv != null)
            {
                dv.AdjustmentChanged -= AdjustmentChanged;
                dv.MotionDetectChanged -= MotionDetectChanged;
                dv.RecordingModeChanged -= RecordingModeChanged;
                dv.SignalPresenceChanged -= SignalPresenceChanged;
                dv.SignalTooBrightChanged -= SignalTooBrightChanged;
                dv.SignalTooDarkChanged -= SignalTooDarkChanged;
                dv.SignalTooNoisyChanged -= SignalTooNoisyChanged;
                dv.Stop();
                // Signal presence is reset to Invalid once no backend reports it any more; the
                // other states keep their last values.
                SignalPresence = SignalPresence.Invalid; 
            }
            // Runs even when no backend was attached, for example on a second Stop.
            base.Stop();
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "DiBosWsDevice")]
        public override void Shutdown()
        {
            // If Stop already ran, the field is null and only base.Shutdown runs, so that backend
            // receives Stop but not Shutdown.
            IDibosVideo dv = Interlocked.Exchange(ref dibosVideo, null);
            if (dv != null)
            {                
                dv.AdjustmentChanged -= AdjustmentChanged;
                dv.MotionDetectChanged -= MotionDetectChanged;
                dv.RecordingModeChanged -= RecordingModeChanged;
                dv.SignalPresenceChanged -= SignalPresenceChanged;
                dv.SignalTooBrightChanged -= SignalTooBrightChanged;
                dv.SignalTooDarkChanged -= SignalTooDarkChanged;
                dv.SignalTooNoisyChanged -= SignalTooNoisyChanged;
                dv.Shutdown();
            }
            base.Shutdown();
        }
        #endregion
    }
}
