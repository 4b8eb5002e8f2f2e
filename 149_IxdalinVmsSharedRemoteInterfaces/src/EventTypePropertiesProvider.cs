/*
 * Builds two in-memory lookup tables of event-type descriptors and fills both entirely inside the
 * constructor. One table holds state events and the other holds signal (peak) events, each keyed
 * by an id string. Each entry pairs that id with a member name, a localized display name from
 * AttributeProvider.LocalizedString, an EventTreeLocation and optional flags, and one of two
 * private helpers wraps it in StateEventTypeDescriptor<TEnum> or EventTypeDescriptor. Nothing in
 * the class adds or removes entries after construction, so the public Get and TryGet methods only
 * read. A repeated id within one table makes Dictionary.Add throw, and construction then fails.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTreeDefines;
using Ixdalin.Vms.Core.IntrusionPanel;
using Ixdalin.Vms.Core.ScriptInterfaces;
using ISchedule = Ixdalin.Vms.Shared.ScheduleManagerService.ISchedule;

namespace Ixdalin.Vms.Shared.RemoteInterfaces.SharedEnums
{
    /// <summary>
    /// Every instance builds its own tables from scratch. Each new EventTypePropertiesProvider
    /// repeats every registration and every LocalizedString call, so code that creates it
    /// repeatedly does all of that work each time. State ids and signal ids live in separate
    /// tables, so the same id string can name one entry of each kind.
    /// </summary>
    public class EventTypePropertiesProvider
    {
        /// <summary>
        /// Maps state-event ids to descriptors and is filled only by AddStateEventProp. Keys use
        /// the default string comparer, which is ordinal and case-sensitive, so "MotionDetectedId"
        /// matches but "motiondetectedid" does not. Every value is a freshly constructed
        /// StateEventTypeDescriptor&lt;TEnum&gt;, so a stored value is never null. The readonly
        /// modifier fixes only the reference; the constructor still adds entries to it.
        /// </summary>
        private readonly Dictionary<string, IStateEventTypeDescriptor> stateTypePropertiesById =
            new Dictionary<string, IStateEventTypeDescriptor>();

        /// <summary>
        /// Maps signal (peak) event ids to descriptors and is filled only by AddPeakEventProp. It
        /// is independent of the state map, so "DiskFailedId" and "DiskFullId" each appear in both
        /// maps without Add throwing: once as a DvrSystemEventState state and once as a peak event.
        /// Lookups here never consult the state map.
        /// </summary>
        private readonly Dictionary<string, IEventTypeDescriptor> signalTypePropertiesById =
            new Dictionary<string, IEventTypeDescriptor>();

        /// <summary>
        /// Same lookup as TryGetStateEventTypeProperties, but a miss comes back as null instead of
        /// a false return. Stored descriptors are never null, so a null result always means the id
        /// is not registered as a state event. For example, "CardAcceptedEventId" returns null here
        /// because it exists only in the signal map. A null eventTypeId is not checked and reaches
        /// TryGetValue, which throws ArgumentNullException.
        /// </summary>
        public IStateEventTypeDescriptor GetStateEventTypeProperties(string eventTypeId)
        {
            // Receives the out value of the Try call. A failed TryGetValue leaves it at its
            // default, null.
            IStateEventTypeDescriptor result;

            // Delegates to the Try form so that both public state-lookup entry points share one
            // lookup path and one set of matching rules.
            if (TryGetStateEventTypeProperties(eventTypeId, out result))
            {
                return result;
            }

            // Reached only when the id is absent, so callers test the result for null rather than
            // catching an exception.
            return null;
        }

        /// <summary>
        /// Passes straight through to Dictionary.TryGetValue on the state map. It returns true and
        /// sets eventTypeDescriptor when AddStateEventProp registered the id, and returns false
        /// with the out value set to null otherwise. Matching is exact and case-sensitive, and a
        /// null id throws ArgumentNullException.
        /// </summary>
        public bool TryGetStateEventTypeProperties(string eventTypeId, out IStateEventTypeDescriptor eventTypeDescriptor)
        {
            // The signal map is never searched as a fallback. A peak-event id such as
            // "AlarmAcceptedId" yields false here, even though GetSignalEventTypeProperties finds
            // it.
            return stateTypePropertiesById.TryGetValue(eventTypeId, out eventTypeDescriptor);
        }

        /// <summary>
        /// Signal-event counterpart of GetStateEventTypeProperties: it returns the descriptor or
        /// null. For example, "AlarmAcceptedId" returns the descriptor built from the first entry
        /// of the Signal Events region. "MotionDetectedId" returns null because it is registered
        /// only as a state event.
        /// </summary>
        public IEventTypeDescriptor GetSignalEventTypeProperties(string eventTypeId)
        {
            IEventTypeDescriptor result;

            // Routes through TryGetSignalEventTypeProperties, so any change to the lookup rules
            // there also applies to this method.
            if (TryGetSignalEventTypeProperties(eventTypeId, out result))
            {
                return result;
            }

            // Only a miss reaches this line. Every stored signal descriptor is a new
            // EventTypeDescriptor, so null cannot be confused with a stored value.
            return null;
        }

        /// <summary>
        /// Wraps Dictionary.TryGetValue on the signal map. It returns true with the stored
        /// EventTypeDescriptor when the id is found, and false with null otherwise. The key must
        /// match the registered id exactly, including case, and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public bool TryGetSignalEventTypeProperties(string eventTypeId,
            out IEventTypeDescriptor eventTypeDescriptor)
        {
            // Reads only the signal map. "DiskFailedId" therefore returns the peak descriptor
            // built with nameof(DiskFailedEvent), not the DvrSystemEventState entry registered
            // under the same id in the state map.
            return signalTypePropertiesById.TryGetValue(eventTypeId, out eventTypeDescriptor);
        }

        /// <summary>
        /// Fills both maps in a fixed sequence, state events first and then signal events. The
        /// order matters only for duplicates: Dictionary.Add throws ArgumentException on the second
        /// use of an id within the same map, and that aborts the constructor. Every call also
        /// evaluates AttributeProvider.LocalizedString and builds an EventTreeLocation eagerly, so
        /// an exception from either one likewise propagates out of this constructor.
        /// </summary>
        public EventTypePropertiesProvider()
        {
            #region State Events

            // First state entry, with TEnum set to CompoundEventState. nameof(CompoundEventState)
            // evaluates to the plain type name "CompoundEventState", which becomes orMemberName.
            // No trailing arguments are given, so hasOnvifEventDefinition stays false and the
            // alarm settings and debounce override stay null. The four-argument EventTreeLocation
            // passes no per-entry CreateAlarm, CreateEventLogEntry or ExecuteScript value.
            AddStateEventProp<CompoundEventState>(
                "CompoundEventId",
                nameof(CompoundEventState),
                AttributeProvider.LocalizedString("IdCompoundEventState", "Ixdalin.Vms.Core.Resources.Resources", typeof(ICompoundEvent)),
                new EventTreeLocation(
                    "EventGroupCompoundEvents_24",
                    "IdCompoundEventState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ICompoundEvent)));

            // IAdjustment Event definitions
            AddStateEventProp<AdjustmentState>(
                "AdjustmentStateId",
                "Adjustment",
                AttributeProvider.LocalizedString("IdAdjustment", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAdjustment)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdAdjustment",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAdjustment),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                true);

            // Connection Event definitions
            AddStateEventProp<ConnectionState>(
                "ConnectionStateId",
                nameof(ConnectionState),
                AttributeProvider.LocalizedString("IdConnectionState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IConnection)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdConnectionState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IConnection)));

            // NVR Event definitions            
            AddStateEventProp<FailoverState>(
                "FailoverStateId",
                nameof(FailoverState),
                AttributeProvider.LocalizedString("IdFailoverState", "Ixdalin.Vms.Core.Resources.Resources", typeof(FailoverState)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdFailoverState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(INvr),
                    CreateAlarm.AlwaysUseAlarm,
                    CreateEventLogEntry.NvrDeactivated,
                    ExecuteScript.NvrDeactivated));

            // General stuff
            AddStateEventProp<InputState>(
                "InputStateId",
                nameof(InputState),
                AttributeProvider.LocalizedString("IdInput", "Ixdalin.Vms.Core.Resources.Resources", typeof(InputState)),
                new EventTreeLocation(
                    "EventGroupContactEvents_24",
                    "IdInput",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IInput)),
                true);

            // First of sixteen numbered Ivmd motion entries. They share TEnum MotionDetectionState
            // and differ only in id, member name and resource key.
            // nameof(MotionDetectionState.IvmdMotionDetect01) evaluates to "IvmdMotionDetect01",
            // which is only the final identifier. Each entry passes CreateAlarm.NeverUseAlarm,
            // CreateEventLogEntry.NeverLogEntry and ExecuteScript.NeverScript to its
            // EventTreeLocation.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion01EventId",
                nameof(MotionDetectionState.IvmdMotionDetect01),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect01", "Ixdalin.Vms.Core.Resources.Resources", typeof(MotionDetectionState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect01",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Second Ivmd slot. Compared with the entry above, only the 02 suffix changes in the
            // id, in the member name and in both resource keys. The camera event group and the
            // triple of Never values stay the same.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion02EventId",
                nameof(MotionDetectionState.IvmdMotionDetect02),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect02", "Ixdalin.Vms.Core.Resources.Resources", typeof(MotionDetectionState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect02",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Third Ivmd slot, placed in "EventGroupCameraEvents_24" like the rest of the series.
            // Alarms, log entries and scripts are all set to their Never values through the
            // EventTreeLocation.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion03EventId",
                nameof(MotionDetectionState.IvmdMotionDetect03),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect03", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect03",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Fourth Ivmd slot, in which only the 04 suffix differs. Its id must stay unique
            // within the state map, or the Add call in AddStateEventProp throws during
            // construction.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion04EventId",
                nameof(MotionDetectionState.IvmdMotionDetect04),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect04", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect04",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Fifth Ivmd slot. A further slot would need a matching MotionDetectionState member,
            // because nameof on a member that does not exist fails to compile.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion05EventId",
                nameof(MotionDetectionState.IvmdMotionDetect05),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect05", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect05",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Sixth Ivmd slot. With the same TEnum, the descriptor built here is a
            // StateEventTypeDescriptor<MotionDetectionState> like its neighbours, told apart only
            // by its id and member name.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion06EventId",
                nameof(MotionDetectionState.IvmdMotionDetect06),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect06", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect06",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Seventh Ivmd slot. Lookups must use "IvmdMotion07EventId" exactly, zero-padded
            // two-digit number included; "IvmdMotion7EventId" would miss.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion07EventId",
                nameof(MotionDetectionState.IvmdMotionDetect07),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect07", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect07",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Eighth Ivmd slot. It passes the same never-alarm, never-log, never-script triple to
            // EventTreeLocation as every other numbered slot.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion08EventId",
                nameof(MotionDetectionState.IvmdMotionDetect08),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect08", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect08",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Ninth Ivmd slot. The zero padding in "09" keeps ids, member names and resource keys
            // at one fixed width from 01 through 16.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion09EventId",
                nameof(MotionDetectionState.IvmdMotionDetect09),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect09", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect09",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Tenth Ivmd slot. From here the suffix has two significant digits, so the id reads
            // "IvmdMotion10EventId".
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion10EventId",
                nameof(MotionDetectionState.IvmdMotionDetect10),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect10", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect10",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Eleventh Ivmd slot, registered with no ONVIF flag, alarm defaults or debounce
            // override. All three keep the helper's defaults of false, null and null.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion11EventId",
                nameof(MotionDetectionState.IvmdMotionDetect11),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect11", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect11",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Twelfth Ivmd slot. Its resource key "IdIvmdMotionDetect12" is used both for the
            // localized name and for the event tree location.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion12EventId",
                nameof(MotionDetectionState.IvmdMotionDetect12),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect12", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect12",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Thirteenth Ivmd slot, with the same shape and the same Never triple as the others in
            // the series.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion13EventId",
                nameof(MotionDetectionState.IvmdMotionDetect13),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect13", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect13",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Fourteenth Ivmd slot. Only the 14 suffix differs from its neighbours, and the id
            // must not repeat any other state id.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion14EventId",
                nameof(MotionDetectionState.IvmdMotionDetect14),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect14", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect14",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Fifteenth Ivmd slot, in the same camera group with the same Never triple.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion15EventId",
                nameof(MotionDetectionState.IvmdMotionDetect15),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect15", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect15",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Last numbered Ivmd slot, "IvmdMotion16EventId". The next entry reuses
            // MotionDetectionState for a different member and interface.
            AddStateEventProp<MotionDetectionState>(
                "IvmdMotion16EventId",
                nameof(MotionDetectionState.IvmdMotionDetect16),
                AttributeProvider.LocalizedString("IdIvmdMotionDetect16", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIvmdMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdIvmdMotionDetect16",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIvmdMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Plain motion detection entry that reuses MotionDetectionState with member
            // "MotionDetect" and interface IMotionDetect. The trailing true is the fifth
            // positional argument of AddStateEventProp, which is hasOnvifEventDefinition, because
            // the state helper has no acceptsAdditionalData parameter. The Adjustment and Input
            // entries above bind their trailing true the same way.
            AddStateEventProp<MotionDetectionState>(
                "MotionDetectedId",
                nameof(MotionDetectionState.MotionDetect),
                AttributeProvider.LocalizedString("IdMotionDetect", "Ixdalin.Vms.Core.Resources.Resources", typeof(IMotionDetect)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdMotionDetect",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IMotionDetect),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                true);

            // Fire-or-smoke state, listed under "EventGroupOtherEvents_24" rather than the camera
            // group. Alarms, log entries and scripts are all disabled by the three Never values.
            AddStateEventProp<FireOrSmokeState>(
                "FireOrSmokeId",
                nameof(FireOrSmokeState),
                AttributeProvider.LocalizedString("IdFireOrSmokeState", "Ixdalin.Vms.Core.Resources.Resources", typeof(FireOrSmokeState)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdFireOrSmokeState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFireOrSmokeState),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Visibility state in the camera group. TEnum is VisibilityState, while the tree
            // location names ICameraVisibilityState, and it uses the same Never triple as the
            // entry above.
            AddStateEventProp<VisibilityState>(
                "VisibilityId",
                nameof(VisibilityState),
                AttributeProvider.LocalizedString("IdVisibilityState", "Ixdalin.Vms.Core.Resources.Resources", typeof(VisibilityState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdVisibilityState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ICameraVisibilityState),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // IRMonTrafficWatcher Event definitions
            AddStateEventProp<NetworkBandwidth>(
                "NetworkBandwidthId",
                nameof(NetworkBandwidth),
                AttributeProvider.LocalizedString("IdNetworkBandwidth", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRMonTrafficWatcher)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdNetworkBandwidth",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRMonTrafficWatcher)));

            // Network quality, the second IRMonTrafficWatcher entry after network bandwidth. It
            // passes only the four-argument EventTreeLocation and no optional flags.
            AddStateEventProp<NetworkQuality>(
                "NetworkQualityId",
                nameof(NetworkQuality),
                AttributeProvider.LocalizedString("IdNetworkQuality", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRMonTrafficWatcher)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdNetworkQuality",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRMonTrafficWatcher)));

            // Primary recording mode. RecordingMode serves as TEnum here and again in the
            // secondary entry below, and nameof(RecordingMode) gives the member name
            // "RecordingMode". It passes the RecordingMode values of CreateAlarm,
            // CreateEventLogEntry and ExecuteScript.
            AddStateEventProp<RecordingMode>(
                "RecordingModeId",
                nameof(RecordingMode),
                AttributeProvider.LocalizedString("IdRecordingModeState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecordingMode)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdRecordingModeState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMode),
                    CreateAlarm.RecordingMode,
                    CreateEventLogEntry.RecordingMode,
                    ExecuteScript.RecordingMode));

            // Secondary recording mode, with the same TEnum and action triple as the primary
            // entry. nameof(RecordingMode.SecondaryRecordingMode) gives "SecondaryRecordingMode"
            // and the id is "SecondaryRecordingModeId", so the two are separate keys in the state
            // map.
            AddStateEventProp<RecordingMode>(
                "SecondaryRecordingModeId",
                nameof(RecordingMode.SecondaryRecordingMode),
                AttributeProvider.LocalizedString("IdSecondaryRecordingModeState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecordingMode)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSecondaryRecordingModeState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMode),
                    CreateAlarm.RecordingMode,
                    CreateEventLogEntry.RecordingMode,
                    ExecuteScript.RecordingMode));

            // Relay state in the contact event group. As with the motion entry, the trailing true
            // binds to hasOnvifEventDefinition.
            AddStateEventProp<RelayState>(
                "RelayStateId",
                nameof(RelayState),
                AttributeProvider.LocalizedString("IdRelay", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecordingMode)),
                new EventTreeLocation(
                    "EventGroupContactEvents_24",
                    "IdRelay",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRelay)),
                true);

            // RMon state on IRMonEventReceiver in the other-events group, with no optional flags,
            // so hasOnvifEventDefinition stays false.
            AddStateEventProp<RMonState>(
                "RMonStateId",
                nameof(RMonState),
                AttributeProvider.LocalizedString("IdRMonState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRMonEventReceiver)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdRMonState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRMonEventReceiver)));

            // Schedule state. ISchedule here resolves through the using alias at the top to
            // ScheduleManagerService.ISchedule, in both the LocalizedString call and the
            // EventTreeLocation.
            AddStateEventProp<ScheduleState>(
                "ScheduleStateId",
                nameof(ScheduleState),
                AttributeProvider.LocalizedString("IdScheduleState", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISchedule)),
                new EventTreeLocation(
                    "EventGroupScheduleEvents_24",
                    "IdScheduleState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISchedule),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Signal presence in the camera group. The trailing true sets hasOnvifEventDefinition,
            // as it does for the SignalQuality entries that follow.
            AddStateEventProp<SignalPresence>(
                "SignalPresenceId",
                nameof(SignalPresence),
                AttributeProvider.LocalizedString("IdSignalPresence", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISignalPresence)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSignalPresence",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalPresence)),
                true);

            // First of four SignalQuality entries: too bright, too dark, too noisy and too blurry.
            // All four share TEnum SignalQuality and interface ISignalQuality, and each sets
            // hasOnvifEventDefinition through its trailing true.
            AddStateEventProp<SignalQuality>(
                "SignalTooBrightId",
                nameof(SignalQuality.SignalTooBright),
                AttributeProvider.LocalizedString("IdSignalQualityTooBright", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSignalQualityTooBright",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                true);

            // Too-dark variant, whose member name "SignalTooDark" comes from nameof on the
            // SignalQuality member.
            AddStateEventProp<SignalQuality>(
                "SignalTooDarkId",
                nameof(SignalQuality.SignalTooDark),
                AttributeProvider.LocalizedString("IdSignalQualityTooDark", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSignalQualityTooDark",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                true);

            // Too-noisy variant, with id "SignalTooNoisyId" and resource key
            // "IdSignalQualityTooNoisy".
            AddStateEventProp<SignalQuality>(
                "SignalTooNoisyId",
                nameof(SignalQuality.SignalTooNoisy),
                AttributeProvider.LocalizedString("IdSignalQualityTooNoisy", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSignalQualityTooNoisy",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                true);

            // Too-blurry variant, the last of the SignalQuality group, also flagged by the
            // trailing true.
            AddStateEventProp<SignalQuality>(
                "SignalTooBlurryId",
                nameof(SignalQuality.SignalTooBlurry),
                AttributeProvider.LocalizedString("IdSignalQualityTooBlurry", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSignalQualityTooBlurry",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISignalQuality)),
                true);

            // Global change state. LocalizedString and EventTreeLocation both use
            // ICameraGlobalChangeState, and the trailing true sets hasOnvifEventDefinition.
            AddStateEventProp<GlobalChangeState>(
                "GlobalChangeId",
                nameof(GlobalChangeState),
                AttributeProvider.LocalizedString("IdGlobalChange", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ICameraGlobalChangeState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdGlobalChange",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ICameraGlobalChangeState)),
                true);

            // Primary storage state, with TEnum StorageState and member "StorageState" from
            // nameof.
            AddStateEventProp<StorageState>(
                "StorageStateId",
                nameof(StorageState),
                AttributeProvider.LocalizedString("IdStorageState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IStorageState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdStorageState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IStorageState)));

            // Secondary storage state. Like the recording-mode pair, it shares TEnum and interface
            // with the primary entry and differs by id and by
            // nameof(StorageState.SecondaryStorageState).
            AddStateEventProp<StorageState>(
                "SecondaryStorageStateId",
                nameof(StorageState.SecondaryStorageState),
                AttributeProvider.LocalizedString("IdSecondaryStorageState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IStorageState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSecondaryStorageState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IStorageState)));

            // First of six DvrSystemEventState entries, each taking its member name from a
            // DvrSystemEventState member via nameof. "DiskFailedId" is registered again later as a
            // signal id, and the two maps keep those entries apart.
            AddStateEventProp<DvrSystemEventState>(
                "DiskFailedId",
                nameof(DvrSystemEventState.DiskFailed),
                AttributeProvider.LocalizedString("IdDiskFailed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdDiskFailed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // Disk-full state. "DiskFullId" also has a signal counterpart built from
            // IRecorderDeviceEx.DiskFullEvent, and the ids do not clash because they sit in
            // different maps.
            AddStateEventProp<DvrSystemEventState>(
                "DiskFullId",
                nameof(DvrSystemEventState.DiskFull),
                AttributeProvider.LocalizedString("IdDiskFull", "Ixdalin.Vms.Core.Resources.Resources", typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdDiskFull",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // Fan-failed state on IDvrSystemEvents, in the other-events group.
            AddStateEventProp<DvrSystemEventState>(
                "FanFailedId",
                nameof(DvrSystemEventState.FanFailed),
                AttributeProvider.LocalizedString("IdFanFailed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdFanFailed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // Temperature-above-limit state, using the same group and interface as the
            // DvrSystemEventState entries around it.
            AddStateEventProp<DvrSystemEventState>(
                "TemperatureAboveLimitId",
                nameof(DvrSystemEventState.TemperatureAboveLimit),
                AttributeProvider.LocalizedString("IdTemperatureAboveLimit", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdTemperatureAboveLimit",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // System alarm state with id "SystemAlarmId", distinct from the signal-side alarm
            // lifecycle ids.
            AddStateEventProp<DvrSystemEventState>(
                "SystemAlarmId",
                nameof(DvrSystemEventState.SystemAlarm),
                AttributeProvider.LocalizedString("IdSystemAlarm", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdSystemAlarm",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // Software incompatibility, the last of the DvrSystemEventState group.
            AddStateEventProp<DvrSystemEventState>(
                "SoftwareIncompatibilityId",
                nameof(DvrSystemEventState.SoftwareIncompatibility),
                AttributeProvider.LocalizedString("IdSoftwareIncompatibility", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdSoftwareIncompatibility",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDvrSystemEvents)));

            // First of three entries tied to IFcr in both LocalizedString and EventTreeLocation.
            // Each uses its own TEnum: FaultIndication, then SkimmingDetection, then
            // AntiSkimmingSabotage.
            AddStateEventProp<FaultIndication>(
                "FaultIndicationId",
                nameof(FaultIndication),
                AttributeProvider.LocalizedString("IdFaultIndication", "Ixdalin.Vms.Core.Resources.Resources", typeof(IFcr)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdFaultIndication",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFcr)));

            // Skimming detection state on IFcr, with no optional flags.
            AddStateEventProp<SkimmingDetection>(
                "SkimmingDetectionId",
                nameof(SkimmingDetection),
                AttributeProvider.LocalizedString("IdSkimmingDetection", "Ixdalin.Vms.Core.Resources.Resources", typeof(IFcr)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdSkimmingDetection",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFcr)));

            // Anti-skimming sabotage state, the last of the IFcr state entries.
            AddStateEventProp<AntiSkimmingSabotage>(
                "AntiSkimmingSabotageId",
                nameof(AntiSkimmingSabotage),
                AttributeProvider.LocalizedString("IdAntiSkimmingSabotage", "Ixdalin.Vms.Core.Resources.Resources", typeof(IFcr)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAntiSkimmingSabotage",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFcr)));

            // Buffer storage state. The enum type BufferStorageState itself is passed to
            // LocalizedString and EventTreeLocation, where most entries pass an interface.
            AddStateEventProp<BufferStorageState>(
                "BufferStorageStateId",
                nameof(BufferStorageState),
                AttributeProvider.LocalizedString("IdBufferStorageState", "Ixdalin.Vms.Core.Resources.Resources", typeof(BufferStorageState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdBufferStorageState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(BufferStorageState)));

            // First of the Vrm state entries in the system-events group. Each uses its own enum
            // type both as TEnum and as the type argument.
            AddStateEventProp<VrmFailoverState>(
                "VrmFailoverStateId",
                nameof(VrmFailoverState),
                AttributeProvider.LocalizedString("IdVrmFailoverState", "Ixdalin.Vms.Core.Resources.Resources", typeof(VrmFailoverState)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdVrmFailoverState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(VrmFailoverState)));

            // Vrm license state, in the same system-events group as the failover entry.
            AddStateEventProp<VrmLicenseState>(
                "VrmLicenseStateId",
                nameof(VrmLicenseState),
                AttributeProvider.LocalizedString("IdVrmLicenseState", "Ixdalin.Vms.Core.Resources.Resources", typeof(VrmLicenseState)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdVrmLicenseState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(VrmLicenseState)));

            // Vrm type state, using the enum type VrmTypeState throughout.
            AddStateEventProp<VrmTypeState>(
                "VrmTypeStateId",
                nameof(VrmTypeState),
                AttributeProvider.LocalizedString("IdVrmTypeState", "Ixdalin.Vms.Core.Resources.Resources", typeof(VrmTypeState)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdVrmTypeState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(VrmTypeState)));

            // LUN formatting state, also in the system-events group, with no optional flags.
            AddStateEventProp<LunFormattingState>(
                "LunFormattingStateId",
                nameof(LunFormattingState),
                AttributeProvider.LocalizedString("IdLunFormattingState", "Ixdalin.Vms.Core.Resources.Resources", typeof(LunFormattingState)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdLunFormattingState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(LunFormattingState)));

            // Intrusion panel area state on IIntrusionPanelArea, the first entry in the
            // "EventGroupIntrusionPanelEvents_24" group.
            AddStateEventProp<AreaState>(
                "AreaStateId",
                nameof(AreaState),
                AttributeProvider.LocalizedString("IdIntrusionPanelAreaState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelArea)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdIntrusionPanelAreaState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelArea)));

            // First IntrusionPanelAlarmState entry. The member name is the literal "AlarmState"
            // rather than a nameof expression, so renaming a member elsewhere does not change this
            // string.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "AlarmStateId",
                "AlarmState",
                AttributeProvider.LocalizedString("IdAlarmState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdAlarmState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Door-left-opened state, named through
            // nameof(IntrusionPanelAlarmState.DoorLeftOpenedState). It shares TEnum and interface
            // with the alarm entries around it.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "DoorLeftOpenedStateId",
                nameof(IntrusionPanelAlarmState.DoorLeftOpenedState),
                AttributeProvider.LocalizedString("IdDoorLeftOpenedState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdDoorLeftOpenedState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Keypad panic alarm, another IntrusionPanelAlarmState member on IIntrusionPanelPoint.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "KeypadPanicAlarmStateId",
                nameof(IntrusionPanelAlarmState.KeypadPanicAlarmState),
                AttributeProvider.LocalizedString("IdKeypadPanicAlarmState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdKeypadPanicAlarmState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Fire alarm state, with id "FireAlarmStateId".
            AddStateEventProp<IntrusionPanelAlarmState>(
                "FireAlarmStateId",
                nameof(IntrusionPanelAlarmState.FireAlarmState),
                AttributeProvider.LocalizedString("IdFireAlarmState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdFireAlarmState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Fire supervision state, kept separate from the fire alarm entry by its own id and
            // member name.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "FireSupervisionStateId",
                nameof(IntrusionPanelAlarmState.FireSupervisionState),
                AttributeProvider.LocalizedString("IdFireSupervisionState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdFireSupervisionState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Gas alarm state on IIntrusionPanelPoint.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "GasAlarmStateId",
                nameof(IntrusionPanelAlarmState.GasAlarmState),
                AttributeProvider.LocalizedString("IdGasAlarmState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdGasAlarmState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Medical alarm, the last of the IntrusionPanelAlarmState group.
            AddStateEventProp<IntrusionPanelAlarmState>(
                "MedicalAlarmStateId",
                nameof(IntrusionPanelAlarmState.MedicalAlarmState),
                AttributeProvider.LocalizedString("IdMedicalAlarmState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdMedicalAlarmState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Intrusion panel door state, whose member name is the literal "DoorState".
            AddStateEventProp<IntrusionPanelDoorState>(
                "DoorStateId",
                "DoorState",
                AttributeProvider.LocalizedString("IdIntrusionPanelDoorState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IIntrusionPanelDoor)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdIntrusionPanelDoorState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelDoor)));

            // Task activity state on ITaskActivityMonitor, in the other-events group.
            AddStateEventProp<TaskActivityState>(
                "TaskActivityStateId",
                nameof(TaskActivityState),
                AttributeProvider.LocalizedString("IdTaskActivityState", "Ixdalin.Vms.Core.Resources.Resources", typeof(ITaskActivityMonitor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdTaskActivityState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ITaskActivityMonitor)));

            // First of three IAcsDoor state entries. Each has its own TEnum and takes its member
            // name from that type via nameof.
            AddStateEventProp<AcsDoorState>(
                "AcsDoorStateId",
                nameof(AcsDoorState),
                AttributeProvider.LocalizedString("IdAcsDoorState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsDoor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsDoorState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsDoor)));

            // Access-control door contact state on IAcsDoor.
            AddStateEventProp<AcsDoorContactState>(
                "AcsDoorContactStateId",
                nameof(AcsDoorContactState),
                AttributeProvider.LocalizedString("IdAcsDoorContactState", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsDoor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsDoorContactState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsDoor)));

            // Access-control door operation mode, the last of the IAcsDoor state entries.
            AddStateEventProp<AcsDoorOperationMode>(
                "AcsDoorOperationModeId",
                nameof(AcsDoorOperationMode),
                AttributeProvider.LocalizedString("IdAcsDoorOperationMode", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsDoor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsDoorOperationMode",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsDoor)));

            // TRS operation state. Its member name "OperationState" comes from
            // nameof(TrsOperationState.OperationState), and it passes the TrsOperationState action
            // values.
            AddStateEventProp<TrsOperationState>(
                "TrsOperationStateId",
                nameof(TrsOperationState.OperationState),
                AttributeProvider.LocalizedString("IdTrsOperationState", "Ixdalin.Vms.Core.Resources.Resources", typeof(ITrsOperationState)), 
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdTrsOperationState",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ITrsOperationState),
                    CreateAlarm.TrsOperationState,
                    CreateEventLogEntry.TrsOperationState,
                    ExecuteScript.TrsOperationState));

            // Primary recording monitor state on IRecordingMonitoringState, in the camera group.
            AddStateEventProp<RecordingMonitorState>(
                "RecordingMonitorStateId",
                nameof(RecordingMonitorState),
                AttributeProvider.LocalizedString("IdRecordingMonitorStateEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMonitoringState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdRecordingMonitorStateEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMonitoringState)));

            // Secondary recording monitor state and the last state entry. Like the other secondary
            // entries, it shares TEnum with the primary entry and differs by id and member name.
            AddStateEventProp<RecordingMonitorState>(
                "SecondaryRecordingMonitorStateId",
                nameof(RecordingMonitorState.SecondaryRecordingMonitorState),
                AttributeProvider.LocalizedString("IdSecondaryRecordingMonitorStateEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMonitoringState)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSecondaryRecordingMonitorStateEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecordingMonitoringState)));

            #endregion

            #region Signal Events

            // First signal entry. AddPeakEventProp stores a non-generic EventTypeDescriptor, so no
            // enum type is attached. This entry and the next four alarm-lifecycle entries localize
            // against GartevoEvent, place the tree entry under EventMgrResources in the operator
            // group, and pass the AlarmAction triple.
            AddPeakEventProp(
                "AlarmAcceptedId",
                nameof(AlarmAccepted),
                AttributeProvider.LocalizedString("IdAlarmAccepted", "Ixdalin.Vms.Core.Resources.Resources", typeof(GartevoEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAlarmAccepted",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(EventMgrResources),
                    CreateAlarm.AlarmAction,
                    CreateEventLogEntry.AlarmAction,
                    ExecuteScript.AlarmAction));

            // Alarm activated, with the same type arguments and AlarmAction triple as alarm
            // accepted.
            AddPeakEventProp(
                "AlarmActivatedId",
                nameof(AlarmActivated),
                AttributeProvider.LocalizedString("IdAlarmActivated", "Ixdalin.Vms.Core.Resources.Resources", typeof(GartevoEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAlarmActivated",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(EventMgrResources),
                    CreateAlarm.AlarmAction,
                    CreateEventLogEntry.AlarmAction,
                    ExecuteScript.AlarmAction));

            // Alarm cleared, the third alarm-lifecycle entry.
            AddPeakEventProp(
                "AlarmClearedId",
                nameof(AlarmCleared),
                AttributeProvider.LocalizedString("IdAlarmCleared", "Ixdalin.Vms.Core.Resources.Resources", typeof(GartevoEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAlarmCleared",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(EventMgrResources),
                    CreateAlarm.AlarmAction,
                    CreateEventLogEntry.AlarmAction,
                    ExecuteScript.AlarmAction));

            // Alarm unaccepted, with id "AlarmUnacceptedId".
            AddPeakEventProp(
                "AlarmUnacceptedId",
                nameof(AlarmUnaccepted),
                AttributeProvider.LocalizedString("IdAlarmUnaccepted", "Ixdalin.Vms.Core.Resources.Resources", typeof(GartevoEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAlarmUnaccepted",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(EventMgrResources),
                    CreateAlarm.AlarmAction,
                    CreateEventLogEntry.AlarmAction,
                    ExecuteScript.AlarmAction));

            // Alarm workflow, the last of the AlarmAction group.
            AddPeakEventProp(
                "AlarmWorkflowId",
                nameof(AlarmWorkflow),
                AttributeProvider.LocalizedString("IdAlarmWorkflow", "Ixdalin.Vms.Core.Resources.Resources", typeof(GartevoEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAlarmWorkflow",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(EventMgrResources),
                    CreateAlarm.AlarmAction,
                    CreateEventLogEntry.AlarmAction,
                    ExecuteScript.AlarmAction));

            // Data input. Here the trailing positional true is the fifth parameter of
            // AddPeakEventProp, acceptsAdditionalData; in the state helper the same position means
            // hasOnvifEventDefinition.
            AddPeakEventProp(
                "DataInputId",
                nameof(IDataInput.DataInputEvent),
                AttributeProvider.LocalizedString("IdDataInput", "Ixdalin.Vms.Core.Resources.Resources", typeof(IDataInput)),
                new EventTreeLocation(
                    "EventGroupATMEvents_24",
                    "IdAtmDataInputEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IDataInput)),
                true);

            // Authentication rejected on IAuthentication, using the AuthRejected triple.
            AddPeakEventProp(
                "OperatorAuthenticationRejectedId",
                nameof(OperatorAuthenticationRejected),
                AttributeProvider.LocalizedString("IdAuthRejected", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAuthRejected",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthRejected,
                    CreateEventLogEntry.AuthRejected,
                    ExecuteScript.AuthRejected));

            // Backup started. Each backup entry passes its own matching alarm, log and script
            // values.
            AddPeakEventProp(
                "BackupStartedId",
                nameof(BackupStarted),
                AttributeProvider.LocalizedString("IdBackupStarted", "Ixdalin.Vms.Core.Resources.Resources", typeof(IBackup)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdBackupStarted",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IBackup),
                    CreateAlarm.BackupStarted,
                    CreateEventLogEntry.BackupStarted,
                    ExecuteScript.BackupStarted));

            // Backup finished on IBackup, with the BackupFinished triple.
            AddPeakEventProp(
                "BackupFinishedId",
                nameof(BackupFinished),
                AttributeProvider.LocalizedString("IdBackupFinished", "Ixdalin.Vms.Core.Resources.Resources", typeof(IBackup)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdBackupFinished",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IBackup),
                    CreateAlarm.BackupFinished,
                    CreateEventLogEntry.BackupFinished,
                    ExecuteScript.BackupFinished));

            // Backup failed, with the BackupFailed triple.
            AddPeakEventProp(
                "BackupFailedId",
                nameof(BackupFailed),
                AttributeProvider.LocalizedString("IdBackupFailed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IBackup)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdBackupFailed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IBackup),
                    CreateAlarm.BackupFailed,
                    CreateEventLogEntry.BackupFailed,
                    ExecuteScript.BackupFailed));

            // Backup of a single camera failed, the last of the IBackup entries.
            AddPeakEventProp(
                "BackupCameraFailedId",
                nameof(BackupCameraFailed),
                AttributeProvider.LocalizedString("IdBackupCameraFailed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IBackup)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdBackupCameraFailed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IBackup),
                    CreateAlarm.BackupCameraFailed,
                    CreateEventLogEntry.BackupCameraFailed,
                    ExecuteScript.BackupCameraFailed));

            // Operator called up a camera, using the CallUpCameraAction triple.
            AddPeakEventProp(
                "CallUpCameraEventId",
                nameof(CallUpCameraEvent),
                AttributeProvider.LocalizedString("IdCallUpCameraEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdCallUpCameraEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.CallUpCameraAction,
                    CreateEventLogEntry.CallUpCameraAction,
                    ExecuteScript.CallUpCameraAction));

            // Operator closed a camera. It uses the PreviewCameraAction triple rather than a
            // CallUp or Close variant.
            AddPeakEventProp(
                "CloseCameraEventId",
                nameof(CloseCameraEvent),
                AttributeProvider.LocalizedString("IdCloseCameraEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdCloseCameraEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.PreviewCameraAction,
                    CreateEventLogEntry.PreviewCameraAction,
                    ExecuteScript.PreviewCameraAction));

            // Configuration activated, on ISystemEvent with the SystemAction triple.
            AddPeakEventProp(
                "ConfigActivatedEventId",
                nameof(ConfigActivatedEvent),
                AttributeProvider.LocalizedString("IdConfigActivatedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISystemEvent)),
                new EventTreeLocation(
                       "EventGroupSystemEvents_24",
                    "IdConfigActivatedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISystemEvent),
                    CreateAlarm.SystemAction,
                    CreateEventLogEntry.SystemAction,
                    ExecuteScript.SystemAction));

            // Delete video, one of several IUserActions entries that share the SearchAction
            // triple.
            AddPeakEventProp(
                "DeleteVideoEventId",
                nameof(DeleteVideoEvent),
                AttributeProvider.LocalizedString("IdDeleteVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdDeleteVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SearchAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.SearchAction));

            // Entry with the literal member name "DiBosEvent", for which alarm, log entry and
            // script are all set to Never.
            AddPeakEventProp(
                "DibosEventId",
                "DiBosEvent",
                AttributeProvider.LocalizedString("IdDiBosEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDeviceEx)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdDiBosEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecorderDevice),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript));

            // Peak form of "DiskFailedId", stored in the signal map alongside the state entry of
            // the same id, with the DiskFailed triple.
            AddPeakEventProp(
                "DiskFailedId",
                nameof(DiskFailedEvent),
                AttributeProvider.LocalizedString("IdDiskFailedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDevice)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdDiskFailedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecorderDevice),
                    CreateAlarm.DiskFailed,
                    CreateEventLogEntry.DiskFailed,
                    ExecuteScript.DiskFailed));

            // Disk full as a peak event. nameof(IRecorderDeviceEx.DiskFullEvent) evaluates to
            // "DiskFullEvent", without the interface prefix.
            AddPeakEventProp(
            "DiskFullId",
                nameof(IRecorderDeviceEx.DiskFullEvent),
            AttributeProvider.LocalizedString("IdDiskFullEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDeviceEx)),
            new EventTreeLocation(
                "EventGroupSystemEvents_24",
                "IdDiskFullEvent",
                "Ixdalin.Vms.Core.Resources.Resources",
                typeof(IRecorderDevice),
                CreateAlarm.DiskFull,
                CreateEventLogEntry.DiskFull,
                ExecuteScript.DiskFull));

            // Disk not full, using the member name "DiskNotFullEvent" and the DiskNotFull triple.
            AddPeakEventProp(
            "DiskNotFullId",
            nameof(IRecorderDeviceEx.DiskNotFullEvent),
                AttributeProvider.LocalizedString("IdDiskNotFullEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDeviceEx)),
            new EventTreeLocation(
                "EventGroupSystemEvents_24",
                "IdDiskNotFullEvent",
                "Ixdalin.Vms.Core.Resources.Resources",
                typeof(IRecorderDevice),
                CreateAlarm.DiskNotFull,
                CreateEventLogEntry.DiskNotFull,
                ExecuteScript.DiskNotFull));

            // Disk space OK, whose member name is the literal "DiskSpaceOk".
            AddPeakEventProp(
                "DiskSpaceOkId",
                "DiskSpaceOk",
                AttributeProvider.LocalizedString("IdDiskSpaceOkEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDeviceEx)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdDiskSpaceOkEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecorderDevice),
                    CreateAlarm.DiskSpaceOk,
                    CreateEventLogEntry.DiskSpaceOk,
                    ExecuteScript.DiskSpaceOk));

            // Disk space critical, also with a literal member name, "DiskSpaceCritical".
            AddPeakEventProp(
                "DiskSpaceCriticalId",
                "DiskSpaceCritical",
                AttributeProvider.LocalizedString("IdDiskSpaceCriticalEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDeviceEx)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdDiskSpaceCriticalEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecorderDevice),
                    CreateAlarm.DiskSpaceCritical,
                    CreateEventLogEntry.DiskSpaceCritical,
                    ExecuteScript.DiskSpaceCritical));

            // Log message on ILogWriter, using the LogMessageScript triple.
            AddPeakEventProp(
                "LogMessageEventId",
                nameof(LogMessage),
                AttributeProvider.LocalizedString("IdLogMessage", "Ixdalin.Vms.Core.Resources.Resources", typeof(ILogWriter)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdLogMessage",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ILogWriter),
                    CreateAlarm.LogMessageScript,
                    CreateEventLogEntry.LogMessageScript,
                    ExecuteScript.LogMessageScript));

            // NVR deactivated. It passes AlwaysUseAlarm with the NvrDeactivated log and script
            // values, the same triple the FailoverState state entry uses.
            AddPeakEventProp(
                "NvrDeactivatedEventId",
                "NvrDeactivatedEvent",
                AttributeProvider.LocalizedString("IdNVRDeactivated", "Ixdalin.Vms.Core.Resources.Resources", typeof(INvr)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdNVRDeactivatedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(INvr),
                    CreateAlarm.AlwaysUseAlarm,
                    CreateEventLogEntry.NvrDeactivated,
                    ExecuteScript.NvrDeactivated));

            // Operator logoff on IAuthentication, with the AuthOperatorLogoff triple.
            AddPeakEventProp(
                "OperatorLogoffId",
                nameof(OperatorLogoff),
                AttributeProvider.LocalizedString("IdAuthOpLogoff", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAuthOpLogoff",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthOperatorLogoff,
                    CreateEventLogEntry.AuthOperatorLogoff,
                    ExecuteScript.AuthOperatorLogoff));

            // Operator logon, with the AuthOperatorLogon triple.
            AddPeakEventProp(
                "OperatorLogonId",
                nameof(OperatorLogon),
                AttributeProvider.LocalizedString("IdAuthOpLogon", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAuthOpLogon",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthOperatorLogon,
                    CreateEventLogEntry.AuthOperatorLogon,
                    ExecuteScript.AuthOperatorLogon));

            // Enterprise access role logon, which reuses the AuthOperatorLogon triple of the plain
            // operator logon.
            AddPeakEventProp(
                "EnterpriseAccessRoleLogonId",
                nameof(EnterpriseAccessRoleLogon),
                AttributeProvider.LocalizedString("IdEnterpriseAccessRoleLogon", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdEnterpriseAccessRoleLogon",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthOperatorLogon,
                    CreateEventLogEntry.AuthOperatorLogon,
                    ExecuteScript.AuthOperatorLogon));

            // Enterprise access role logoff, which reuses the AuthOperatorLogoff triple.
            AddPeakEventProp(
                "EnterpriseAccessRoleLogoffId",
                nameof(EnterpriseAccessRoleLogoff),
                AttributeProvider.LocalizedString("IdEnterpriseAccessRoleLogoff", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdEnterpriseAccessRoleLogoff",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthOperatorLogoff,
                    CreateEventLogEntry.AuthOperatorLogoff,
                    ExecuteScript.AuthOperatorLogoff));

            // Client operator logoff, which has its own AuthClientOperatorLogoff triple.
            AddPeakEventProp(
                "ClientOperatorLogoffId",
                nameof(ClientOperatorLogoff),
                AttributeProvider.LocalizedString("IdAuthClientOpLogoff", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAuthClientOpLogoff",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthClientOperatorLogoff,
                    CreateEventLogEntry.AuthClientOperatorLogoff,
                    ExecuteScript.AuthClientOperatorLogoff));

            // Client operator logon, with the AuthClientOperatorLogon triple.
            AddPeakEventProp(
                "ClientOperatorLogonId",
                nameof(ClientOperatorLogon),
                AttributeProvider.LocalizedString("IdAuthClientOpLogon", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthentication)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdAuthClientOpLogon",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthentication),
                    CreateAlarm.AuthClientOperatorLogon,
                    CreateEventLogEntry.AuthClientOperatorLogon,
                    ExecuteScript.AuthClientOperatorLogon));

            // First of the intrusion panel user-action entries.
            // nameof(IUserActions.AreaArmedEvent) gives "AreaArmedEvent", and all of these entries
            // share the IntrusionPanelUserAction triple.
            AddPeakEventProp(
                "AreaArmedId",
                nameof(IUserActions.AreaArmedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionAreaArmed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionAreaArmed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Area disarmed, using member "AreaDisarmedEvent".
            AddPeakEventProp(
                "AreaDisarmedId",
                nameof(IUserActions.AreaDisarmedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionAreaDisarmed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionAreaDisarmed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Area force-armed, with id "AreaForceArmedId".
            AddPeakEventProp(
                "AreaForceArmedId",
                nameof(IUserActions.AreaForceArmedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionAreaForceArmed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionAreaForceArmed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Area bells silenced, still in the operator group.
            AddPeakEventProp(
                "AreaBellsSilencedId",
                nameof(IUserActions.AreaBellsSilencedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionAreaBellsSilenced", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionAreaBellsSilenced",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Door locked by an operator through the intrusion panel.
            AddPeakEventProp(
                "DoorLockedId",
                nameof(IUserActions.DoorLockedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionDoorLocked", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionDoorLocked",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Door unlocked, the counterpart of the entry above.
            AddPeakEventProp(
                "DoorUnlockedId",
                nameof(IUserActions.DoorUnlockedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionDoorUnlocked", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionDoorUnlocked",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Door secured, with member "DoorSecuredEvent".
            AddPeakEventProp(
                "DoorSecuredId",
                nameof(IUserActions.DoorSecuredEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionDoorSecured", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionDoorSecured",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Door unsecured, with id "DoorUnsecuredId".
            AddPeakEventProp(
                "DoorUnsecuredId",
                nameof(IUserActions.DoorUnsecuredEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionDoorUnsecured", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionDoorUnsecured",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Door cycled, the last door action in this group.
            AddPeakEventProp(
                "DoorCycledId",
                nameof(IUserActions.DoorCycledEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionDoorCycled", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionDoorCycled",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Point bypassed, with member "PointBypassedEvent".
            AddPeakEventProp(
                "PointBypassedId",
                nameof(IUserActions.PointBypassedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionPointBypassed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionPointBypassed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Point unbypassed, the last of the IntrusionPanelUserAction entries.
            AddPeakEventProp(
                "PointUnbypassedId",
                nameof(IUserActions.PointUnbypassedEvent),
                AttributeProvider.LocalizedString("IdIntrusionPanelUserActionPointUnbypassed", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdIntrusionPanelUserActionPointUnbypassed",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.IntrusionPanelUserAction,
                    CreateEventLogEntry.IntrusionPanelUserAction,
                    ExecuteScript.IntrusionPanelUserAction));

            // Print or save image, using the PrintSaveImageAction triple.
            AddPeakEventProp(
                "PrintSaveImageEventId",
                nameof(PrintSaveImageEvent),
                AttributeProvider.LocalizedString("IdPrintSaveImageEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdPrintSaveImageEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.PrintSaveImageAction,
                    CreateEventLogEntry.PrintSaveImageAction,
                    ExecuteScript.PrintSaveImageAction));

            // Protect video, which shares the SearchAction triple with delete, restrict and the
            // unprotect entries.
            AddPeakEventProp(
                "ProtectVideoEventId",
                nameof(ProtectVideoEvent),
                AttributeProvider.LocalizedString("IdProtectVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdProtectVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SearchAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.SearchAction));

            // PTZ action, using the PtzCameraAction triple.
            AddPeakEventProp(
                "PtzActionEventId",
                nameof(PtzActionEvent),
                AttributeProvider.LocalizedString("IdPtzActionEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdPtzActionEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.PtzCameraAction,
                    CreateEventLogEntry.PtzCameraAction,
                    ExecuteScript.PtzCameraAction));

            // PTZ save position, which shares the PtzCameraAction triple with the entry above.
            AddPeakEventProp(
                "PtzSavePositionEventId",
                nameof(PtzSavePositionEvent),
                AttributeProvider.LocalizedString("IdPtzSavePositionEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdPtzSavePositionEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.PtzCameraAction,
                    CreateEventLogEntry.PtzCameraAction,
                    ExecuteScript.PtzCameraAction));

            // Server reset on IRecorderDevice, using the Server triple.
            AddPeakEventProp(
                "ServerResetEventId",
                nameof(ServerResetEvent),
                AttributeProvider.LocalizedString("IdServerResetEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IRecorderDevice)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdServerResetEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IRecorderDevice),
                    CreateAlarm.Server,
                    CreateEventLogEntry.Server,
                    ExecuteScript.Server));

            // Set reference image, using the QueryOperator triple.
            AddPeakEventProp(
                "SetReferenceImageEventId",
                nameof(SetReferenceImageEvent),
                AttributeProvider.LocalizedString("IdSetReferenceImageEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdSetReferenceImageEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.QueryOperator,
                    CreateEventLogEntry.QueryOperator,
                    ExecuteScript.QueryOperator));

            // SNMP trap on ISnmpTrapReceiver. It uses the four-argument EventTreeLocation and
            // passes no optional flags.
            AddPeakEventProp(
                "SnmpTrapEventId",
                nameof(SnmpTrapEvent),
                AttributeProvider.LocalizedString("IdSnmpTrapEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISnmpTrapReceiver)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdSnmpTrapEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISnmpTrapReceiver)));

            // Start manual recording. It passes the RecordingMode triple, the same values as the
            // RecordingMode state entries.
            AddPeakEventProp(
                "StartManualRecordingEventId",
                nameof(StartManualRecordingEvent),
                AttributeProvider.LocalizedString("IdStartManualRecordingEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdStartManualRecordingEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.RecordingMode,
                    CreateEventLogEntry.RecordingMode,
                    ExecuteScript.RecordingMode));

            // Relay opened by an operator, using the RelayOnOffAction triple.
            AddPeakEventProp(
                "RelayOpenEventId",
                nameof(RelayOpenEvent),
                AttributeProvider.LocalizedString("IdRelayOpenEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdRelayOpenEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.RelayOnOffAction,
                    CreateEventLogEntry.RelayOnOffAction,
                    ExecuteScript.RelayOnOffAction));

            // Relay closed, with the same RelayOnOffAction triple.
            AddPeakEventProp(
                "RelayCloseEventId",
                nameof(RelayCloseEvent),
                AttributeProvider.LocalizedString("IdRelayCloseEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdRelayCloseEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.RelayOnOffAction,
                    CreateEventLogEntry.RelayOnOffAction,
                    ExecuteScript.RelayOnOffAction));

            // Restrict video, another SearchAction entry.
            AddPeakEventProp(
                "RestrictVideoEventId",
                nameof(RestrictVideoEvent),
                AttributeProvider.LocalizedString("IdRestrictVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdRestrictVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SearchAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.SearchAction));

            // Start command script, using the CommandScriptAction triple.
            AddPeakEventProp(
                "StartCommandScriptEventId",
                nameof(StartCommandScriptEvent),
                AttributeProvider.LocalizedString("IdStartCommandScriptEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdStartCommandScriptEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.CommandScriptAction,
                    CreateEventLogEntry.CommandScriptAction,
                    ExecuteScript.CommandScriptAction));

            // Stop manual recording, which mirrors the start entry with the RecordingMode triple.
            AddPeakEventProp(
                "StopManualRecordingEventId",
                nameof(StopManualRecordingEvent),
                AttributeProvider.LocalizedString("IdStopManualRecordingEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdStopManualRecordingEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.RecordingMode,
                    CreateEventLogEntry.RecordingMode,
                    ExecuteScript.RecordingMode));

            // System error on ISystemEvent, with the System triple.
            AddPeakEventProp(
                "SystemErrorEventId",
                nameof(SystemErrorEvent),
                AttributeProvider.LocalizedString("IdSystemErrorEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISystemEvent)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdSystemErrorEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISystemEvent),
                    CreateAlarm.System,
                    CreateEventLogEntry.System,
                    ExecuteScript.System));

            // System info. It differs from the error and warning entries only by
            // CreateAlarm.NeverUseAlarm; the log and script values stay System.
            AddPeakEventProp(
                "SystemInfoEventId",
                nameof(SystemInfoEvent),
                AttributeProvider.LocalizedString("IdSystemInfoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISystemEvent)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdSystemInfoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISystemEvent),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.System,
                    ExecuteScript.System));

            // System warning, which uses the full System triple like system error.
            AddPeakEventProp(
                "SystemWarningEventId",
                nameof(SystemWarningEvent),
                AttributeProvider.LocalizedString("IdSystemWarningEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISystemEvent)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdSystemWarningEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISystemEvent),
                    CreateAlarm.System,
                    CreateEventLogEntry.System,
                    ExecuteScript.System));

            // Unprotect video, using the SearchAction triple.
            AddPeakEventProp(
                "UnprotectVideoEventId",
                nameof(UnprotectVideoEvent),
                AttributeProvider.LocalizedString("IdUnprotectVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUnprotectVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SearchAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.SearchAction));

            // Unrestrict video, the counterpart of restrict.
            AddPeakEventProp(
                "UnrestrictVideoEventId",
                nameof(UnrestrictVideoEvent),
                AttributeProvider.LocalizedString("IdUnrestrictVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUnrestrictVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SearchAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.SearchAction));

            // User event on IUserEvent, with a four-argument location and no optional flags.
            AddPeakEventProp(
                "UserEventEventId",
                nameof(UserEventEvent),
                AttributeProvider.LocalizedString("IdUserEventEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserEvent)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserEventEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserEvent)));

            // Virtual data input. nameof(IVirtualDataInput.DataInputEvent) gives "DataInputEvent",
            // the same member name as the data input entry; the ids differ, so both fit in the
            // map. The trailing true sets acceptsAdditionalData.
            AddPeakEventProp(
                "VirtualInputDataId",
                nameof(IVirtualDataInput.DataInputEvent),
                AttributeProvider.LocalizedString("IdVirtualDataInputEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IVirtualDataInput)),
                new EventTreeLocation(
                    "EventGroupATMEvents_24",
                    "IdVirtualDataInputEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IVirtualDataInput)),
                true);

            // Export video, which mixes its action values: PrintSaveImageAction for alarm and
            // script, SearchAction for the log entry. The IFcr card entries after it pass
            // acceptsAdditionalData by name.
            AddPeakEventProp(
                "ExportVideoEventId",
                nameof(ExportVideoEvent),
                AttributeProvider.LocalizedString("IdExportVideoEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdExportVideoEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.PrintSaveImageAction,
                    CreateEventLogEntry.SearchAction,
                    ExecuteScript.PrintSaveImageAction));

            // IFcr
            AddPeakEventProp(
                "CardAcceptedEventId",
                nameof(CardAcceptedEvent),
                AttributeProvider.LocalizedString("IdCardAcceptedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IFcr)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdCardAcceptedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFcr),
                    CreateAlarm.CardAccepted,
                    CreateEventLogEntry.CardAccepted,
                    ExecuteScript.CardAccepted),
                acceptsAdditionalData: true);

            // Card rejected. The named argument acceptsAdditionalData: true leaves
            // hasOnvifEventDefinition at false.
            AddPeakEventProp(
                "CardRejectedEventId",
                nameof(CardRejectedEvent),
                AttributeProvider.LocalizedString("IdCardRejectedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IFcr)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdCardRejectedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFcr),
                    CreateAlarm.CardRejected,
                    CreateEventLogEntry.CardRejected,
                    ExecuteScript.CardRejected),
                acceptsAdditionalData: true);

            // Buffer storage overflow, placed in the camera group with IUserActions as its type.
            AddPeakEventProp(
                "BufferStorageOverflowEventId",
                nameof(BufferStorageOverflowEvent),
                AttributeProvider.LocalizedString("IdBufferStorageOverflowEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdBufferStorageOverflowEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions)));

            // Key fob alarm on IIntrusionPanelDevice, using the KeyFobAlarm triple.
            AddPeakEventProp(
                "KeyfobAlarmEventId",
                nameof(KeyfobAlarmEvent),
                AttributeProvider.LocalizedString("IdKeyfobAlarmEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelDevice)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdKeyfobAlarmEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelDevice),
                    CreateAlarm.KeyFobAlarm,
                    CreateEventLogEntry.KeyFobAlarm,
                    ExecuteScript.KeyFobAlarm));

            // Intrusion panel access denied on IIntrusionPanelPoint, with a four-argument
            // location.
            AddPeakEventProp(
                "AccessDeniedEventId",
                nameof(AccessDeniedEvent),
                AttributeProvider.LocalizedString("IdAccessDeniedEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdAccessDeniedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Intrusion panel access granted, also on IIntrusionPanelPoint.
            AddPeakEventProp(
                "AccessGrantedEventId",
                nameof(AccessGrantedEvent),
                AttributeProvider.LocalizedString("IdAccessGrantedEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdAccessGrantedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelPoint)));

            // Duress. nameof(AreaEventData.DuressEvent) evaluates to "DuressEvent", and the entry
            // uses the DuressEvent triple.
            AddPeakEventProp(
                "DuressEventId",
                nameof(AreaEventData.DuressEvent),
                AttributeProvider.LocalizedString("IdDuressEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelArea)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdDuressEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelArea),
                    CreateAlarm.DuressEvent,
                    CreateEventLogEntry.DuressEvent,
                    ExecuteScript.DuressEvent));

            // User passcode tamper on IIntrusionPanelArea, using its own triple.
            AddPeakEventProp(
                "UserPasscodeTamperEventId",
                nameof(UserPasscodeTamperEvent),
                AttributeProvider.LocalizedString("IdUserPasscodeTamperEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelArea)),
                new EventTreeLocation(
                    "EventGroupIntrusionPanelEvents_24",
                    "IdUserPasscodeTamperEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IIntrusionPanelArea),
                    CreateAlarm.UserPasscodeTamperEvent,
                    CreateEventLogEntry.UserPasscodeTamperEvent,
                    ExecuteScript.UserPasscodeTamperEvent));

            // External data. The trailing true sets acceptsAdditionalData. The entries after it
            // set other options by name: face recognition passes DefaultAlarmSettings, TRS error
            // passes a debounce override of 0, and the first ONVIF generic entry sets both flags.
            AddPeakEventProp(
                "ExternalDataEventId",
                nameof(ExternalDataEvent),
                AttributeProvider.LocalizedString("IdExternalDataEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IExternalDataEvent)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdExternalDataEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IExternalDataEvent)),
                true);

            // IFaceRecognitionEvent
            AddPeakEventProp(
                "FaceRecognitionEventId",
                nameof(IFaceRecognitionEvent.FaceRecognitionEvent),
                AttributeProvider.LocalizedString("IdFaceRecognitionEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFaceRecognitionEvent)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdFaceRecognitionEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IFaceRecognitionEvent),
                    CreateAlarm.FaceRecognitionEvent,
                    CreateEventLogEntry.FaceRecognitionEvent,
                    ExecuteScript.FaceRecognitionEvent),
                defaultAlarmSettings: new DefaultAlarmSettings
                {
                    AggregateEventsIntoExistingAlarm = true,
                    AlarmTitle = SubjectGroupDefaults.SubjectGroupDefaultTitle,
                    AlarmColor = SubjectGroupDefaults.SubjectGroupDefaultDisplayColor.ToArgb()
                });

            // ITrs
            AddPeakEventProp(
                "TrsErrorEventId",
                nameof(TrsErrorEvent),
                AttributeProvider.LocalizedString("IdTrsErrorEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ITrs)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdTrsErrorEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ITrs),
                    CreateAlarm.TrsError,
                    CreateEventLogEntry.TrsError,
                    ExecuteScript.TrsError),
                defaultDebounceTimeOverride: 0);

            // IOnvifGeneric
            AddPeakEventProp(
                "OnvifGeneric01EventId",
                nameof(IOnvifGeneric.OnvifGenericEvent01),
                AttributeProvider.LocalizedString("IdOnvifGenericEvent01", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdOnvifGenericEvent01",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true,
                hasOnvifEventDefinition: true);
            // Second ONVIF generic slot. It sets acceptsAdditionalData and hasOnvifEventDefinition
            // by name, and the three OnvifGeneric entries are the signal entries that set the
            // ONVIF flag.
            AddPeakEventProp(
                "OnvifGeneric02EventId",
                nameof(IOnvifGeneric.OnvifGenericEvent02),
                AttributeProvider.LocalizedString("IdOnvifGenericEvent02", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdOnvifGenericEvent02",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true,
                hasOnvifEventDefinition: true);
            // Third ONVIF generic slot, which differs from the second only by its 03 suffix.
            AddPeakEventProp(
                "OnvifGeneric03EventId",
                nameof(IOnvifGeneric.OnvifGenericEvent03),
                AttributeProvider.LocalizedString("IdOnvifGenericEvent03", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdOnvifGenericEvent03",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IOnvifGeneric),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true,
                hasOnvifEventDefinition: true);

            // Video authenticity checked, with its own triple.
            AddPeakEventProp(
                "VideoAuthenticityCheckedEventId",
                nameof(VideoAuthenticityCheckedEvent),
                AttributeProvider.LocalizedString("IdVideoAuthenticityCheckedEvent", "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdVideoAuthenticityCheckedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.VideoAuthenticityCheckedEvent,
                    CreateEventLogEntry.VideoAuthenticityCheckedEvent,
                    ExecuteScript.VideoAuthenticityCheckedEvent));

            // Access-control access requested, the first of several IAcsReader entries that set
            // acceptsAdditionalData by name.
            AddPeakEventProp(
                "AcsAccessRequestedEventId",
                nameof(AcsAccessRequestedEvent),
                AttributeProvider.LocalizedString("IdAcsAccessRequestedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessRequestedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.AcsAccessRequestedEvent,
                    CreateEventLogEntry.AcsAccessRequestedEvent,
                    ExecuteScript.AcsAccessRequestedEvent),
                acceptsAdditionalData: true);
            // Access-control access granted, for which alarm, log entry and script are all Never.
            AddPeakEventProp(
                "AcsAccessGrantedEventId",
                nameof(AcsAccessGrantedEvent),
                AttributeProvider.LocalizedString("IdAcsAccessGrantedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessGrantedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);
            // Access-control access denied, with the same Never triple.
            AddPeakEventProp(
                "AcsAccessDeniedEventId",
                nameof(AcsAccessDeniedEvent),
                AttributeProvider.LocalizedString("IdAcsAccessDeniedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessDeniedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.NeverLogEntry,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);
            // Access-control duress, which has its own AcsAccessDuressEvent triple.
            AddPeakEventProp(
                "AcsAccessDuressEventId",
                nameof(AcsAccessDuressEvent),
                AttributeProvider.LocalizedString("IdAcsAccessDuressEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessDuressEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.AcsAccessDuressEvent,
                    CreateEventLogEntry.AcsAccessDuressEvent,
                    ExecuteScript.AcsAccessDuressEvent),
                acceptsAdditionalData: true);
            // Access granted but the person did not enter. It pairs NeverUseAlarm and NeverScript
            // with the AcsAccessRequestedEvent log value.
            AddPeakEventProp(
                "AcsAccessGrantedDidNotEnterEventId",
                nameof(AcsAccessGrantedDidNotEnterEvent),
                AttributeProvider.LocalizedString("IdAcsAccessGrantedDidNotEnterEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessGrantedDidNotEnterEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.AcsAccessRequestedEvent,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);
            // Access denied because screening is required, with the same never-alarm,
            // requested-log, never-script mix.
            AddPeakEventProp(
                "AcsAccessDeniedScreeningRequiredEventId",
                nameof(AcsAccessDeniedScreeningRequiredEvent),
                AttributeProvider.LocalizedString("IdAcsAccessDeniedScreeningRequiredEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsReader)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsAccessDeniedScreeningRequiredEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsReader),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.AcsAccessRequestedEvent,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);
            // Door open too long, an IAcsDoor entry with the same mix of action values.
            AddPeakEventProp(
                "AcsDoorOpenTooLongEventId",
                nameof(AcsDoorOpenTooLongEvent),
                AttributeProvider.LocalizedString("IdAcsDoorOpenTooLongEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsDoor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsDoorOpenTooLongEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsDoor),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.AcsAccessRequestedEvent,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);
            // Door opened without authorization. Unlike its neighbours it passes AlwaysUseAlarm,
            // and it keeps the requested-log and never-script values.
            AddPeakEventProp(
                "AcsDoorOpenedUnauthorizedEventId",
                nameof(AcsDoorOpenedUnauthorizedEvent),
                AttributeProvider.LocalizedString("IdAcsDoorOpenedUnauthorizedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAcsDoor)),
                new EventTreeLocation(
                    "EventGroupOtherEvents_24",
                    "IdAcsDoorOpenedUnauthorizedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAcsDoor),
                    CreateAlarm.AlwaysUseAlarm,
                    CreateEventLogEntry.AcsAccessRequestedEvent,
                    ExecuteScript.NeverScript),
                acceptsAdditionalData: true);

            //IUserActions
            AddPeakEventProp(
                "UserActionAccessGrantedId",
                nameof(UserActionAccessGrantedEvent),
                AttributeProvider.LocalizedString("IdUserActionAccessGrantedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionAccessGrantedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // User action access denied, using the SubjectAction triple like the access-granted
            // entry before it.
            AddPeakEventProp(
                "UserActionAccessDeniedId",
                nameof(UserActionAccessDeniedEvent),
                AttributeProvider.LocalizedString("IdUserActionAccessDeniedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionAccessDeniedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // Subject added. The id "SubjectAddedEventId" and the member
            // "UserActionSubjectAddedEvent" follow different naming patterns, so lookups must use
            // the id string.
            AddPeakEventProp(
                "SubjectAddedEventId",
                nameof(UserActionSubjectAddedEvent),
                AttributeProvider.LocalizedString("IdUserActionSubjectAddedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionSubjectAddedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // Subject updated, with the SubjectAction triple.
            AddPeakEventProp(
                "SubjectUpdatedEventId",
                nameof(UserActionSubjectUpdatedEvent),
                AttributeProvider.LocalizedString("IdUserActionSubjectUpdatedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionSubjectUpdatedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // Subject removed, with the SubjectAction triple.
            AddPeakEventProp(
                "SubjectRemovedEventId",
                nameof(UserActionSubjectRemovedEvent),
                AttributeProvider.LocalizedString("IdUserActionSubjectRemovedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionSubjectRemovedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // Subject renamed, with the SubjectAction triple.
            AddPeakEventProp(
                "SubjectRenamedEventId",
                nameof(UserActionSubjectRenamedEvent),
                AttributeProvider.LocalizedString("IdUserActionSubjectRenamedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionSubjectRenamedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));
            // Logbook data erased, using its own LogbookDataErased triple.
            AddPeakEventProp(
                "LogbookDataErasedId",
                nameof(UserActionLogbookDataErasedEvent),
                AttributeProvider.LocalizedString("IdUserActionLogbookDataErasedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionLogbookDataErasedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.LogbookDataErased,
                    CreateEventLogEntry.LogbookDataErased,
                    ExecuteScript.LogbookDataErased));

            // License plate detected on ILpr. Like TRS error, it passes
            // defaultDebounceTimeOverride: 0, an explicit zero rather than null.
            AddPeakEventProp(
                "LicensePlateDetectedId",
                nameof(LicensePlateDetectedEvent),
                AttributeProvider.LocalizedString("IdLicensePlateDetectedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ILpr)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdLicensePlateDetectedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ILpr),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.NeverScript),
                defaultDebounceTimeOverride: 0);

            // License plate identified, also with a debounce override of 0 and the SubjectAction
            // log value.
            AddPeakEventProp(
                "LicensePlateIdentifiedId",
                nameof(LicensePlateIdentifiedEvent),
                AttributeProvider.LocalizedString("IdLicensePlateIdentifiedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ILpr)),
                new EventTreeLocation(
                    "EventGroupSystemEvents_24",
                    "IdLicensePlateIdentifiedEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ILpr),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.NeverScript),
                defaultDebounceTimeOverride: 0);

            // Access granted without a request, using the SubjectAction triple.
            AddPeakEventProp(
                "UserActionAccessGrantedWithoutRequestId",
                nameof(UserActionAccessGrantedWithoutRequestEvent),
                AttributeProvider.LocalizedString("IdUserActionAccessGrantedWithoutRequestEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IUserActions)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserActionAccessGrantedWithoutRequestEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IUserActions),
                    CreateAlarm.SubjectAction,
                    CreateEventLogEntry.SubjectAction,
                    ExecuteScript.SubjectAction));

            // User account disabled on IAuthenticationRejected. It passes AlwaysUseAlarm with the
            // AuthRejected log and script values.
            AddPeakEventProp(
                "UserAccountDisabledId",
                nameof(UserAccountDisabledEvent),
                AttributeProvider.LocalizedString("IdUserAccountDisabledEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAuthenticationRejected)),
                new EventTreeLocation(
                    "EventGroupOperatorEvents_24",
                    "IdUserAccountDisabledEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAuthenticationRejected),
                    CreateAlarm.AlwaysUseAlarm,
                    CreateEventLogEntry.AuthRejected,
                    ExecuteScript.AuthRejected));

            // Audio alarm in the camera group; only the AudioAlarmEvent log value is set, and
            // alarm and script are Never.
            AddPeakEventProp(
                "AudioAlarmEventId",
                nameof(AudioAlarmEvent),
                AttributeProvider.LocalizedString("IdAudioAlarmEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(IAudioAlarm)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdAudioAlarmEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(IAudioAlarm),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.AudioAlarmEvent,
                    ExecuteScript.NeverScript));

            // SD card lifespan status, with NeverUseAlarm, the StatusEvent log value and
            // NeverScript.
            AddPeakEventProp(
                "SdCardLifespanStatusEventId",
                nameof(SdCardLifespanStatusEvent),
                AttributeProvider.LocalizedString("IdSdCardLifespanStatusEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ISdCardLifespanStatus)),
                new EventTreeLocation(
                    "EventGroupCameraEvents_24",
                    "IdSdCardLifespanStatusEvent",
                    "Ixdalin.Vms.Core.Resources.Resources",
                    typeof(ISdCardLifespanStatus),
                    CreateAlarm.NeverUseAlarm,
                    CreateEventLogEntry.StatusEvent,
                    ExecuteScript.NeverScript));

            // Time synchronization failed, the last signal entry, using SystemAction for alarm and
            // log and NeverScript for the script.
            AddPeakEventProp(
                    "TimeSynchronizationFailedEventId",
                    nameof(TimeSynchronizationFailedEvent),
                    AttributeProvider.LocalizedString("IdTimeSynchronizationFailedEvent", "Ixdalin.Vms.Core.Resources.Resources", typeof(ITimeSynchronizationFailed)),
                    new EventTreeLocation(
                        "EventGroupCameraEvents_24",
                        "IdTimeSynchronizationFailedEvent",
                        "Ixdalin.Vms.Core.Resources.Resources",
                        typeof(ITimeSynchronizationFailed),
                        CreateAlarm.SystemAction,
                        CreateEventLogEntry.SystemAction,
                        ExecuteScript.NeverScript));
            #endregion
        }

        /// <summary>
        /// Registers one state event. The constraint struct, IConvertible admits enum types but
        /// also other IConvertible structs such as int. No state entry passes defaultAlarmSettings
        /// or defaultDebounceTimeOverride, so every state descriptor receives null for both. A
        /// caller's fifth positional argument lands in hasOnvifEventDefinition.
        /// </summary>
        private void AddStateEventProp<TEnum>(
            string id,
            string orMemberName,
            string localizedName,
            EventTreeLocation eventTreeLocation,
            bool hasOnvifEventDefinition = false,
            DefaultAlarmSettings defaultAlarmSettings = null,
            int? defaultDebounceTimeOverride = null)
            where TEnum : struct, IConvertible
        {
            // Dictionary.Add throws ArgumentException if the id is already in the state map, which
            // ends construction. The literal false sits in the position where the peak helper
            // passes acceptsAdditionalData.
            stateTypePropertiesById.Add(
                id,
                new StateEventTypeDescriptor<TEnum>(
                    id,
                    orMemberName,
                    localizedName,
                    eventTreeLocation,
                    false,
                    hasOnvifEventDefinition,
                    defaultAlarmSettings,
                    defaultDebounceTimeOverride));
        }

        /// <summary>
        /// Registers one signal event with a non-generic EventTypeDescriptor. Its fifth parameter
        /// is acceptsAdditionalData, so a positional true there sets that flag, not
        /// hasOnvifEventDefinition. Callers that need a later option, such as defaultAlarmSettings
        /// or defaultDebounceTimeOverride, pass it by name.
        /// </summary>
        private void AddPeakEventProp(
            string id,
            string orMemberName,
            string localizedName,
            EventTreeLocation eventTreeLocation,
            bool acceptsAdditionalData = false,
            bool hasOnvifEventDefinition = false,
            DefaultAlarmSettings defaultAlarmSettings = null,
            int? defaultDebounceTimeOverride = null)
        {
            // Add throws ArgumentException on an id already in the signal map. The id is checked
            // only against this map, not the state map, and each argument reaches the descriptor
            // in the order received.
            signalTypePropertiesById.Add(
                id,
                new EventTypeDescriptor(
                    id,
                    orMemberName,
                    localizedName,
                    eventTreeLocation,
                    acceptsAdditionalData,
                    hasOnvifEventDefinition,
                    defaultAlarmSettings,
                    defaultDebounceTimeOverride));
        }
    }
}
