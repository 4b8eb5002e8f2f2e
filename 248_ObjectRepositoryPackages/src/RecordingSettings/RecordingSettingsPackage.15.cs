using Ixdalin.BSC.ALM.VidEng.CP37.Encoder.Api;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi;
using Ixdalin.HostApplication.Api;
using Ixdalin.Infrastructure.ArgumentGuard;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.RecordingSettings.BitrateV11dot1;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.XPath;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingSettingsPackage));

        static readonly Color[] defaultScheduleColor = new Color[]
        {
            Color.FromArgb(252, 207, 0),
            Color.FromArgb(0, 98, 154),
            Color.FromArgb(74, 176, 115),
            Color.FromArgb(228, 114, 219),
            Color.FromArgb(121, 197, 192),
            Color.FromArgb(114, 91, 0),
            Color.FromArgb(121, 29, 115),
            Color.FromArgb(184, 239, 201),
            Color.FromArgb(0, 150, 232),
            Color.FromArgb(157, 201, 255)
        };

        /// <summary>
        /// Builds the image-optimised standard-scene profile: medium scene, IP GOP, I-frame
        /// distance 30 before platform adjustment. Returns null when no display name is generated,
        /// so callers must skip null.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateImageOptimizedStandardSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // Runs before the calculator is built because it may rewrite resolution, width, height
            // and framerate, and the calculator must see the adjusted values. The returned
            // interval becomes the profile interval.
            int interval = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);

            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_ImageOptimized_Standard),
                DefaultRecordingQuality.ImageOptimizedStandard.ToString(),
                interval);

            // An empty or whitespace generated name means this profile is not created. No
            // calculator runs and nothing is added to the broker.
            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            // 30 is the requested I-frame distance, which the platform may change. The
            // bitrate-optimised and PTZ profiles request 255 instead.
            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Medium,
                RecordingQualityEnumV11dot1.ImageOptimized,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);

            // The calculator's target is passed through a per-platform adjustment. The maximum
            // bitrate below is taken from the calculator unadjusted.
            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile,
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Same as the standard-scene image-optimised profile, but with a busy scene profile.
        /// Resolution and framerate are again adjusted before the calculator is built.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateImageOptimizedBusySceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            int interval = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);

            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_ImageOptimized_Busy), 
                DefaultRecordingQuality.ImageOptimizedBusy.ToString(), 
                interval);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 30);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Busy,
                RecordingQualityEnumV11dot1.ImageOptimized,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);

            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile,
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Bitrate-optimised profiles keep the caller's resolution and framerate and use a fixed
        /// interval of 1. They use an IBBP GOP with I-frame distance 255 on a static scene.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateBitrateOptimizedQuietSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_BitrateOptimized_Quiet), 
                DefaultRecordingQuality.BitrateOptimizedQuiet.ToString(), 
                1);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 255);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IBBP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Static,
                RecordingQualityEnumV11dot1.BitrateOptimized,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);

            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile, 
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Medium-scene variant of the bitrate-optimised profile. It uses the same interval 1, IBBP
        /// GOP and I-frame distance 255 as the quiet variant.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateBitrateOptimizedStandardSceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_BitrateOptimized_Standard), 
                DefaultRecordingQuality.BitrateOptimizedStandard.ToString(), 
                1);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 255);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IBBP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Medium,
                RecordingQualityEnumV11dot1.BitrateOptimized,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);


            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile,
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Busy-scene variant of the bitrate-optimised profile.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateBitrateOptimizedBusySceneV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_BitrateOptimized_Busy), 
                DefaultRecordingQuality.BitrateOptimizedBusy.ToString(), 
                1);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 255);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IBBP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Busy,
                RecordingQualityEnumV11dot1.BitrateOptimized,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);

            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile,
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// PTZ profile: balanced quality on a medium scene, with an IP GOP instead of IBBP. It
        /// requests I-frame distance 255 and uses interval 1.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreatePtzOptimizedV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_PtzOptimized), 
                DefaultRecordingQuality.PtzOptimized.ToString(), 
                1);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            int iframeDistance = ModifyIframeDistanceV11dot1(encoderPlatform, platform, 255);

            GopStructureEnum gopStructureEnum = GopStructureEnum.IP;
            BitrateProfileCalculatorV11dot1 bitrateCalculator = new BitrateProfileCalculatorV11dot1(
                SceneProfilesEnumV11dot1.Medium,
                RecordingQualityEnumV11dot1.Balanced,
                SpecialCameraTypeEnumV11dot1.Normal,
                StaticSceneTypeEnumV11dot1.Normal,
                gopStructureEnum,
                iframeDistance,
                framerate,
                width,
                height,
                VideoStandardEnumV11dot1.H264,
                platform);

            int bitrate = ModifyTargetBitrate(encoderPlatform, platform, bitrateCalculator);

            return CreateAndAddProfile(
                broker,
                encoderPlatform,
                stream,
                profile,
                resolution,
                bitrate,
                bitrateCalculator.MaximumBitrateKbs,
                true,
                iframeDistance,
                gopStructureEnum,
                bitrateCalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Cloud profile uses fixed bitrates in kbit/s instead of a calculator. Stream1 gets 1000
        /// target and 2000 maximum; any other stream gets 250 and 500. The interval is 8.
        /// </summary>
        private static RecordingQualityPredefinedDataObject CreateCloudOptimizedV11dot1(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam profile = new ProfileParam(
                generateName(Res.Quality_CloudOptimized), 
                DefaultRecordingQuality.CloudOptimized.ToString(), 
                8);

            if (string.IsNullOrWhiteSpace(profile.DisplayName))
            {
                return null;
            }

            if (stream == EncoderStreamEnum.Stream1)
            {
                // The I-frame distance for Stream1 is taken from DefaultSchedulesCount, so
                // changing that count also changes this profile.
                int iframeDistance = DefaultSchedulesCount;

                GopStructureEnum gopStructureEnum = GopStructureEnum.IBBP;
                return CreateAndAddProfile(
                    broker,
                    encoderPlatform,
                    stream,
                    profile, 
                    resolution,
                    1000,
                    2000,
                    true,
                    iframeDistance,
                    gopStructureEnum,
                    BitrateOptimizationEnum.LowBitrate);
            }
            else
            {
                int iframeDistance = 255;

                GopStructureEnum gopStructureEnum = GopStructureEnum.IP;
                return CreateAndAddProfile(
                    broker,
                    encoderPlatform,
                    stream,
                    profile,
                    resolution,
                    250,
                    500,
                    true,
                    iframeDistance,
                    gopStructureEnum,
                    BitrateOptimizationEnum.LowBitrate);
            }
        }
        
        /// <summary>
        /// Compares names against every proxy except the target itself, so renaming a proxy to its
        /// own current name still counts as unique. The comparison is ordinal and case-sensitive.
        /// </summary>
        internal static bool IsProfilenameUnique(string displayName, RecordingQualityProxyDataObject targetQualityProxyDo, RecordingQualityProxyDataObject[] allQualityProxyDos)
        {
            return !allQualityProxyDos.Where(qualityProxyDo => !qualityProxyDo.Equals(targetQualityProxyDo)).Any(qualityProxyDo => qualityProxyDo.DisplayName.Equals(displayName));
        }

        /// <summary>
        /// Formats n using digitSymbols as the digit alphabet, where the number of symbols is the
        /// base. For example, n=10 with "01" gives "1010". Zero gives the first symbol.
        /// </summary>
        static internal string Base(int n, string digitSymbols)
        {
            // The indices from BaseNumbers come least significant first, so the sequence is
            // reversed before joining.
            var digits = from d in BaseNumbers(n, digitSymbols.Length) select digitSymbols[d];
            return string.Join("", digits.Reverse());
        }

        /// <summary>
        /// Yields digits least significant first. The do/while loop ensures zero yields one digit,
        /// 0. A negative n yields a single negative remainder, and toBase must be at least 2.
        /// </summary>
        static internal IEnumerable<int> BaseNumbers(int n, int toBase)
        {
            do
            {
                yield return n % toBase;
                n /= toBase;
            } while (n > 0);
        }

    }
}
