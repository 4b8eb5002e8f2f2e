namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Called by the schedule verifier when the current schedule no longer matches the user's
    /// schedules.
    /// </summary>
    public interface IScheduleVerifierLogOffHandler
    {
        /// <summary>
        ///     Triggers a user log off.
        /// </summary>
        /// <param name="reason">A localized string to display to the user.</param>
        void LogOffRequired(string reason);
    }
}
