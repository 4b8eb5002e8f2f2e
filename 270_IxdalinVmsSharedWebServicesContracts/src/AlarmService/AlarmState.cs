namespace Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Life-cycle state of an alarm as server and clients exchange it.
    /// </summary>
    [DataContract]
    public enum AlarmState
    {
        [EnumMember] New = 0,
        [EnumMember] Accepted,
        [EnumMember] Cleared,
        [EnumMember] Unaccepted,
        [EnumMember] Acknowledged,
        [EnumMember] Active,
        [EnumMember] Workflow,
        [EnumMember] Deactivate,
        [EnumMember] SecondPage,
        [EnumMember] RecordingStopped,
    }

    /// <summary>
    /// Answer to a requested alarm state change.
    /// </summary>
    [DataContract]
    public enum ChangeStateResult
    {
        [EnumMember] Success = 0,
        [EnumMember] Failure,
        [EnumMember] TriggeringEventStateLasts,
        /// <summary>The server holds no alarm with that id.</summary>
        [EnumMember] NotFound,
        /// <summary>Another session holds the alarm.</summary>
        [EnumMember] NotOwned,
        /// <summary>The server's state rules do not allow the change from the alarm's state.</summary>
        [EnumMember] TransitionFailure,
    }
}
