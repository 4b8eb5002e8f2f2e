/*
 * A schedule used for recording that exposes its recording settings items through the indexer,
 * keyed by the accessor's MethodBase.
 */
using System.Reflection;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.RecordingSettings
{
    [AuditTrailClass(DomainCategory.Core, "DeviceType_RecordingSchedule")]
    [DataClass(typeof(RecordingSettingsPackage))]
    public class RecordingScheduleDataObject : ScheduleDataObject
    {

        [DataMember(typeof(RecordingSettingsDataItem))]
        public new ValueCollection<RecordingSettingsDataItem> RecordingSettings
        {
            get
            {
                // Built on every get without an owner argument, unlike the camera's
                // RecordingSettings collection, which passes itself.
                return new ValueCollection<RecordingSettingsDataItem>(this[MethodBase.GetCurrentMethod()]);
            }
        }
    }
}
