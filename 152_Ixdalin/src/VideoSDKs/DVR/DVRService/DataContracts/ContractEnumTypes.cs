using System;
using System.Diagnostics.CodeAnalysis;

namespace Ixdalin.VideoSDKs.DVR.DVRService.DataContracts
{
    /// <summary>
    /// This enumeration represents the various signal conditions of a video source.
    /// </summary>
    public enum VideoInputSignalPresence
    {
        /// <summary>
        /// DiBos does not know the signal condition.
        /// </summary>
        None,
        /// <summary>
        /// The signal is present.
        /// </summary>
        Present,
        /// <summary>
        /// The signal is not present.
        /// </summary>
        NotPresent,
        // The names the DVR2 service and the central server's DiBos adapter use.
        SignalPresenceUnknown = None,
        SignalPresenceValid = Present,
        SignalPresenceLost = NotPresent
    }

    /// <summary>
    /// This enumeration represents the different video signal quality conditions of a video source.
    /// </summary>
    [FlagsAttribute]
    public enum VideoInputSignalQuality
    {
        /// <summary>
        /// Everything Ok.
        /// </summary>
        OK = 0,
        /// <summary>
        /// The image is too bright,  for example overexposed by a lamp.
        /// </summary>
        TooBright = 1,
        /// <summary>
        /// The image is too dark,  for example sabotaged by someone.
        /// </summary>
        TooDark = 2,
        /// <summary>
        /// The image is too noisy,  for example a lot of shades.
        /// </summary>
        TooNoisy = 4,
        /// <summary>
        /// The image has changed, for example, the camera position is changed.
        /// </summary>
        TamperDetected = 8,
        // The names the DVR2 service and the central server's DiBos adapter use.
        Adjusting = 16
    }

    /// <summary>
    /// This enumeration represents the different drive types.
    /// </summary>
    public enum DriveType
    {
        /// <summary>
        /// The drive type is invalid or could not be determined.
        /// </summary>
        Invalid,
        /// <summary>
        /// The drive is a built-in drive.
        /// </summary>
        Local,
        /// <summary>
        /// The drive is a network device like a network share.
        /// </summary>
        Remote,
        /// <summary>
        /// The drive is a CD/DVD drive.
        /// </summary>
        CDRom,
        /// <summary>
        /// The drive is a removable device like a flash drive.
        /// </summary>
        Removable,
        /// <summary>
        /// The drive is given as UNCPath.
        /// </summary>
        UNCPath
    }

    /// <summary>
    /// This enumeration represents the different drive states.
    /// </summary>
    public enum DriveState
    {
        /// <summary>
        /// The drive is not used under DiBos.
        /// </summary>
        NotUsed,
        /// <summary>
        /// The drive is in used under DiBos.
        /// </summary>
        Used,
        /// <summary>
        /// The drive is disabled for recording.
        /// </summary>
        Disabled,
        // The names the DVR2 service and the central server's DiBos adapter use.
        Failed
    }

    /// <summary>
    /// This enumeration represents the different recording modes.
    /// </summary>
    public enum RecordingMode
    {
        /// <summary>
        /// No recording is active.
        /// </summary>
        None,
        /// <summary>
        /// The video is recorded continuously.
        /// </summary>
        Continuous,
        /// <summary>
        /// Additional video data is stored before an event occurs.
        /// </summary>
        PreEvent,
        /// <summary>
        /// The video is recorded continuously and additional video data is stored before an event occurs.
        /// </summary>
        ContinuousAndPreEvent,
        /// <summary>
        /// Motion events start recordings.
        /// </summary>
        Motion,
        /// <summary>
        /// Alarm events start recordings.
        /// </summary>
        Alarm,
        /// <summary>
        /// Recording can be started or stopped  by user interaction.
        /// </summary>
        Manual,
        // The names the DVR2 service and the central server's DiBos adapter use.
        Off,
        On,
        Program,
        Lifeguard,
        SmartRecord,
        Unknown = None,
        ManualRecord = Manual
    }

    /// <summary>
    /// This enumeration represents the different user permissions.
    /// </summary>
    [FlagsAttribute]
    public enum UserPermissions : int
    {
        /// <summary>
        /// Permission to view live streams is assigned.
        /// </summary>
        LiveStreams = 1 << 0,
        /// <summary>
        /// Permission to view recorded image data is assigned.
        /// </summary>
        ImagePlayback = 1 << 1,
        /// <summary>
        /// Permission to handle additional application data is assigned.
        /// </summary>
        AppData = 1 << 2,
        /// <summary>
        /// Permission to erase recorded image data is assigned.
        /// </summary>
        DeleteRecordedData = 1 << 3,
        /// <summary>
        /// Permission to protect recording from being overwritten is assigned.
        /// </summary>
        ProtectRecordedData = 1 << 4,
        /// <summary>
        /// Permission to move a PTZ device is assigned.
        /// </summary>
        PTZControl = 1 << 5
    }

    /// <summary>
    /// This enumeration represents the different DiBos encoder types.
    /// </summary>
    public enum VideoComprType
    {
        /// <summary>
        /// No encoding.
        /// </summary>
        Raw,
        /// <summary>
        /// JPEG encoding.
        /// </summary>
        Jpeg,
        /// <summary>
        /// MPEG-4 encoding.
        /// </summary>
        Mpeg4,
        /// <summary>
        /// MPEG-4 encoding (VCS compatible).
        /// </summary>
        Mpeg4VCS,
        /// <summary>
        /// Bitmap.
        /// </summary>
        Bmp,
        /// <summary>
        /// Reference frame.
        /// </summary>
        TamperRef_v10,
        /// <summary>
        /// H.264 encoding.
        /// </summary>
        H264,
        /// <summary>
        /// H.265 encoding.
        /// </summary>
        H265
    }

    /// <summary>
    /// This enumeration represents the different sub-device types.
    /// </summary>
    public enum SubDeviceType
    {
        /// <summary>
        /// Represents a sub-device of type 'Video Input'.
        /// </summary>
        VideoInput,
        /// <summary>
        /// Represents a sub-device of type 'Video Output'.
        /// </summary>
        VideoOutput,
        /// <summary>
        /// Represents a sub-device of type 'Audio Input'.
        /// </summary>
        AudioInput,
        /// <summary>
        /// Represents a sub-device of type 'Audio Output'.
        /// </summary>
        AudioOutput,
        /// <summary>
        /// Represents a sub-device of type 'Alarm Input'.
        /// </summary>
        AlarmInput,
        /// <summary>
        /// Represents a sub-device of type 'Relay'.
        /// </summary>
        Relay,
        // The names the DVR2 service and the central server's DiBos adapter use.
        Video = VideoInput,
        AlarmOutput = Relay,
        InputAlarm = AlarmInput
    }

    /// <summary>
    /// This enumeration represents the availability status of an audio input.
    /// </summary>
    public enum AudioInputStatus
    {
        /// <summary>
        /// Input is not supported by connected DiBos.
        /// </summary>
        None,
        /// <summary>
        /// Input is OK.
        /// </summary>
        OK
    }

    /// <summary>
    /// This enumeration represents the motion detection condition.
    /// </summary>
    public enum MotionDetection
    {
        /// <summary>
        /// Motion detection is not supported  by connected DiBos.
        /// </summary>
        NotSupported,
        /// <summary>
        /// Camera detects movement.
        /// </summary>
        Detected,
        /// <summary>
        /// Camera does not detect movement.
        /// </summary>
        NotDetected,
        // The names the DVR2 service and the central server's DiBos adapter use.
        MotionDetectionUnknown = NotSupported,
        MotionDetected = Detected,
        NoMotionDetected = NotDetected
    }

    /// <summary>
    /// This enumeration represents the relay conditions.
    /// </summary>
    public enum RelayStatus
    {
        /// <summary>
        /// Relay is not supported by connected DiBos.
        /// </summary>
        None,
        /// <summary>
        /// Relay is currently on.
        /// </summary>
        On,
        /// <summary>
        /// Relay is currently off.
        /// </summary>
        Off,
        // The names the DVR2 service and the central server's DiBos adapter use.
        RelayUnknown = None,
        RelayOn = On,
        RelayOff = Off
    }

    /// <summary>
    /// This enumeration represents the alarm input conditions.
    /// </summary>
    public enum AlarmInputStatus
    {
        /// <summary>
        /// Alarm Input is not supported by connected DiBos.
        /// </summary>
        None,
        /// <summary>
        /// Alarm Input is currently active.
        /// </summary>
        On,
        /// <summary>
        /// Alarm Input is currently inactive.
        /// </summary>
        Off,
        // The names the DVR2 service and the central server's DiBos adapter use.
        AlarmInputUnknown = None,
        AlarmInputOn = On,
        AlarmInputOff = Off
    }
}
