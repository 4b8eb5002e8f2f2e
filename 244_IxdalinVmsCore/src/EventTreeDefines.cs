namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Whether an event of a type raises an alarm by default. Event types store it as its int value (EventTypeDataObject), so the numbers must stay
    /// stable. The first members are the choices themselves; the others name the default of an event
    /// group of the event tree (EventTypePropertiesProvider).
    /// </summary>
    public enum CreateAlarm
    {
        No = 0,
        YesWithDefaultSchedule = 1,
        AlarmWithSchedule = 2,
        NeverUseAlarm = 3,
        AlwaysUseAlarm = 4,

        AcsAccessDuressEvent = 5,
        AcsAccessRequestedEvent = 6,
        AlarmAction = 7,
        AuthClientOperatorLogoff = 8,
        AuthClientOperatorLogon = 9,
        AuthOperatorLogoff = 10,
        AuthOperatorLogon = 11,
        AuthRejected = 12,
        BackupCameraFailed = 13,
        BackupFailed = 14,
        BackupFinished = 15,
        BackupStarted = 16,
        CallUpCameraAction = 17,
        CardAccepted = 18,
        CardRejected = 19,
        CommandScriptAction = 20,
        DiskFailed = 21,
        DiskFull = 22,
        DiskNotFull = 23,
        DiskSpaceCritical = 24,
        DiskSpaceOk = 25,
        DuressEvent = 26,
        FaceRecognitionEvent = 27,
        IntrusionPanelUserAction = 28,
        KeyFobAlarm = 29,
        LogMessageScript = 30,
        LogbookDataErased = 31,
        PreviewCameraAction = 32,
        PrintSaveImageAction = 33,
        PtzCameraAction = 34,
        QueryOperator = 35,
        RecordingMode = 36,
        RelayOnOffAction = 37,
        SearchAction = 38,
        Server = 39,
        SubjectAction = 40,
        System = 41,
        SystemAction = 42,
        TrsError = 43,
        TrsOperationState = 44,
        UserPasscodeTamperEvent = 45,
        VideoAuthenticityCheckedEvent = 46,
    }

    /// <summary>
    /// Whether an event of a type is written to the logbook by default. Event types store it as its int value (EventTypeDataObject), so the numbers must stay
    /// stable. The first members are the choices themselves; the others name the default of an event
    /// group of the event tree (EventTypePropertiesProvider).
    /// </summary>
    public enum CreateEventLogEntry
    {
        YesWithDefaultSchedule = 0,
        NeverLogEntry = 1,

        AcsAccessDuressEvent = 2,
        AcsAccessRequestedEvent = 3,
        AlarmAction = 4,
        AudioAlarmEvent = 5,
        AuthClientOperatorLogoff = 6,
        AuthClientOperatorLogon = 7,
        AuthOperatorLogoff = 8,
        AuthOperatorLogon = 9,
        AuthRejected = 10,
        BackupCameraFailed = 11,
        BackupFailed = 12,
        BackupFinished = 13,
        BackupStarted = 14,
        CallUpCameraAction = 15,
        CardAccepted = 16,
        CardRejected = 17,
        CommandScriptAction = 18,
        DiskFailed = 19,
        DiskFull = 20,
        DiskNotFull = 21,
        DiskSpaceCritical = 22,
        DiskSpaceOk = 23,
        DuressEvent = 24,
        FaceRecognitionEvent = 25,
        IntrusionPanelUserAction = 26,
        KeyFobAlarm = 27,
        LogMessageScript = 28,
        LogbookDataErased = 29,
        NvrDeactivated = 30,
        PreviewCameraAction = 31,
        PrintSaveImageAction = 32,
        PtzCameraAction = 33,
        QueryOperator = 34,
        RecordingMode = 35,
        RelayOnOffAction = 36,
        SearchAction = 37,
        Server = 38,
        StatusEvent = 39,
        SubjectAction = 40,
        System = 41,
        SystemAction = 42,
        TrsError = 43,
        TrsOperationState = 44,
        UserPasscodeTamperEvent = 45,
        VideoAuthenticityCheckedEvent = 46,
    }

    /// <summary>
    /// Whether an event of a type runs a script by default. Event types store it as its int value (EventTypeDataObject), so the numbers must stay
    /// stable. The first members are the choices themselves; the others name the default of an event
    /// group of the event tree (EventTypePropertiesProvider).
    /// </summary>
    public enum ExecuteScript
    {
        No = 0,
        NeverScript = 1,

        AcsAccessDuressEvent = 2,
        AcsAccessRequestedEvent = 3,
        AlarmAction = 4,
        AuthClientOperatorLogoff = 5,
        AuthClientOperatorLogon = 6,
        AuthOperatorLogoff = 7,
        AuthOperatorLogon = 8,
        AuthRejected = 9,
        BackupCameraFailed = 10,
        BackupFailed = 11,
        BackupFinished = 12,
        BackupStarted = 13,
        CallUpCameraAction = 14,
        CardAccepted = 15,
        CardRejected = 16,
        CommandScriptAction = 17,
        DiskFailed = 18,
        DiskFull = 19,
        DiskNotFull = 20,
        DiskSpaceCritical = 21,
        DiskSpaceOk = 22,
        DuressEvent = 23,
        FaceRecognitionEvent = 24,
        IntrusionPanelUserAction = 25,
        KeyFobAlarm = 26,
        LogMessageScript = 27,
        LogbookDataErased = 28,
        NvrDeactivated = 29,
        PreviewCameraAction = 30,
        PrintSaveImageAction = 31,
        PtzCameraAction = 32,
        QueryOperator = 33,
        RecordingMode = 34,
        RelayOnOffAction = 35,
        SearchAction = 36,
        Server = 37,
        SubjectAction = 38,
        System = 39,
        SystemAction = 40,
        TrsError = 41,
        TrsOperationState = 42,
        UserPasscodeTamperEvent = 43,
        VideoAuthenticityCheckedEvent = 44,
    }
}

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Category of an event tree node (EventCategoryDataObject.CategoryId, stored as its int value).
    /// </summary>
    public enum EventCategory
    {
    }

    /// <summary>
    /// Whether an event type is shown in the event tree (EventTypeDataObject.Visibility, stored as its int value).
    /// </summary>
    public enum Visibility
    {
    }
}
