namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Decides whether a new alarm opens a new entry or merges into an open alarm of the same
    /// device and event.
    /// </summary>
    public interface IAlarmAggregationController
    {
        AggregationResult Aggregate(IAlarm alarm);

        /// <summary>
        /// Counts an alarm without the aggregation check (e.g. one reloaded at start).
        /// </summary>
        void Register(IAlarm alarm);

        void Remove(IAlarm alarm);
    }

    public enum AggregationResult
    {
        /// <summary>The alarm is raised as a new alarm.</summary>
        NewAlarm,
        /// <summary>The alarm merges into an open one and is not raised.</summary>
        AggregatedWithExistingAlarm
    }
}
