using log4net;
using log4net.Core;
using ObjectRepository.FilesDataOperation;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.RecordingSettings.BitrateV11dot1;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Core.ScriptDefines;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
        internal static void UpgradeRecordingQualitiesV11dot1(ObjectBroker broker)
        {
            foreach (RecordingQualityProxyDataObject recordingQualityProxyDataObject in broker[typeof(RecordingQualityProxyDataObject)])
            {
                // Condition reads as: the proxy is a group and is not predefined. Only custom
                // groups get copied settings here; predefined groups are filled with generated
                // profiles in the second pass instead.
                if (!(!recordingQualityProxyDataObject.IsGroup || recordingQualityProxyDataObject.IsPredefined))
                {
                    // ToArray snapshots the list before the loop, because new qualities are added
                    // to the same collection inside it. Without the snapshot the foreach would
                    // fail on a modified collection, and the added copies would never be visited
                    // again.
                    foreach (RecordingQualityDataObject item in recordingQualityProxyDataObject.Qualities.ToArray())
                    {
                        // Only the eight Cpp73 V2 platforms listed below get a copy; every other
                        // platform falls through the switch and is left alone. Each listed source
                        // produces exactly one new quality, so a group with n matching entries
                        // grows by n.
                        switch (item.Platform)
                        {
                            case EncoderPlatformEnum.Cpp73SDV2:
                            case EncoderPlatformEnum.Cpp73HD720p30V2:
                            case EncoderPlatformEnum.Cpp73HD720p60V2:
                            case EncoderPlatformEnum.Cpp73HD1080p30V2:
                            case EncoderPlatformEnum.Cpp73HD1080p60V2:
                            case EncoderPlatformEnum.Cpp73HD5MPV2:
                            case EncoderPlatformEnum.Cpp73UHDV2:
                            case EncoderPlatformEnum.Cpp73HD12MPV2:
                                // The copy takes every encoding setting from the source but is
                                // never the default, so the group keeps its existing default
                                // entry. Platform is not set in the initializer; the inner switch
                                // assigns it.
                                RecordingQualityDataObject recordingQualityDataObject = new RecordingQualityDataObject()
                                {
                                    DisplayName = item.DisplayName,
                                    Bitrate = item.Bitrate,
                                    BitrateOptimization = item.BitrateOptimization,
                                    CIF = item.CIF,
                                    EncodingInterval = item.EncodingInterval,
                                    Gop = item.Gop,
                                    H264Cabac = item.H264Cabac,
                                    H264Deblocking = item.H264Deblocking,
                                    IFrameDistance = item.IFrameDistance,
                                    IFrameQuality = item.IFrameQuality,
                                    IsDefault = false,
                                    MaxBitrate = item.MaxBitrate,
                                    PFrameQuality = item.PFrameQuality,
                                    Stream = item.Stream,
                                    UseManualFrameQualitySettings = item.UseManualFrameQualitySettings,
                                    UseManualIFrameDistanceSettings = item.UseManualIFrameDistanceSettings,
                                    UseManualPFrameQualitySettings = item.UseManualPFrameQualitySettings,
                                    QualityProxy = recordingQualityProxyDataObject,

                                };
                                // Maps each Cpp73 V2 platform one to one onto the Cpp13And14x V2
                                // platform of the same resolution class. The outer switch already
                                // narrowed item.Platform to these eight values, so one of these
                                // cases always matches.
                                switch (item.Platform)
                                {
                                    case EncoderPlatformEnum.Cpp73SDV2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xSDV2; break;
                                    case EncoderPlatformEnum.Cpp73HD720p30V2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD720p30V2; break;
                                    case EncoderPlatformEnum.Cpp73HD720p60V2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD720p60V2; break;
                                    case EncoderPlatformEnum.Cpp73HD1080p30V2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD1080p30V2; break;
                                    case EncoderPlatformEnum.Cpp73HD1080p60V2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD1080p60V2; break;
                                    case EncoderPlatformEnum.Cpp73HD5MPV2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD5MPV2; break;
                                    case EncoderPlatformEnum.Cpp73UHDV2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xUHDV2; break;
                                    case EncoderPlatformEnum.Cpp73HD12MPV2: recordingQualityDataObject.Platform = EncoderPlatformEnum.Cpp13And14xHD12MPV2; break;
                                }
                                Logger.Debug($"{item.DisplayName} stream {recordingQualityDataObject.Stream} platform {recordingQualityDataObject.Platform}");
                                // The copy stays in the same proxy as its source, so the group
                                // ends up holding both the old-platform and new-platform versions
                                // of each profile.
                                recordingQualityProxyDataObject.Qualities.Add(recordingQualityDataObject);
                                break;
                        }
                    }
                }
            }
            // Second pass over all proxies. It runs after the copying pass, but the two passes
            // touch disjoint sets of groups, so their order does not change the result.
            foreach (RecordingQualityProxyDataObject recordingQualityProxyDataObject in broker[typeof(RecordingQualityProxyDataObject)])
            {
                if (recordingQualityProxyDataObject.IsGroup && recordingQualityProxyDataObject.IsPredefined)
                {
                    // This collects the display names of every quality in the broker, not only
                    // those of this proxy. It is rebuilt once per predefined group, and the rest
                    // of this method never reads it.
                    var profilenames = new HashSet<string>();
                    foreach (RecordingQualityDataObject recordingQualityDataObject in broker[typeof(RecordingQualityDataObject)])
                    {
                        profilenames.Add(recordingQualityDataObject.DisplayName);
                    }
                    // Walks every enum value from Cpp13And14xSDV2 through Cpp13And14xHD12MPV2 in
                    // numeric order. This relies on those members being contiguous in
                    // EncoderPlatformEnum; a value added inside that range would also be visited.
                    for (EncoderPlatformEnum encoderplatform = EncoderPlatformEnum.Cpp13And14xSDV2; encoderplatform <= EncoderPlatformEnum.Cpp13And14xHD12MPV2; encoderplatform++)
                    {
                        // Defaults for the out parameters. PlatformResolutionStream overwrites
                        // them only for platforms it recognises; when it returns false this
                        // platform is skipped and nothing is added.
                        VcsCIFResolution vcsCIFResolution = VcsCIFResolution.CIF;
                        PlatformEnumV11dot1 platform = PlatformEnumV11dot1.Cpp3;
                        int width = 0;
                        int heigth = 0;
                        int framerate = 30;

                        // Eleven profiles per stream: balanced, image-optimized and
                        // bitrate-optimized, each for quiet, standard and busy scenes, plus PTZ
                        // and cloud. With both streams that makes 22 additions per supported
                        // platform. Each generateName is the identity, so the resource strings are
                        // used unchanged as display names.
                        if (PlatformResolutionStream(encoderplatform, ref platform, ref width, ref heigth, ref framerate, ref vcsCIFResolution))
                        {
                            // A creator returns null when the generated name is blank, and that
                            // null is still passed to Add. The result is that the collection can
                            // contain null entries.
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreatePtzOptimizedV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, platform, width, heigth, framerate, broker, (s) => s));
                            // The cloud profile is given no platform, size or frame rate. Its
                            // settings do not come from the calculator inputs used by the other
                            // profiles.
                            recordingQualityProxyDataObject.Qualities.Add(CreateCloudOptimizedV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Primary, broker, (s) => s));

                            // Same set of profiles for the secondary stream. Creators that look at
                            // the stream, such as ModifyToCif4 in the image-optimized ones, can
                            // give it a different resolution and frame rate than the primary.
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBalancedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateImageOptimizedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedQuietSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedStandardSceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateBitrateOptimizedBusySceneV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreatePtzOptimizedV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, platform, width, heigth, framerate, broker, (s) => s));
                            recordingQualityProxyDataObject.Qualities.Add(CreateCloudOptimizedV11dot1(encoderplatform, vcsCIFResolution, EncoderStreamEnum.Secondary, broker, (s) => s));

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caps the I-frame distance at 30 only when the calculator platform is Cpp3 and the
        /// encoder platform is Cpp3SDV2. For every other combination the distance passes through
        /// unchanged, for example 60 stays 60.
        /// </summary>
        private static int ModifyIframeDistanceV11dot1(EncoderPlatformEnum encoderPlatform, PlatformEnumV11dot1 platform, int iframeDistance)
        {
            if ((platform == PlatformEnumV11dot1.Cpp3))
            {
                if (encoderPlatform == EncoderPlatformEnum.Cpp3SDV2 && iframeDistance > 30)
                {
                    iframeDistance = 30;
                }
            }
            return iframeDistance;
        }

        private static RecordingQualityPredefinedDataObject CreateBalancedQuietSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // Gop factor 1 is passed to ProfileParam here, while the I-frame distance below uses a
            // separate local factor of 2.
            ProfileParam profileParam = new ProfileParam(generateName.Invoke(Res.Quality_Balanced_Quiet), DefaultRecordingQuality.BalancedQuiet.ToString(), 1);
            // A blank name makes the creator return null without building a calculator or adding a
            // profile.
            if (string.IsNullOrWhiteSpace(profileParam.DisplayName))
            {
                return null;
            }
            var gopFactor = 2;
            // The base distance is 30 * 2 = 60 frames, which is reduced to 30 only in the Cpp3 and
            // Cpp3SDV2 case.
            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30 * gopFactor);
            GopStructureEnum gop = GopStructureEnum.IBP;
            // The calculator gets the scene profile (Static here), the quality class, the GOP
            // structure, the I-frame distance, the frame rate and the size. Its maximum bitrate
            // and reduction mode go directly into the profile, while the target bitrate is first
            // passed through ModifyTargetBitrate.
            BitrateProfileCalculatorV11dot1 calculator = new BitrateProfileCalculatorV11dot1(SceneProfilesEnumV11dot1.Static, RecordingQualityEnumV11dot1.Balanced, SpecialCameraTypeEnumV11dot1.Normal, StaticSceneTypeEnumV11dot1.Normal, gop, iframeDistance, framerate, width, height, VideoStandardEnumV11dot1.H264, platform);
            int targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            // The true argument sits in the same position in every creator shown. The same I-frame
            // distance and GOP values given to the calculator are stored on the profile, so the
            // two stay consistent.
            return CreateAndAddProfile(broker, encoderPlatform, stream, profileParam, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, iframeDistance, gop, calculator.BitrateReductionMode);
        }


        private static RecordingQualityPredefinedDataObject CreateBalancedStandardSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profileParam = new ProfileParam(generateName.Invoke(Res.Quality_Balanced_Standard), DefaultRecordingQuality.BalancedStandard.ToString(), 1);
            if (string.IsNullOrWhiteSpace(profileParam.DisplayName))
            {
                return null;
            }
            var gopFactor = 2;
            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30 * gopFactor);
            GopStructureEnum gop = GopStructureEnum.IBP;
            // Same as the quiet balanced profile except for the Medium scene profile, so only the
            // calculator's bitrates differ.
            BitrateProfileCalculatorV11dot1 calculator = new BitrateProfileCalculatorV11dot1(SceneProfilesEnumV11dot1.Medium, RecordingQualityEnumV11dot1.Balanced, SpecialCameraTypeEnumV11dot1.Normal, StaticSceneTypeEnumV11dot1.Normal, gop, iframeDistance, framerate, width, height, VideoStandardEnumV11dot1.H264, platform);
            int targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            return CreateAndAddProfile(broker, encoderPlatform, stream, profileParam, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, iframeDistance, gop, calculator.BitrateReductionMode);
        }
        private static RecordingQualityPredefinedDataObject CreateBalancedBusySceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profileParam = new ProfileParam(generateName.Invoke(Res.Quality_Balanced_Busy), DefaultRecordingQuality.BalancedBusy.ToString(), 1);
            if (string.IsNullOrWhiteSpace(profileParam.DisplayName))
            {
                return null;
            }
            var gopFactor = 2;
            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30 * gopFactor);
            GopStructureEnum gop = GopStructureEnum.IBP;
            // Busy scene profile; otherwise identical to the other balanced profiles.
            BitrateProfileCalculatorV11dot1 calculator = new BitrateProfileCalculatorV11dot1(SceneProfilesEnumV11dot1.Busy, RecordingQualityEnumV11dot1.Balanced, SpecialCameraTypeEnumV11dot1.Normal, StaticSceneTypeEnumV11dot1.Normal, gop, iframeDistance, framerate, width, height, VideoStandardEnumV11dot1.H264, platform);
            int targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            return CreateAndAddProfile(broker, encoderPlatform, stream, profileParam, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, iframeDistance, gop, calculator.BitrateReductionMode);
        }

        private static RecordingQualityPredefinedDataObject CreateImageOptimizedQuietSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // ModifyToCif4 runs first because it can change the resolution, width, height and
            // frame rate by reference, depending on stream and platform. The calculator below must
            // see the adjusted values, and the returned factor is passed to ProfileParam.
            int gopFactor = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            ProfileParam profileParam = new ProfileParam(generateName.Invoke(Res.Quality_ImageOptimized_Quiet), DefaultRecordingQuality.ImageOptimizedQuiet.ToString(), gopFactor);
            if (string.IsNullOrWhiteSpace(profileParam.DisplayName))
            {
                return null;
            }
            // Image-optimized uses a base distance of 30 with an IP GOP, unlike the 60-frame IBP
            // used by the balanced profiles. The Cpp3 cap therefore never lowers it.
            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30);
            GopStructureEnum gop = GopStructureEnum.IP;
            BitrateProfileCalculatorV11dot1 calculator = new BitrateProfileCalculatorV11dot1(SceneProfilesEnumV11dot1.Static, RecordingQualityEnumV11dot1.ImageOptimized, SpecialCameraTypeEnumV11dot1.Normal, StaticSceneTypeEnumV11dot1.Normal, gop, iframeDistance, framerate, width, height, VideoStandardEnumV11dot1.H264, platform);
            int targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            return CreateAndAddProfile(broker, encoderPlatform, stream, profileParam, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, iframeDistance, gop, calculator.BitrateReductionMode);
        }
    }
}
