/*
 * List data that adds audio, quality, scheduled setting and primary and secondary recording target
 * collections, plus a flag for whether Allegiant is configured.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;

namespace Ixdalin.Vms.Config
{
    internal interface ICameraListData : IListData
    {
        IEnumerable<AudioData> Audios { get; }
        IEnumerable<QualityData> QualityDataList { get; }
        bool AllegiantConfigured { get; }
        IEnumerable<ScheduledSettingData> ScheduledSettingList { get; }
        IEnumerable<RecordingTargetData> PrimaryRecordingTargets { get; }
        IEnumerable<RecordingTargetData> SecondaryRecordingTargets { get; }
    }
}
