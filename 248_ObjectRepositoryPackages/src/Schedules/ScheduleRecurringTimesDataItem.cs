/*
 * Holds one recurring time window as a StartTime and an EndTime, collected in
 * ScheduleRecurrenceDataItem.RecurringTimes. Both values unbox straight to TimeSpan from the base
 * indexer, which is keyed by the accessor's MethodInfo.
 */
namespace ObjectRepository.Packages.Schedules
{
    using System.Reflection;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.Packages.Core;

    [DataClass( typeof( SchedulePackage ) )]
    public class ScheduleRecurringTimesDataItem : CoreDataItem
    {
        [DataMember]
        public System.TimeSpan StartTime
        {
            get { return (System.TimeSpan) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }

        [DataMember]
        public System.TimeSpan EndTime
        {
            get { return (System.TimeSpan) this[ MethodInfo.GetCurrentMethod() ]; }
            set { this[ MethodInfo.GetCurrentMethod() ] = value; }
        }
    }
}
