using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings
{
    /// <summary>
    /// A recording schedule, made by Schedule's retriever for recording schedule data objects (as TaskSchedule is for
    /// task schedules).
    /// </summary>
    internal class RecordingSchedule : Schedule, IRecordingSchedule
    {
        internal RecordingSchedule(RecordingScheduleDataObject dataObject) : base(dataObject)
        {
        }
    }
}
