/*
 * Bundles recording settings for one schedule: stream qualities and default quality as ids, plus
 * primary and secondary recording modes.
 */
using ObjectRepository.Packages.Vms;
using System;

namespace ObjectRepository.Vms.Recording
{
    public interface IRecordingSettingsData
    {
        IRecordingScheduleData Schedule { get; }
        Guid Stream1Quality { get; }
        Guid Stream2Quality { get; }
        Guid DefaultRecordingQuality { get; }
        RecordingModeData Primary { get; }
        RecordingModeData Secondary { get; }
    }
}
