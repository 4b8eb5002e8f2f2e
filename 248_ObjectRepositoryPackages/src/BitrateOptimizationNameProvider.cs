/*
 * Maps each bitrate optimization setting, from Off through MinimumBitrate, to its display string
 * from Res with a single switch.
 */
using System;

namespace ObjectRepository.Packages
{
    public static class BitrateOptimizationNameProvider
    {
        public static string GetDisplayName(RecordingSettings.BitrateOptimizationEnum bitrateOptimization)
        {
            switch (bitrateOptimization)
            {
                case RecordingSettings.BitrateOptimizationEnum.Off:
                    return Res.BitrateOptimization_Off;
                case RecordingSettings.BitrateOptimizationEnum.MaximumQuality:
                    return Res.BitrateOptimization_Maximum;
                case RecordingSettings.BitrateOptimizationEnum.HighQuality:
                    return Res.BitrateOptimization_High;
                case RecordingSettings.BitrateOptimizationEnum.Medium:
                    return Res.BitrateOptimization_Medium;
                case RecordingSettings.BitrateOptimizationEnum.LowBitrate:
                    return Res.BitrateOptimization_Low;
                case RecordingSettings.BitrateOptimizationEnum.MinimumBitrate:
                    return Res.BitrateOptimization_Minimum;
                // Any value without a case, such as a new enum member or an integer cast to the
                // enum, throws NotImplementedException naming the value, so each added member
                // needs a case here.
                default:
                    throw new NotImplementedException("bitrate optimization " + bitrateOptimization + " not implemented");
            }
        }
    }
}
