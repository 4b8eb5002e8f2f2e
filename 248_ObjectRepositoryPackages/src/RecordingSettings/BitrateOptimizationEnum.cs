/*
 * Numbers the bitrate optimization levels, from Off (0) up to MinimumBitrate (5).
 */
namespace ObjectRepository.Packages.RecordingSettings {
    using ObjectRepository.Details.Serializing;
    using ObjectRepository.Packages;
    using ObjectRepository.Types;
    using System;

    /// <summary>
    /// Bit rate optimization enumeration
    /// </summary>
    [StaticEnum(Keys = new Int32[] { (Int32)BitrateOptimizationEnum.Off, (Int32)BitrateOptimizationEnum.MaximumQuality, (Int32)BitrateOptimizationEnum.HighQuality, (Int32)BitrateOptimizationEnum.Medium, (Int32)BitrateOptimizationEnum.LowBitrate, (Int32)BitrateOptimizationEnum.MinimumBitrate })]
    [EnumFormats(FormatWithPrefix = new String[] { "Off", "MaximumQuality", "HighQuality", "Medium", "LowBitrate", "MinimumBitrate" }, FormatWithoutPrefix = new String[] { "Off", "MaximumQuality", "HighQuality", "Medium", "LowBitrate", "MinimumBitrate" })]
    public enum BitrateOptimizationEnum : int {
        // Off is 0, so an unset field means no optimization. Only 0 to 5 appear in the keys and
        // display lists; the lower-case names 6 to 11 continue the numbering with no entries
        // there.
        Off = 0,
        MaximumQuality = 1,
        HighQuality = 2,
        Medium = 3,
        LowBitrate = 4,
        MinimumBitrate = 5,

        // The names of the quality profile dialog (121).
        bestQualityAtHighBandwidth = 6,
        channelOptimized = 7,
        optimalQualityAtHighBandwidth = 8,
        optimalQualityAtMediumBandwidth = 9,
        variableBitrate = 10,
        bestQuality = 11
    }
}
