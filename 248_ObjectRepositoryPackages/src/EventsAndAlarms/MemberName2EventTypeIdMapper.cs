/*
 * Translates the member names under which event types were stored in the object repository into
 * event type id strings. It uses a fixed table filled once in the constructor and read through a
 * single lookup method. Nothing changes the table after construction, so every instance answers
 * the same way.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ObjectRepository.Packages.EventsAndAlarms;

/// <summary>
///     Class to map member name to eventtype id
/// </summary>
[SuppressMessage("ReSharper", "StringLiteralTypo")]
internal class MemberName2EventTypeIdMapper
{
    /// <summary>
    ///     Map from old member name (for ObjectRepository) to Eventtypeid.
    /// </summary>
    private readonly Dictionary<string, string> memberName2Id = new();

    /// <summary>
    ///     ctor
    /// </summary>
    internal MemberName2EventTypeIdMapper()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so entering a member name
        // twice makes the constructor fail; each new pair needs a member name not already in the
        // table.
        memberName2Id.Add("CompoundEventState", "CompoundEventId");
        memberName2Id.Add("Adjustment", "AdjustmentStateId");
        memberName2Id.Add("ConnectionState", "ConnectionStateId");
        memberName2Id.Add("FailoverState", "FailoverStateId");
        memberName2Id.Add("InputState", "InputStateId");
        // The sixteen IvmdMotionDetect entries keep their two-digit number but move it in front of
        // "EventId", so IvmdMotionDetect07 maps to IvmdMotion07EventId rather than to the member
        // name plus "Id".
        memberName2Id.Add("IvmdMotionDetect01", "IvmdMotion01EventId");
        memberName2Id.Add("IvmdMotionDetect02", "IvmdMotion02EventId");
        memberName2Id.Add("IvmdMotionDetect03", "IvmdMotion03EventId");
        memberName2Id.Add("IvmdMotionDetect04", "IvmdMotion04EventId");
        memberName2Id.Add("IvmdMotionDetect05", "IvmdMotion05EventId");
        memberName2Id.Add("IvmdMotionDetect06", "IvmdMotion06EventId");
        memberName2Id.Add("IvmdMotionDetect07", "IvmdMotion07EventId");
        memberName2Id.Add("IvmdMotionDetect08", "IvmdMotion08EventId");
        memberName2Id.Add("IvmdMotionDetect09", "IvmdMotion09EventId");
        memberName2Id.Add("IvmdMotionDetect10", "IvmdMotion10EventId");
        memberName2Id.Add("IvmdMotionDetect11", "IvmdMotion11EventId");
        memberName2Id.Add("IvmdMotionDetect12", "IvmdMotion12EventId");
        memberName2Id.Add("IvmdMotionDetect13", "IvmdMotion13EventId");
        memberName2Id.Add("IvmdMotionDetect14", "IvmdMotion14EventId");
        memberName2Id.Add("IvmdMotionDetect15", "IvmdMotion15EventId");
        memberName2Id.Add("IvmdMotionDetect16", "IvmdMotion16EventId");
        // Ids are not always the member name with "Id" appended: here "MotionDetect" yields
        // "MotionDetectedId", so every id has to be read from this table rather than derived from
        // the name.
        memberName2Id.Add("MotionDetect", "MotionDetectedId");
        memberName2Id.Add("NetworkBandwidth", "NetworkBandwidthId");
        memberName2Id.Add("NetworkQuality", "NetworkQualityId");
        memberName2Id.Add("RecordingMode", "RecordingModeId");
        memberName2Id.Add("RelayState", "RelayStateId");
        memberName2Id.Add("RMonState", "RMonStateId");
        memberName2Id.Add("ScheduleState", "ScheduleStateId");
        memberName2Id.Add("SignalPresence", "SignalPresenceId");
        memberName2Id.Add("SignalTooBright", "SignalTooBrightId");
        memberName2Id.Add("SignalTooDark", "SignalTooDarkId");
        memberName2Id.Add("SignalTooNoisy", "SignalTooNoisyId");
        memberName2Id.Add("SignalTooBlurry", "SignalTooBlurryId");
        memberName2Id.Add("GlobalChange", "GlobalChangeId");
        memberName2Id.Add("FireOrSmoke", "FireOrSmokeId");
        memberName2Id.Add("Visibility", "VisibilityId");
        memberName2Id.Add("AlarmAccepted", "AlarmAcceptedId");
        memberName2Id.Add("AlarmActivated", "AlarmActivatedId");
        memberName2Id.Add("AlarmCleared", "AlarmClearedId");
        memberName2Id.Add("AlarmUnaccepted", "AlarmUnacceptedId");
        memberName2Id.Add("AlarmWorkflow", "AlarmWorkflowId");
        // "DataInputEvent" drops its "Event" suffix in the id, giving "DataInputId"; its
        // virtual-input variant further down is a separate key with its own id.
        memberName2Id.Add("DataInputEvent", "DataInputId");
        memberName2Id.Add("OperatorAuthenticationRejected", "OperatorAuthenticationRejectedId");
        memberName2Id.Add("BackupStarted", "BackupStartedId");
        memberName2Id.Add("BackupFinished", "BackupFinishedId");
        memberName2Id.Add("BackupFailed", "BackupFailedId");
        memberName2Id.Add("BackupCameraFailed", "BackupCameraFailedId");
        memberName2Id.Add("CallUpCameraEvent", "CallUpCameraEventId");
        memberName2Id.Add("CloseCameraEvent", "CloseCameraEventId");
        memberName2Id.Add("ConfigActivatedEvent", "ConfigActivatedEventId");
        memberName2Id.Add("DeleteVideoEvent", "DeleteVideoEventId");
        // Keys are compared case-sensitively by the default string comparer, and here the id
        // differs in case from the key: "DiBosEvent" maps to "DibosEventId".
        memberName2Id.Add("DiBosEvent", "DibosEventId");
        // The disk entries ending in "Event" drop that word from the id, so "DiskFullEvent" gives
        // "DiskFullId", while "DiskSpaceOk" and "DiskSpaceCritical" simply gain "Id".
        memberName2Id.Add("DiskFailedEvent", "DiskFailedId");
        memberName2Id.Add("DiskFullEvent", "DiskFullId");
        memberName2Id.Add("DiskNotFullEvent", "DiskNotFullId");
        memberName2Id.Add("DiskSpaceOk", "DiskSpaceOkId");
        memberName2Id.Add("DiskSpaceCritical", "DiskSpaceCriticalId");
        memberName2Id.Add("LicenseInvalid", "LicenseInvalidId");
        memberName2Id.Add("LicenseUnknown", "LicenseUnknownId");
        // "LogMessage" gains "Event" in its id, giving "LogMessageEventId".
        memberName2Id.Add("LogMessage", "LogMessageEventId");
        memberName2Id.Add("LunNotFormatted", "LunNotFormattedId");
        memberName2Id.Add("NvrDeactivatedEvent", "NvrDeactivatedEventId");
        memberName2Id.Add("RecordingMonitorState", "RecordingMonitorStateId"); //[VMS-32109]
        memberName2Id.Add("SecondaryRecordingMonitorState", "SecondaryRecordingMonitorStateId"); //[VMS-32109]
        memberName2Id.Add("OperatorLogoff", "OperatorLogoffId");
        memberName2Id.Add("OperatorLogon", "OperatorLogonId");
        memberName2Id.Add("PrintSaveImageEvent", "PrintSaveImageEventId");
        memberName2Id.Add("ProtectVideoEvent", "ProtectVideoEventId");
        memberName2Id.Add("PtzActionEvent", "PtzActionEventId");
        memberName2Id.Add("PtzSavePositionEvent", "PtzSavePositionEventId");
        memberName2Id.Add("ServerResetEvent", "ServerResetEventId");
        memberName2Id.Add("SetReferenceImageEvent", "SetReferenceImageEventId");
        memberName2Id.Add("SnmpTrapEvent", "SnmpTrapEventId");
        memberName2Id.Add("StartManualRecordingEvent", "StartManualRecordingEventId");
        memberName2Id.Add("StartCommandScriptEvent", "StartCommandScriptEventId");
        memberName2Id.Add("StopManualRecordingEvent", "StopManualRecordingEventId");
        memberName2Id.Add("SystemErrorEvent", "SystemErrorEventId");
        memberName2Id.Add("SystemInfoEvent", "SystemInfoEventId");
        memberName2Id.Add("SystemWarningEvent", "SystemWarningEventId");
        memberName2Id.Add("UnprotectVideoEvent", "UnprotectVideoEventId");
        memberName2Id.Add("UserEventEvent", "UserEventEventId");
        // The underscore key maps to "VirtualInputDataId", which shares no prefix with
        // "DataInputId", the id of plain "DataInputEvent".
        memberName2Id.Add("DataInputEvent_VirtualInput", "VirtualInputDataId");
        // Local
        memberName2Id.Add("ExportVideoEvent", "ExportVideoEventId");
    }

    /// <summary>
    ///     Get the eventTypeId under a certain member name
    /// </summary>
    /// <param name="objectRepositoryMemberName">Object repository member name of the EventType</param>
    /// <returns></returns>
    internal string GetEventTypeIdByMemberName(string objectRepositoryMemberName)
    {
        // TryGetValue looks the name up case-sensitively. An unknown name returns string.Empty
        // rather than null, so callers test for an empty result. A null name makes TryGetValue
        // throw ArgumentNullException.
        string eventTypeId;
        return memberName2Id.TryGetValue(objectRepositoryMemberName, out eventTypeId)
            ? eventTypeId
            : string.Empty;
    }
}
