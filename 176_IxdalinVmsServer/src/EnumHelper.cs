using Ixdalin.Vms.Core;
using Ixdalin.VideoSDKs.DVR.DVRService.DataContracts;
using interop.jobserver;
using RecordingMode = Ixdalin.Vms.Core.RecordingMode;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Converts the DCOM job server's camera states into the server's states. The signal quality is
    /// the same bit set as the web service's <see cref="VideoInputSignalQuality"/>.
    /// </summary>
    internal static class EnumHelper
    {
        internal static SignalPresence ToSignalPresence(enumSignalPresence signalPresence)
        {
            switch (signalPresence)
            {
                case enumSignalPresence.SIGNAL_PRESENT:
                    return SignalPresence.SignalPresent;
                case enumSignalPresence.SIGNAL_NOT_PRESENT:
                    return SignalPresence.SignalNotPresent;
                default:
                    return SignalPresence.Invalid;
            }
        }

        internal static SignalQuality TooBright(int signalQuality)
        {
            return Converter.TooBright((VideoInputSignalQuality)signalQuality);
        }

        internal static SignalQuality TooDark(int signalQuality)
        {
            return Converter.TooDark((VideoInputSignalQuality)signalQuality);
        }

        internal static SignalQuality TooNoisy(int signalQuality)
        {
            return Converter.TooNoisy((VideoInputSignalQuality)signalQuality);
        }

        internal static AdjustmentState Adjustment(int signalQuality)
        {
            return Converter.Adjustment((VideoInputSignalQuality)signalQuality);
        }

        internal static RecordingMode ToRecordingMode(enumRecordingMode recordingMode)
        {
            switch (recordingMode)
            {
                case enumRecordingMode.RECORDINGMODE_NONE:
                    return RecordingMode.Off;
                case enumRecordingMode.RECORDINGMODE_CONTINUOUS:
                    return RecordingMode.Single;
                case enumRecordingMode.RECORDINGMODE_ALARM:
                case enumRecordingMode.RECORDINGMODE_MOTION:
                    return RecordingMode.Alarm;
                default:
                    return RecordingMode.Unknown;
            }
        }
    }
}
