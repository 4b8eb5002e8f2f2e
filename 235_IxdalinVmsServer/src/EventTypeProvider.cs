/*
 * Declares one descriptor for each event type of the server's standard devices, pairing its event
 * type id with the member name the configuration uses. State event types carry their state enum as
 * type argument; peak event types carry none. Device exposes one shared instance through its
 * static EventTypeProvider.
 */
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The event types of the server's standard devices: each with the event type id and the member name the
    /// configuration knows it by.
    /// </summary>
    public class EventTypeProvider
    {
        public readonly StateEventTypeDesc<ConnectionState> ConnectionStateDesc = new StateEventTypeDesc<ConnectionState>("ConnectionStateId", "ConnectionState");
        public readonly StateEventTypeDesc<RelayState> RelayStateDesc = new StateEventTypeDesc<RelayState>("RelayStateId", "RelayState");
        public readonly StateEventTypeDesc<InputState> InputStateDesc = new StateEventTypeDesc<InputState>("InputStateId", "InputState");
        /// <summary>
        /// The member name need not match the id: "AdjustmentStateId" maps to "Adjustment", and
        /// "MotionDetectedId" to "MotionDetect".
        /// </summary>
        public readonly StateEventTypeDesc<AdjustmentState> AdjustmentStateDesc = new StateEventTypeDesc<AdjustmentState>("AdjustmentStateId", "Adjustment");
        public readonly StateEventTypeDesc<MotionDetectionState> MotionDetectedDesc = new StateEventTypeDesc<MotionDetectionState>("MotionDetectedId", "MotionDetect");
        public readonly StateEventTypeDesc<RecordingMode> RecordingModeDesc = new StateEventTypeDesc<RecordingMode>("RecordingModeId", "RecordingMode");
        public readonly StateEventTypeDesc<SignalPresence> SignalPresenceStateDesc = new StateEventTypeDesc<SignalPresence>("SignalPresenceId", "SignalPresence");
        /// <summary>
        /// These three descriptors share the SignalQuality state type and differ only in id and
        /// member name.
        /// </summary>
        public readonly StateEventTypeDesc<SignalQuality> SignalTooBrightStateDesc = new StateEventTypeDesc<SignalQuality>("SignalTooBrightId", "SignalTooBright");
        public readonly StateEventTypeDesc<SignalQuality> SignalTooDarkStateDesc = new StateEventTypeDesc<SignalQuality>("SignalTooDarkId", "SignalTooDark");
        public readonly StateEventTypeDesc<SignalQuality> SignalTooNoisyStateDesc = new StateEventTypeDesc<SignalQuality>("SignalTooNoisyId", "SignalTooNoisy");
        public readonly StateEventTypeDesc<VisibilityState> VisibilityStateDesc = new StateEventTypeDesc<VisibilityState>("VisibilityId", "Visibility");
        /// <summary>
        /// Peak event types have no state; each event simply occurs.
        /// </summary>
        public readonly PeakEventTypeDesc DataInputDesc = new PeakEventTypeDesc("DataInputId", "DataInputEvent");
        public readonly PeakEventTypeDesc ServerResetEventDesc = new PeakEventTypeDesc("ServerResetEventId", "ServerResetEvent");
        public readonly PeakEventTypeDesc DiskFailedEventDesc = new PeakEventTypeDesc("DiskFailedId", "DiskFailedEvent");
    }
}
