namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Outcome of publishing an alarm comment.
    /// </summary>
    public enum PublishCommentResult
    {
        Success,
        /// <summary>The alarm is not handled by the calling session.</summary>
        NotOwned
    }
}
