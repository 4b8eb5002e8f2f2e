/*
 * Translates enumeration values from the DVR service data contracts into the server's core state
 * enumerations. Each Convert overload is a stateless switch that maps known members either one to
 * one or many to one. For any value outside the listed members, it writes an error through the
 * shared static logger and returns a fallback state instead of throwing. The four signal quality
 * methods each test a single bit of the VideoInputSignalQuality flags value, so one input can be
 * passed to all four to split it into separate states. Nothing is cached between calls, so the
 * methods can be called in any order.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Core;
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    ///Provides all method for converting objects delivered by Dibos to Vms understandable objects.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// One log4net logger shared by every overload and used only on the default branches, so an
        /// error line from this class means a value reached a switch that none of its cases list.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Converter));
        #region Convert relay states

        /// <summary>
        ///Converts VSDK RelayStatus into Vms RelayState
        /// </summary>
        /// <param name="relayStatus">A relayStatus received from VSDK</param>
        /// <returns>The equivalent Vms RelayState</returns>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Conforms with naming conventions")]
        internal static RelayState Convert(VideoSDKs.DVR.DVRService.DataContracts.RelayStatus relayStatus)
        {
            // The three known relay statuses each have a same-named core state; keeping the cases
            // explicit sends any other value to the default branch rather than mapping it
            // silently.
            switch (relayStatus)
            {
                case VideoSDKs.DVR.DVRService.DataContracts.RelayStatus.RelayOn:
                    return RelayState.RelayOn;
                case VideoSDKs.DVR.DVRService.DataContracts.RelayStatus.RelayOff:
                    return RelayState.RelayOff;
                case VideoSDKs.DVR.DVRService.DataContracts.RelayStatus.RelayUnknown:
                    return RelayState.RelayUnknown;
                // Values outside the enumeration, for example an integer cast to RelayStatus, are
                // logged and reported as RelayUnknown, so the conversion returns a state rather
                // than throwing.
                default:
                    Logger.Error("Unknown relay state: " + relayStatus);
                    return RelayState.RelayUnknown;
            }
        }

        #endregion Convert relay states

        #region Convert input states

        /// <summary>
        ///Converts VSDK AlarmInputStatus into Vms InputState
        /// </summary>
        /// <param name="alarmInputStatus">A AlarmInputStatus received from VSDK</param>
        /// <returns>The equivalent Vms InputState</returns>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Conforms with naming conventions")]
        internal static InputState Convert(VideoSDKs.DVR.DVRService.DataContracts.AlarmInputStatus alarmInputStatus)
        {
            // Same shape as the relay conversion: three one-to-one cases and a logged fallback to
            // AlarmInputUnknown.
            switch (alarmInputStatus)
            {
                case VideoSDKs.DVR.DVRService.DataContracts.AlarmInputStatus.AlarmInputOn:
                    return InputState.AlarmInputOn;
                case VideoSDKs.DVR.DVRService.DataContracts.AlarmInputStatus.AlarmInputOff:
                    return InputState.AlarmInputOff;
                case VideoSDKs.DVR.DVRService.DataContracts.AlarmInputStatus.AlarmInputUnknown:
                    return InputState.AlarmInputUnknown;
                default:
                    Logger.Error("Unknown input state: " + alarmInputStatus);
                    return InputState.AlarmInputUnknown;
            }
        }
        #endregion Convert input states

        #region Convert video input signal presence states

        /// <summary>
        ///Converts VSDK VideoInputSignalPresence into Vms SignalPresence
        /// </summary>
        /// <param name="signalPresence">A VideoInputSignalPresence received from VSDK</param>
        /// <returns>The equivalent Vms SignalPresence</returns>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Conforms with naming conventions")]
        internal static SignalPresence Convert(VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalPresence signalPresence)
        {
            // The member names differ between the two enumerations: Valid becomes SignalPresent
            // and Lost becomes SignalNotPresent. Both Unknown and any unlisted value become
            // Invalid, the same state DibosVideo sets when it stops.
            switch (signalPresence)
            {
                case VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalPresence.SignalPresenceValid:
                    return SignalPresence.SignalPresent;
                case VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalPresence.SignalPresenceLost:
                    return SignalPresence.SignalNotPresent;
                case VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalPresence.SignalPresenceUnknown:
                    return SignalPresence.Invalid;
                default:
                    Logger.Error("Unknown signal presence state: " + signalPresence);
                    return SignalPresence.Invalid;
            }
        }
        #endregion Convert video input signal presence states

        #region Convert signal quality states

        /// <summary>
        /// Convert Dibos ConnectionManager too dark signal quality into SignalQuality
        /// </summary>
        /// <param name="signalQuality">Dibos ConnectionManager signal quality state</param>
        /// <returns>SignalQuality</returns>
        internal static SignalQuality TooDark(VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality signalQuality)
        {
            // The bitwise AND keeps only the TooDark bit, so other flags set at the same time do
            // not matter. For example, with TooDark and Adjusting both set, the AND yields
            // TooDark, which is greater than zero, and Error is returned. An input with no flags
            // gives zero and therefore OK.
            bool signalQualityValid = (signalQuality & VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality.TooDark) > 0;

            // The local is true when the TooDark bit is set, so this false branch is the OK case
            // and only a set bit reaches the Error return below.
            if (signalQualityValid == false)
            {
                return SignalQuality.OK;
            }

            return SignalQuality.Error;
        }

        /// <summary>
        /// Convert Dibos ConnectionManager too noisy signal quality into SignalQuality
        /// </summary>
        /// <param name="signalQuality">Dibos ConnectionManager signal quality state</param>
        /// <returns>SignalQuality</returns>
        internal static SignalQuality TooNoisy(VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality signalQuality)
        {
            // Tests only the TooNoisy bit; for a value with just TooDark set this returns OK,
            // while TooDark returns Error for the same value.
            bool signalQualityValid = (signalQuality & VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality.TooNoisy) > 0;

            if (signalQualityValid == false)
            {
                return SignalQuality.OK;
            }

            return SignalQuality.Error;
        }

        /// <summary>
        /// Convert Dibos ConnectionManager too bright signal quality into SignalQuality
        /// </summary>
        /// <param name="signalQuality">Dibos ConnectionManager signal quality state</param>
        /// <returns>SignalQuality</returns>
        internal static SignalQuality TooBright(VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality signalQuality)
        {
            // Tests only the TooBright bit, independently of TooDark, so a value with both bits
            // set makes both methods return Error.
            bool signalQualityValid = (signalQuality & VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality.TooBright) > 0;

            if (signalQualityValid == false)
            {
                return SignalQuality.OK;
            }

            return SignalQuality.Error;
        }

        /// <summary>
        /// Convert Dibos ConnectionManager adjusting signal quality into AdjustmentState
        /// </summary>
        /// <param name="signalQuality">Dibos ConnectionManager signal quality state</param>
        /// <returns>AdjustmentState</returns>
        internal static AdjustmentState Adjustment(VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality signalQuality)
        {
            // Unlike the three quality checks, this maps to AdjustmentState: a set Adjusting bit
            // yields NeedsAdjustment and a clear one yields DoesntNeedAdjustment, whatever other
            // bits are present.
            bool signalQualityValid = (signalQuality & VideoSDKs.DVR.DVRService.DataContracts.VideoInputSignalQuality.Adjusting) > 0;

            if (signalQualityValid == false)
            {
                return AdjustmentState.DoesntNeedAdjustment;
            }

            return AdjustmentState.NeedsAdjustment;
        }
        #endregion Convert signal quality states

        #region Convert motion detection states

        /// <summary>
        ///Converts VSDK MotionDetection into Vms MotionDetectionState
        /// </summary>
        /// <param name="motionDetection">A motionDetection received from VSDK</param>
        /// <returns>The equivalent Vms MotionDetectionState</returns>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Conforms with naming conventions")]
        internal static MotionDetectionState Convert(VideoSDKs.DVR.DVRService.DataContracts.MotionDetection motionDetection)
        {
            // Only MotionDetected produces MotionDetected. The service's unknown state and any
            // unlisted value both collapse to NoMotionDetected, so this method never yields a
            // separate unknown motion state.
            switch (motionDetection)
            {
                case VideoSDKs.DVR.DVRService.DataContracts.MotionDetection.MotionDetected:
                    return MotionDetectionState.MotionDetected;
                case VideoSDKs.DVR.DVRService.DataContracts.MotionDetection.NoMotionDetected:
                    return MotionDetectionState.NoMotionDetected;
                // Unknown motion is reported as no motion, without logging.
                case VideoSDKs.DVR.DVRService.DataContracts.MotionDetection.MotionDetectionUnknown:
                    return MotionDetectionState.NoMotionDetected;
                // Unlisted values are logged and then treated the same way as
                // MotionDetectionUnknown.
                default:
                    Logger.Error("Unknown motion detection state: " + motionDetection);
                    return MotionDetectionState.NoMotionDetected;
            }
        }

        #endregion Convert motion detection state

        #region Convert recording modes

        /// <summary>
        ///Converts VSDK RecordingMode into Vms RecordingMode
        /// </summary>
        /// <param name="recordingMode">A RecordingMode received from VSDK</param>
        /// <returns>The equivalent Vms recordingMode</returns>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "Conforms with naming conventions")]
        internal static RecordingMode Convert(VideoSDKs.DVR.DVRService.DataContracts.RecordingMode recordingMode)
        {
            // Seven service modes collapse into six core modes, so the mapping cannot be reversed:
            // two inputs share one output.
            switch (recordingMode)
            {
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.Unknown:
                    return RecordingMode.Unknown;
                // On and Program both become Single, so after conversion the two service modes
                // cannot be told apart.
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.On:
                    return RecordingMode.Single;
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.Program:
                    return RecordingMode.Single;
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.SmartRecord:
                    return RecordingMode.SmartRecord;
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.Off:
                    return RecordingMode.Off;
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.ManualRecord:
                    return RecordingMode.ManualRecord;
                // Lifeguard is the one service mode that is renamed on the core side; it becomes
                // Alarm.
                case VideoSDKs.DVR.DVRService.DataContracts.RecordingMode.Lifeguard:
                    return RecordingMode.Alarm;
                // Unlisted modes are logged and reported as Off, not Unknown, even though Unknown
                // exists in both enumerations.
                default:
                    Logger.Error("Unknown recording mode state: " + recordingMode);
                    return RecordingMode.Off;
            }
        }
        #endregion Convert recording modes
    }
}
