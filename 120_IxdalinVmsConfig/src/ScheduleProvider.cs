using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// A class that holds the recording schedules  which are used in the tasks and the recording setting.
    /// </summary>
    internal static class ScheduleProvider
    {
        // The object broker.
        private static ObjectBroker broker;

        // The schedules.
        private static IList<RecordingScheduleDataObject> schedules;

        /// <summary>
        /// Gets the schedules.
        /// </summary>
        /// <param name="objectBroker">The object broker.</param>
        /// <returns>The list of recording schedules.</returns>
        public static IEnumerable<RecordingScheduleDataObject> GetSchedules(ObjectBroker objectBroker)
        {
            // Schedules are cached per broker; a different broker drops the cache so the list is
            // reloaded from that broker.
            if (broker != objectBroker)
            {
                broker = objectBroker;
                schedules = null;
            }

            if (schedules == null)
            {
                LoadSchedules();
            }
            return schedules;
        }

        /// <summary>
        /// Gets the first recording schedule.
        /// </summary>
        /// <returns>The first recording schedule.</returns>
        public static RecordingScheduleDataObject GetFirstRecordingSchedule()
        {
            // Relies on a broker having been set by an earlier GetSchedules call, because
            // LoadSchedules reads the static broker.
            if (schedules == null)
            {
                LoadSchedules();
            }
            // Throws if no schedules exist, since the list is indexed without a count check.
            return schedules[0];
        }

        /// <summary>
        /// Loads the schedules.
        /// </summary>
        private static void LoadSchedules()
        {
            schedules = new List<RecordingScheduleDataObject>();
            // Sorting by OrderBy keeps the list order aligned with the numbered schedule bitmaps
            // in SettingModel.
            foreach (RecordingScheduleDataObject dataObject in broker[typeof(RecordingScheduleDataObject)].Sort("OrderBy"))
            {
                schedules.Add(dataObject);
            }
        }
    }
}
