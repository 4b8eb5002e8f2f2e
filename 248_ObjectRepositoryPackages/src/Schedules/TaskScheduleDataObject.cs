/*
 * A schedule with an optional ScheduleRecurrenceDataItem in RecurrenceSettings, registered under
 * SchedulePackage and tagged for the configuration audit trail.
 */
namespace ObjectRepository.Packages.Schedules
{
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using ObjectRepository.TypeSystem;
    using ObjectRepository.TypeSystem.DataAttributes;
    using ObjectRepository.Packages.Core;

    [DataClass( typeof( SchedulePackage ) )]
    [AuditTrailClass(DomainCategory.Configuration, "DeviceType_TaskSchedule")]
    public class TaskScheduleDataObject : ScheduleDataObject
    {
        [DataMember(Binding.Composite)]
        public ScheduleRecurrenceDataItem RecurrenceSettings
        {
            get { return (ScheduleRecurrenceDataItem) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Returns false when no recurrence item is stored, that is, when the getter's cast yields
        /// null.
        /// </summary>
        public bool HasRecurrenceSettings()
        {
            return RecurrenceSettings != null;
        }
    }
}
