using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.Recording
{
    /// <summary>
    /// Encapsulates a VSC camera and its recording settings.
    /// All the data that is needed to display recording setting data in general recording overview is defined here
    /// </summary>
    public interface IVcsCameraData
    {
        /// <summary>
        /// DataObjectId of the camera.
        /// </summary>
        Guid DataObjectId { get; }

        /// <summary>
        /// Upper bound for the index passed to VideoStreamSettings.
        /// </summary>
        int NumberOfVideoStreamSettings { get; }

        int VideoInputNumber { get; }

        /// <summary>
        /// One entry per schedule; RecordingSettingsForSchedule selects one of them.
        /// </summary>
        IEnumerable<IRecordingSettingsData> RecordingSettings { get; }
        string DisplayName { get; }

        /// <summary>
        /// VideoStreamSettings
        /// </summary>
        IVideoStream VideoStreamSettings(int index);
        /// <summary>
        /// Returns the settings bound to the given schedule.
        /// </summary>
        IRecordingSettingsData RecordingSettingsForSchedule(IRecordingScheduleData schedule);
        string NetworkAddress { get; }
        /// <summary>
        /// Min StorageTime.
        /// </summary>
        int MinStorageTime { get; }

        /// <summary>
        /// Live stream number
        /// </summary>
        int LiveStreamNumber { get; }

        /// <summary>
        /// recording mode: dual/normal
        /// </summary>
        DualRecordingEnum RecordingMode { get; }

        /// <summary>
        /// Max PreAlarm duration
        /// </summary>
        int MaxPreAlarmDuration { get; }

        /// <summary>
        /// Can not configure the camera: bypassed
        /// </summary>
        bool IsBypassed { get; }

        /// <summary>
        /// If encoder belongs to a Fido LS, it might not be able to have its primary encoder recording enabled
        /// </summary>
        bool IsProfileDisabled { get; }

        /// <summary>
        /// Nested lists of codec ids, presumably one inner list per stream.
        /// </summary>
        List<List<uint>> SupportedCodecs { get; }
    }
}
