namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Outcome of a requested alarm state change.
    /// </summary>
    public enum ChangeStateResult
    {
        Success,
        /// <summary>No alarm with the given id is in the alarm list.</summary>
        NotFound,
        /// <summary>The alarm is handled by another session.</summary>
        NotOwned,
        /// <summary>The alarm's current state does not allow the requested one.</summary>
        TransitionFailure
    }
}
