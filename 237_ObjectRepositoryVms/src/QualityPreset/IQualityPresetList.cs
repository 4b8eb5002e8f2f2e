/*
 * Gives indexed and enumerable access to quality presets, with lookups mapping a camera index to
 * its live, default or stream 3 preset, or a quality id to a recording preset. Each Get lookup has
 * an Exists partner for testing first.
 */
using System;
using System.Collections.Generic;

namespace ObjectRepository.Vms.QualityPreset
{
    /// <summary>
    /// Quality Preset List class is used to access the presets
    /// </summary>
    public interface IQualityPresetList : IEnumerable<IQualityPreset>
    {
        int GetStream3PresetIndex(int cameraIndex);
        bool ExistsStream3Preset(int cameraIndex);
        int GetLivePresetIndex(int cameraIndex);
        bool ExistsLivePreset(int cameraIndex);
        bool IsLivePreset(int index);
        int GetDefaultPresetIndex(int cameraIndex);
        bool ExistsDefaultPreset(int cameraIndex);
        bool IsDefaultPreset(int index);
        int GetRecordingPresetIndex(Guid qualityId);
        bool ExistsRecordingPreset(Guid qualityId);
        IQualityPreset this[int index] { get; }
        int Count { get; }
    }
}
