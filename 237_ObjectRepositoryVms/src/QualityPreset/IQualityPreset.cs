/*
 * Describes one encoder quality preset: name, resolution, encoding interval, bandwidth limits and
 * quantizers as read-only values. Cabac and deblocking come through Try methods, so a preset may
 * lack them; bitrate optimization and averaging period are writable.
 */
using ObjectRepository.Packages.RecordingSettings;

namespace ObjectRepository.Vms.QualityPreset
{
    public interface IQualityPreset
    {
        string PresetName { get; }
        int Resolution { get; }
        int EncodingInterval { get; }
        int BandwidthAvg { get; }
        int BandwidthMax { get; }
        int IFrameDistance { get; }
        int PFrameQuantizer { get; }
        int IFrameQuantizer { get; }
        bool TryGetCabac(out bool cabac);
        bool TryGetDeblocking(out bool deblocking);
        GopStructureEnum GopStructure { get; }
        BitrateOptimizationEnum BitrateOptimization { get; set; }
        int AveragingPeriod { get; set; }
    }
}
