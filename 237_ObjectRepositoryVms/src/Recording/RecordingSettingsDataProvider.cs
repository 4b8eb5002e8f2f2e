/*
 * Reads recording data from the ObjectBroker. GetRecordingSettings and GetSchedules lazily walk
 * the broker's collection for one type, casting each element in the foreach. Each enumeration
 * reads the broker again, and an element of another type throws during enumeration. The two
 * duration methods delegate to package helpers, passing the broker along.
 */
using System.Collections.Generic;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.Recording
{
    internal class RecordingSettingsDataProvider : IRecordingSettingsDataProvider
    {
        private ObjectBroker broker;
        
        public RecordingSettingsDataProvider(ObjectBroker broker) 
        {
            this.broker = broker;
        }
        public IEnumerable<RecordingSettingsDataItem> GetRecordingSettings()
        {
            foreach (RecordingSettingsDataItem settings in broker[typeof(RecordingSettingsDataItem)]) {
                yield return settings;
            }
        }
        public IEnumerable<RecordingScheduleDataObject> GetSchedules()
        {
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                yield return schedule;
            }
        }
        public Dictionary<CameraDataObject, int> GetMaxEventPreAlarmDurations()
        {
            return EventAndAlarmPackage.GetEventAlarmDurations(broker);
        }
        public int GetMaxPreAlarmDuration(CameraDataObject cameraDo, bool isBufferedRecording)
        {
            int duration;
            // The duration comes back through the out parameter, and that value is what this
            // method returns.
            RecordingSettingsPackage.GetMaxAlarmDuration(broker, cameraDo, isBufferedRecording, out duration);
            return duration;
        }
    }
}
