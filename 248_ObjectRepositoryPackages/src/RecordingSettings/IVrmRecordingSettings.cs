namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// The recording settings of a camera for one recording schedule, as the VRM track size calculation reads them.
    /// </summary>
    public interface IVrmRecordingSettings
    {
        RecordingScheduleDataObject Schedule { get; set; }

        RecordingModeEnum NormalRecordingMode { get; }

        RecordingQualityDataObject NormalRecordingQuality { get; }

        int NormalRecordingDuration { get; set; }

        RecordingQualityDataObject AlarmRecordingQuality { get; set; }

        int AlarmRecordingDuration { get; set; }
    }
}
