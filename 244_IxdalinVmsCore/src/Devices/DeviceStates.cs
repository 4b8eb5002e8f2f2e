namespace Ixdalin.Vms.Core
{
    // The device-state model of the central server: each enum is the state of one state event type
    // (its name is the event type's member name, e.g. "ConnectionState" for "ConnectionStateId"); the
    // enum names are the state conditions the configuration stores. Aliases name the same state as the
    // recorders' protocols report it.

    public enum ConnectionState
    {
        Disconnected = 0,
        Connected = 1,
        Reconnect = 2,
        Error = 3,
        NotAuthorized = 4,
        LoginFailed = 5,
        DisconnectedAbnormally = 6,
    }

    /// <summary>
    /// 0 is the relay's rest state (open), 3 its error; the malfunction relay is closed only from 0.
    /// </summary>
    public enum RelayState
    {
        Inactive = 0,
        Active = 1,
        Unknown = 2,
        Error = 3,
        RelayOff = Inactive,
        RelayOn = Active,
        RelayUnknown = Unknown,
    }

    public enum InputState
    {
        Inactive = 0,
        Active = 1,
        Unknown = 2,
        Error = 3,
        AlarmInputOff = Inactive,
        AlarmInputOn = Active,
        AlarmInputUnknown = Unknown,
    }

    public enum SignalPresence
    {
        Invalid = 0,
        SignalPresent = 1,
        SignalNotPresent = 2,
        Disabled = 3,
        Error = 4,
    }

    public enum SignalQuality
    {
        OK = 0,
        Error = 1,

        // The names of the ISignalQuality members that carry this state (the event registry, 149,
        // names its event types by them); no states of their own.
        SignalTooBright = OK,
        SignalTooDark = OK,
        SignalTooNoisy = OK,
        SignalTooBlurry = OK,
    }

    public enum AdjustmentState
    {
        DoesntNeedAdjustment = 0,
        NeedsAdjustment = 1,
    }

    public enum MotionDetectionState
    {
        Idle = 0,
        Detected = 1,
        NoMotionDetected = Idle,
        MotionDetected = Detected,

        // The names of the motion members that carry this state (149 names its event types by
        // them); no states of their own.
        MotionDetect = Idle,
        IvmdMotionDetect01 = Idle,
        IvmdMotionDetect02 = Idle,
        IvmdMotionDetect03 = Idle,
        IvmdMotionDetect04 = Idle,
        IvmdMotionDetect05 = Idle,
        IvmdMotionDetect06 = Idle,
        IvmdMotionDetect07 = Idle,
        IvmdMotionDetect08 = Idle,
        IvmdMotionDetect09 = Idle,
        IvmdMotionDetect10 = Idle,
        IvmdMotionDetect11 = Idle,
        IvmdMotionDetect12 = Idle,
        IvmdMotionDetect13 = Idle,
        IvmdMotionDetect14 = Idle,
        IvmdMotionDetect15 = Idle,
        IvmdMotionDetect16 = Idle,
    }

    public enum RecordingMode
    {
        Unknown = 0,
        Off,
        On,
        Alarm,
        Program,
        Single,
        Lifeguard,
        ManualRecord,
        SmartRecord,

        // The name of the IRecordingMode member that carries this state for the secondary
        // recording (149 names the event type by it); no state of its own.
        SecondaryRecordingMode = Unknown,
    }

    public enum VisibilityState
    {
        Visible = 0,
        Hidden = 1,
    }

    /// <summary>
    /// The state of a compound event (a device whose state is computed from other devices' states).
    /// </summary>
    public enum CompoundEventState
    {
        False = 0,
        True = 1,
    }
}
