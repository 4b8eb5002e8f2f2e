/*
 * Supplies recording settings items and schedule objects, plus maximum pre-alarm durations, either
 * mapped per camera or for one camera depending on whether it records buffered.
 */
using System.Collections.Generic;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.Recording
{
    public interface IRecordingSettingsDataProvider
    {
        IEnumerable<RecordingSettingsDataItem> GetRecordingSettings();
        IEnumerable<RecordingScheduleDataObject> GetSchedules();
        Dictionary<CameraDataObject, int> GetMaxEventPreAlarmDurations();
        int GetMaxPreAlarmDuration(CameraDataObject cameraDo, bool isBufferedRecording);
    }
}
