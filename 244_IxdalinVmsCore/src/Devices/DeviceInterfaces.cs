using System;

namespace Ixdalin.Vms.Core
{
    // The server devices' capabilities: a device class implements the ones whose state or event
    // types it raises (its device type descriptor lists them).

    public delegate void ResetDlgt();

    public delegate void DiskEventDlgt(string drive);

    public interface IConnection
    {
        ConnectionState ConnectionState { get; }
    }

    public interface IRelay
    {
        RelayState RelayState { get; }

        void Open();

        void Close();
    }

    public interface IInput
    {
        InputState InputState { get; }
    }

    /// <summary>
    /// A recorder: it reports its resets and failed disks.
    /// </summary>
    public interface IRecorderDevice
    {
        event ResetDlgt ServerResetEvent;

        event DiskEventDlgt DiskFailedEvent;
    }

    /// <summary>
    /// Recording control of a camera; null where the recorder offers none.
    /// </summary>
    public interface IRecordingCtrl
    {
        /// <summary>Starts the alarm recording of the camera with the alarm's data (protected if asked).</summary>
        bool StartAlarmRecording(bool protect, AlarmData data, Guid triggeringEventId);

        bool StopAlarmRecording();
    }

    /// <summary>
    /// A camera of the server: its logical number, whether its stream can be decoded by a hardware
    /// decoder, and its recording control.
    /// </summary>
    public interface ICamera
    {
        int LogicalNumber { get; }

        bool CanBeHwDecoded { get; }

        IRecordingCtrl GetRecordingCtrl();
    }

    public interface ISignalPresence
    {
        SignalPresence SignalPresence { get; }
    }

    public interface ISignalQuality
    {
        SignalQuality SignalTooBright { get; }

        SignalQuality SignalTooDark { get; }

        SignalQuality SignalTooNoisy { get; }

        SignalQuality SignalTooBlurry { get; }
    }

    public interface IAdjustment
    {
        AdjustmentState Adjustment { get; }
    }

    public interface IMotionDetect
    {
        MotionDetectionState MotionDetect { get; }
    }

    public interface IRecordingMode
    {
        RecordingMode RecordingMode { get; set; }

        RecordingMode SecondaryRecordingMode { get; set; }
    }

    public interface ICameraVisibilityState
    {
        VisibilityState VisibilityState { get; set; }
    }

    /// <summary>
    /// Names the localized description (resource id and resource base name) of a device event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Property)]
    public sealed class EventDescriptionAttribute : Attribute
    {
        public EventDescriptionAttribute(string resourceId, string resourceBaseName)
        {
            ResourceId = resourceId;
            ResourceBaseName = resourceBaseName;
        }

        public string ResourceId { get; }

        public string ResourceBaseName { get; }
    }
}
