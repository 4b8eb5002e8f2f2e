namespace Ixdalin.Vms.Core
{
    // The states of the server's further state event types, as the event registry (149's
    // EventTypePropertiesProvider) names them. Only the members the registry names are known; an enum
    // with none has no named state.

    public enum FailoverState
    {
    }

    public enum FireOrSmokeState
    {
    }

    public enum NetworkBandwidth
    {
    }

    public enum NetworkQuality
    {
    }

    public enum RMonState
    {
    }

    public enum ScheduleState
    {
    }

    public enum GlobalChangeState
    {
    }

    public enum StorageState
    {
        SecondaryStorageState,
    }

    public enum DvrSystemEventState
    {
        DiskFailed,
        DiskFull,
        FanFailed,
        TemperatureAboveLimit,
        SystemAlarm,
        SoftwareIncompatibility,
    }

    public enum FaultIndication
    {
    }

    public enum SkimmingDetection
    {
    }

    public enum AntiSkimmingSabotage
    {
    }

    public enum BufferStorageState
    {
    }

    public enum VrmFailoverState
    {
    }

    public enum VrmLicenseState
    {
    }

    public enum VrmTypeState
    {
    }

    public enum LunFormattingState
    {
    }

    public enum TaskActivityState
    {
    }

    public enum AcsDoorState
    {
    }

    public enum AcsDoorContactState
    {
    }

    public enum AcsDoorOperationMode
    {
    }

    public enum TrsOperationState
    {
        OperationState,
    }

    public enum RecordingMonitorState
    {
        SecondaryRecordingMonitorState,
    }
}
