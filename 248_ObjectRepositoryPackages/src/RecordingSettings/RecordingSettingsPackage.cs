using System;
using System.Collections.Generic;
using ObjectRepository.Packages.RecordingSettings.Bitrate;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using System.Device.Location;
using Ixdalin.Utilities;
using ObjectRepository;
using System.Web;
using System.Runtime.Serialization.Formatters.Soap;
using Ixdalin.Cctv.DeviceApi;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Serialization;
using log4net;
using Ixdalin.Infrastructure.ArgumentGuard;
using System.ComponentModel.DataAnnotations;
using ObjectRepository.Packages.RecordingSettings;
using Ixdalin.RuntimeExtension;
using Ixdalin.Collections;
using System.IO;
using ObjectRepository.Packages.Core;
using String = System.String;
using ObjectRepository.Packages.Nvr;
using CameraDataObject = ObjectRepository.Packages.Vms.CameraDataObject;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.RecordingSettings.BitrateV11dot1;
using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;
using StreamingContextStates = System.Runtime.Serialization.StreamingContextStates;
using log4net.Core;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.HostApplication.Api;
using System.Drawing;
using System.Runtime.Serialization.Formatters;
using System.Xml.XPath;

// ReSharper disable once CheckNamespace
namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// Defines the RecordingSettingsPackage data package.
    /// Contains objects that are necessary to configure the solution's recording settings.
    /// RecordingSettings is parent package for all recording settings different concepts.
    /// Defines the RecordingSettings data package of the object repository.
    /// </summary>
    /// <remarks>
    /// For example, the default schedules and the default recording qualities.
    /// </remarks>
    [DataPackage(typeof(VmsPackage), MajorVersion = 48, MinorVersion = 0)]
    public partial class RecordingSettingsPackage : IDataPackage
    {
        #region Public Members

        public const int DefaultSchedulesCount = 10;
        #endregion

        #region DefaultRecordingQualityProfiles

        /// <summary>
        /// Seeds the default recording quality profiles for every platform accepted by
        /// PlatformResolutionStream, on both encoder streams. Each accepted platform gets eleven
        /// profiles per stream: three balanced, three image-optimized, three bitrate-optimized, one
        /// PTZ and one cloud. Display names are generated so they stay unique against the broker's
        /// existing profiles and against each other.
        /// </summary>
        internal static void CreateDefaultRecordingQualitiesV1001(ObjectBroker broker)
        {

            // The set is seeded with every display name already in the broker, so generated names
            // are checked against profiles that existed before seeding as well as those made
            // during it.
            HashSet<string> profilenames = new HashSet<string>();
            foreach (RecordingQualityDataObject quality in broker[typeof(RecordingQualityDataObject)])
            {
                profilenames.Add(quality.DisplayName);
            }

            // This walks the enum by incrementing from Cpp3SDV2 through MaxPlatform inclusive,
            // which relies on the values in that range being numerically ordered. Any value
            // PlatformResolutionStream rejects is skipped rather than seeded.
            for (EncoderPlatformEnum platformenum = EncoderPlatformEnum.Cpp3SDV2; platformenum <= EncoderPlatformEnum.MaxPlatform; ++platformenum)
            {
                // These are only starting values for the ref call below. They are used only if
                // PlatformResolutionStream returns true, and it may overwrite any of them.
                VcsCIFResolution resolution = VcsCIFResolution.CIF;
                Packages.RecordingSettings.Bitrate.PlatformEnum platform = Packages.RecordingSettings.Bitrate.PlatformEnum.Cpp3;
                int width = 0;
                int height = 0;
                int framerate = 30;

                // A false result means this platform gets no presets at all, on either stream.
                if (!PlatformResolutionStream(platformenum, ref platform, ref width, ref height, ref framerate, ref resolution))
                {
                    continue;
                }

                // stream 1
                CreateBalancedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateImageOptimizedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateBitrateOptimizedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreatePtzOptimizedV1001(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateCloudOptimizedV1001(platformenum, resolution, EncoderStreamEnum.Stream1, broker, name => GenerateProfilename(name, profilenames));

                // stream 2
                CreateBalancedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateImageOptimizedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateBitrateOptimizedQuietSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedStandardSceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedBusySceneV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreatePtzOptimizedV1001(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateCloudOptimizedV1001(platformenum, resolution, EncoderStreamEnum.Stream2, broker, name => GenerateProfilename(name, profilenames));
            }

            // This runs once, after every platform has been seeded, and passes the Balanced
            // Standard resource for both arguments.
            CreateRecordingQualityProxies2(broker, Res.Quality_Balanced_Standard, Res.Quality_Balanced_Standard);
        }

        /// <summary>
        /// Returns the I-frame distance to store in a profile for this encoder and bitrate
        /// platform. Every scene preset except cloud routes its distance through here. The clamped
        /// value is what reaches both the bitrate calculator and the stored profile, so the
        /// computed bitrate matches the distance actually recorded.
        /// </summary>
        private static int ModifyIframeDistanceV1001(EncoderPlatformEnum encoderPlatform, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int iframeDistance)
        {
            if (platform == Packages.RecordingSettings.Bitrate.PlatformEnum.Cpp3 && encoderPlatform == EncoderPlatformEnum.Cpp3SDV2 && iframeDistance > 30)
            {
                // The clamp applies only when the bitrate platform is Cpp3 and the encoder is
                // Cpp3SDV2. Every other pair keeps the requested distance. On that pair, 60 and
                // 255 both become 30, while 30 itself is unchanged.
                iframeDistance = 30; // Workaround for a problem in the start encoding block of VcsDivar3SD_RevB.fpga and VcsDivar3SD_RevB_HD.fpga
            }
            return iframeDistance;
        }

        /// <summary>
        /// Balanced preset for a static scene. It shares its distance, structure and quality
        /// settings with the other balanced presets and differs from them only in scene profile and
        /// name.
        /// </summary>
        private static void CreateBalancedQuietSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // The third argument is 1 here. The image-optimized presets pass the result of
            // ModifyToCif4 instead, and the cloud preset passes 8.
            ProfileParam param = new ProfileParam(generateName(Res.Quality_Balanced_Quiet), DefaultRecordingQuality.BalancedQuiet.ToString(), 1);
            // Balanced presets ask for a distance of 60 with an IBP structure. On the clamped
            // encoder pair they end up with 30.
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 60);
            GopStructureEnum gop = GopStructureEnum.IBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Static;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.Balanced;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            // The target bitrate goes through ModifyTargetBitrate, but the maximum bitrate is
            // taken straight from the calculator. The two can therefore differ in origin.
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            // The boolean true is passed in the same position by every preset in this region.
            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Balanced preset for a medium scene. Its name is the one later handed to
        /// CreateRecordingQualityProxies2.
        /// </summary>
        private static void CreateBalancedStandardSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_Balanced_Standard), DefaultRecordingQuality.BalancedStandard.ToString(), 1);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 60);

            GopStructureEnum gop = GopStructureEnum.IBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Medium;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.Balanced;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Balanced preset for a busy scene.
        /// </summary>
        private static void CreateBalancedBusySceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_Balanced_Busy), DefaultRecordingQuality.BalancedBusy.ToString(), 1);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 60);

            GopStructureEnum gop = GopStructureEnum.IBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Busy;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.Balanced;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Image-optimized preset for a static scene. Unlike the balanced and bitrate-optimized
        /// presets, it may run at the resolution, size and framerate chosen by ModifyToCif4.
        /// </summary>
        private static void CreateImageOptimizedQuietSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // This call must come before the ProfileParam and the calculator are built, because it
            // can rewrite resolution, width, height and framerate, and both of them must see the
            // rewritten values. The returned multiplier becomes the ProfileParam's third argument.
            // The parameters are this method's own copies, so the changes never reach the caller
            // or the next preset.
            int resmult = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);

            ProfileParam param = new ProfileParam(generateName(Res.Quality_ImageOptimized_Quiet), DefaultRecordingQuality.ImageOptimizedQuiet.ToString(), resmult);
            // Image-optimized presets ask for a distance of 30 with an IP structure, so the clamp
            // never changes their value.
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 30);

            GopStructureEnum gop = GopStructureEnum.IP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Static;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.ImageOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Image-optimized preset for a medium scene.
        /// </summary>
        private static void CreateImageOptimizedStandardSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // This must run first so that the name parameters and the bitrate calculation share
            // the possibly rewritten resolution, size and framerate. The caller's values stay
            // untouched because they were passed by value.
            int resmult = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);

            ProfileParam param = new ProfileParam(generateName(Res.Quality_ImageOptimized_Standard), DefaultRecordingQuality.ImageOptimizedStandard.ToString(), resmult);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 30);

            GopStructureEnum gop = GopStructureEnum.IP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Medium;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.ImageOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Image-optimized preset for a busy scene.
        /// </summary>
        private static void CreateImageOptimizedBusySceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // As with the other image-optimized presets, the rewrite happens before anything reads
            // resolution, width, height or framerate.
            int resmult = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);

            ProfileParam param = new ProfileParam(generateName(Res.Quality_ImageOptimized_Busy), DefaultRecordingQuality.ImageOptimizedBusy.ToString(), resmult);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 30);

            GopStructureEnum gop = GopStructureEnum.IP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Busy;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.ImageOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Bitrate-optimized preset for a static scene, using the IBBP structure with the longest
        /// requested distance.
        /// </summary>
        private static void CreateBitrateOptimizedQuietSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Quiet), DefaultRecordingQuality.BitrateOptimizedQuiet.ToString(), 1);
            // Bitrate-optimized presets ask for a distance of 255 with IBBP. Outside the clamped
            // pair, that 255 is stored as is.
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 255);

            GopStructureEnum gop = GopStructureEnum.IBBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Static;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.BitrateOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Bitrate-optimized preset for a medium scene.
        /// </summary>
        private static void CreateBitrateOptimizedStandardSceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Standard), DefaultRecordingQuality.BitrateOptimizedStandard.ToString(), 1);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 255);

            GopStructureEnum gop = GopStructureEnum.IBBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Medium;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.BitrateOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// Bitrate-optimized preset for a busy scene.
        /// </summary>
        private static void CreateBitrateOptimizedBusySceneV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Busy), DefaultRecordingQuality.BitrateOptimizedBusy.ToString(), 1);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 255);

            GopStructureEnum gop = GopStructureEnum.IBBP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Busy;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.BitrateOptimized;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// The PTZ preset pairs a medium scene with Balanced quality, an IP structure and a
        /// requested distance of 255. It is the only IP preset that asks for 255; on the clamped
        /// pair it becomes 30.
        /// </summary>
        private static void CreatePtzOptimizedV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, Packages.RecordingSettings.Bitrate.PlatformEnum platform, int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            ProfileParam param = new ProfileParam(generateName(Res.Quality_PtzOptimized), DefaultRecordingQuality.PtzOptimized.ToString(), 1);
            int iframedistance = ModifyIframeDistanceV1001(encoderPlatform, platform, 255);

            GopStructureEnum gop = GopStructureEnum.IP;
            Packages.RecordingSettings.Bitrate.SceneProfilesEnum scene = SceneProfilesEnum.Medium;
            Packages.RecordingSettings.Bitrate.RecordingQualityEnum quality = Packages.RecordingSettings.Bitrate.RecordingQualityEnum.Balanced;
            BitrateProfileCalculator bitratecalculator = new BitrateProfileCalculator(scene, quality, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal, gop, iframedistance, framerate, width, height, Packages.RecordingSettings.Bitrate.VideoStandardEnum.H264, platform);
            int targetbitrate = ModifyTargetBitrate(encoderPlatform, platform, bitratecalculator);

            CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, targetbitrate, bitratecalculator.MaximumBitrateKbs, true, iframedistance, gop, bitratecalculator.BitrateReductionMode);
        }

        /// <summary>
        /// The cloud preset uses fixed bitrates and ignores the platform, width, height and
        /// framerate. Its I-frame distance does not pass through ModifyIframeDistanceV1001, so the
        /// Cpp3SDV2 clamp never applies to it.
        /// </summary>
        private static void CreateCloudOptimizedV1001(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectBroker broker, Func<string, string> generateName)
        {

            ProfileParam param = new ProfileParam(generateName(Res.Quality_CloudOptimized), DefaultRecordingQuality.CloudOptimized.ToString(), 8);

            if (stream == EncoderStreamEnum.Stream1)
            {
                //Don't follow 30 fps if cloud optimize, because cannot satisfy the 1000Kbps
                int iframedistance = DefaultSchedulesCount;
                GopStructureEnum gop = GopStructureEnum.IBBP;
                // For stream 1 the target is 1000 kbps with a 2000 kbps maximum, using LowBitrate
                // reduction.
                CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, 1000, 2000, true, iframedistance, gop, BitrateOptimizationEnum.LowBitrate);
            }
            else
            {
                // For stream 2 the target is 250 kbps with a 500 kbps maximum, a distance of 255
                // and an IP structure.
                int iframedistance = 255;
                GopStructureEnum gop = GopStructureEnum.IP;
                {
                    CreateAndAddProfile(broker, encoderPlatform, stream, param, resolution, 250, 500, true, iframedistance, gop, BitrateOptimizationEnum.LowBitrate);
                }
            }
        }

        #endregion


        #region Old DefaultRecordingQuality profidles (hotfix version v9.0)

        /// <summary>
        /// Uses the same loop, name set and proxy step as CreateDefaultRecordingQualitiesV1001, but
        /// builds each profile with the V90 preset methods. The same uniqueness and skipping rules
        /// apply.
        /// </summary>
        internal static void CreateDefaultRecordingQualitiesV90(ObjectBroker broker)
        {

            // This set is seeded from the broker's current contents, so names produced by an
            // earlier seeding pass also count as taken.
            HashSet<string> profilenames = new HashSet<string>();
            foreach (RecordingQualityDataObject quality in broker[typeof(RecordingQualityDataObject)])
            {
                profilenames.Add(quality.DisplayName);
            }

            for (EncoderPlatformEnum platformenum = EncoderPlatformEnum.Cpp3SDV2; platformenum <= EncoderPlatformEnum.MaxPlatform; ++platformenum)
            {
                VcsCIFResolution resolution = VcsCIFResolution.CIF;
                Packages.RecordingSettings.Bitrate.PlatformEnum platform = Packages.RecordingSettings.Bitrate.PlatformEnum.Cpp3;
                int width = 0;
                int height = 0;
                int framerate = 30;

                // Platforms rejected here get no V90 presets on either stream.
                if (!PlatformResolutionStream(platformenum, ref platform, ref width, ref height, ref framerate, ref resolution))
                {
                    continue;
                }

                // stream 1
                CreateBalancedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateImageOptimizedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateBitrateOptimizedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreatePtzOptimizedV90(platformenum, resolution, EncoderStreamEnum.Stream1, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateCloudOptimizedV90(platformenum, resolution, EncoderStreamEnum.Stream1, broker, name => GenerateProfilename(name, profilenames));

                // stream 2
                CreateBalancedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBalancedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateImageOptimizedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateImageOptimizedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateBitrateOptimizedQuietSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedStandardSceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));
                CreateBitrateOptimizedBusySceneV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreatePtzOptimizedV90(platformenum, resolution, EncoderStreamEnum.Stream2, platform, width, height, framerate, broker, name => GenerateProfilename(name, profilenames));

                CreateCloudOptimizedV90(platformenum, resolution, EncoderStreamEnum.Stream2, broker, name => GenerateProfilename(name, profilenames));
            }

            // As in the V1001 path, this runs once after all platforms, with Balanced Standard for
            // both arguments.
            CreateRecordingQualityProxies2(broker, Res.Quality_Balanced_Standard, Res.Quality_Balanced_Standard);
        }
        #endregion


        /// <summary>
        /// Each scene preset builds one profile from the same inputs. The presets differ only in
        /// scene profile, recording quality, GOP structure and key frame interval. The target
        /// bitrate always passes through ModifyTargetBitrate, while the maximum and the reduction
        /// mode come straight from the calculator.
        /// </summary>
        private static void CreateBalancedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Quiet), 
                DefaultRecordingQuality.BalancedQuiet.ToString(), 
                interval: 1);
            // Balanced presets use IBP with a key frame every 60 frames. The calculator receives
            // the same interval and GOP structure that are stored in the profile, so the two
            // agree.
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;

            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);

            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBalancedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Standard), 
                DefaultRecordingQuality.BalancedStandard.ToString(), 
                interval: 1);
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);

            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBalancedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_Balanced_Busy), 
                DefaultRecordingQuality.BalancedBusy.ToString(), 
                interval: 1);
            const int keyFrameInterval = 60;
            const GopStructureEnum gopStructure = GopStructureEnum.IBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        /// <summary>
        /// Image-optimized presets use IP with a key frame every 30 frames, and may first promote
        /// the resolution to CIF4.
        /// </summary>
        private static void CreateImageOptimizedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            // This must run before the calculator is built, because it may change the resolution,
            // width, height and framerate passed to it, as well as the multiplier stored in the
            // profile.
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Quiet), 
                DefaultRecordingQuality.ImageOptimizedQuiet.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        private static void CreateImageOptimizedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Standard), 
                DefaultRecordingQuality.ImageOptimizedStandard.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateImageOptimizedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            int cif4Multiplier = ModifyToCif4(ref resolution, stream, encoderPlatform, ref width, ref height, ref framerate);
            var paramProfile = new ProfileParam(generateName(Res.Quality_ImageOptimized_Busy), 
                DefaultRecordingQuality.ImageOptimizedBusy.ToString(), 
                cif4Multiplier);
            const int keyFrameInterval = 30;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.ImageOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBitrateOptimizedQuietSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Quiet), 
                DefaultRecordingQuality.BitrateOptimizedQuiet.ToString(), 
                interval: 1);
            // 255 is the longest key frame interval used by these presets. It is paired with IBBP
            // to favour a low bitrate.
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Static, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }
        private static void CreateBitrateOptimizedStandardSceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Standard), 
                DefaultRecordingQuality.BitrateOptimizedStandard.ToString(), 
                interval: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        private static void CreateBitrateOptimizedBusySceneV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_BitrateOptimized_Busy), 
                DefaultRecordingQuality.BitrateOptimizedBusy.ToString(), 
                interval: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Busy, RecordingQualityEnum.BitrateOptimized, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        /// <summary>
        /// The PTZ preset reuses the calculator's Medium scene and Balanced quality. It differs
        /// from BalancedStandard only in using IP with a 255-frame key frame interval.
        /// </summary>
        private static void CreatePtzOptimizedV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, PlatformEnum platform,
            int width, int height, int framerate, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_PtzOptimized), 
                DefaultRecordingQuality.PtzOptimized.ToString(), 
                interval: 1);
            const int keyFrameInterval = 255;
            const GopStructureEnum gopStructure = GopStructureEnum.IP;
            var calculator = new BitrateProfileCalculator(SceneProfilesEnum.Medium, RecordingQualityEnum.Balanced, SpecialCameraTypeEnum.Normal, StaticSceneTypeEnum.Normal,
                gopStructure, keyFrameInterval, framerate, width, height, VideoStandardEnum.H264, platform);
            var targetBitrate = ModifyTargetBitrate(encoderPlatform, platform, calculator);
            CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, targetBitrate, calculator.MaximumBitrateKbs, true, keyFrameInterval, gopStructure,
                calculator.BitrateReductionMode);
        }

        /// <summary>
        /// The cloud preset uses fixed bitrates and no calculator, so width, height, framerate and
        /// platform are not needed. Stream1 gets a target of 1000 with a maximum of 2000 and a key
        /// frame every 10 frames. Every other stream gets a target of 250 with a maximum of 500. In
        /// both cases the target is half the maximum, and the ModifyTargetBitrate cap is not
        /// applied.
        /// </summary>
        private static void CreateCloudOptimizedV90(EncoderPlatformEnum encoderPlatform, VcsCIFResolution resolution, EncoderStreamEnum stream, ObjectBroker broker, Func<string, string> generateName)
        {
            var paramProfile = new ProfileParam(generateName(Res.Quality_CloudOptimized), 
                DefaultRecordingQuality.CloudOptimized.ToString(), 
                interval: 8);
            if (stream == EncoderStreamEnum.Stream1)
            {
                const int keyFrameInterval = 10;
                const GopStructureEnum gopStructure = GopStructureEnum.IBBP;
                CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, 1000, 2000, true, keyFrameInterval, gopStructure, BitrateOptimizationEnum.LowBitrate);
            }
            else
            {
                const int keyFrameInterval = 255;
                const GopStructureEnum gopStructure = GopStructureEnum.IP;
                CreateAndAddProfile(broker, encoderPlatform, stream, paramProfile, resolution, 250, 500, true, keyFrameInterval, gopStructure, BitrateOptimizationEnum.LowBitrate);
            }
        }

        /// <summary>
        /// Modifies the target bit rate with respect to Encoder Platform and platform
        /// </summary>
        /// <param name="encoderPlatform">Encoder platform</param>
        /// <param name="platform">Platform enum</param>
        /// <param name="calculator">Calculator</param>
        /// <returns>targetBitrate.</returns>
        private static int ModifyTargetBitrate(EncoderPlatformEnum encoderPlatform, ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1 platform,
            ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.BitrateProfileCalculatorV11dot1 calculator)
        {
            int targetBitrate = calculator.TargetBitrateKbs;
            switch (encoderPlatform)
            {
                case EncoderPlatformEnum.Cpp3SDV2:
                case EncoderPlatformEnum.Cpp4SDV2:
                case EncoderPlatformEnum.Cpp5SDV2:
                    {
                        targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                    }

                    break;

                default:
                    {
                        if (platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.NotEvaluated ||
                            platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.Cpp4 ||
                            platform is ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1.Cpp5)
                        {
                            targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                        }
                    }

                    break;
            }

            return targetBitrate;
        }

        /// <summary>
        /// Modifies the target bit rate with respect to Encoder Platform and platform
        /// </summary>
        /// <param name="encoderPlatform">Encoder platform</param>
        /// <param name="platform">Platform enum</param>
        /// <param name="calculator">Calculator</param>
        /// <returns>targetBitrate.</returns>
        private static int ModifyTargetBitrate(EncoderPlatformEnum encoderPlatform, PlatformEnum platform, BitrateProfileCalculator calculator)
        {
            int targetBitrate = calculator.TargetBitrateKbs;
            switch (encoderPlatform)
            {
                case EncoderPlatformEnum.Cpp3SDV2:
                case EncoderPlatformEnum.Cpp4SDV2:
                case EncoderPlatformEnum.Cpp5SDV2:
                    {
                        targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                    }

                    break;

                default:
                    {
                        if (platform is PlatformEnum.NotEvaluated ||
                            platform is PlatformEnum.Cpp4 ||
                            platform is PlatformEnum.Cpp5)
                        {
                            targetBitrate = GetNewTargetBitRate(targetBitrate, calculator.MaximumBitrateKbs);
                        }
                    }

                    break;
            }

            return targetBitrate;
        }

        /// <summary>
        /// Gets the new target bit rate.
        /// </summary>
        /// <param name="targetbitrate">The target bitrate.</param>
        /// <param name="maximumbitrate">The maximum bitrate.</param>
        /// <returns>Returns the new target bit rate.</returns>
        private static int GetNewTargetBitRate(int targetbitrate, int maximumbitrate)
        {
            // Caps the target once it reaches a share of the maximum, computed as maximum * 9 /
            // DefaultSchedulesCount in integer arithmetic, so any remainder is dropped. The
            // replacement target is 89% of the maximum, also truncated. For example, with a
            // maximum of 2000 kbit/s the replacement is 2000 * 89 / 100 = 1780. A target below the
            // threshold is returned unchanged.
            if (targetbitrate >= ((maximumbitrate * 9) / RecordingSettingsPackage.DefaultSchedulesCount))
            {
                // Integer division truncates here, so a maximum of 1999 gives 1779, not 1779.11.
                // The multiply happens before the divide, so a maximum near int.MaxValue / 89
                // would overflow.
                targetbitrate = ((maximumbitrate * 89) / 100);
            }

            return targetbitrate;
        }

        /// <summary>
        /// Raises CIF and CIF2 to CIF4 (704x576) for the Cpp3SDV2, Cpp4SDV2 and Cpp5SDV2 encoder
        /// platforms. Other resolutions and platforms pass through unchanged. The ref arguments are
        /// overwritten in place, so the caller's resolution, width, height and framerate afterwards
        /// describe the adjusted stream. Returns the multiplier for the profile, which is 1 unless
        /// stated otherwise.
        /// </summary>
        private static int ModifyToCif4(ref VcsCIFResolution resolution, EncoderStreamEnum stream, EncoderPlatformEnum encoderPlatform, ref int width, ref int height, ref int framerate)
        {
            int cif4Multiplier = 1;

            if (encoderPlatform == EncoderPlatformEnum.Cpp3SDV2 || encoderPlatform == EncoderPlatformEnum.Cpp4SDV2)
            {
                if (resolution == VcsCIFResolution.CIF || resolution == VcsCIFResolution.CIF2)
                {
                    resolution = VcsCIFResolution.CIF4;
                    width = 704;
                    height = 576;
                }
            }
            else if (encoderPlatform == EncoderPlatformEnum.Cpp5SDV2)
            {
                if (resolution == VcsCIFResolution.CIF || resolution == VcsCIFResolution.CIF2)
                {
                    resolution = VcsCIFResolution.CIF4;
                    width = 704;
                    height = 576;
                }

                // Only Cpp5SDV2 halves the second stream's framerate and doubles the multiplier.
                // Integer division rounds odd rates down, for example 25 becomes 12 and 1 becomes
                // 0.
                if (stream == EncoderStreamEnum.Stream2)
                {
                    cif4Multiplier = 2;
                    framerate /= 2;
                }
            }

            return cif4Multiplier;
        }

        /// <summary>
        /// Bridges the PlatformEnum overload to the PlatformEnumV11dot1 overload by casting to it
        /// and back. The cast relies on both enums sharing the same underlying values, since any
        /// value without a match passes through as a plain number.
        /// </summary>
        private static bool PlatformResolutionStream(EncoderPlatformEnum encoderPlatform, ref PlatformEnum platformV11dot1,
    ref int width, ref int height, ref int framerate, ref VcsCIFResolution resolution)
        {
            var dummyPlatformEnumV11Dot1 = (ObjectRepository.Packages.RecordingSettings.BitrateV11dot1.PlatformEnumV11dot1)platformV11dot1;
            bool result = PlatformResolutionStream(encoderPlatform, ref dummyPlatformEnumV11Dot1, ref width, ref height, ref framerate, ref resolution);
            // Copies the platform the inner overload may have changed back to the caller's ref
            // argument. Without this write-back, that change would be lost.
            platformV11dot1 = (PlatformEnum)dummyPlatformEnumV11Dot1;
            return result;
        }

    #region VMS8.8StyleRecordingQuality

    /// <summary>
    /// Maps an encoder platform to its bitrate platform, capture size, frame rate and CIF
    /// resolution class. Returns false for any platform not listed, and then leaves every ref
    /// argument unchanged, so callers must check the result before using them.
    /// </summary>
    private static bool PlatformResolutionStream(
      EncoderPlatformEnum encoderPlatform,
      ref BitrateV11dot1.PlatformEnumV11dot1 platform,
      ref int width,
      ref int height,
      ref int framerate,
      ref VcsCIFResolution resolution)
    {
      // Several platforms share the same size and frame rate but differ in platform or resolution
      // class, so entries cannot be merged by size alone. Each case sets all five outputs.
      switch (encoderPlatform)
      {
        case EncoderPlatformEnum.Cpp4Sd640X480:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 640;
          height = 480;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Sd4CifDome:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 704;
          height = 480;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4Hd720P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Hd720P60:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4MpP12:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 2592;
          height = 1680;
          framerate = 12;
          break;
        case EncoderPlatformEnum.Cpp5Sd4Cif:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp5;
          width = 704;
          height = 480;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6UltraHd:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2992;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2704;
          height = 2032;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp73Hd1080P30:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73UltraHd:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73Mp5:
          resolution = VcsCIFResolution.Vga;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        // The generic Other entries map to the Cpp3 bitrate platform.
        case EncoderPlatformEnum.Other:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 720;
          height = 576;
          framerate = 30;
          break;
        case EncoderPlatformEnum.OtherHd:
          resolution = VcsCIFResolution.CIF4;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        // V2 entries of the Cpp3, Cpp4 and Cpp5 platforms all use the CIF2 class, while those of
        // Cpp6 and later use Sd432p.
        case EncoderPlatformEnum.Cpp3SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp3HD720p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp3HD720p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp3HD1080p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD720p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD720p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4HD1080p30V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp4HD1080p60V2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp4HD5MpV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp4;
          width = 2592;
          height = 1680;
          framerate = 12;
          break;
        case EncoderPlatformEnum.Cpp5SDV2:
          resolution = VcsCIFResolution.CIF2;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp5;
          width = 704;
          height = 288;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp6HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp6HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp6HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp6;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp7SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp7HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp7HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 2592;
          height = 1680;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp7HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7;
          width = 4000;
          height = 3000;
          framerate = 20;
          break;
        case EncoderPlatformEnum.Cpp73SDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp73HD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        // This entry uses a height of 1944, while Cpp73Mp5 uses 1680 at the same width. Changing
        // either one changes the size recorded for that platform only.
        case EncoderPlatformEnum.Cpp73HD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 2592;
          height = 1944;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73UHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp73HD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp7_3;
          width = 4000;
          height = 3000;
          framerate = 30;
          break;
        // Both the 13x and 14x encoder families map to the single Cpp13 bitrate platform.
        case EncoderPlatformEnum.Cpp13And14xSDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 768;
          height = 432;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD720p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1280;
          height = 720;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD720p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1280;
          height = 720;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD1080p30V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1920;
          height = 1080;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD1080p60V2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 1920;
          height = 1080;
          framerate = 60;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD5MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 2592;
          height = 1944;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xUHDV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 3840;
          height = 2160;
          framerate = 30;
          break;
        case EncoderPlatformEnum.Cpp13And14xHD12MPV2:
          resolution = VcsCIFResolution.Sd432p;
          platform = BitrateV11dot1.PlatformEnumV11dot1.Cpp13;
          width = 4000;
          height = 3000;
          framerate = 30;
          break;
        default:
          return false;
      }
      return true;
    }

    private static string CheckExistingProfilename(
      string displayname,
      string expectedDisplayname,
      HashSet<string> profilenames)
    {
      // Returns the name only when it equals the expected name and is already taken, and null in
      // every other case. A caller can use a non-null result to reuse that existing profile
      // instead of creating a new one.
      return !(displayname == expectedDisplayname && profilenames.Contains(displayname)) ? null : displayname;
    }

    /// <summary>
    /// Makes a name unique in profilenames by appending the first free number from 1 to 99 with no
    /// separator. For example, with "Balanced" and "Balanced1" taken, the result is "Balanced2".
    /// The set is only read, so the caller must add the returned name itself to keep later calls
    /// unique.
    /// </summary>
    private static string GenerateProfilename(string displayname, HashSet<string> profilenames)
    {
      if (profilenames.Contains(displayname))
      {
        // The loop starts at 1, so the bare name is never given a "0" suffix.
        for (int index = 1; index < 100; ++index)
        {
          if (!profilenames.Contains(displayname + index.ToString()))
          {
            displayname += index.ToString();
            break;
          }
        }
      }
      // Reached with a taken name only when every suffix from 1 to 99 is also in use. In that case
      // no name is returned and the call fails.
      if (profilenames.Contains(displayname))
        throw new InvalidOperationException(displayname + " already contained as profile");
      return displayname;
    }

    /// <summary>
    /// Links each stored recording quality to one shared proxy per display name, creating proxies
    /// as needed. Returns the proxies keyed by name, and an empty broker yields an empty
    /// dictionary.
    /// </summary>
    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies(
      ObjectBroker broker)
    {
      Dictionary<string, List<RecordingQualityDataObject>> qualitiesByName =
        new Dictionary<string, List<RecordingQualityDataObject>>();
      // Groups every stored quality by DisplayName. A null DisplayName makes TryGetValue throw
      // ArgumentNullException, and an empty name forms a group like any other.
      foreach (RecordingQualityDataObject recordingQualityDataObject in (IEnumerable) broker[
        typeof (RecordingQualityDataObject)])
      {
        List<RecordingQualityDataObject> recordingQualityDataObjectList;
        if (!qualitiesByName.TryGetValue(recordingQualityDataObject.DisplayName, out recordingQualityDataObjectList))
        {
          recordingQualityDataObjectList = new List<RecordingQualityDataObject>();
          qualitiesByName.Add(recordingQualityDataObject.DisplayName, recordingQualityDataObjectList);
        }

        recordingQualityDataObjectList.Add(recordingQualityDataObject);
      }

      Dictionary<string, RecordingQualityProxyDataObject> proxiesByName =
        new Dictionary<string, RecordingQualityProxyDataObject>();
      foreach (string displayName in qualitiesByName.Keys)
      {
        // Groups where every quality already has a proxy skip this branch and are only looked up.
        // Only groups with at least one unlinked quality can create or extend a proxy.
        if (qualitiesByName[displayName].Any<RecordingQualityDataObject>(a => a.QualityProxy == null))
        {
          // Reuses the first proxy found in the group so that unlinked qualities join their
          // already linked siblings instead of getting a second proxy with the same name.
          RecordingQualityProxyDataObject proxy = qualitiesByName[displayName]
            .Where<RecordingQualityDataObject>(a => a.QualityProxy != null)
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>(a => a.QualityProxy)
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          if (proxy == null)
          {
            // The proxy is added to the broker before its name and flags are set. It is fully
            // linked to every quality of the group before the next group is handled.
            proxy = new RecordingQualityProxyDataObject();
            broker.Add(proxy);
            proxy.DisplayName = displayName;
            // Only a newly created proxy gets its default flags. Proxies found already linked keep
            // whatever flags they carry.
            if (proxy.DisplayName == Res.Quality_BitRateOptimized)
              proxy.IsDefaultStream1 = true;
            if (proxy.DisplayName == Res.Quality_ImageOptimized)
            {
              proxy.IsDefault = true;
              proxy.IsDefaultStream2 = true;
            }
            foreach (RecordingQualityDataObject recordingQualityDataObject in qualitiesByName[displayName])
            {
              proxy.Qualities.Add(recordingQualityDataObject);
              recordingQualityDataObject.QualityProxy = proxy;
            }
          }
          else
          {
            foreach (RecordingQualityDataObject recordingQualityDataObject in qualitiesByName[displayName])
            {
              if (recordingQualityDataObject.QualityProxy == null)
              {
                proxy.Qualities.Add(recordingQualityDataObject);
                recordingQualityDataObject.QualityProxy = proxy;
              }
              else if (!object.Equals(recordingQualityDataObject.QualityProxy, proxy))
                throw new InvalidOperationException("inconsistent recording quality settings");
            }
          }
          proxiesByName.Add(proxy.DisplayName, proxy);
        }
        else
        {
          // Every quality in this group has a proxy, so the result is never null here. Only the
          // first proxy is taken, and the others in the group are not compared with it.
          RecordingQualityProxyDataObject proxy = qualitiesByName[displayName]
            .Where<RecordingQualityDataObject>(a => a.QualityProxy != null)
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>(a => a.QualityProxy)
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          // Keyed by the proxy's own DisplayName rather than the group key. If two groups resolve
          // to proxies with the same name, Dictionary.Add throws ArgumentException.
          proxiesByName.Add(proxy.DisplayName, proxy);
        }
      }
      return proxiesByName;
    }

    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies2(
      ObjectBroker broker)
    {
      // This overload makes Balanced, not ImageOptimized, the stream 2 and overall default, so it
      // differs from CreateRecordingQualityProxies in which new proxy is flagged.
      return RecordingSettingsPackage.CreateRecordingQualityProxies2(broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced);
    }

    /// <summary>
    /// Same grouping and linking as CreateRecordingQualityProxies, but the stream defaults are
    /// chosen by the caller. Names are compared with ordinal string equality, so a name that
    /// matches neither leaves every new proxy unflagged.
    /// </summary>
    internal static Dictionary<string, RecordingQualityProxyDataObject> CreateRecordingQualityProxies2(
      ObjectBroker broker,
      string stream1DefaultQualityDisplayName,
      string stream2DefaultQualityDisplayName)
    {
      Logger.InfoFormat("CreateRecordingQualityProxies2: stream1DefaultQualityDisplayName: {0} / stream2DefaultQualityDisplayName: {1}", stream1DefaultQualityDisplayName, stream2DefaultQualityDisplayName);
      Dictionary<string, List<RecordingQualityDataObject>> qualitiesByName =
        new Dictionary<string, List<RecordingQualityDataObject>>();
      foreach (RecordingQualityDataObject recordingQualityDataObject in (IEnumerable) broker[
        typeof (RecordingQualityDataObject)])
      {
        List<RecordingQualityDataObject> recordingQualityDataObjectList;
        if (!qualitiesByName.TryGetValue(recordingQualityDataObject.DisplayName, out recordingQualityDataObjectList))
        {
          recordingQualityDataObjectList = new List<RecordingQualityDataObject>();
          qualitiesByName.Add(recordingQualityDataObject.DisplayName, recordingQualityDataObjectList);
        }

        recordingQualityDataObjectList.Add(recordingQualityDataObject);
      }

      Dictionary<string, RecordingQualityProxyDataObject> proxiesByName =
        new Dictionary<string, RecordingQualityProxyDataObject>();
      foreach (string displayName in qualitiesByName.Keys)
      {
        if (qualitiesByName[displayName].Any<RecordingQualityDataObject>(a => a.QualityProxy == null))
        {
          RecordingQualityProxyDataObject proxy = qualitiesByName[displayName]
            .Where<RecordingQualityDataObject>(a => a.QualityProxy != null)
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>(a => a.QualityProxy)
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          if (proxy == null)
          {
            proxy = new RecordingQualityProxyDataObject();
            broker.Add(proxy);
            proxy.DisplayName = displayName;
            // If both parameters name the same profile, that one proxy becomes default for stream
            // 1, stream 2 and overall.
            if (proxy.DisplayName == stream1DefaultQualityDisplayName)
              proxy.IsDefaultStream1 = true;
            // IsDefault always follows the stream 2 choice, so the overall default is the profile
            // named in stream2DefaultQualityDisplayName.
            if (proxy.DisplayName == stream2DefaultQualityDisplayName)
            {
              proxy.IsDefault = true;
              proxy.IsDefaultStream2 = true;
            }
            foreach (RecordingQualityDataObject recordingQualityDataObject in qualitiesByName[displayName])
            {
              proxy.Qualities.Add(recordingQualityDataObject);
              recordingQualityDataObject.QualityProxy = proxy;
            }
          }
          else
          {
            foreach (RecordingQualityDataObject recordingQualityDataObject in qualitiesByName[displayName])
            {
              if (recordingQualityDataObject.QualityProxy == null)
              {
                proxy.Qualities.Add(recordingQualityDataObject);
                recordingQualityDataObject.QualityProxy = proxy;
              }
              else if (!object.Equals(recordingQualityDataObject.QualityProxy, proxy))
                throw new InvalidOperationException("inconsistent recording quality settings");
            }
          }
          // Duplicate proxy names across groups throw ArgumentException here, as in the first
          // overload.
          proxiesByName.Add(proxy.DisplayName, proxy);
        }
        else
        {
          RecordingQualityProxyDataObject proxy = qualitiesByName[displayName]
            .Where<RecordingQualityDataObject>(a => a.QualityProxy != null)
            .Select<RecordingQualityDataObject, RecordingQualityProxyDataObject>(a => a.QualityProxy)
            .FirstOrDefault<RecordingQualityProxyDataObject>();
          proxiesByName.Add(proxy.DisplayName, proxy);
        }
      }
      return proxiesByName;
    }

    /// <summary>
    /// Adds the standard Cpp73 profiles for the base platform and then for the Ips2, Ips4 and Ips8
    /// variants. Within each variant, image-optimized comes first, then balanced, then
    /// bitrate-optimized, and this order decides the order in which the profiles are added to the
    /// broker.
    /// </summary>
    internal static void AddDefaultGroupQualitiesCpp73(IObjectBroker broker)
    {
      AddImageOptimizedGroupsCpp73(broker);
      AddBalancedGroupsCpp73(broker);
      AddBitrateOptimizedGroupsCpp73(broker);

      AddImageOptimizedGroupsCpp73Ips2(broker);
      AddBalancedGroupsCpp73Ips2(broker);
      AddBitrateOptimizedGroupsCpp73Ips2(broker);

      AddImageOptimizedGroupsCpp73Ips4(broker);
      AddBalancedGroupsCpp73Ips4(broker);
      AddBitrateOptimizedGroupsCpp73Ips4(broker);

      AddImageOptimizedGroupsCpp73Ips8(broker);
      AddBalancedGroupsCpp73Ips8(broker);
      AddBitrateOptimizedGroupsCpp73Ips8(broker);
    }

    /// <summary>
    /// Adds the image-optimized profile for the three Cpp73 platforms. All three share one
    /// ProfileParam, so they are grouped under the same display name.
    /// </summary>
    private static void AddImageOptimizedGroupsCpp73(IObjectBroker broker)
    {
      var profileParams = new ProfileParam(Res.Quality_ImageOptimized, DefaultRecordingQuality.ImageOptimized.ToString(), 1);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParams, VcsCIFResolution.Sd432p,
              8000, 12000, 2700, 4400, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParams, VcsCIFResolution.Sd432p,
              28000, 32000, 2700, 4400, true, 30);
      // The 5 MP platform is added with the Vga class, matching its entry in
      // PlatformResolutionStream, while the HD and Ultra HD platforms use Sd432p.
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParams, VcsCIFResolution.Vga,
              12000, 24000, 6000, 9000, true, 30);
    }

    /// <summary>
    /// Adds the balanced profile for the same three Cpp73 platforms with a shared ProfileParam and
    /// the same resolution class per platform as the image-optimized set.
    /// </summary>
    private static void AddBalancedGroupsCpp73(IObjectBroker broker)
    {
      var profileParams = new ProfileParam(Res.Quality_Balanced, DefaultRecordingQuality.Balanced.ToString(), 1);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParams, VcsCIFResolution.Sd432p,
              3300, 6600, 950, 1900, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParams, VcsCIFResolution.Sd432p,
              12000, 24000, 700, 1400, true, 30);
      CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParams, VcsCIFResolution.Vga,
              8000, 16000, 2500, 5000, true, 30);
    }
    #endregion VMS8.8StyleRecordingQuality

        #region Cpp7/3 profiles default groups
        #region BitrateOptimized for all streams of Cpp7/3

        /// <summary>
        /// Cpp7/3 bitrate-optimized group at one image per second, using the ProfileParam count of
        /// 1. Each call passes two pairs of numbers, and in every pair the second value is double
        /// the first, e.g. 1700/3400 and 700/1400 for Hd1080P30.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73(IObjectBroker broker)
        {
            // The third argument is the images-per-second count. The IPS=2, 4 and 8 variants below
            // pass 2, 4 and 8 here.
            var profileParam = new ProfileParam(Res.Quality_BitRateOptimized, DefaultRecordingQuality.BitrateOptimized.ToString(), 1);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 1700, 3400, 700, 1400, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, profileParam, VcsCIFResolution.Sd432p, 6000, 12000, 500, 1000, true, 30);
            // Mp5 uses Vga, while the other two platforms use Sd432p.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, profileParam, VcsCIFResolution.Vga, 4000, 8000, 1200, 2400, true, 30);
        }

        #endregion

        #region ImageOptimized2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Image-optimized group at IPS=2. The first number of each pair is the higher one, as in
        /// 6370/9554 or 22294/25479, rather than the strict 1:2 ratio of the bitrate-optimized
        /// groups.
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 6370, 9554, 2150, 3503, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 22294, 25479, 2150, 3503, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 9554, 19109, 4777, 7166, true, 30);
        }

        #endregion

        #region Balanced2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Balanced group at IPS=2. Every pair is roughly 1:2, e.g. 2627/5255, and each value lies
        /// between the image-optimized and bitrate-optimized values for the same platform.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 2627, 5255, 756, 1513, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 9554, 19109, 557, 1115, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 6370, 12739, 1991, 3981, true, 30);
        }

        #endregion

        #region BitrateOptimized2 for all streams of Cpp7/3 with IPS=2

        /// <summary>
        /// Bitrate-optimized group at IPS=2. This holds the lowest values of the three IPS=2
        /// groups, e.g. 1354/2707 for Hd1080P30 against 6370/9554 for image-optimized.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips2(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_2, DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1354, 2707, 557, 1115, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 4777, 9554, 398, 796, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 3185, 6370, 955, 1911, true, 30);
        }

        #endregion

        #region ImageOptimized4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Image-optimized group at IPS=4. The values are lower than at IPS=2 for Hd1080P30 (3773
        /// against 6370).
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 3773, 5660, 1274, 2075, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 16587, 18957, 1600, 2607, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 7109, 14218, 3554, 5332, true, 30);
        }

        #endregion

        #region Balanced4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Balanced group at IPS=4. Its pairs keep the roughly 1:2 ratio, e.g. 1557/3113.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1557, 3113, 448, 896, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 7109, 14218, 415, 829, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 4739, 9479, 1481, 2962, true, 30);
        }

        #endregion

        #region BitrateOptimized4 for all streams of Cpp7/3 with IPS=4

        /// <summary>
        /// Bitrate-optimized group at IPS=4. For Hd1080P30 this gives 802/1604, lower than the
        /// 1354/2707 used at IPS=2.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips4(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 802, 1604, 330, 660, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 3554, 7109, 296, 592, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 2370, 4739, 711, 1422, true, 30);
        }

        #endregion

        #region ImageOptimized8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Image-optimized group at IPS=8. The UltraHd values (10881/12436) stay well above the
        /// other platforms, while Hd1080P30 drops to 1466/2200.
        /// </summary>
        private static void AddImageOptimizedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 1466, 2200, 495, 807, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 10881, 12436, 1049, 1710, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 4663, 9327, 2332, 3498, true, 30);
        }

        #endregion

        #region Balanced8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Balanced group at IPS=8. Hd1080P30 falls to 605/1210.
        /// </summary>
        private static void AddBalancedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 605, 1210, 174, 348, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 4663, 9327, 272, 544, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 3109, 6218, 972, 1943, true, 30);
        }

        #endregion

        #region BitrateOptimized8 for all streams of Cpp7/3 with IPS=8

        /// <summary>
        /// Bitrate-optimized group at IPS=8. This holds the smallest Cpp7/3 values, e.g. 312/623
        /// for Hd1080P30.
        /// </summary>
        private static void AddBitrateOptimizedGroupsCpp73Ips8(IObjectBroker broker)
        {
            var collectionOfProfiles = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Hd1080P30, collectionOfProfiles, VcsCIFResolution.Sd432p, 312, 623, 128, 257, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73UltraHd, collectionOfProfiles, VcsCIFResolution.Sd432p, 2332, 4663, 194, 389, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp73Mp5, collectionOfProfiles, VcsCIFResolution.Vga, 1554, 3109, 466, 933, true, 30);
        }

        #endregion

        #endregion
		
        #region Default quality settings (old)

		/// <summary>
		/// Creates the three older single-stream presets, named Excellent, Good and Normal. Each
		/// step down halves Bitrate and MaxBitrate and doubles EncodingInterval, so Excellent is
		/// 2048/4096 at interval 1 and Normal is 512/1024 at interval 4.
		/// </summary>
		internal static void AddDefaultQualitiesGoodNormalExcellent(ObjectBroker broker)
		{
			// A single variable is reused for every preset. Each block must start with a new
			// object, or broker.Add would receive the same instance again with changed values.
			RecordingQualityPredefinedDataObject q;

			// Add "Excellent" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Excellent;
			q.InternalName = DefaultRecordingQuality.Excellent.ToString();
			// CIF drops by one per step: Excellent 3, Good 2, Normal 1.
			q.CIF = 3;
			q.Bitrate = 2048;
			q.MaxBitrate = 4096;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 1;
			broker.Add(q);

			// Add "Good" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Good;
			q.InternalName = DefaultRecordingQuality.Good.ToString();
			q.CIF = 2;
			q.Bitrate = 1024;
			q.MaxBitrate = 2048;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 2;
			// Of the three presets, only Good sets IsDefault. Moving the default to another preset
			// means clearing it here, or two presets will carry the flag.
			q.IsDefault = true;
			broker.Add(q);

			// Add "Normal" quality setting
			q = new RecordingQualityPredefinedDataObject();
			q.DisplayName = Res.Quality_Normal;
			q.InternalName = DefaultRecordingQuality.Normal.ToString();
			q.CIF = 1;
			q.Bitrate = 512;
			q.MaxBitrate = 1024;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = true;
			q.EncodingInterval = 4;
			broker.Add(q);          
		}

		#endregion

		#region Default quality settings (new for streams)

        #region Cpp4/5/6, v2.8

        /// <summary>
        /// Adds the three v2.8 groups in a fixed order: image optimized, balanced, then bitrate
        /// optimized.
        /// </summary>
        private static void AddDefaultGroupQualitiesV28(ObjectBroker broker)
        {
            // Cpp4/5/6, Version 2.8

            // Image optimized
            AddImageOptimizedGroupsV28(broker);

            // Balanced
            AddBalancedGroupsV28(broker);

			// Bitrate optimized
            AddBitrateOptimizedGroupsV28(broker);
        }

        /// <summary>
        /// Adds the default groups through the unversioned group methods, in the same three-group
        /// order as the versioned entry points.
        /// </summary>
        internal static void AddDefaultGroupQualities(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroups(broker);

			// Balanced
			AddBalancedGroups(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroups(broker);
		}

        #endregion

        #region Cpp4/5/6, v3.7, IPS=2

        /// <summary>
        /// Version-specific entry point for v3.7 at IPS=2. AddDefaultGroupQualitiesIps2 below calls
        /// the unversioned methods instead.
        /// </summary>
        private static void AddDefaultGroupQualitiesIps2V37(ObjectBroker broker)
        {
            // Cpp4/5/6, Version 3.7, IPS=2
            // Image optimized
            AddImageOptimizedGroupsIps2V37(broker);

            // Balanced
            AddBalancedGroupsIps2V37(broker);

            // Bitrate optimized
            AddBitrateOptimizedGroupsIps2V37(broker);
        }

        /// <summary>
        /// Internal entry point for IPS=2. It uses the unversioned group methods rather than the
        /// V37 ones.
        /// </summary>
        internal static void AddDefaultGroupQualitiesIps2(ObjectBroker broker)
        {
            // Use the latest default encoder version

            // Image OPTIMIZED
            AddImageOptimizedGroupsIps2(broker);

            // Balanced
            AddBalancedGroupsIps2(broker);

            // Bitrate OPTIMIZED
            AddBitrateOptimizedGroupsIps2(broker);
        }

        #endregion

		#region Cpp4/5/6, v3.7, IPS=4

		/// <summary>
		/// Version-specific entry point for v3.7 at IPS=4.
		/// </summary>
		private static void AddDefaultGroupQualitiesIps4V37(ObjectBroker broker)
		{
			// Cpp4/5/6, Version 3.7, IPS=4
            // Image optimized
			AddImageOptimizedGroupsIps4V37(broker);

			// Balanced
			AddBalancedGroupsIps4V37(broker);

			// Bitrate optimized
			AddBitrateOptimizedGroupsIps4V37(broker);
		}

		/// <summary>
		/// Internal entry point for IPS=4, using the unversioned group methods.
		/// </summary>
		internal static void AddDefaultGroupQualitiesIps4(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroupsIps4(broker);

			// Balanced
			AddBalancedGroupsIps4(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroupsIps4(broker);
		}

		#endregion

		#region Cpp4/5/6, v3.7, IPS=8

		/// <summary>
		/// Version-specific entry point for v3.7 at IPS=8.
		/// </summary>
		private static void AddDefaultGroupQualitiesIps8V37(ObjectBroker broker)
		{
			// Cpp4/5/6, Version 3.7, IPS=8
            // Image optimized
			AddImageOptimizedGroupsIps8V37(broker);

			// Balanced
			AddBalancedGroupsIps8V37(broker);

			// Bitrate optimized
			AddBitrateOptimizedGroupsIps8V37(broker);
		}

		/// <summary>
		/// Internal entry point for IPS=8, using the unversioned group methods.
		/// </summary>
		internal static void AddDefaultGroupQualitiesIps8(ObjectBroker broker)
		{
			// Use the latest default encoder version

			// Image OPTIMIZED
			AddImageOptimizedGroupsIps8(broker);

			// Balanced
			AddBalancedGroupsIps8(broker);

			// Bitrate OPTIMIZED
			AddBitrateOptimizedGroupsIps8(broker);
		}

		#endregion

        #region Other HD

        /// <summary>
        /// Adds the two OtherHd stream settings to an existing proxy. Both streams copy the proxy's
        /// DisplayName, so the proxy's name must be set before this is called.
        /// </summary>
        private void AddOtherHdToProxy(RecordingQualityProxyDataObject proxyDo)
        {
            // Stream1
            RecordingQualityDataObject qualityDo = new RecordingQualityDataObject();
            qualityDo.Platform = EncoderPlatformEnum.OtherHd;
            qualityDo.Stream = EncoderStreamEnum.Stream1;
            qualityDo.DisplayName = proxyDo.DisplayName;
            qualityDo.CIF = 3;
            // These numbers match the OtherHd ImageOptimized preset in AddImageOptimizedGroupsV28:
            // Stream1 5000/10000 and Stream2 2000/4000. Change both places together to keep them
            // the same.
            qualityDo.Bitrate = 5000;
            qualityDo.MaxBitrate = 10000;
            qualityDo.UseManualFrameQualitySettings = false;
            // Unlike the older presets above, this does not switch on manual I-frame distance.
            qualityDo.UseManualIFrameDistanceSettings = false;
            qualityDo.EncodingInterval = 1;
            // The link is set in both directions: the quality goes into proxyDo.Qualities and also
            // points back through QualityProxy. Setting only one side leaves the two objects out
            // of step.
            proxyDo.Qualities.Add(qualityDo);
            qualityDo.QualityProxy = proxyDo;
			// Stream2
			qualityDo = new RecordingQualityDataObject();
            qualityDo.Platform = EncoderPlatformEnum.OtherHd;
            qualityDo.Stream = EncoderStreamEnum.Stream2;
            qualityDo.DisplayName = proxyDo.DisplayName;
            qualityDo.CIF = 3;
            qualityDo.Bitrate = 2000;
            qualityDo.MaxBitrate = 4000;
            qualityDo.UseManualFrameQualitySettings = false;
            qualityDo.UseManualIFrameDistanceSettings = false;
            qualityDo.EncodingInterval = 1;
            proxyDo.Qualities.Add(qualityDo);
            qualityDo.QualityProxy = proxyDo;
        }
        #endregion

        #region Image Optimized

		/// <summary>
		/// Adds the ImageOptimized preset per platform and stream. Every entry shares the same
		/// DisplayName and InternalName and differs only in Platform, Stream, CIF and bitrates.
		/// This method also adds the Cpp6 v3.7 entries near its end.
		/// </summary>
		private static void AddImageOptimizedGroupsV28(IObjectBroker broker)
        {
            #region Cpp4 V2.8

            RecordingQualityPredefinedDataObject q;

			// Stream1
			q = new RecordingQualityPredefinedDataObject();
			// Both Cpp4Sd640X480 streams get the same values, 2500/4000 at CIF 11.
			q.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2500;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2500;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 4000;
			q.MaxBitrate = 6000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 4000;
			q.MaxBitrate = 6000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// For the HD platforms, Stream2 carries a lower bitrate than Stream1. For Cpp4Hd720P30
			// that is 2700/4400 against 6000/9000.
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            // CIF here takes the value of DefaultSchedulesCount, not a literal. Changing that
            // constant changes these presets as well.
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 7500;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 3300;
			q.MaxBitrate = 5000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 3300;
			q.MaxBitrate = 5000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// Cpp4MpP12 is the only Cpp4 platform where Stream2 falls to 2000/4000 while Stream1
			// stays at 9000/12000.
			q.Platform = EncoderPlatformEnum.Cpp4MpP12;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 9000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp4MpP12;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 2000;
			q.MaxBitrate = 4000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion

			#region Cpp5 V2.8

			q = new RecordingQualityPredefinedDataObject();
			// For Cpp5Sd4Cif, Bitrate equals MaxBitrate on both streams (2000 and 700), so there
			// is no headroom above the target.
			q.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 2000;
			q.MaxBitrate = 2000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3; // select appropriate resolutions
			q.Bitrate = 700;
			q.MaxBitrate = 700;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion

			#region Cpp6 V2.8

			q = new RecordingQualityPredefinedDataObject();
			// Cpp6UltraHd Stream1 has the highest v2.8 values, 28000/32000. Stream2 uses the same
			// 2700/4400 as other HD second streams.
			q.Platform = EncoderPlatformEnum.Cpp6UltraHd;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 28000;
			q.MaxBitrate = 32000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6UltraHd;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
        
			// Rest platform for all streams
            q = new RecordingQualityPredefinedDataObject();
            // Other is the fallback platform, and both of its streams get the same settings (CIF
            // 3, 1000/2000).
            q.Platform = EncoderPlatformEnum.Other;
            q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 1000;
            q.MaxBitrate = 2000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Other;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 3;
			q.Bitrate = 1000;
			q.MaxBitrate = 2000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			// MAIN HD STREAMS (Stream1 and Stream2)
			q = new RecordingQualityPredefinedDataObject();
			// The OtherHd values must stay the same as those set in AddOtherHdToProxy.
			q.Platform = EncoderPlatformEnum.OtherHd;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 5000;
            q.MaxBitrate = 10000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);

            q = new RecordingQualityPredefinedDataObject();
            q.Platform = EncoderPlatformEnum.OtherHd;
            q.Stream = EncoderStreamEnum.Stream2;
            q.DisplayName = Res.Quality_ImageOptimized;
            q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = 3;
            q.Bitrate = 2000;
            q.MaxBitrate = 4000;
            q.UseManualFrameQualitySettings = false;
            q.UseManualIFrameDistanceSettings = false;
            q.EncodingInterval = 1;
            broker.Add(q);
            #endregion

            #region Cpp6 V3.7
            // The Cpp6 v3.7 entries are added in the same call as the v2.8 ones, so running this
            // method also creates them.
            q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 2700;
			q.MaxBitrate = 4400;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// Cpp6Mp12Ration4To3 uses CIF 11 with 28000/32000 on Stream1 and 6000/9000 on Stream2.
			q.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 28000;
			q.MaxBitrate = 32000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// For Cpp6Mp5Ratio16To9, CIF comes from DefaultSchedulesCount, while the 4:3 variant
			// below uses the literal 11.
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 12000;
			q.MaxBitrate = 15000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            q.CIF = DefaultSchedulesCount; // select appropriate resolutions
			q.Bitrate = 8000;
			q.MaxBitrate = 12000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			// The 4:3 Mp5 platform has a higher Stream1 rate (13200/16500) than the 16:9 one
			// (12000/15000).
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
			q.Stream = EncoderStreamEnum.Stream1;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 13200;
			q.MaxBitrate = 16500;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);

			q = new RecordingQualityPredefinedDataObject();
			q.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
			q.Stream = EncoderStreamEnum.Stream2;
			q.DisplayName = Res.Quality_ImageOptimized;
			q.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
			q.CIF = 11; // select appropriate resolutions
			q.Bitrate = 6000;
			q.MaxBitrate = 9000;
			q.UseManualFrameQualitySettings = false;
			q.UseManualIFrameDistanceSettings = false;
			q.EncodingInterval = 1;
			broker.Add(q);
			#endregion
		}
		#endregion

		#endregion

        /// <summary>
        /// Adds one "image optimized" recording quality preset for each pair of encoder platform
        /// and stream, 12 platforms times Stream1 and Stream2, so 24 objects in all. Every preset
        /// gets the same DisplayName and InternalName, so within this group only Platform and
        /// Stream tell two presets apart. A platform added to EncoderPlatformEnum gets no image
        /// optimized preset until a pair of blocks is added here. The method checks nothing before
        /// it adds, and it does not look for presets that are already in the broker. If it runs
        /// twice against the same store, each platform and stream pair is added a second time. All
        /// presets share the same pattern: frame quality is automatic, I-frame distance is manual,
        /// and the encoding interval is 1. Only CIF, Bitrate, MaxBitrate and IFrameDistance change
        /// from platform to platform.
        /// </summary>
        internal static void AddImageOptimizedGroups(IObjectBroker broker)
        {
            var imageOptStream1CPP4SD640X480 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4SD640X480.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            imageOptStream1CPP4SD640X480.Stream = EncoderStreamEnum.Stream1;
            // DisplayName is read from the resource, so it follows the language the resources
            // resolve to when this method runs. InternalName is the value that stays the same
            // across languages.
            imageOptStream1CPP4SD640X480.DisplayName = Res.Quality_ImageOptimized;
            // InternalName comes from the enum member's name through ToString, not from a
            // resource, so it stays the same in every UI language. Renaming the ImageOptimized
            // member of DefaultRecordingQuality would change this stored value for all 24 presets.
            // Any lookup that matches on the old string would then stop finding them.
            imageOptStream1CPP4SD640X480.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            // CIF is copied unchanged from platform to platform in groups: 11 for both
            // Cpp4Sd640X480 streams, 3 for the SD dome, 10 for the HD platforms. Both streams of a
            // platform always carry the same CIF, and a change here should be made to the Stream2
            // block as well.
            imageOptStream1CPP4SD640X480.CIF = 11;
            imageOptStream1CPP4SD640X480.Bitrate = 2500;
            // MaxBitrate is kept at or above Bitrate in every preset of this method. Here the
            // ceiling is 4000 against 2500, which leaves 1500 of headroom.
            imageOptStream1CPP4SD640X480.MaxBitrate = 4000;
            // Frame quality is left automatic while the I-frame distance is manual. The
            // IFrameDistance value below only counts because UseManualIFrameDistanceSettings is
            // true.
            imageOptStream1CPP4SD640X480.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4SD640X480.UseManualIFrameDistanceSettings = true;
            // The SD platforms and Other use an I-frame distance of 10, and the HD and megapixel
            // platforms use 30. Changing this value for one stream and not its pair would split a
            // pattern that every platform here keeps.
            imageOptStream1CPP4SD640X480.IFrameDistance = 10;
            // EncodingInterval is 1 in every preset of this group.
            imageOptStream1CPP4SD640X480.EncodingInterval = 1;
            // The object is handed to the broker right after its last property is set. No property
            // is changed after Add.
            broker.Add(imageOptStream1CPP4SD640X480);

            // Stream2 of Cpp4Sd640X480 matches Stream1 in every value. This platform gives its
            // second stream no lower bitrate.
            var imageOptStream2CPP4SD640X480 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4SD640X480.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            imageOptStream2CPP4SD640X480.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4SD640X480.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4SD640X480.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4SD640X480.CIF = 11;
            imageOptStream2CPP4SD640X480.Bitrate = 2500;
            imageOptStream2CPP4SD640X480.MaxBitrate = 4000;
            imageOptStream2CPP4SD640X480.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4SD640X480.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4SD640X480.IFrameDistance = 10;
            imageOptStream2CPP4SD640X480.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4SD640X480);

            // The Cpp4Sd4CifDome presets use CIF 3, not the 11 used by Cpp4Sd640X480. Both streams
            // share a bitrate of 4000, capped at 6000.
            var imageOptStream1CppSd4CifDome = new RecordingQualityPredefinedDataObject();
            imageOptStream1CppSd4CifDome.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            imageOptStream1CppSd4CifDome.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CppSd4CifDome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CppSd4CifDome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CppSd4CifDome.CIF = 3;
            imageOptStream1CppSd4CifDome.Bitrate = 4000;
            imageOptStream1CppSd4CifDome.MaxBitrate = 6000;
            imageOptStream1CppSd4CifDome.UseManualFrameQualitySettings = false;
            imageOptStream1CppSd4CifDome.UseManualIFrameDistanceSettings = true;
            imageOptStream1CppSd4CifDome.IFrameDistance = 10;
            imageOptStream1CppSd4CifDome.EncodingInterval = 1;
            broker.Add(imageOptStream1CppSd4CifDome);

            var imageOptStream2CppSd4CifDome = new RecordingQualityPredefinedDataObject();
            imageOptStream2CppSd4CifDome.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            imageOptStream2CppSd4CifDome.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CppSd4CifDome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CppSd4CifDome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CppSd4CifDome.CIF = 3;
            imageOptStream2CppSd4CifDome.Bitrate = 4000;
            imageOptStream2CppSd4CifDome.MaxBitrate = 6000;
            imageOptStream2CppSd4CifDome.UseManualFrameQualitySettings = false;
            imageOptStream2CppSd4CifDome.UseManualIFrameDistanceSettings = true;
            imageOptStream2CppSd4CifDome.IFrameDistance = 10;
            imageOptStream2CppSd4CifDome.EncodingInterval = 1;
            broker.Add(imageOptStream2CppSd4CifDome);

            var imageOptStream1CPP4HD720P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD720P30.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            imageOptStream1CPP4HD720P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD720P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD720P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD720P30.CIF = 10;
            imageOptStream1CPP4HD720P30.Bitrate = 6000;
            imageOptStream1CPP4HD720P30.MaxBitrate = 9000;
            imageOptStream1CPP4HD720P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD720P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD720P30.IFrameDistance = 30;
            imageOptStream1CPP4HD720P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD720P30);

            // For the HD platforms, Stream2 runs at a much lower bitrate than Stream1. For
            // Cpp4Hd720P30 that is 2700 against 6000, and the ceiling is 4400 against 9000.
            var imageOptStream2CPP4HD720P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD720P30.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            imageOptStream2CPP4HD720P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD720P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD720P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD720P30.CIF = 10;
            imageOptStream2CPP4HD720P30.Bitrate = 2700;
            imageOptStream2CPP4HD720P30.MaxBitrate = 4400;
            imageOptStream2CPP4HD720P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD720P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD720P30.IFrameDistance = 30;
            imageOptStream2CPP4HD720P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD720P30);

            // Cpp4Hd720P60 gets a higher Stream1 bitrate than the 30 frame variant, 7500 against
            // 6000. Its ceiling is 12000.
            var imageOptStream1CPP4HD720P60 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD720P60.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            imageOptStream1CPP4HD720P60.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD720P60.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD720P60.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD720P60.CIF = 10;
            imageOptStream1CPP4HD720P60.Bitrate = 7500;
            imageOptStream1CPP4HD720P60.MaxBitrate = 12000;
            imageOptStream1CPP4HD720P60.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD720P60.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD720P60.IFrameDistance = 30;
            imageOptStream1CPP4HD720P60.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD720P60);

            // The Stream2 values 3300 and 5000 are also used by the Cpp4Hd1080P30Dome Stream2
            // preset.
            var imageOptStream2CPP4HD720P60 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD720P60.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            imageOptStream2CPP4HD720P60.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD720P60.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD720P60.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD720P60.CIF = 10;
            imageOptStream2CPP4HD720P60.Bitrate = 3300;
            imageOptStream2CPP4HD720P60.MaxBitrate = 5000;
            imageOptStream2CPP4HD720P60.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD720P60.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD720P60.IFrameDistance = 30;
            imageOptStream2CPP4HD720P60.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD720P60);

            // Cpp4Hd1080P30 Stream1 has the same numbers as Cpp4Hd1080P30Dome and Cpp6Hd1080P30
            // Stream1: 8000, capped at 12000.
            var imageOptStream1CPP4HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4HD1080P30.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            imageOptStream1CPP4HD1080P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4HD1080P30.CIF = 10;
            imageOptStream1CPP4HD1080P30.Bitrate = 8000;
            imageOptStream1CPP4HD1080P30.MaxBitrate = 12000;
            imageOptStream1CPP4HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4HD1080P30.IFrameDistance = 30;
            imageOptStream1CPP4HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4HD1080P30);

            // The Stream2 values 2700 and 4400 here are the same as Cpp4Hd720P30, Cpp6UltraHd and
            // Cpp6Hd1080P30 Stream2.
            var imageOptStream2CPP4HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4HD1080P30.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            imageOptStream2CPP4HD1080P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4HD1080P30.CIF = 10;
            imageOptStream2CPP4HD1080P30.Bitrate = 2700;
            imageOptStream2CPP4HD1080P30.MaxBitrate = 4400;
            imageOptStream2CPP4HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4HD1080P30.IFrameDistance = 30;
            imageOptStream2CPP4HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4HD1080P30);

            // The dome variant has its own platform value, so it gets its own pair of presets. It
            // does not share the Cpp4Hd1080P30 pair.
            var imageOptStream1Dome = new RecordingQualityPredefinedDataObject();
            imageOptStream1Dome.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            imageOptStream1Dome.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1Dome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1Dome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1Dome.CIF = 10;
            imageOptStream1Dome.Bitrate = 8000;
            imageOptStream1Dome.MaxBitrate = 12000;
            imageOptStream1Dome.UseManualFrameQualitySettings = false;
            imageOptStream1Dome.UseManualIFrameDistanceSettings = true;
            imageOptStream1Dome.IFrameDistance = 30;
            imageOptStream1Dome.EncodingInterval = 1;
            broker.Add(imageOptStream1Dome);

            // The dome's Stream2 uses 3300 and 5000, not the 2700 and 4400 of the non-dome
            // Cpp4Hd1080P30. Changing one of the two does not change the other.
            var imageOptStream2Dome = new RecordingQualityPredefinedDataObject();
            imageOptStream2Dome.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            imageOptStream2Dome.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2Dome.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2Dome.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2Dome.CIF = 10;
            imageOptStream2Dome.Bitrate = 3300;
            imageOptStream2Dome.MaxBitrate = 5000;
            imageOptStream2Dome.UseManualFrameQualitySettings = false;
            imageOptStream2Dome.UseManualIFrameDistanceSettings = true;
            imageOptStream2Dome.IFrameDistance = 30;
            imageOptStream2Dome.EncodingInterval = 1;
            broker.Add(imageOptStream2Dome);

            // Cpp4MpP12 uses CIF 11 on both streams. Stream1 has a ceiling of 12000 with only 3000
            // of headroom above its 9000 bitrate.
            var imageOptStream1CPP4MPP12 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP4MPP12.Platform = EncoderPlatformEnum.Cpp4MpP12;
            imageOptStream1CPP4MPP12.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP4MPP12.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP4MPP12.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP4MPP12.CIF = 11;
            imageOptStream1CPP4MPP12.Bitrate = 9000;
            imageOptStream1CPP4MPP12.MaxBitrate = 12000;
            imageOptStream1CPP4MPP12.UseManualFrameQualitySettings = false;
            imageOptStream1CPP4MPP12.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP4MPP12.IFrameDistance = 30;
            imageOptStream1CPP4MPP12.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP4MPP12);

            // Stream2 here is 2000 with a ceiling of 4000. The ceiling is twice the bitrate.
            var imageOptStream2CPP4MPP12 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP4MPP12.Platform = EncoderPlatformEnum.Cpp4MpP12;
            imageOptStream2CPP4MPP12.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP4MPP12.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP4MPP12.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP4MPP12.CIF = 11;
            imageOptStream2CPP4MPP12.Bitrate = 2000;
            imageOptStream2CPP4MPP12.MaxBitrate = 4000;
            imageOptStream2CPP4MPP12.UseManualFrameQualitySettings = false;
            imageOptStream2CPP4MPP12.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP4MPP12.IFrameDistance = 30;
            imageOptStream2CPP4MPP12.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP4MPP12);

            // For Cpp5Sd4Cif, MaxBitrate equals Bitrate on both streams, 2000 and 700. That leaves
            // no headroom above the target, unlike every other platform in this method.
            var imageOptStream1CPP5SD4CIF = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP5SD4CIF.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            imageOptStream1CPP5SD4CIF.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP5SD4CIF.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP5SD4CIF.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP5SD4CIF.CIF = 3;
            imageOptStream1CPP5SD4CIF.Bitrate = 2000;
            imageOptStream1CPP5SD4CIF.MaxBitrate = 2000;
            imageOptStream1CPP5SD4CIF.UseManualFrameQualitySettings = false;
            imageOptStream1CPP5SD4CIF.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP5SD4CIF.IFrameDistance = 10;
            imageOptStream1CPP5SD4CIF.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP5SD4CIF);

            // Stream2 of Cpp5Sd4Cif has the lowest bitrate in this method, 700.
            var imageOptStream2CPP5SD4CIF = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP5SD4CIF.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            imageOptStream2CPP5SD4CIF.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP5SD4CIF.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP5SD4CIF.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP5SD4CIF.CIF = 3;
            imageOptStream2CPP5SD4CIF.Bitrate = 700;
            imageOptStream2CPP5SD4CIF.MaxBitrate = 700;
            imageOptStream2CPP5SD4CIF.UseManualFrameQualitySettings = false;
            imageOptStream2CPP5SD4CIF.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP5SD4CIF.IFrameDistance = 10;
            imageOptStream2CPP5SD4CIF.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP5SD4CIF);

            // Cpp6UltraHd Stream1 has the highest values in this method, 28000 capped at 32000,
            // together with Cpp6Mp12Ration4To3 Stream1. Its Stream2 still drops to the common HD
            // values of 2700 and 4400.
            var imageOptStream1PPC6UltraHD = new RecordingQualityPredefinedDataObject();
            imageOptStream1PPC6UltraHD.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            imageOptStream1PPC6UltraHD.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1PPC6UltraHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1PPC6UltraHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1PPC6UltraHD.CIF = 10;
            imageOptStream1PPC6UltraHD.Bitrate = 28000;
            imageOptStream1PPC6UltraHD.MaxBitrate = 32000;
            imageOptStream1PPC6UltraHD.UseManualFrameQualitySettings = false;
            imageOptStream1PPC6UltraHD.UseManualIFrameDistanceSettings = true;
            imageOptStream1PPC6UltraHD.IFrameDistance = 30;
            imageOptStream1PPC6UltraHD.EncodingInterval = 1;
            broker.Add(imageOptStream1PPC6UltraHD);

            var imageOptStream2PPC6UltraHD = new RecordingQualityPredefinedDataObject();
            imageOptStream2PPC6UltraHD.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            imageOptStream2PPC6UltraHD.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2PPC6UltraHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2PPC6UltraHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2PPC6UltraHD.CIF = 10;
            imageOptStream2PPC6UltraHD.Bitrate = 2700;
            imageOptStream2PPC6UltraHD.MaxBitrate = 4400;
            imageOptStream2PPC6UltraHD.UseManualFrameQualitySettings = false;
            imageOptStream2PPC6UltraHD.UseManualIFrameDistanceSettings = true;
            imageOptStream2PPC6UltraHD.IFrameDistance = 30;
            imageOptStream2PPC6UltraHD.EncodingInterval = 1;
            broker.Add(imageOptStream2PPC6UltraHD);

            // The Other platform uses the same values on both streams: CIF 3, 1000 capped at 2000,
            // and I-frame distance 10.
            var imageOptStream1Other = new RecordingQualityPredefinedDataObject();
            imageOptStream1Other.Platform = EncoderPlatformEnum.Other;
            imageOptStream1Other.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1Other.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1Other.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1Other.CIF = 3;
            imageOptStream1Other.Bitrate = 1000;
            imageOptStream1Other.MaxBitrate = 2000;
            imageOptStream1Other.UseManualFrameQualitySettings = false;
            imageOptStream1Other.UseManualIFrameDistanceSettings = true;
            imageOptStream1Other.IFrameDistance = 10;
            imageOptStream1Other.EncodingInterval = 1;
            broker.Add(imageOptStream1Other);

            var imageOptStream2Other = new RecordingQualityPredefinedDataObject();
            imageOptStream2Other.Platform = EncoderPlatformEnum.Other;
            imageOptStream2Other.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2Other.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2Other.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2Other.CIF = 3;
            imageOptStream2Other.Bitrate = 1000;
            imageOptStream2Other.MaxBitrate = 2000;
            imageOptStream2Other.UseManualFrameQualitySettings = false;
            imageOptStream2Other.UseManualIFrameDistanceSettings = true;
            imageOptStream2Other.IFrameDistance = 10;
            imageOptStream2Other.EncodingInterval = 1;
            broker.Add(imageOptStream2Other);

            // OtherHd also uses CIF 3, but with the HD I-frame distance of 30. Stream1 is 5000
            // with a ceiling of 10000, twice the bitrate.
            var imageOptStream1OtherHD = new RecordingQualityPredefinedDataObject();
            imageOptStream1OtherHD.Platform = EncoderPlatformEnum.OtherHd;
            imageOptStream1OtherHD.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1OtherHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1OtherHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1OtherHD.CIF = 3;
            imageOptStream1OtherHD.Bitrate = 5000;
            imageOptStream1OtherHD.MaxBitrate = 10000;
            imageOptStream1OtherHD.UseManualFrameQualitySettings = false;
            imageOptStream1OtherHD.UseManualIFrameDistanceSettings = true;
            imageOptStream1OtherHD.IFrameDistance = 30;
            imageOptStream1OtherHD.EncodingInterval = 1;
            broker.Add(imageOptStream1OtherHD);

            // Stream2 of OtherHd is 2000 with a ceiling of 4000.
            var imageOptStream2OtherHD = new RecordingQualityPredefinedDataObject();
            imageOptStream2OtherHD.Platform = EncoderPlatformEnum.OtherHd;
            imageOptStream2OtherHD.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2OtherHD.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2OtherHD.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2OtherHD.CIF = 3;
            imageOptStream2OtherHD.Bitrate = 2000;
            imageOptStream2OtherHD.MaxBitrate = 4000;
            imageOptStream2OtherHD.UseManualFrameQualitySettings = false;
            imageOptStream2OtherHD.UseManualIFrameDistanceSettings = true;
            imageOptStream2OtherHD.IFrameDistance = 30;
            imageOptStream2OtherHD.EncodingInterval = 1;
            broker.Add(imageOptStream2OtherHD);

            // Cpp6Hd1080P30 repeats the Cpp4Hd1080P30 values on both streams. It is a separate
            // platform value, so it keeps its own pair of presets.
            var imageOptStream1CPP6HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6HD1080P30.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            imageOptStream1CPP6HD1080P30.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6HD1080P30.CIF = 10;
            imageOptStream1CPP6HD1080P30.Bitrate = 8000;
            imageOptStream1CPP6HD1080P30.MaxBitrate = 12000;
            imageOptStream1CPP6HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6HD1080P30.IFrameDistance = 30;
            imageOptStream1CPP6HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6HD1080P30);

            var imageOptStream2CPP6HD1080P30 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6HD1080P30.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            imageOptStream2CPP6HD1080P30.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6HD1080P30.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6HD1080P30.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6HD1080P30.CIF = 10;
            imageOptStream2CPP6HD1080P30.Bitrate = 2700;
            imageOptStream2CPP6HD1080P30.MaxBitrate = 4400;
            imageOptStream2CPP6HD1080P30.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6HD1080P30.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6HD1080P30.IFrameDistance = 30;
            imageOptStream2CPP6HD1080P30.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6HD1080P30);

            // The platform member is spelled Cpp6Mp12Ration4To3, while the variables use Ratio.
            // The enum member must be used as it is spelled.
            var imageOptStream1CPP6Mp12Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp12Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            imageOptStream1CPP6Mp12Ratio4To3.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp12Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp12Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp12Ratio4To3.CIF = 11;
            imageOptStream1CPP6Mp12Ratio4To3.Bitrate = 28000;
            imageOptStream1CPP6Mp12Ratio4To3.MaxBitrate = 32000;
            imageOptStream1CPP6Mp12Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp12Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp12Ratio4To3.IFrameDistance = 30;
            imageOptStream1CPP6Mp12Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp12Ratio4To3);

            // Stream2 of this platform uses 6000 capped at 9000. Cpp6Mp5Ratio4To3 Stream2 uses the
            // same values.
            var imageOptStream2CPP6Mp12Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp12Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            imageOptStream2CPP6Mp12Ratio4To3.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp12Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp12Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp12Ratio4To3.CIF = 11;
            imageOptStream2CPP6Mp12Ratio4To3.Bitrate = 6000;
            imageOptStream2CPP6Mp12Ratio4To3.MaxBitrate = 9000;
            imageOptStream2CPP6Mp12Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp12Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp12Ratio4To3.IFrameDistance = 30;
            imageOptStream2CPP6Mp12Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp12Ratio4To3);

            // Cpp6Mp5Ratio16To9 uses CIF 10, while Cpp6Mp5Ratio4To3 uses CIF 11. The aspect ratio
            // variant decides the CIF here.
            var imageOptStream1CPP6Mp5Ratio16To9 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp5Ratio16To9.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            imageOptStream1CPP6Mp5Ratio16To9.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp5Ratio16To9.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp5Ratio16To9.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp5Ratio16To9.CIF = 10;
            imageOptStream1CPP6Mp5Ratio16To9.Bitrate = 12000;
            imageOptStream1CPP6Mp5Ratio16To9.MaxBitrate = 15000;
            imageOptStream1CPP6Mp5Ratio16To9.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp5Ratio16To9.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp5Ratio16To9.IFrameDistance = 30;
            imageOptStream1CPP6Mp5Ratio16To9.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp5Ratio16To9);

            // Stream2 of Cpp6Mp5Ratio16To9 keeps the higher values 8000 and 12000, which are the
            // same as Stream1 of the 1080P30 platforms.
            var imageOptStream2CPP6Mp5Ratio16To9 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp5Ratio16To9.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            imageOptStream2CPP6Mp5Ratio16To9.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp5Ratio16To9.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp5Ratio16To9.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp5Ratio16To9.CIF = 10;
            imageOptStream2CPP6Mp5Ratio16To9.Bitrate = 8000;
            imageOptStream2CPP6Mp5Ratio16To9.MaxBitrate = 12000;
            imageOptStream2CPP6Mp5Ratio16To9.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp5Ratio16To9.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp5Ratio16To9.IFrameDistance = 30;
            imageOptStream2CPP6Mp5Ratio16To9.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp5Ratio16To9);

            // Cpp6Mp5Ratio4To3 Stream1 is 13200 capped at 16500. The ceiling is 1.25 times the
            // bitrate, 13200 × 1.25 = 16500.
            var imageOptStream1CPP6Mp5Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream1CPP6Mp5Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            imageOptStream1CPP6Mp5Ratio4To3.Stream = EncoderStreamEnum.Stream1;
            imageOptStream1CPP6Mp5Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream1CPP6Mp5Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream1CPP6Mp5Ratio4To3.CIF = 11;
            imageOptStream1CPP6Mp5Ratio4To3.Bitrate = 13200;
            imageOptStream1CPP6Mp5Ratio4To3.MaxBitrate = 16500;
            imageOptStream1CPP6Mp5Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream1CPP6Mp5Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream1CPP6Mp5Ratio4To3.IFrameDistance = 30;
            imageOptStream1CPP6Mp5Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream1CPP6Mp5Ratio4To3);

            // This is the last preset added. The order of Add calls follows the platform listing
            // in this method, and no step here depends on that order.
            var imageOptStream2CPP6Mp5Ratio4To3 = new RecordingQualityPredefinedDataObject();
            imageOptStream2CPP6Mp5Ratio4To3.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            imageOptStream2CPP6Mp5Ratio4To3.Stream = EncoderStreamEnum.Stream2;
            imageOptStream2CPP6Mp5Ratio4To3.DisplayName = Res.Quality_ImageOptimized;
            imageOptStream2CPP6Mp5Ratio4To3.InternalName = DefaultRecordingQuality.ImageOptimized.ToString();
            imageOptStream2CPP6Mp5Ratio4To3.CIF = 11;
            imageOptStream2CPP6Mp5Ratio4To3.Bitrate = 6000;
            imageOptStream2CPP6Mp5Ratio4To3.MaxBitrate = 9000;
            imageOptStream2CPP6Mp5Ratio4To3.UseManualFrameQualitySettings = false;
            imageOptStream2CPP6Mp5Ratio4To3.UseManualIFrameDistanceSettings = true;
            imageOptStream2CPP6Mp5Ratio4To3.IFrameDistance = 30;
            imageOptStream2CPP6Mp5Ratio4To3.EncodingInterval = 1;
            broker.Add(imageOptStream2CPP6Mp5Ratio4To3);

        }

		#region Private methods

		/// <summary>
		/// Adds the "balanced" preset for 15 encoder platforms, two per platform (Stream1, then
		/// Stream2), so 30 objects in all. Every entry shares DisplayName Res.Quality_Balanced and
		/// the InternalName text of DefaultRecordingQuality.Balanced, so within this method
		/// Platform and Stream are what tell entries apart. All of them leave frame quality and
		/// I-frame distance automatic and set EncodingInterval to 1. Nothing here undoes earlier
		/// Add calls if a later one throws, so a failure part way through leaves the entries before
		/// it added.
		/// </summary>
		private static void AddBalancedGroupsV28(IObjectBroker broker)
		{
			// The item variable gets a new object before every Add, so no object already handed to
			// the broker is changed later in this method. Unless noted otherwise, MaxBitrate is
			// twice Bitrate, e.g. 1000 gives 2000.
			RecordingQualityPredefinedDataObject item = new RecordingQualityPredefinedDataObject
				{
					Platform = EncoderPlatformEnum.Cpp4Sd640X480,
					Stream = EncoderStreamEnum.Stream1,
					// Intrinsic properties:
					DisplayName = Res.Quality_Balanced,
					InternalName = DefaultRecordingQuality.Balanced.ToString(),

					CIF = 11,
					Bitrate = 1000,
					MaxBitrate = 2000,
					UseManualFrameQualitySettings = false,
					UseManualIFrameDistanceSettings = false,
					EncodingInterval = 1
				};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd640X480,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 1000,
				MaxBitrate = 2000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Stream2 here is the same as Stream1 (CIF 11, 1000/2000). Cpp4Sd4CifDome and Other
			// also use the same values on both streams.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1600,
				MaxBitrate = 3200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1600,
				MaxBitrate = 3200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Both Cpp4Sd4CifDome streams use CIF 3 with 1600/3200.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4Hd720P30 and most of the HD and UltraHd platforms below take CIF from
			// DefaultSchedulesCount rather than a literal, so changing that constant also changes
			// their CIF. The Cpp4MpP12, Cpp5Sd4Cif, Other, OtherHd, Cpp6Mp12Ration4To3 and
			// Cpp6Mp5Ratio4To3 entries use literals and are unaffected.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// On the HD platforms Stream2 runs well below Stream1, here 1100/2200 against
			// 2500/5000.
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P60,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3000,
				MaxBitrate = 6000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4Hd720P60 Stream1 is a little above the 30 fps variant, 3000/6000 against
			// 2500/5000.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd720P60,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1300,
				MaxBitrate = 2600,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 4000,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// This dome Stream1 does not double: MaxBitrate 7000 is 1.75 times Bitrate 4000. It
			// shares its maximum with the non-dome 1080P30 entry (3500/7000) but has a higher
			// Bitrate.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1300,
				MaxBitrate = 2600,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4MpP12,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 5000,
				MaxBitrate = 10000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp4MpP12 uses the literal CIF 11 with 5000/10000 on Stream1 and 1500/3000 on
			// Stream2.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp4MpP12,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 1500,
				MaxBitrate = 3000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1800,
				MaxBitrate = 1800,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// On Cpp5Sd4Cif, MaxBitrate equals Bitrate (1800/1800), which leaves no room above the
			// target. Stream2 below does the same with 500/500.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 500,
				MaxBitrate = 500,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6UltraHd,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 12000,
				MaxBitrate = 24000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6UltraHd Stream1 has the highest figures in this method, 12000/24000, shared only
			// with Cpp6Mp12Ration4To3 Stream1.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6UltraHd,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Other,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 2,
				Bitrate = 700,
				MaxBitrate = 1400,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Other is the only platform with CIF 2, and both of its streams use 700/1400.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Other,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 2,
				Bitrate = 700,
				MaxBitrate = 1400,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.OtherHd,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// OtherHd uses the literal CIF 3, unlike the HD Cpp platforms that read
			// DefaultSchedulesCount.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.OtherHd,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 3,
				Bitrate = 1500,
				MaxBitrate = 3000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6Hd1080P30 repeats the Cpp4Hd1080P30 figures exactly: 3500/7000 and 1100/2200.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 1100,
				MaxBitrate = 2200,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 12000,
				MaxBitrate = 24000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Cpp6Mp12Ration4To3 appears under that enum name, with the literal CIF 11.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 7500,
				MaxBitrate = 10000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// Stream1 Bitrate here is 75 % of MaxBitrate (7500 of 10000) rather than half, so
			// changes to one figure do not follow the usual doubling.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = DefaultSchedulesCount,
				Bitrate = 3500,
				MaxBitrate = 7000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
			// --------------------------------------------------------------

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
				Stream = EncoderStreamEnum.Stream1,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 8250,
				MaxBitrate = 11000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			// The same 75 % ratio applies here (8250 of 11000). Stream2 below goes back to
			// doubling with 2500/5000.
			broker.Add(item);

			item = new RecordingQualityPredefinedDataObject
			{
				Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
				Stream = EncoderStreamEnum.Stream2,
				// Intrinsic properties:
				DisplayName = Res.Quality_Balanced,
				InternalName = DefaultRecordingQuality.Balanced.ToString(),

				CIF = 11,
				Bitrate = 2500,
				MaxBitrate = 5000,
				UseManualFrameQualitySettings = false,
				UseManualIFrameDistanceSettings = false,
				EncodingInterval = 1
			};
			broker.Add(item);
		}

		#endregion

    /// <summary>
    /// Adds one "Balanced" preset per stream for each encoder platform: 30 objects in 30 separate
    /// broker.Add calls. Every object gets the same DisplayName and InternalName, so within this
    /// method only the Platform and Stream pair tells two presets apart. Each object has a
    /// Stream1/Stream2 partner on the same platform. When adding a platform, keep the
    /// pairs together. When changing a value, check whether the other stream of that platform
    /// should change too.
    /// </summary>
    internal static void AddBalancedGroups(IObjectBroker broker)
    {
      RecordingQualityPredefinedDataObject cpp4Sd640X480Stream1 = new RecordingQualityPredefinedDataObject();
      cpp4Sd640X480Stream1.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
      cpp4Sd640X480Stream1.Stream = EncoderStreamEnum.Stream1;
      // DisplayName is read from the localized resource once per object at the time it is created.
      // All 29 objects receive whatever Res.Quality_Balanced returns then.
      cpp4Sd640X480Stream1.DisplayName = Res.Quality_Balanced;
      // InternalName comes from the enum member name through ToString(). Renaming
      // DefaultRecordingQuality.Balanced would change the stored string for all 29 presets.
      cpp4Sd640X480Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      // CIF values in this method are taken as stored enum-like codes of type ushort: 11, 3, 10
      // and 2 appear. They are not resolutions to compute with. Both streams of a platform always
      // share the same CIF code here.
      cpp4Sd640X480Stream1.CIF = 11;
      cpp4Sd640X480Stream1.Bitrate = 1000;
      cpp4Sd640X480Stream1.MaxBitrate = 2000;
      cpp4Sd640X480Stream1.UseManualFrameQualitySettings = false;
      // UseManualIFrameDistanceSettings is true on every preset in this method. That makes
      // IFrameDistance take effect. UseManualFrameQualitySettings is false on every preset, and no
      // frame-quality value is set.
      cpp4Sd640X480Stream1.UseManualIFrameDistanceSettings = true;
      cpp4Sd640X480Stream1.IFrameDistance = 10;
      // EncodingInterval is 1 on every preset in this method. No preset here sets a different
      // interval.
      cpp4Sd640X480Stream1.EncodingInterval = 1;
      broker.Add(cpp4Sd640X480Stream1);
      RecordingQualityPredefinedDataObject cpp4Sd640X480Stream2 = new RecordingQualityPredefinedDataObject();
      cpp4Sd640X480Stream2.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
      // Stream2 on Cpp4Sd640X480 is identical to Stream1: CIF 11, 1000/2000, keyframe distance 10.
      // It is one of three platforms where the two streams match in every field. The other two are
      // Cpp4Sd4CifDome and Other.
      cpp4Sd640X480Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Sd640X480Stream2.DisplayName = Res.Quality_Balanced;
      cpp4Sd640X480Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Sd640X480Stream2.CIF = 11;
      cpp4Sd640X480Stream2.Bitrate = 1000;
      cpp4Sd640X480Stream2.MaxBitrate = 2000;
      cpp4Sd640X480Stream2.UseManualFrameQualitySettings = false;
      cpp4Sd640X480Stream2.UseManualIFrameDistanceSettings = true;
      cpp4Sd640X480Stream2.IFrameDistance = 10;
      cpp4Sd640X480Stream2.EncodingInterval = 1;
      broker.Add(cpp4Sd640X480Stream2);
      RecordingQualityPredefinedDataObject cpp4Sd4CifDomeStream1 = new RecordingQualityPredefinedDataObject();
      // Cpp4Sd4CifDome Stream1 and Stream2 are identical: CIF 3, 1600/3200, keyframe distance 10.
      cpp4Sd4CifDomeStream1.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
      cpp4Sd4CifDomeStream1.Stream = EncoderStreamEnum.Stream1;
      cpp4Sd4CifDomeStream1.DisplayName = Res.Quality_Balanced;
      cpp4Sd4CifDomeStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Sd4CifDomeStream1.CIF = 3;
      cpp4Sd4CifDomeStream1.Bitrate = 1600;
      cpp4Sd4CifDomeStream1.MaxBitrate = 3200;
      cpp4Sd4CifDomeStream1.UseManualFrameQualitySettings = false;
      cpp4Sd4CifDomeStream1.UseManualIFrameDistanceSettings = true;
      cpp4Sd4CifDomeStream1.IFrameDistance = 10;
      cpp4Sd4CifDomeStream1.EncodingInterval = 1;
      broker.Add(cpp4Sd4CifDomeStream1);
      RecordingQualityPredefinedDataObject cpp4Sd4CifDomeStream2 = new RecordingQualityPredefinedDataObject();
      cpp4Sd4CifDomeStream2.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
      cpp4Sd4CifDomeStream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Sd4CifDomeStream2.DisplayName = Res.Quality_Balanced;
      cpp4Sd4CifDomeStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Sd4CifDomeStream2.CIF = 3;
      cpp4Sd4CifDomeStream2.Bitrate = 1600;
      cpp4Sd4CifDomeStream2.MaxBitrate = 3200;
      cpp4Sd4CifDomeStream2.UseManualFrameQualitySettings = false;
      cpp4Sd4CifDomeStream2.UseManualIFrameDistanceSettings = true;
      cpp4Sd4CifDomeStream2.IFrameDistance = 10;
      cpp4Sd4CifDomeStream2.EncodingInterval = 1;
      broker.Add(cpp4Sd4CifDomeStream2);
      RecordingQualityPredefinedDataObject cpp4Hd720P30Stream1 = new RecordingQualityPredefinedDataObject();
      cpp4Hd720P30Stream1.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
      cpp4Hd720P30Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp4Hd720P30Stream1.DisplayName = Res.Quality_Balanced;
      cpp4Hd720P30Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd720P30Stream1.CIF = 10;
      cpp4Hd720P30Stream1.Bitrate = 2500;
      cpp4Hd720P30Stream1.MaxBitrate = 5000;
      cpp4Hd720P30Stream1.UseManualFrameQualitySettings = false;
      cpp4Hd720P30Stream1.UseManualIFrameDistanceSettings = true;
      cpp4Hd720P30Stream1.IFrameDistance = 30;
      cpp4Hd720P30Stream1.EncodingInterval = 1;
      broker.Add(cpp4Hd720P30Stream1);
      RecordingQualityPredefinedDataObject cpp4Hd720P30Stream2 = new RecordingQualityPredefinedDataObject();
      cpp4Hd720P30Stream2.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
      cpp4Hd720P30Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Hd720P30Stream2.DisplayName = Res.Quality_Balanced;
      cpp4Hd720P30Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd720P30Stream2.CIF = 10;
      // Stream2 on the HD platforms uses a lower target than Stream1. Here it is 1100/2200 against
      // 2500/5000 on Stream1. The keyframe distance and the CIF code stay the same.
      cpp4Hd720P30Stream2.Bitrate = 1100;
      cpp4Hd720P30Stream2.MaxBitrate = 2200;
      cpp4Hd720P30Stream2.UseManualFrameQualitySettings = false;
      cpp4Hd720P30Stream2.UseManualIFrameDistanceSettings = true;
      cpp4Hd720P30Stream2.IFrameDistance = 30;
      cpp4Hd720P30Stream2.EncodingInterval = 1;
      broker.Add(cpp4Hd720P30Stream2);
      RecordingQualityPredefinedDataObject cpp4Hd720P60Stream1 = new RecordingQualityPredefinedDataObject();
      cpp4Hd720P60Stream1.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
      cpp4Hd720P60Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp4Hd720P60Stream1.DisplayName = Res.Quality_Balanced;
      cpp4Hd720P60Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd720P60Stream1.CIF = 10;
      cpp4Hd720P60Stream1.Bitrate = 3000;
      cpp4Hd720P60Stream1.MaxBitrate = 6000;
      cpp4Hd720P60Stream1.UseManualFrameQualitySettings = false;
      cpp4Hd720P60Stream1.UseManualIFrameDistanceSettings = true;
      cpp4Hd720P60Stream1.IFrameDistance = 30;
      cpp4Hd720P60Stream1.EncodingInterval = 1;
      broker.Add(cpp4Hd720P60Stream1);
      RecordingQualityPredefinedDataObject cpp4Hd720P60Stream2 = new RecordingQualityPredefinedDataObject();
      cpp4Hd720P60Stream2.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
      cpp4Hd720P60Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Hd720P60Stream2.DisplayName = Res.Quality_Balanced;
      cpp4Hd720P60Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd720P60Stream2.CIF = 10;
      cpp4Hd720P60Stream2.Bitrate = 1300;
      cpp4Hd720P60Stream2.MaxBitrate = 2600;
      cpp4Hd720P60Stream2.UseManualFrameQualitySettings = false;
      cpp4Hd720P60Stream2.UseManualIFrameDistanceSettings = true;
      cpp4Hd720P60Stream2.IFrameDistance = 30;
      cpp4Hd720P60Stream2.EncodingInterval = 1;
      broker.Add(cpp4Hd720P60Stream2);
      RecordingQualityPredefinedDataObject cpp4Hd1080P30Stream1 = new RecordingQualityPredefinedDataObject();
      cpp4Hd1080P30Stream1.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
      cpp4Hd1080P30Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp4Hd1080P30Stream1.DisplayName = Res.Quality_Balanced;
      cpp4Hd1080P30Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd1080P30Stream1.CIF = 10;
      cpp4Hd1080P30Stream1.Bitrate = 3500;
      cpp4Hd1080P30Stream1.MaxBitrate = 7000;
      cpp4Hd1080P30Stream1.UseManualFrameQualitySettings = false;
      cpp4Hd1080P30Stream1.UseManualIFrameDistanceSettings = true;
      cpp4Hd1080P30Stream1.IFrameDistance = 30;
      cpp4Hd1080P30Stream1.EncodingInterval = 1;
      broker.Add(cpp4Hd1080P30Stream1);
      RecordingQualityPredefinedDataObject cpp4Hd1080P30Stream2 = new RecordingQualityPredefinedDataObject();
      cpp4Hd1080P30Stream2.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
      cpp4Hd1080P30Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Hd1080P30Stream2.DisplayName = Res.Quality_Balanced;
      cpp4Hd1080P30Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd1080P30Stream2.CIF = 10;
      // 1100/2200 is the Stream2 setting shared by Cpp4Hd720P30, Cpp4Hd1080P30, Cpp6UltraHd and
      // Cpp6Hd1080P30. Changing one of them breaks that symmetry unless the others change too.
      cpp4Hd1080P30Stream2.Bitrate = 1100;
      cpp4Hd1080P30Stream2.MaxBitrate = 2200;
      cpp4Hd1080P30Stream2.UseManualFrameQualitySettings = false;
      cpp4Hd1080P30Stream2.UseManualIFrameDistanceSettings = true;
      cpp4Hd1080P30Stream2.IFrameDistance = 30;
      cpp4Hd1080P30Stream2.EncodingInterval = 1;
      broker.Add(cpp4Hd1080P30Stream2);
      RecordingQualityPredefinedDataObject cpp4Hd1080P30DomeStream1 = new RecordingQualityPredefinedDataObject();
      cpp4Hd1080P30DomeStream1.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
      cpp4Hd1080P30DomeStream1.Stream = EncoderStreamEnum.Stream1;
      cpp4Hd1080P30DomeStream1.DisplayName = Res.Quality_Balanced;
      cpp4Hd1080P30DomeStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd1080P30DomeStream1.CIF = 10;
      cpp4Hd1080P30DomeStream1.Bitrate = 4000;
      // This is one of the few presets where MaxBitrate is not twice Bitrate. The target is 4000
      // and the cap is 7000, so the ceiling is 1.75x the target. A cap of 8000 would follow the
      // usual 2x pattern. Stream2 of this platform keeps the 2x pattern at 1300/2600.
      cpp4Hd1080P30DomeStream1.MaxBitrate = 7000;
      cpp4Hd1080P30DomeStream1.UseManualFrameQualitySettings = false;
      cpp4Hd1080P30DomeStream1.UseManualIFrameDistanceSettings = true;
      cpp4Hd1080P30DomeStream1.IFrameDistance = 30;
      cpp4Hd1080P30DomeStream1.EncodingInterval = 1;
      broker.Add(cpp4Hd1080P30DomeStream1);
      RecordingQualityPredefinedDataObject cpp4Hd1080P30DomeStream2 = new RecordingQualityPredefinedDataObject();
      cpp4Hd1080P30DomeStream2.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
      cpp4Hd1080P30DomeStream2.Stream = EncoderStreamEnum.Stream2;
      cpp4Hd1080P30DomeStream2.DisplayName = Res.Quality_Balanced;
      cpp4Hd1080P30DomeStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4Hd1080P30DomeStream2.CIF = 10;
      // 1300/2600 is the Stream2 setting shared by Cpp4Hd720P60 and Cpp4Hd1080P30Dome.
      cpp4Hd1080P30DomeStream2.Bitrate = 1300;
      cpp4Hd1080P30DomeStream2.MaxBitrate = 2600;
      cpp4Hd1080P30DomeStream2.UseManualFrameQualitySettings = false;
      cpp4Hd1080P30DomeStream2.UseManualIFrameDistanceSettings = true;
      cpp4Hd1080P30DomeStream2.IFrameDistance = 30;
      cpp4Hd1080P30DomeStream2.EncodingInterval = 1;
      broker.Add(cpp4Hd1080P30DomeStream2);
      RecordingQualityPredefinedDataObject cpp4MpP12Stream1 = new RecordingQualityPredefinedDataObject();
      cpp4MpP12Stream1.Platform = EncoderPlatformEnum.Cpp4MpP12;
      cpp4MpP12Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp4MpP12Stream1.DisplayName = Res.Quality_Balanced;
      cpp4MpP12Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4MpP12Stream1.CIF = 11;
      // Cpp4MpP12 Stream1 is set to 5000/10000 with CIF code 11. Its Stream2 drops the target to
      // 1500/3000.
      cpp4MpP12Stream1.Bitrate = 5000;
      cpp4MpP12Stream1.MaxBitrate = 10000;
      cpp4MpP12Stream1.UseManualFrameQualitySettings = false;
      cpp4MpP12Stream1.UseManualIFrameDistanceSettings = true;
      cpp4MpP12Stream1.IFrameDistance = 30;
      cpp4MpP12Stream1.EncodingInterval = 1;
      broker.Add(cpp4MpP12Stream1);
      RecordingQualityPredefinedDataObject cpp4MpP12Stream2 = new RecordingQualityPredefinedDataObject();
      cpp4MpP12Stream2.Platform = EncoderPlatformEnum.Cpp4MpP12;
      cpp4MpP12Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp4MpP12Stream2.DisplayName = Res.Quality_Balanced;
      cpp4MpP12Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp4MpP12Stream2.CIF = 11;
      cpp4MpP12Stream2.Bitrate = 1500;
      cpp4MpP12Stream2.MaxBitrate = 3000;
      cpp4MpP12Stream2.UseManualFrameQualitySettings = false;
      cpp4MpP12Stream2.UseManualIFrameDistanceSettings = true;
      cpp4MpP12Stream2.IFrameDistance = 30;
      cpp4MpP12Stream2.EncodingInterval = 1;
      broker.Add(cpp4MpP12Stream2);
      RecordingQualityPredefinedDataObject cpp5Sd4CifStream1 = new RecordingQualityPredefinedDataObject();
      cpp5Sd4CifStream1.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
      cpp5Sd4CifStream1.Stream = EncoderStreamEnum.Stream1;
      cpp5Sd4CifStream1.DisplayName = Res.Quality_Balanced;
      cpp5Sd4CifStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp5Sd4CifStream1.CIF = 3;
      cpp5Sd4CifStream1.Bitrate = 1800;
      // On Cpp5Sd4Cif, MaxBitrate equals Bitrate on both streams: 1800/1800 here and 500/500
      // below. This gives no headroom above the target. Every other platform here leaves headroom:
      // most set MaxBitrate to twice Bitrate, and a few use a smaller margin.
      cpp5Sd4CifStream1.MaxBitrate = 1800;
      cpp5Sd4CifStream1.UseManualFrameQualitySettings = false;
      cpp5Sd4CifStream1.UseManualIFrameDistanceSettings = true;
      // Cpp5Sd4Cif uses a keyframe distance of 10, like the other SD and Other presets. The HD and
      // megapixel presets use 30. UseManualIFrameDistanceSettings is true everywhere, so this
      // value is what applies.
      cpp5Sd4CifStream1.IFrameDistance = 10;
      cpp5Sd4CifStream1.EncodingInterval = 1;
      broker.Add(cpp5Sd4CifStream1);
      RecordingQualityPredefinedDataObject cpp5Sd4CifStream2 = new RecordingQualityPredefinedDataObject();
      cpp5Sd4CifStream2.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
      cpp5Sd4CifStream2.Stream = EncoderStreamEnum.Stream2;
      cpp5Sd4CifStream2.DisplayName = Res.Quality_Balanced;
      cpp5Sd4CifStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp5Sd4CifStream2.CIF = 3;
      cpp5Sd4CifStream2.Bitrate = 500;
      cpp5Sd4CifStream2.MaxBitrate = 500;
      cpp5Sd4CifStream2.UseManualFrameQualitySettings = false;
      cpp5Sd4CifStream2.UseManualIFrameDistanceSettings = true;
      cpp5Sd4CifStream2.IFrameDistance = 10;
      cpp5Sd4CifStream2.EncodingInterval = 1;
      broker.Add(cpp5Sd4CifStream2);
      RecordingQualityPredefinedDataObject cpp6UltraHdStream1 = new RecordingQualityPredefinedDataObject();
      cpp6UltraHdStream1.Platform = EncoderPlatformEnum.Cpp6UltraHd;
      cpp6UltraHdStream1.Stream = EncoderStreamEnum.Stream1;
      cpp6UltraHdStream1.DisplayName = Res.Quality_Balanced;
      cpp6UltraHdStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6UltraHdStream1.CIF = 10;
      // Cpp6UltraHd Stream1 has the highest values in this method, 12000/24000, matched only by
      // Cpp6Mp12Ration4To3 Stream1.
      cpp6UltraHdStream1.Bitrate = 12000;
      cpp6UltraHdStream1.MaxBitrate = 24000;
      cpp6UltraHdStream1.UseManualFrameQualitySettings = false;
      cpp6UltraHdStream1.UseManualIFrameDistanceSettings = true;
      cpp6UltraHdStream1.IFrameDistance = 30;
      cpp6UltraHdStream1.EncodingInterval = 1;
      broker.Add(cpp6UltraHdStream1);
      RecordingQualityPredefinedDataObject cpp6UltraHdStream2 = new RecordingQualityPredefinedDataObject();
      cpp6UltraHdStream2.Platform = EncoderPlatformEnum.Cpp6UltraHd;
      cpp6UltraHdStream2.Stream = EncoderStreamEnum.Stream2;
      cpp6UltraHdStream2.DisplayName = Res.Quality_Balanced;
      cpp6UltraHdStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6UltraHdStream2.CIF = 10;
      cpp6UltraHdStream2.Bitrate = 1100;
      cpp6UltraHdStream2.MaxBitrate = 2200;
      cpp6UltraHdStream2.UseManualFrameQualitySettings = false;
      cpp6UltraHdStream2.UseManualIFrameDistanceSettings = true;
      cpp6UltraHdStream2.IFrameDistance = 30;
      cpp6UltraHdStream2.EncodingInterval = 1;
      broker.Add(cpp6UltraHdStream2);
      RecordingQualityPredefinedDataObject otherStream1 = new RecordingQualityPredefinedDataObject();
      // Other is the fallback group, using CIF code 2 with 700/1400 and keyframe distance 10 on
      // both streams. It is the only platform here using CIF code 2.
      otherStream1.Platform = EncoderPlatformEnum.Other;
      otherStream1.Stream = EncoderStreamEnum.Stream1;
      otherStream1.DisplayName = Res.Quality_Balanced;
      otherStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      otherStream1.CIF = 2;
      otherStream1.Bitrate = 700;
      otherStream1.MaxBitrate = 1400;
      otherStream1.UseManualFrameQualitySettings = false;
      otherStream1.UseManualIFrameDistanceSettings = true;
      otherStream1.IFrameDistance = 10;
      otherStream1.EncodingInterval = 1;
      broker.Add(otherStream1);
      RecordingQualityPredefinedDataObject otherStream2 = new RecordingQualityPredefinedDataObject();
      otherStream2.Platform = EncoderPlatformEnum.Other;
      otherStream2.Stream = EncoderStreamEnum.Stream2;
      otherStream2.DisplayName = Res.Quality_Balanced;
      otherStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      otherStream2.CIF = 2;
      otherStream2.Bitrate = 700;
      otherStream2.MaxBitrate = 1400;
      otherStream2.UseManualFrameQualitySettings = false;
      otherStream2.UseManualIFrameDistanceSettings = true;
      otherStream2.IFrameDistance = 10;
      otherStream2.EncodingInterval = 1;
      broker.Add(otherStream2);
      RecordingQualityPredefinedDataObject otherHdStream1 = new RecordingQualityPredefinedDataObject();
      // OtherHd uses CIF code 3 with keyframe distance 30. CIF code 3 is otherwise used only by
      // the SD families Cpp4Sd4CifDome and Cpp5Sd4Cif, which use keyframe distance 10.
      otherHdStream1.Platform = EncoderPlatformEnum.OtherHd;
      otherHdStream1.Stream = EncoderStreamEnum.Stream1;
      otherHdStream1.DisplayName = Res.Quality_Balanced;
      otherHdStream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      otherHdStream1.CIF = 3;
      // OtherHd Stream1 matches Cpp4Hd1080P30 and Cpp6Hd1080P30 Stream1 at 3500/7000.
      otherHdStream1.Bitrate = 3500;
      otherHdStream1.MaxBitrate = 7000;
      otherHdStream1.UseManualFrameQualitySettings = false;
      otherHdStream1.UseManualIFrameDistanceSettings = true;
      otherHdStream1.IFrameDistance = 30;
      otherHdStream1.EncodingInterval = 1;
      broker.Add(otherHdStream1);
      RecordingQualityPredefinedDataObject otherHdStream2 = new RecordingQualityPredefinedDataObject();
      otherHdStream2.Platform = EncoderPlatformEnum.OtherHd;
      otherHdStream2.Stream = EncoderStreamEnum.Stream2;
      otherHdStream2.DisplayName = Res.Quality_Balanced;
      otherHdStream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      otherHdStream2.CIF = 3;
      // OtherHd Stream2 at 1500/3000 matches Cpp4MpP12 Stream2.
      otherHdStream2.Bitrate = 1500;
      otherHdStream2.MaxBitrate = 3000;
      otherHdStream2.UseManualFrameQualitySettings = false;
      otherHdStream2.UseManualIFrameDistanceSettings = true;
      otherHdStream2.IFrameDistance = 30;
      otherHdStream2.EncodingInterval = 1;
      broker.Add(otherHdStream2);
      RecordingQualityPredefinedDataObject cpp6Hd1080P30Stream1 = new RecordingQualityPredefinedDataObject();
      cpp6Hd1080P30Stream1.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
      cpp6Hd1080P30Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp6Hd1080P30Stream1.DisplayName = Res.Quality_Balanced;
      cpp6Hd1080P30Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Hd1080P30Stream1.CIF = 10;
      cpp6Hd1080P30Stream1.Bitrate = 3500;
      cpp6Hd1080P30Stream1.MaxBitrate = 7000;
      cpp6Hd1080P30Stream1.UseManualFrameQualitySettings = false;
      cpp6Hd1080P30Stream1.UseManualIFrameDistanceSettings = true;
      cpp6Hd1080P30Stream1.IFrameDistance = 30;
      cpp6Hd1080P30Stream1.EncodingInterval = 1;
      broker.Add(cpp6Hd1080P30Stream1);
      RecordingQualityPredefinedDataObject cpp6Hd1080P30Stream2 = new RecordingQualityPredefinedDataObject();
      cpp6Hd1080P30Stream2.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
      cpp6Hd1080P30Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp6Hd1080P30Stream2.DisplayName = Res.Quality_Balanced;
      cpp6Hd1080P30Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Hd1080P30Stream2.CIF = 10;
      cpp6Hd1080P30Stream2.Bitrate = 1100;
      cpp6Hd1080P30Stream2.MaxBitrate = 2200;
      cpp6Hd1080P30Stream2.UseManualFrameQualitySettings = false;
      cpp6Hd1080P30Stream2.UseManualIFrameDistanceSettings = true;
      cpp6Hd1080P30Stream2.IFrameDistance = 30;
      cpp6Hd1080P30Stream2.EncodingInterval = 1;
      broker.Add(cpp6Hd1080P30Stream2);
      RecordingQualityPredefinedDataObject cpp6Mp12Ration4To3Stream1 = new RecordingQualityPredefinedDataObject();
      // The platform name is used as it appears in EncoderPlatformEnum.
      cpp6Mp12Ration4To3Stream1.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
      cpp6Mp12Ration4To3Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp6Mp12Ration4To3Stream1.DisplayName = Res.Quality_Balanced;
      cpp6Mp12Ration4To3Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp12Ration4To3Stream1.CIF = 11;
      cpp6Mp12Ration4To3Stream1.Bitrate = 12000;
      cpp6Mp12Ration4To3Stream1.MaxBitrate = 24000;
      cpp6Mp12Ration4To3Stream1.UseManualFrameQualitySettings = false;
      cpp6Mp12Ration4To3Stream1.UseManualIFrameDistanceSettings = true;
      cpp6Mp12Ration4To3Stream1.IFrameDistance = 30;
      cpp6Mp12Ration4To3Stream1.EncodingInterval = 1;
      broker.Add(cpp6Mp12Ration4To3Stream1);
      RecordingQualityPredefinedDataObject cpp6Mp12Ration4To3Stream2 = new RecordingQualityPredefinedDataObject();
      cpp6Mp12Ration4To3Stream2.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
      cpp6Mp12Ration4To3Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp6Mp12Ration4To3Stream2.DisplayName = Res.Quality_Balanced;
      cpp6Mp12Ration4To3Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp12Ration4To3Stream2.CIF = 11;
      // Stream2 here at 2500/5000 matches Cpp6Mp5Ratio4To3 Stream2 and Cpp4Hd720P30 Stream1.
      cpp6Mp12Ration4To3Stream2.Bitrate = 2500;
      cpp6Mp12Ration4To3Stream2.MaxBitrate = 5000;
      cpp6Mp12Ration4To3Stream2.UseManualFrameQualitySettings = false;
      cpp6Mp12Ration4To3Stream2.UseManualIFrameDistanceSettings = true;
      cpp6Mp12Ration4To3Stream2.IFrameDistance = 30;
      cpp6Mp12Ration4To3Stream2.EncodingInterval = 1;
      broker.Add(cpp6Mp12Ration4To3Stream2);
      RecordingQualityPredefinedDataObject cpp6Mp5Ratio16To9Stream1 = new RecordingQualityPredefinedDataObject();
      cpp6Mp5Ratio16To9Stream1.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
      cpp6Mp5Ratio16To9Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp6Mp5Ratio16To9Stream1.DisplayName = Res.Quality_Balanced;
      cpp6Mp5Ratio16To9Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp5Ratio16To9Stream1.CIF = 10;
      cpp6Mp5Ratio16To9Stream1.Bitrate = 7500;
      // The cap is 10000 against a target of 7500, which is 1.33x rather than the usual 2x. The
      // cap stays the same as on Cpp4MpP12 Stream1, even though this target is 2500 higher than
      // that 5000.
      cpp6Mp5Ratio16To9Stream1.MaxBitrate = 10000;
      cpp6Mp5Ratio16To9Stream1.UseManualFrameQualitySettings = false;
      cpp6Mp5Ratio16To9Stream1.UseManualIFrameDistanceSettings = true;
      cpp6Mp5Ratio16To9Stream1.IFrameDistance = 30;
      cpp6Mp5Ratio16To9Stream1.EncodingInterval = 1;
      broker.Add(cpp6Mp5Ratio16To9Stream1);
      RecordingQualityPredefinedDataObject cpp6Mp5Ratio16To9Stream2 = new RecordingQualityPredefinedDataObject();
      cpp6Mp5Ratio16To9Stream2.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
      cpp6Mp5Ratio16To9Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp6Mp5Ratio16To9Stream2.DisplayName = Res.Quality_Balanced;
      cpp6Mp5Ratio16To9Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp5Ratio16To9Stream2.CIF = 10;
      // Stream2 on Cpp6Mp5Ratio16To9 is set to 3500/7000, which is higher than any other Stream2
      // preset in this method.
      cpp6Mp5Ratio16To9Stream2.Bitrate = 3500;
      cpp6Mp5Ratio16To9Stream2.MaxBitrate = 7000;
      cpp6Mp5Ratio16To9Stream2.UseManualFrameQualitySettings = false;
      cpp6Mp5Ratio16To9Stream2.UseManualIFrameDistanceSettings = true;
      cpp6Mp5Ratio16To9Stream2.IFrameDistance = 30;
      cpp6Mp5Ratio16To9Stream2.EncodingInterval = 1;
      broker.Add(cpp6Mp5Ratio16To9Stream2);
      RecordingQualityPredefinedDataObject cpp6Mp5Ratio4To3Stream1 = new RecordingQualityPredefinedDataObject();
      cpp6Mp5Ratio4To3Stream1.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
      cpp6Mp5Ratio4To3Stream1.Stream = EncoderStreamEnum.Stream1;
      cpp6Mp5Ratio4To3Stream1.DisplayName = Res.Quality_Balanced;
      cpp6Mp5Ratio4To3Stream1.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp5Ratio4To3Stream1.CIF = 11;
      cpp6Mp5Ratio4To3Stream1.Bitrate = 8250;
      // Target 8250 and cap 11000 give a ratio of 0.75, so the target is three quarters of the
      // cap. This is the same proportion as on Cpp6Mp5Ratio16To9 Stream1 (7500/10000). Doubling
      // the target here would give 16500 instead.
      cpp6Mp5Ratio4To3Stream1.MaxBitrate = 11000;
      cpp6Mp5Ratio4To3Stream1.UseManualFrameQualitySettings = false;
      cpp6Mp5Ratio4To3Stream1.UseManualIFrameDistanceSettings = true;
      cpp6Mp5Ratio4To3Stream1.IFrameDistance = 30;
      cpp6Mp5Ratio4To3Stream1.EncodingInterval = 1;
      broker.Add(cpp6Mp5Ratio4To3Stream1);
      RecordingQualityPredefinedDataObject cpp6Mp5Ratio4To3Stream2 = new RecordingQualityPredefinedDataObject();
      cpp6Mp5Ratio4To3Stream2.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
      cpp6Mp5Ratio4To3Stream2.Stream = EncoderStreamEnum.Stream2;
      cpp6Mp5Ratio4To3Stream2.DisplayName = Res.Quality_Balanced;
      cpp6Mp5Ratio4To3Stream2.InternalName = DefaultRecordingQuality.Balanced.ToString();
      cpp6Mp5Ratio4To3Stream2.CIF = 11;
      cpp6Mp5Ratio4To3Stream2.Bitrate = 2500;
      cpp6Mp5Ratio4To3Stream2.MaxBitrate = 5000;
      cpp6Mp5Ratio4To3Stream2.UseManualFrameQualitySettings = false;
      cpp6Mp5Ratio4To3Stream2.UseManualIFrameDistanceSettings = true;
      cpp6Mp5Ratio4To3Stream2.IFrameDistance = 30;
      cpp6Mp5Ratio4To3Stream2.EncodingInterval = 1;
      broker.Add(cpp6Mp5Ratio4To3Stream2);
    }


        /// <summary>
        /// Adds the "bitrate optimized" predefined quality entries: 15 encoder platforms with one
        /// Stream1 and one Stream2 entry each, so 30 broker.Add calls in all. Every entry has the
        /// same DisplayName and InternalName, so Platform plus Stream is the only thing that tells
        /// them apart. A new platform therefore needs both of its stream entries. Nothing here
        /// checks for entries already in the broker, and each call adds all 30 again. broker must
        /// not be null, or the first Add throws a NullReferenceException.
        /// </summary>
        static void AddBitrateOptimizedGroupsV28(IObjectBroker broker) {
            // Each entry starts from a new instance. Without that, later entries would share one
            // object with an entry already passed to broker.Add, and would change it.
            RecordingQualityPredefinedDataObject qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            // ToString() on an enum value gives the member name, "BitrateOptimized". Renaming that
            // member changes the name stored on all 30 entries.
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 600;
            // Bitrate never exceeds MaxBitrate in any entry here. Most entries use double the
            // target (600 -> 1200), and the entries that differ are noted where they occur.
            qualityData.MaxBitrate = 1200;
            // Both manual flags are false and EncodingInterval is 1 in every entry. New entries
            // follow the same pattern unless a platform is meant to differ.
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            // For this platform Stream2 repeats Stream1 exactly. Cpp4Sd4CifDome and Other do the
            // same. For every other platform Stream2 has a lower target than Stream1. No platform
            // here gives Stream2 a higher target than Stream1.
            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd640X480;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // CIF has the same value for both streams of every platform in this method.
            qualityData.CIF = 11;
            qualityData.Bitrate = 600;
            qualityData.MaxBitrate = 1200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1000;
            qualityData.MaxBitrate = 2000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Sd4CifDome;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1000;
            qualityData.MaxBitrate = 2000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // This maximum is just under double the target: 700 -> 1350, not 1400. The same
            // 700/1350 pair is used for Stream2 of Cpp4Hd1080P30, Cpp6UltraHd and Cpp6Hd1080P30.
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1400;
            qualityData.MaxBitrate = 2800;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd720P60;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Stream2 for Cpp4Hd720P60 uses 750/1500, slightly above the 700/1350 of Cpp4Hd720P30.
            // It also matches Stream2 of Cpp4Hd1080P30Dome.
            qualityData.Bitrate = 750;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // The maximum is 1.8 times the target here (2500 -> 4500), not double.
            qualityData.Bitrate = 2500;
            qualityData.MaxBitrate = 4500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 750;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4MpP12;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // The maximum is about 1.67 times the target here (2400 -> 4000), not double.
            qualityData.Bitrate = 2400;
            qualityData.MaxBitrate = 4000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp4MpP12;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // Stream2 here uses 700/1500, a wider ratio than the 700/1350 of the HD platforms.
            // OtherHd Stream2 uses the same pair.
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 1600;
            // For both Cpp5Sd4Cif streams the maximum equals the target (1600/1600, 400/400).
            // These are the only entries with no headroom above the target bitrate.
            qualityData.MaxBitrate = 1600;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp5Sd4Cif;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            // The Stream2 target is a quarter of Stream1 (1600 / 4 = 400).
            qualityData.Bitrate = 400;
            qualityData.MaxBitrate = 400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Cpp6UltraHd and Cpp6Mp12Ration4To3 share the highest Stream1 values in this method
            // (6000/12000). For Cpp6UltraHd, Stream2 drops to 700/1350, less than an eighth of
            // that.
            qualityData.Bitrate = 6000;
            qualityData.MaxBitrate = 12000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6UltraHd;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Other;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // Other is the only platform with CIF 1. Both of its streams use 512/1024.
            qualityData.CIF = 1;
            qualityData.Bitrate = 512;
            qualityData.MaxBitrate = 1024;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Other;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 1;
            qualityData.Bitrate = 512;
            qualityData.MaxBitrate = 1024;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.OtherHd;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            // OtherHd shares CIF 3 with Cpp4Sd4CifDome and Cpp5Sd4Cif, but its Stream1 has a
            // 2500/5000 pair.
            qualityData.CIF = 3;
            qualityData.Bitrate = 2500;
            qualityData.MaxBitrate = 5000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.OtherHd;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 3;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1500;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            // Cpp6Hd1080P30 carries the same values as Cpp4Hd1080P30 on both streams: CIF 10,
            // 1600/3200 and 700/1350.
            qualityData.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Hd1080P30;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            qualityData.Bitrate = 700;
            qualityData.MaxBitrate = 1350;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 6000;
            qualityData.MaxBitrate = 12000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // This Stream2 pair (1200/2400, CIF 11) is the same as Stream2 of Cpp6Mp5Ratio4To3.
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // The maximum is about 1.78 times the target here (4500 -> 8000), not double.
            qualityData.Bitrate = 4500;
            qualityData.MaxBitrate = 8000;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 10;
            // Stream2 here uses 1600/3200, the same pair as Stream1 of Cpp4Hd1080P30 and
            // Cpp6Hd1080P30.
            qualityData.Bitrate = 1600;
            qualityData.MaxBitrate = 3200;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            qualityData.Stream = EncoderStreamEnum.Stream1;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            // Both values are exactly 1.1 times the Cpp6Mp5Ratio16To9 Stream1 entry: 4500 * 1.1 =
            // 4950 and 8000 * 1.1 = 8800. CIF is 11 here instead of 10.
            qualityData.Bitrate = 4950;
            qualityData.MaxBitrate = 8800;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);

            qualityData = new RecordingQualityPredefinedDataObject();
            qualityData.Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            qualityData.Stream = EncoderStreamEnum.Stream2;
            qualityData.DisplayName = Res.Quality_BitRateOptimized;
            qualityData.InternalName = DefaultRecordingQuality.BitrateOptimized.ToString();
            qualityData.CIF = 11;
            qualityData.Bitrate = 1200;
            qualityData.MaxBitrate = 2400;
            qualityData.UseManualFrameQualitySettings = false;
            qualityData.UseManualIFrameDistanceSettings = false;
            qualityData.EncodingInterval = 1;
            broker.Add(qualityData);
        }

        /// <summary>
        /// Adds one bitrate-optimized profile for Stream1 and one for Stream2 on every encoder
        /// platform, 34 objects in total. All of them share the same DisplayName and InternalName,
        /// so only Platform and Stream tell two entries apart. Adding a platform means adding both
        /// streams.
        /// </summary>
        internal static void AddBitrateOptimizedGroups(IObjectBroker broker)
        {
            // The same local is reassigned for every entry, so each object must be passed to
            // broker.Add before the next initializer replaces it. Moving an Add below the next
            // assignment would silently drop that profile.
            RecordingQualityPredefinedDataObject item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd640X480,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 600,
                MaxBitrate = 1200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd640X480,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 600,
                MaxBitrate = 1200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1000,
                MaxBitrate = 2000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Sd4CifDome,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1000,
                MaxBitrate = 2000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // Stream2 gets a lower target than Stream1 on the HD platforms, here 700 against 1200.
            // Stream1 and Stream2 are equal only on the SD and generic SD platforms.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P60,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1400,
                MaxBitrate = 2800,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd720P60,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 750,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 2500,
                MaxBitrate = 4500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 750,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4MpP12,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 2400,
                MaxBitrate = 4000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp4MpP12,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 700,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // Bitrate equals MaxBitrate on both streams of this platform (1600/1600 and 400/400),
            // so the rate has no headroom above its target.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 1600,
                MaxBitrate = 1600,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp5Sd4Cif,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 400,
                MaxBitrate = 400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6UltraHd,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 6000,
                MaxBitrate = 12000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6UltraHd,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            // The generic SD fallback uses the lowest CIF value and rates in this method, 512 with
            // a 1024 cap, on both streams.
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Other,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 1,
                Bitrate = 512,
                MaxBitrate = 1024,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Other,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 1,
                Bitrate = 512,
                MaxBitrate = 1024,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 10,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.OtherHd,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 2500,
                MaxBitrate = 5000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.OtherHd,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 3,
                Bitrate = 700,
                MaxBitrate = 1500,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Hd1080P30,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 700,
                MaxBitrate = 1350,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 6000,
                MaxBitrate = 12000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 4500,
                MaxBitrate = 8000,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 10,
                Bitrate = 1600,
                MaxBitrate = 3200,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                Stream = EncoderStreamEnum.Stream1,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 4950,
                MaxBitrate = 8800,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
            item = new RecordingQualityPredefinedDataObject
            {
                Platform = EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                Stream = EncoderStreamEnum.Stream2,
                DisplayName = Res.Quality_BitRateOptimized,
                InternalName = DefaultRecordingQuality.BitrateOptimized.ToString(),
                CIF = 11,
                Bitrate = 1200,
                MaxBitrate = 2400,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = true,
                IFrameDistance = 30,
                EncodingInterval = 1
            };
            broker.Add(item);
        }

        internal static void CreateAndAddProfile(
            IObjectBroker broker,
            EncoderPlatformEnum platform,
            EncoderStreamEnum stream,
            ProfileParam profileParam,
            VcsCIFResolution resolution,
            int bitrate,
            int maxBitrate,
            bool manualIframeDistance,
            int iframeDistance)
        {
            // This overload fixes the GOP structure to IP and bitrate optimization to Medium, and
            // it discards the created object. Call the full overload to pick other values or to
            // keep the reference.
            CreateAndAddProfile(broker, platform, stream, profileParam, resolution, bitrate, maxBitrate, manualIframeDistance, iframeDistance, GopStructureEnum.IP, BitrateOptimizationEnum.Medium);
        }

        /// <summary>
        /// Builds one predefined profile and adds it to the broker before returning it, so the
        /// returned object is already in the store. Frame-quality settings are always left
        /// automatic.
        /// </summary>
        internal static RecordingQualityPredefinedDataObject CreateAndAddProfile(
            IObjectBroker broker,
            EncoderPlatformEnum platform,
            EncoderStreamEnum stream,
            ProfileParam profileParam,
            VcsCIFResolution resolution,
            int bitrate,
            int maxBitrate,
            bool manualIframeDistance,
            int iframeDistance,
            GopStructureEnum gop,
            BitrateOptimizationEnum bitrateReduction)
        {
            var item = new RecordingQualityPredefinedDataObject
            {
                Platform = platform,
                Stream = stream,
                DisplayName = profileParam.DisplayName,
                InternalName = profileParam.InternalName,
                CIF = (int)resolution,
                Bitrate = bitrate,
                MaxBitrate = maxBitrate,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = manualIframeDistance,
                IFrameDistance = iframeDistance,
                EncodingInterval = profileParam.Interval,
                Gop = gop,
                BitrateOptimization = bitrateReduction
            };

            broker.Add(item);
            return item;
        }

        /// <summary>
        /// This variant never enables manual I-frame spacing and never sets IFrameDistance, Gop or
        /// BitrateOptimization. Those fields keep the object's defaults. It also returns nothing,
        /// unlike the full CreateAndAddProfile.
        /// </summary>
        internal static void CreateAndAddProfileV37(IObjectBroker broker, EncoderPlatformEnum platform, EncoderStreamEnum stream, ProfileParam profileParam, VcsCIFResolution resolution, int bitrate, int maxBitrate)
        {
            var item = new RecordingQualityPredefinedDataObject
            {
                Platform = platform,
                Stream = stream,
                DisplayName = profileParam.DisplayName,
                InternalName = profileParam.InternalName,
                CIF = (int)resolution,
                Bitrate = bitrate,
                MaxBitrate = maxBitrate,
                UseManualFrameQualitySettings = false,
                UseManualIFrameDistanceSettings = false,
                EncodingInterval = profileParam.Interval
            };

            broker.Add(item);
        }

        /// <summary>
        /// Both streams share the resolution, the encoding interval and the I-frame setting, and
        /// only the bitrates differ. Stream1 is always added before Stream2.
        /// </summary>
        private static void CreateAndAddProfiles(IObjectBroker broker, EncoderPlatformEnum platform, ProfileParam profileParam, VcsCIFResolution resolution, int bitrateStream1, int maxBitrateStream1, int bitrateStream2, int maxBitrateStream2, bool manualIframeDistance, int iframeDistance)
        {
            CreateAndAddProfile(broker, platform, EncoderStreamEnum.Stream1, profileParam, resolution, bitrateStream1, maxBitrateStream1, manualIframeDistance, iframeDistance);
            CreateAndAddProfile(broker, platform, EncoderStreamEnum.Stream2, profileParam, resolution, bitrateStream2, maxBitrateStream2, manualIframeDistance, iframeDistance);
        }

        /// <summary>
        /// This is the same pair as CreateAndAddProfiles, but each stream goes through the V37
        /// builder, so no I-frame distance is stored.
        /// </summary>
        private static void CreateAndAddProfilesV37(IObjectBroker broker, EncoderPlatformEnum platform, ProfileParam profileParam, VcsCIFResolution resolution, int bitrateStream1, int maxBitrateStream1, int bitrateStream2, int maxBitrateStream2)
        {
            CreateAndAddProfileV37(broker, platform, EncoderStreamEnum.Stream1, profileParam, resolution, bitrateStream1, maxBitrateStream1);
            CreateAndAddProfileV37(broker, platform, EncoderStreamEnum.Stream2, profileParam, resolution, bitrateStream2, maxBitrateStream2);
        }

        /// <summary>
        /// The bitrate table here must stay identical to the one in AddImageOptimizedGroupsIps2.
        /// The two methods differ only in whether manual I-frame distance is stored.
        /// </summary>
        private static void AddImageOptimizedGroupsIps2V37(IObjectBroker broker)
        {
            // The trailing 2 passed to ProfileParam differs from the EncodingInterval of 1 used in
            // AddBitrateOptimizedGroups. Each profile reads its EncodingInterval from
            // profileParam.Interval.
            ProfileParam profileParam = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            // The argument order is the Stream1 target and cap, then the Stream2 target and cap.
            // Swapping the pairs would give the secondary stream the higher rate.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, profileParam, VcsCIFResolution.Vga, 1990, 3183, 1990, 3183);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, profileParam, VcsCIFResolution.CIF4, 3322, 4983, 3322, 4983);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, profileParam, VcsCIFResolution.Sd432p, 4778, 7166, 2150, 3504);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, profileParam, VcsCIFResolution.Sd432p, 6230, 9969, 2741, 4154);
            // The Stream1 cap is 1.5 times its target on several rows, for example 6370 to 9555
            // here and 3322 to 4983 above. Other rows use different ratios, such as 21000 to
            // 24000.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2150, 3504);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2628, 3981);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, profileParam, VcsCIFResolution.Vga, 6489, 8652, 1442, 2884);
            // The target equals the cap on both streams of this platform (1593 and 557), the same
            // no-headroom rule as its bitrate-optimized entry.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, profileParam, VcsCIFResolution.CIF4, 1593, 1593, 557, 557);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, profileParam, VcsCIFResolution.Sd432p, 21000, 24000, 2025, 3300);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6000, 9000, 2025, 3300);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, profileParam, VcsCIFResolution.Vga, 21000, 24000, 4500, 6750);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, profileParam, VcsCIFResolution.Sd432p, 9000, 11250, 6000, 9000);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, profileParam, VcsCIFResolution.Vga, 9900, 12375, 4500, 6750);
            // The generic platforms use CIF4 here although their bitrate-optimized entries store
            // other CIF integers.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, profileParam, VcsCIFResolution.CIF4, 750, 1500, 750, 1500);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, profileParam, VcsCIFResolution.CIF4, 3750, 7500, 1500, 3000);
        }

        /// <summary>
        /// Adds the ImageOptimized2 profiles for both streams of every platform, with manual
        /// I-frame distance. The spacing is 10 for the SD and generic SD platforms and 30 for all
        /// others, the same split as in the bitrate-optimized set.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps2(IObjectBroker broker)
        {
            ProfileParam profileParam = new ProfileParam(Res.Quality_ImageOptimized_2, DefaultRecordingQuality.ImageOptimized2.ToString(), 2);

            // Each call adds two objects, so this method adds 30 profiles in total.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, profileParam, VcsCIFResolution.Vga, 1990, 3183, 1990, 3183, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, profileParam, VcsCIFResolution.CIF4, 3322, 4983, 3322, 4983, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, profileParam, VcsCIFResolution.Sd432p, 4778, 7166, 2150, 3504, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, profileParam, VcsCIFResolution.Sd432p, 6230, 9969, 2741, 4154, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2150, 3504, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, profileParam, VcsCIFResolution.Sd432p, 6370, 9555, 2628, 3981, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, profileParam, VcsCIFResolution.Vga, 6489, 8652, 1442, 2884, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, profileParam, VcsCIFResolution.CIF4, 1593, 1593, 557, 557, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, profileParam, VcsCIFResolution.Sd432p, 21000, 24000, 2025, 3300, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, profileParam, VcsCIFResolution.Sd432p, 6000, 9000, 2025, 3300, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, profileParam, VcsCIFResolution.Vga, 21000, 24000, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, profileParam, VcsCIFResolution.Sd432p, 9000, 11250, 6000, 9000, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, profileParam, VcsCIFResolution.Vga, 9900, 12375, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, profileParam, VcsCIFResolution.CIF4, 750, 1500, 750, 1500, true, 10);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, profileParam, VcsCIFResolution.CIF4, 3750, 7500, 1500, 3000, true, 30);
        }

        #region Add Recording Quality Groups

        /// <summary>
        /// Adds the image-optimized level-4 profile for every encoder platform, using the call form
        /// that takes no trailing flag or count. AddImageOptimizedGroupsIps4 carries the same
        /// platforms, resolutions and four numbers for each row, so a change to one row has to be
        /// repeated there.
        /// </summary>
        private static void AddImageOptimizedGroupsIps4V37(IObjectBroker broker)
        {
            // The trailing 4 matches the "4" in both the resource name and the
            // DefaultRecordingQuality member. Keep the three in step when adding a level.
            var imageOptimized4 = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            // The numbers come in two pairs. For SD platforms like this one, both pairs are
            // identical (1492/2388 twice). HD and megapixel rows below use a smaller second pair.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized4, VcsCIFResolution.Vga, 1492, 2388, 1492, 2388);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized4, VcsCIFResolution.CIF4, 2646, 3969, 2646, 3969);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized4, VcsCIFResolution.Sd432p, 3583, 5375, 1612, 2628);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized4, VcsCIFResolution.Sd432p, 4961, 7937, 2183, 3307);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4778, 7166, 1612, 2628);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized4, VcsCIFResolution.Sd432p, 4777, 7166, 1971, 2986);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized4, VcsCIFResolution.Vga, 3978, 5304, 884, 1768);
            // This is the only platform whose lower and upper numbers are equal within each pair
            // (1194/1194, 418/418). That leaves no range between them at this level.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized4, VcsCIFResolution.CIF4, 1194, 1194, 418, 418);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized4, VcsCIFResolution.Sd432p, 15750, 18000, 1519, 2475);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4500, 6750, 1519, 2475);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized4, VcsCIFResolution.Vga, 15750, 18000, 3375, 5063);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized4, VcsCIFResolution.Sd432p, 6750, 8438, 4500, 6750);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized4, VcsCIFResolution.Vga, 7425, 9281, 3375, 5063);
            // The Other and OtherHd rows act as catch-all platforms. Other keeps identical pairs
            // like the SD rows, while OtherHd scales its second pair down like the HD rows.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, imageOptimized4, VcsCIFResolution.CIF4, 563, 1125, 563, 1125);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, imageOptimized4, VcsCIFResolution.CIF4, 2813, 5625, 1125, 2250);
        }

        /// <summary>
        /// This is the same table as AddImageOptimizedGroupsIps4V37, with two extra arguments: the
        /// flag is always true, and the count is either DefaultSchedulesCount or 30. The four
        /// numbers per platform must stay identical between the two methods.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps4(IObjectBroker broker)
        {
            var imageOptimized4 = new ProfileParam(Res.Quality_ImageOptimized_4, DefaultRecordingQuality.ImageOptimized4.ToString(), 4);

            // SD platforms, plus Cpp5Sd4Cif and Other, pass DefaultSchedulesCount. Every HD,
            // megapixel and OtherHd row passes a literal 30 instead.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized4, VcsCIFResolution.Vga, 1492, 2388, 1492, 2388, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized4, VcsCIFResolution.CIF4, 2646, 3969, 2646, 3969, true, DefaultSchedulesCount);
            // From here on, HD rows pass 30 rather than DefaultSchedulesCount. A new HD platform
            // should follow this split so it matches its neighbours.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized4, VcsCIFResolution.Sd432p, 3583, 5375, 1612, 2628, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized4, VcsCIFResolution.Sd432p, 4961, 7937, 2183, 3307, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4778, 7166, 1612, 2628, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized4, VcsCIFResolution.Sd432p, 4777, 7166, 1971, 2986, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized4, VcsCIFResolution.Vga, 3978, 5304, 884, 1768, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized4, VcsCIFResolution.CIF4, 1194, 1194, 418, 418, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized4, VcsCIFResolution.Sd432p, 15750, 18000, 1519, 2475, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized4, VcsCIFResolution.Sd432p, 4500, 6750, 1519, 2475, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized4, VcsCIFResolution.Vga, 15750, 18000, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized4, VcsCIFResolution.Sd432p, 6750, 8438, 4500, 6750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized4, VcsCIFResolution.Vga, 7425, 9281, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, imageOptimized4, VcsCIFResolution.CIF4, 563, 1125, 563, 1125, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, imageOptimized4, VcsCIFResolution.CIF4, 2813, 5625, 1125, 2250, true, 30);
        }

        /// <summary>
        /// Image-optimized level 8 uses the same platforms and resolutions as level 4. Its numbers
        /// are about three quarters of the level-4 ones. For example, Cpp4Sd640X480 gives 1492 ×
        /// 0.75 = 1119 and 2388 × 0.75 = 1791.
        /// </summary>
        private static void AddImageOptimizedGroupsIps8V37(IObjectBroker broker)
        {
            // The trailing 8 must agree with ImageOptimized8 and the level-8 resource text.
            var imageOptimized8 = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized8, VcsCIFResolution.Vga, 1119, 1791, 1119, 1791);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized8, VcsCIFResolution.CIF4, 1985, 2977, 1985, 2977);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized8, VcsCIFResolution.Sd432p, 2687, 4031, 1209, 1971);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized8, VcsCIFResolution.Sd432p, 3721, 5953, 1637, 2480);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1209, 1971);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1478, 2239);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized8, VcsCIFResolution.Vga, 2984, 3978, 663, 1326);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized8, VcsCIFResolution.CIF4, 896, 896, 314, 314);
            // 18000 × 0.75 = 13500 and 15750 × 0.75 = 11812.5, which is rounded up to 11813.
            // Recompute the other numbers the same way if the level-4 row changes.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized8, VcsCIFResolution.Sd432p, 11813, 13500, 1139, 1856);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3375, 5063, 1139, 1856);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized8, VcsCIFResolution.Vga, 11813, 13500, 2531, 3797);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized8, VcsCIFResolution.Sd432p, 5063, 6328, 3375, 5063);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized8, VcsCIFResolution.Vga, 5569, 6961, 2531, 3797);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, imageOptimized8, VcsCIFResolution.CIF4, 422, 844, 422, 844);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, imageOptimized8, VcsCIFResolution.CIF4, 2109, 4219, 844, 1688);
        }

        /// <summary>
        /// This mirrors AddImageOptimizedGroupsIps8V37 row for row, adding the true flag and the
        /// per-platform count. Changes to the numbers belong in both methods.
        /// </summary>
        internal static void AddImageOptimizedGroupsIps8(IObjectBroker broker)
        {
            var imageOptimized8 = new ProfileParam(Res.Quality_ImageOptimized_8, DefaultRecordingQuality.ImageOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, imageOptimized8, VcsCIFResolution.Vga, 1119, 1791, 1119, 1791, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, imageOptimized8, VcsCIFResolution.CIF4, 1985, 2977, 1985, 2977, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, imageOptimized8, VcsCIFResolution.Sd432p, 2687, 4031, 1209, 1971, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, imageOptimized8, VcsCIFResolution.Sd432p, 3721, 5953, 1637, 2480, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1209, 1971, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, imageOptimized8, VcsCIFResolution.Sd432p, 3583, 5375, 1478, 2239, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, imageOptimized8, VcsCIFResolution.Vga, 2984, 3978, 663, 1326, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, imageOptimized8, VcsCIFResolution.CIF4, 896, 896, 314, 314, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, imageOptimized8, VcsCIFResolution.Sd432p, 11813, 13500, 1139, 1856, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, imageOptimized8, VcsCIFResolution.Sd432p, 3375, 5063, 1139, 1856, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, imageOptimized8, VcsCIFResolution.Vga, 11813, 13500, 2531, 3797, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, imageOptimized8, VcsCIFResolution.Sd432p, 5063, 6328, 3375, 5063, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, imageOptimized8, VcsCIFResolution.Vga, 5569, 6961, 2531, 3797, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, imageOptimized8, VcsCIFResolution.CIF4, 422, 844, 422, 844, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, imageOptimized8, VcsCIFResolution.CIF4, 2109, 4219, 844, 1688, true, 30);
        }

        /// <summary>
        /// Balanced level 2 mostly sets the upper number of each pair to about twice the lower one.
        /// For example, Cpp4Sd640X480 gives 797 × 2 ≈ 1593 and Cpp6UltraHd gives 9000 × 2 = 18000.
        /// Image-optimized rows use a narrower ratio near 1.5.
        /// </summary>
        private static void AddBalancedGroupsIps2V37(IObjectBroker broker)
        {
            // The trailing 2 matches Balanced2 and the level-2 resource text.
            var balanced2 = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced2, VcsCIFResolution.Vga, 797, 1593, 797, 1593);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced2, VcsCIFResolution.CIF4, 1330, 2659, 1330, 2659);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced2, VcsCIFResolution.Sd432p, 1990, 3979, 875, 1751);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced2, VcsCIFResolution.Sd432p, 2492, 4984, 1080, 2160);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2787, 5574, 876, 1752);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced2, VcsCIFResolution.Sd432p, 3186, 5575, 1035, 2071);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced2, VcsCIFResolution.Vga, 3606, 7213, 1082, 2164);
            // As in image-optimized, Cpp5Sd4Cif keeps the lower and upper numbers equal within
            // each pair.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced2, VcsCIFResolution.CIF4, 1434, 1434, 398, 398);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced2, VcsCIFResolution.Sd432p, 9000, 18000, 825,1650);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2625, 5250, 825,1650);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced2, VcsCIFResolution.Vga, 9000, 18000, 1875,3750);
            // Unlike the other rows, this platform's first pair (563/750) is smaller than its
            // second pair (2625/5250). The same layout repeats at balanced levels 4 and 8 in both
            // method variants.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced2, VcsCIFResolution.Sd432p, 563, 750, 2625, 5250);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced2, VcsCIFResolution.Vga, 6188, 8250,1875, 3750);
            // Only the Other platform uses CIF2 in the balanced groups. The image-optimized groups
            // give it CIF4.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced2, VcsCIFResolution.CIF2, 525, 1050, 525, 1050);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced2, VcsCIFResolution.CIF4, 2625, 5250, 1125, 2250);
        }

        /// <summary>
        /// This is the same table as AddBalancedGroupsIps2V37 plus the true flag and the schedule
        /// count. The row order and the values are meant to match exactly.
        /// </summary>
        internal static void AddBalancedGroupsIps2(IObjectBroker broker)
        {
            var balanced2 = new ProfileParam(Res.Quality_Balanced_2, DefaultRecordingQuality.Balanced2.ToString(), 2);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced2, VcsCIFResolution.Vga, 797, 1593, 797, 1593, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced2, VcsCIFResolution.CIF4, 1330, 2659, 1330, 2659, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced2, VcsCIFResolution.Sd432p, 1990, 3979, 875, 1751, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced2, VcsCIFResolution.Sd432p, 2492, 4984, 1080, 2160, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2787, 5574, 876, 1752, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced2, VcsCIFResolution.Sd432p, 3186, 5575, 1035, 2071, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced2, VcsCIFResolution.Vga, 3606, 7213, 1082, 2164, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced2, VcsCIFResolution.CIF4, 1434, 1434, 398, 398, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced2, VcsCIFResolution.Sd432p, 9000, 18000, 825, 1650, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced2, VcsCIFResolution.Sd432p, 2625, 5250, 825, 1650, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced2, VcsCIFResolution.Vga, 9000, 18000, 1875, 3750, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced2, VcsCIFResolution.Sd432p, 563, 750, 2625, 5250, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced2, VcsCIFResolution.Vga, 6188, 8250, 1875, 3750, true, 30);
            // Other stays on DefaultSchedulesCount and CIF2 here, matching its V37 row.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced2, VcsCIFResolution.CIF2, 525, 1050, 525, 1050, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced2, VcsCIFResolution.CIF4, 2625, 5250, 1125, 2250, true, 30);
        }

        /// <summary>
        /// Balanced level 4 is about three quarters of level 2. For example, Cpp4Sd640X480 gives
        /// 797 × 0.75 ≈ 598 and 1593 × 0.75 ≈ 1195. Each pair still keeps the roughly two-to-one
        /// spread.
        /// </summary>
        private static void AddBalancedGroupsIps4V37(IObjectBroker broker)
        {
            // The trailing 4 matches Balanced4 and its resource text.
            var balanced4 = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced4, VcsCIFResolution.Vga, 598, 1195, 598, 1195);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced4, VcsCIFResolution.CIF4, 1058, 2115, 1058, 2115);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced4, VcsCIFResolution.Sd432p, 1492, 2984, 657, 1313);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced4, VcsCIFResolution.Sd432p, 1984, 3969, 860, 1720);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 2090, 4180, 657, 1314);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced4, VcsCIFResolution.Sd432p, 2389, 4181, 776, 1553);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced4, VcsCIFResolution.Vga, 2210, 4421, 663, 1326);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced4, VcsCIFResolution.CIF4, 1075, 1075, 299, 299);
            // 9000 × 0.75 = 6750 and 825 × 0.75 ≈ 619. This is the same scaling as the other rows.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced4, VcsCIFResolution.Sd432p, 6750, 13500, 619, 1238);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 1969, 3938, 619, 1238);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced4, VcsCIFResolution.Vga, 6750, 13500, 1406,2813);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced4, VcsCIFResolution.Sd432p, 422, 563, 1969, 3938);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced4, VcsCIFResolution.Vga, 4641, 6188, 1406, 2813);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced4, VcsCIFResolution.CIF2, 394, 788, 394, 788);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced4, VcsCIFResolution.CIF4, 1969, 3938, 844, 1688);
        }

        /// <summary>
        /// This mirrors AddBalancedGroupsIps4V37, adding the true flag and the count. Edit both
        /// methods together.
        /// </summary>
        internal static void AddBalancedGroupsIps4(IObjectBroker broker)
        {
            var balanced4 = new ProfileParam(Res.Quality_Balanced_4, DefaultRecordingQuality.Balanced4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced4, VcsCIFResolution.Vga, 598, 1195, 598, 1195, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced4, VcsCIFResolution.CIF4, 1058, 2115, 1058, 2115, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced4, VcsCIFResolution.Sd432p, 1492, 2984, 657, 1313, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced4, VcsCIFResolution.Sd432p, 1984, 3969, 860, 1720, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 2090, 4180, 657, 1314, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced4, VcsCIFResolution.Sd432p, 2389, 4181, 776, 1553, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced4, VcsCIFResolution.Vga, 2210, 4421, 663, 1326, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced4, VcsCIFResolution.CIF4, 1075, 1075, 299, 299, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced4, VcsCIFResolution.Sd432p, 6750, 13500, 619, 1238, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced4, VcsCIFResolution.Sd432p, 1969, 3938, 619, 1238, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced4, VcsCIFResolution.Vga, 6750, 13500, 1406, 2813, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced4, VcsCIFResolution.Sd432p, 422, 563, 1969, 3938, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced4, VcsCIFResolution.Vga, 4641, 6188, 1406, 2813, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced4, VcsCIFResolution.CIF2, 394, 788, 394, 788, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced4, VcsCIFResolution.CIF4, 1969, 3938, 844, 1688, true, 30);
        }

        /// <summary>
        /// Balanced level 8 is about three quarters of level 4. For example, Cpp4Sd640X480 gives
        /// 598 × 0.75 ≈ 448 and 1195 × 0.75 ≈ 896, and OtherHd gives 1969 × 0.75 ≈ 1477.
        /// </summary>
        private static void AddBalancedGroupsIps8V37(IObjectBroker broker)
        {
            // The trailing 8 matches Balanced8 and its resource text.
            var balanced8 = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced8, VcsCIFResolution.Vga, 448, 896, 448, 896);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced8, VcsCIFResolution.CIF4, 793, 1586, 793, 1586);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced8, VcsCIFResolution.Sd432p, 1119, 2238, 492, 985);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced8, VcsCIFResolution.Sd432p, 1488, 2976, 645, 1290);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1568, 3135, 493, 985);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced8, VcsCIFResolution.Sd432p, 1792, 3136, 582, 1165);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12, balanced8, VcsCIFResolution.Vga, 1658, 3316, 497, 995);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced8, VcsCIFResolution.CIF4, 806, 806, 224, 224);
            // 6750 × 0.75 ≈ 5063 and 13500 × 0.75 = 10125. The second pair goes from 619/1238 to
            // 464/928 by the same factor.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced8, VcsCIFResolution.Sd432p, 5063, 10125, 464, 928);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1477, 2953, 464, 928);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced8, VcsCIFResolution.Vga, 5063, 10125, 1055,2109);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced8, VcsCIFResolution.Sd432p, 316, 422, 1477, 2953);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced8, VcsCIFResolution.Vga, 3480, 4641, 1055,2109);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other, balanced8, VcsCIFResolution.CIF2, 295, 591, 295, 591);
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd, balanced8, VcsCIFResolution.CIF4, 1477, 2953, 633, 1266);
        }

        /// <summary>
        /// This mirrors AddBalancedGroupsIps8V37 with the extra flag and count. The per-platform
        /// numbers must match that method.
        /// </summary>
        internal static void AddBalancedGroupsIps8(IObjectBroker broker)
        {
            var balanced8 = new ProfileParam(Res.Quality_Balanced_8, DefaultRecordingQuality.Balanced8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480, balanced8, VcsCIFResolution.Vga, 448, 896, 448, 896, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome, balanced8, VcsCIFResolution.CIF4, 793, 1586, 793, 1586, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30, balanced8, VcsCIFResolution.Sd432p, 1119, 2238, 492, 985, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60, balanced8, VcsCIFResolution.Sd432p, 1488, 2976, 645, 1290, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1568, 3135, 493, 985, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome, balanced8, VcsCIFResolution.Sd432p, 1792, 3136, 582, 1165, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12, balanced8, VcsCIFResolution.Vga, 1658, 3316, 497, 995, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif, balanced8, VcsCIFResolution.CIF4, 806, 806, 224, 224, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd, balanced8, VcsCIFResolution.Sd432p, 5063, 10125, 464, 928, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30, balanced8, VcsCIFResolution.Sd432p, 1477, 2953, 464, 928, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3, balanced8, VcsCIFResolution.Vga, 5063, 10125, 1055, 2109, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9, balanced8, VcsCIFResolution.Sd432p, 316, 422, 1477, 2953, true, 30);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3, balanced8, VcsCIFResolution.Vga, 3480, 4641, 1055, 2109, true, 30);
            // Other keeps DefaultSchedulesCount and CIF2 at every balanced level, while OtherHd
            // keeps 30 and CIF4.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other, balanced8, VcsCIFResolution.CIF2, 295, 591, 295, 591, true, DefaultSchedulesCount);
            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd, balanced8, VcsCIFResolution.CIF4, 1477, 2953, 633, 1266, true, 30);
        }

        #endregion

        /// <summary>
        /// Creates a set of IPS2 stream one / stream two only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps2V37(IObjectBroker broker)
        {
            // The last argument, 2, matches the "_2" quality name and BitrateOptimized2, as the
            // IPS4 and IPS8 groups pass 4 and 8.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_2,
                DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            // The four numbers come in two pairs, with the second value of each pair about double
            // the first. For example, 478 and 956 are 478 × 2 = 956.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                478, 956, 478, 956);    //2x Sd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                750, 1500, 750, 1500);    //2x Sdome4Cif, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1912, 558, 1076);    //2x Hd720p30, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                1162, 2324, 623, 1245);    //2x Hd720p60, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1274, 2548, 557, 1075);    //2x Hd1080p30, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1875, 3375, 563, 1125);    //2x Hd1080p30Dome, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1730, 2883, 505, 1081);    //2x Mp12, IPS2

            // The Cpp5 values are equal within each pair (1200, 1200 and 300, 300), unlike the
            // other platforms.
            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                1200, 1200, 300, 300);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                4500, 9000, 525, 1013);    //Uhd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1200, 2400, 525, 1013);    //Hd, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                4500, 9000, 900, 1800);    //Mp 4:3, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6000, 1200, 2400);    //Mp 16:9, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                3713, 6600, 900, 1800);    //Mp 4:3, IPS2

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                384, 768, 384, 768);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1875, 3750, 525, 1125); //MA4
        }

        /// <summary>
        /// Creates a set of IPS2 stream one / stream two only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps2(IObjectBroker broker)
        {
            // This builds the same table as the V37 variant with the same bitrates. It adds the
            // flag true and a per-platform count.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_2, DefaultRecordingQuality.BitrateOptimized2.ToString(), 2);

            // The SD, Cpp5 and Other platforms pass DefaultSchedulesCount, while the HD and
            // megapixel platforms pass 30.
            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                478, 956, 478, 956, true, DefaultSchedulesCount);    //2x Sd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                750, 1500, 750, 1500, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1912, 558, 1076, true, 30);    //2x Hd720p30, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                1162, 2324, 623, 1245, true, 30);    //2x Hd720p60, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1274, 2548, 557, 1075, true, 30);    //2x Hd1080p30, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1875, 3375, 563, 1125, true, 30);    //2x Hd1080p30Dome, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1730, 2883, 505, 1081, true, 30);    //2x Mp12, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                1200, 1200, 300, 300, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                4500, 9000, 525, 1013, true, 30);    //Uhd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                1200, 2400, 525, 1013, true, 30);    //Hd, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                4500, 9000, 900, 1800, true, 30);    //Mp 4:3, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6000, 1200, 2400, true, 30);    //Mp 16:9, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                3713, 6600, 900, 1800, true, 30);    //Mp 4:3, IPS2

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                384, 768, 384, 768, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1875, 3750, 525, 1125, true, 30);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS4 only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps4V37(IObjectBroker broker)
        {
            // The IPS4 bitrates are the IPS2 ones scaled by about 0.75. For example, 478 × 0.75 =
            // 358.5, which rounds to 359, and 956 × 0.75 = 717.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                359, 717, 359, 717);    //2x Sd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                563, 1125, 563, 1125);    //2x Sdome4Cif, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1434, 418, 807);    //2x Hd720p30, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                926, 1852, 496, 992);    //2x Hd720p60, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1911, 418, 806);    //2x Hd1080p30, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1406, 2531, 422, 844);    //2x Hd1080p30Dome, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1062, 1770, 310, 664);    //Mp12, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                900, 900, 225, 225);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6750, 394, 759);    //Uhd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                900, 1800, 394, 759);    //Hd, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                3375, 6750, 675, 1350);    //Mp 4:3, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 4500, 900, 1800);    //Mp 16:9, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2784, 4950, 675, 1350);    //Mp 4:3, IPS4

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                288, 576, 288, 576);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1406, 2813, 394, 844);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS4 only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps4(IObjectBroker broker)
        {
            // The bitrates must stay identical to AddBitrateOptimizedGroupsIps4V37 so both system
            // kinds get matching profiles.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_4, DefaultRecordingQuality.BitrateOptimized4.ToString(), 4);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                359, 717, 359, 717, true, DefaultSchedulesCount);    //2x Sd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                563, 1125, 563, 1125, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1434, 418, 807, true, 30);    //2x Hd720p30, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                926, 1852, 496, 992, true, 30);    //2x Hd720p60, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                956, 1911, 418, 806, true, 30);    //2x Hd1080p30, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1406, 2531, 422, 844, true, 30);    //2x Hd1080p30Dome, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                1062, 1770, 310, 664, true, 30);    //Mp12, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                900, 900, 225, 225, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                3375, 6750, 394, 759, true, 30);    //Uhd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                900, 1800, 394, 759, true, 30);    //Hd, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                3375, 6750, 675, 1350, true, 30);    //Mp 4:3, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 4500, 900, 1800, true, 30);    //Mp 16:9, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2784, 4950, 675, 1350, true, 30);    //Mp 4:3, IPS4

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                288, 576, 288, 576, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1406, 2813, 394, 844, true, 30);    //MA4
        }

        /// <summary>
        /// Creates a set of IPS8 only profiles.
        /// Target are VTM/VRM systems only, where no Cpp5 encoder is supported!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        private static void AddBitrateOptimizedGroupsIps8V37(IObjectBroker broker)
        {
            // The IPS8 bitrates are the IPS4 ones scaled by about 0.75 again. For example, 359 ×
            // 0.75 = 269.25, which gives 269, and 1125 × 0.75 = 843.75, which gives 844.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                269, 538, 269, 538);    //2x Sd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                422, 844, 422, 844);    //2x Sdome4Cif, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                538, 1076, 314, 605);    //2x Hd720p30, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                695, 1389, 372, 744);    //2x Hd720p60, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1433, 314, 605);    //2x Hd1080p30, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1055, 1898, 316, 633);    //2x Hd1080p30Dome, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                797, 1328, 232, 498);    //2x Mp12, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                675, 675, 169, 169);    //cpp5sd

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 5063, 295, 570);    //Uhd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                675, 1350, 295, 570);    //Hd, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                2531, 5063, 506, 1013);    //Mp 4:3, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                1898, 3375, 675, 1350);    //Mp 16:9, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2088, 3713, 506, 1013);    //Mp 4:3, IPS8

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                216, 432, 216, 432);    //Other

            CreateAndAddProfilesV37(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1055, 2109, 295, 633); //MA4
        }

        /// <summary>
        /// Creates a set of IPS8 only profiles.
        /// Target are non-VTM/VRM systems only!
        /// Existing profiles are not updated/overwritten!
        /// </summary>
        internal static void AddBitrateOptimizedGroupsIps8(IObjectBroker broker)
        {
            // The bitrates must stay identical to AddBitrateOptimizedGroupsIps8V37. Only the
            // trailing flag and count differ.
            ProfileParam profileParam = new ProfileParam(Res.Quality_BitRateOptimized_8, DefaultRecordingQuality.BitrateOptimized8.ToString(), 8);

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd640X480,
                profileParam, VcsCIFResolution.Vga,
                269, 538, 269, 538, true, DefaultSchedulesCount);    //2x Sd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Sd4CifDome,
                profileParam, VcsCIFResolution.CIF4,
                422, 844, 422, 844, true, DefaultSchedulesCount);    //2x Sdome4Cif, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P30,
                profileParam, VcsCIFResolution.Sd432p,
                538, 1076, 314, 605, true, 30);    //2x Hd720p30, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd720P60,
                profileParam, VcsCIFResolution.Sd432p,
                695, 1389, 372, 744, true, 30);    //2x Hd720p60, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                717, 1433, 314, 605, true, 30);    //2x Hd1080p30, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4Hd1080P30Dome,
                profileParam, VcsCIFResolution.Sd432p,
                1055, 1898, 316, 633, true, 30);    //2x Hd1080p30Dome, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp4MpP12,
                profileParam, VcsCIFResolution.Vga,
                797, 1328, 232, 498, true, 30);    //2x Mp12, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp5Sd4Cif,
                profileParam, VcsCIFResolution.CIF4,
                675, 675, 169, 169, true, DefaultSchedulesCount);    //cpp5sd

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6UltraHd,
                profileParam, VcsCIFResolution.Sd432p,
                2531, 5063, 295, 570, true, 30);    //Uhd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Hd1080P30,
                profileParam, VcsCIFResolution.Sd432p,
                675, 1350, 295, 570, true, 30);    //Hd, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp12Ration4To3,
                profileParam, VcsCIFResolution.Vga,
                2531, 5063, 506, 1013, true, 30);    //Mp 4:3, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio16To9,
                profileParam, VcsCIFResolution.Sd432p,
                1898, 3375, 675, 1350, true, 30);    //Mp 16:9, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Cpp6Mp5Ratio4To3,
                profileParam, VcsCIFResolution.Vga,
                2088, 3713, 506, 1013, true, 30);    //Mp 4:3, IPS8

            CreateAndAddProfiles(broker, EncoderPlatformEnum.Other,
                profileParam, VcsCIFResolution.CIF,
                216, 432, 216, 432, true, DefaultSchedulesCount);    //Other

            CreateAndAddProfiles(broker, EncoderPlatformEnum.OtherHd,
                profileParam, VcsCIFResolution.CIF4,
                1055, 2109, 295, 633, true, 30); //MA4
        }

        /// <summary>
        /// Adds the predefined recording quality unconditionally. Calling this twice adds a second
        /// object with the same InternalName, and GetQuality then returns only the first.
        /// </summary>
        public void CreateDefaultUseRecordingQuality(ObjectBroker broker)
        {
            RecordingQualityPredefinedDataObject recordingQuality = new RecordingQualityPredefinedDataObject(); // only "public" objects (like predefined quality) need the full initialisation with DisplayName and InternalName
            recordingQuality.DisplayName = Res.Quality_Recording;
            // InternalName holds the enum name so that GetQuality can find this object again by
            // DefaultRecordingQuality.
            recordingQuality.InternalName = DefaultRecordingQuality.RecordingQuality.ToString();
            broker.Add(recordingQuality);
        }

        private void ResetDefaultProfiles(ObjectBroker helperBroker)
        {
            // Clears all three default flags on every proxy in the helper broker. This lets a
            // single profile be marked default afterwards without two proxies claiming the flag.
            foreach (RecordingQualityProxyDataObject profile in helperBroker[typeof(RecordingQualityProxyDataObject)])
            {
                profile.IsDefault = false;
                profile.IsDefaultStream1 = false;
                profile.IsDefaultStream2 = false;
            }
        }


        /// <summary>
        /// The install defaults cover four chipset families. Adding a family here multiplies the
        /// plan count of every set.
        /// </summary>
        internal static void CreateDefaultRecordingSettingsInstall(ObjectBroker broker)
        {
            // default setting uses Ambalella Settings
            var defaultChipSets = new[] { ChipSet.TexasInstruments, ChipSet.Ambarella, ChipSet.AmbarellaHD, ChipSet.Vsg };
            // The chipset list decides which plans exist in every default set. Devices of a family
            // missing here get no default plan.
            CreateDefaultRecordingSettings(broker, defaultChipSets);
        }

        /// <summary>
        /// This methods create the default recording setting.
        /// The created settings are the following
        /// 1 Recording off
        /// 2 Recording
        /// 3 Recording Night / Weekend
        /// 4 Alarm Recording
        /// 5 Alarm Recording Night / Weekend
        /// 6 Continuous and Alarm Recording (default)
        /// </summary>
        /// <param name="broker"></param>
        /// <param name="chipSets">list of chipsets for which the default values will be set</param>
        private static void CreateDefaultRecordingSettings(ObjectBroker broker, ChipSet[] chipSets)
        {
            // Any existing recording set stops the whole seeding, so this runs at most once per
            // repository. It never merges new chipsets or schedules into sets that are already
            // there.
            if (broker[typeof(VcsRecordingSetDataObject)].Exists())
            {
                return; //already exists, don't create further
            }

            // This needs a quality with IsDefault set to exist already. If GetDefaultQuality finds
            // none and returns null, reading QualityProxy throws a NullReferenceException before
            // any set is added.
            RecordingQualityProxyDataObject defaultAlarmQuality = GetDefaultQuality(broker).QualityProxy;

            // The sets are created and added in the order of the list in the summary. Each set is
            // filled with its plans before broker.Add.
            VcsRecordingSetDataObject recording1 = new VcsRecordingSetDataObject(Res.RecSetRecordingOff, false);
            ConfigureNoRecordingSetting(broker, recording1, defaultAlarmQuality, chipSets);
            broker.Add(recording1);

            VcsRecordingSetDataObject recording2 = new VcsRecordingSetDataObject(Res.RecSetRecording, false);
            ConfigureRecordingSetting(broker, recording2, defaultAlarmQuality, chipSets);
            broker.Add(recording2);

            VcsRecordingSetDataObject recording3 = new VcsRecordingSetDataObject(Res.RecSetRecordingNightWeekend, false);
            ConfigureRecordingNightWeekendSetting(broker, recording3, defaultAlarmQuality, chipSets);
            broker.Add(recording3);

            VcsRecordingSetDataObject recording4 = new VcsRecordingSetDataObject(Res.RecSetAlarmRecording, false);
            ConfigureAlarmRecordingSetting(broker, recording4, defaultAlarmQuality, chipSets);
            broker.Add(recording4);

            VcsRecordingSetDataObject recording5 = new VcsRecordingSetDataObject(Res.RecSetAlarmRecordingNightWeekend, false);
            ConfigureAlarmRecordingNightWeekendSetting(broker, recording5, defaultAlarmQuality, chipSets);
            broker.Add(recording5);

            VcsRecordingSetDataObject recording6 = new VcsRecordingSetDataObject(Res.RecSetContinuousAlarmRecording, false);
            ConfigureContinuousAlarmSetting(broker, recording6, defaultAlarmQuality, chipSets);
            // Continuous-and-alarm is the only set marked default. The other five set IsDefault to
            // false, either here or inside their Configure method.
            recording6.IsDefault = true;
            broker.Add(recording6);
        }

        private static void ConfigureContinuousAlarmSetting(ObjectBroker broker, VcsRecordingSetDataObject recording6, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            // Each set gets one plan per schedule and chipset pair. For example, 3 schedules and
            // the 4 install chipsets give 12 plans. With no schedules in the broker, the set is
            // added with no plans at all.
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    // The plan is bound to one chipset and schedule at construction. Only the
                    // recording fields are set afterwards.
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        // Only Texas Instruments plans get the alarm quality proxy. Plans for the
                        // other chipsets leave AlarmRecordingQualityProxy at whatever the
                        // constructor sets.
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    // Taken from GetAlarmRecordingStream so that all six sets use the same
                    // per-chipset alarm stream.
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    // Continuous-with-alarm uses pre-alarm and post-alarm times of 1. The other
                    // sets use DefaultSchedulesCount.
                    recordingSetting.AlarmPrealarmTime = 1;
                    recordingSetting.AlarmPostalarmTime = 1;
                    recording6.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureAlarmRecordingNightWeekendSetting(ObjectBroker broker, VcsRecordingSetDataObject recording5, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording5.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    // The schedule with OrderBy 0 gets recording off and every other schedule gets
                    // it on. This is what makes this a night/weekend set, so it relies on the
                    // schedule ordering.
                    recordingSetting.Recording = schedule.OrderBy == 0 ? RecordingEnum.Off : RecordingEnum.On;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    // Prealarm mode is used even where Recording is Off for the OrderBy 0
                    // schedule. Alarm recording stays on for every schedule.
                    recordingSetting.RecordingMode = RecordingModeEnum.Prealarm;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording5.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureAlarmRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording4, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording4.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Prealarm;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.On;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording4.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureRecordingNightWeekendSetting(ObjectBroker broker, VcsRecordingSetDataObject recording3, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            recording3.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    // This uses the same OrderBy 0 rule as the alarm night/weekend set, but with
                    // continuous mode and alarm recording off.
                    recordingSetting.Recording = schedule.OrderBy == 0 ? RecordingEnum.Off : RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording3.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording2, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }
                    recordingSetting.Recording = RecordingEnum.On;
                    recordingSetting.RecordingMode = RecordingModeEnum.Continuous;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording2.Settings.Add(recordingSetting);
                }
            }
        }

        private static void ConfigureNoRecordingSetting(ObjectBroker broker, VcsRecordingSetDataObject recording1, RecordingQualityProxyDataObject defaultAlarmQuality, ChipSet[] chipSets)
        {
            Logger.DebugFormat("entry");
            //default is "initial setting for new devices" and should have "none"/"default" quality
            recording1.IsDefault = false;
            foreach (RecordingScheduleDataObject schedule in broker[typeof(RecordingScheduleDataObject)])
            {
                foreach (var chipSet in chipSets)
                {
                    VcsRecordingPlanDataObject recordingSetting = new VcsRecordingPlanDataObject(chipSet, schedule);
                    switch (chipSet)
                    {
                        case ChipSet.TexasInstruments:
                            recordingSetting.AlarmRecordingQualityProxy = defaultAlarmQuality;
                            break;
                    }

                    recordingSetting.Recording = RecordingEnum.Off;
                    recordingSetting.RecordingStream = RecordingStreamEnum.Stream1;
                    // Mode None together with Recording Off marks the plan as not recording.
                    // Stream and alarm fields are still filled so every plan carries complete
                    // values.
                    recordingSetting.RecordingMode = RecordingModeEnum.None;
                    recordingSetting.AlarmRecording = RecordingEnum.Off;
                    recordingSetting.AlarmRecordingStream = GetAlarmRecordingStream(chipSet);
                    recordingSetting.AlarmPrealarmTime = DefaultSchedulesCount;
                    recordingSetting.AlarmPostalarmTime = DefaultSchedulesCount;
                    recording1.Settings.Add(recordingSetting);
                }
            }
        }

        /// <summary>
        /// All four named families map to Stream1. Any other ChipSet value gets Off, which disables
        /// the alarm stream for chipsets not listed here.
        /// </summary>
        private static RecordingStreamEnum GetAlarmRecordingStream(ChipSet deviceFamily)
        {
            switch (deviceFamily)
            {
                case ChipSet.TexasInstruments:
                case ChipSet.Vsg:
                    return RecordingStreamEnum.Stream1;
                case ChipSet.Ambarella:
                case ChipSet.AmbarellaHD:
                    return RecordingStreamEnum.Stream1;
                default:
                    return RecordingStreamEnum.Off;
            }
        }

        public static RecordingQualityDataObject GetDefaultQuality(ObjectBroker broker)
        {
            // Returns the first quality with IsDefault set. If several have it, which one comes
            // first depends on the broker order.
            return (RecordingQualityDataObject)broker[typeof(RecordingQualityDataObject)].Filter("IsDefault", true).GetFirst();
        }

        public static RecordingQualityDataObject GetQuality(ObjectBroker broker, DefaultRecordingQuality quality)
        {

            // This searches only the predefined quality type by InternalName. InternalName is the
            // enum name, as set in CreateDefaultUseRecordingQuality.
            return (RecordingQualityDataObject)broker[typeof(RecordingQualityPredefinedDataObject)].Filter("InternalName", quality.ToString()).GetFirst();
        }

        /// <summary>
        /// Returns the proxy marked as stream one default, or the general default when none is
        /// marked.
        /// </summary>
        public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream1(ObjectBroker broker)
        {
            // GetFirst returning null is handled below, so a missing stream one default is not an
            // error.
            RecordingQualityProxyDataObject result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefaultStream1", true).GetFirst();
            // Falls back to the general IsDefault flag. The result can still be null if no proxy
            // carries either flag.
            if (result == null) //fallback if no quality has this attribute (can happen if same quality profile exists twice -> part of VIP-XD6 3.1 upgrade)
            {
                result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefault", true).GetFirst();
            }
            return result;
        }

        /// <summary>
        /// Returns the proxy marked as stream two default, or the general default when none is
        /// marked.
        /// </summary>
        public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream2(ObjectBroker broker)
        {
            // Same lookup as stream one, but on the IsDefaultStream2 flag.
            RecordingQualityProxyDataObject result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefaultStream2", true).GetFirst();
            if (result == null) //fallback if no quality has this attribute (can happen if same quality profile exists twice -> part of VIP-XD6 3.1 upgrade)
            {
                result = (RecordingQualityProxyDataObject)broker[typeof(RecordingQualityProxyDataObject)].Filter("IsDefault", true).GetFirst();
            }
            return result;
        }


    /// <summary>
    /// Get the Default RecordingQualityGroup to use.
    /// </summary>
    /// <returns>The Default RecordingQualityGroup.</returns>
    public static RecordingQualityProxyDataObject GetDefaultQualityGroupStream3( ObjectBroker broker )
    {
      // Broker may throw exceptions on open projects!
      // Instead of returning null, be really agressive here!
      var result =
        ( RecordingQualityProxyDataObject ) broker[ typeof( RecordingQualityProxyDataObject ) ].Filter( "IsDefaultStream3", true ).GetFirst() ??
        ( RecordingQualityProxyDataObject ) broker[ typeof( RecordingQualityProxyDataObject ) ].Filter( "IsDefault", true ).GetFirst();
      return result;
    }

    /// <summary>
    /// Get the default RecordingSet to use.
    /// </summary>
    /// <param name="broker">The broker to ask.</param>
    /// <returns>The default RecordingSetDataObject.</returns>
    public static VcsRecordingSetDataObject GetDefaultRecordingSet( ObjectBroker broker )
    {
      return ( VcsRecordingSetDataObject ) broker[ typeof( VcsRecordingSetDataObject ) ].Filter( "IsDefault", true ).GetFirst();
    }

    /// <summary>
    /// Examines the RecordingSets assigned to a Camera and returns the largest pre alarm time of all assigned RecordingSets.
    /// </summary>
    /// <param name="broker">The broker to ask.</param>
    /// <param name="cameraDo">The Camera to examine.</param>
    /// <param name="isBufferedRecording">Indicates that a buffered recording should also be considered. With VSG 4.0 it is no longer necessary to add a buffered recording duration to the maxPreAlarmDuration.</param>
    /// <param name="maxPreAlarmDuration">The maximum value to examine.</param>
    public static void GetMaxAlarmDuration( ObjectBroker broker, CameraDataObject cameraDo, bool isBufferedRecording, out int maxPreAlarmDuration )
    {
      var vsgCameraDo = cameraDo.ProxyAttachedCamera as StreamingGatewayChannelDataObject;
      var recordingCameraDo = vsgCameraDo == null ? cameraDo as RecordingCameraDataObject : null;
      maxPreAlarmDuration = 0;
      var found = false;
      var chipSet = ChipSet.None;
      VcsRecordingSetDataObject recordingSet = null;

      if ( recordingCameraDo != null )
      {
        found = true;
        recordingSet = recordingCameraDo.ScheduledRecordingSet;
        chipSet = recordingCameraDo.Encoder.EncoderFamily;
      }

      if ( vsgCameraDo != null )
      {
        found = true;
        recordingSet = vsgCameraDo.ScheduledRecordingSet;
        chipSet = ChipSet.Vsg;
      }

      if ( found && recordingSet != null )
      {
        foreach ( var schedule in recordingSet.Settings )
        {
          if ( schedule.Schedule.HasTimeIntervals() && EncoderDeviceDataObject.IsEqualEncoderFamily( chipSet, schedule.DeviceFamily ) && schedule.Recording == RecordingEnum.On &&
            ( schedule.RecordingMode == RecordingModeEnum.Prealarm ) && ( maxPreAlarmDuration < schedule.AlarmPrealarmTime ) )
            maxPreAlarmDuration = schedule.AlarmPrealarmTime;
        }
      }
    }


    // Special install logic is required for the RecordingSettings package: Create IDataPackage interface.
    // -Install
    public void Install( ObjectBroker broker )
    {
      Logger.InfoFormat( "Install" );
      CreateDefaultRecordingSchedules( broker );
      AddDefaultQualitiesGoodNormalExcellent( broker );
      CreateDefaultRecordingQualitiesV11dot1( broker );
      CreateDefaultUseRecordingQuality( broker );
      CreateDefaultRecordingSettingsInstall( broker );
    }

    // -Upgrade
    public bool Upgrade( MigrationHelper helper, int majorVersion )
    {
      // Import from VRM 3.0
      if ( majorVersion == 27 )
      {
        foreach ( RecordingCameraDataObject recordingCameraDo in helper.Broker[ typeof( RecordingCameraDataObject ) ] )
        {
          recordingCameraDo.MinStorageTimeSecondary = 1;
          recordingCameraDo.MaxStorageTimeSecondary = 30;
        }

        return true;
      }
      // Another Import
      if ( majorVersion == 28 )
      {
        AddDefaultGroupQualitiesV28( helper.Broker );
        return true;
      }
      // RecordingQualities are based on RecordingQualityProxies for code integration
      if ( majorVersion == 29 )
      {
        var proxyMap = CreateRecordingQualityProxies( helper.Broker );

        // Add Platform "OtherHd" to proxies where missing
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.IsGroup )
          {
            bool hasOtherHd = false;
            foreach ( RecordingQualityDataObject quality in proxy.Qualities )
            {
              if ( quality.Platform == EncoderPlatformEnum.OtherHd )
              {
                hasOtherHd = true;
                break;
              }
            }
            if ( !hasOtherHd )
              AddOtherHdToProxy( proxy );
          }

          string displayName = proxy.DisplayName;
          string displayName2 = displayName.TrimEnd( new char[] { '$' } );
          if ( displayName2 != displayName )
          {
            proxy.DisplayName = displayName2;
            foreach ( RecordingQualityDataObject quality in proxy.Qualities )
              quality.DisplayName = displayName2;
          }
        }

        // Adjust references in VcsRecordingPlanDataObject
        foreach ( VcsRecordingPlanDataObject recordingDo in helper.Broker[ typeof( VcsRecordingPlanDataObject ) ] )
        {
          if ( recordingDo.RecordingQuality != null )
          {
            recordingDo.RecordingQualityProxy = proxyMap[ recordingDo.RecordingQuality.DisplayName ];
            recordingDo.RecordingQuality = null;
          }
          if ( recordingDo.AlarmRecordingQuality != null )
          {
            recordingDo.AlarmRecordingQualityProxy = proxyMap[ recordingDo.AlarmRecordingQuality.DisplayName ];
            recordingDo.AlarmRecordingQuality = null;
          }
        }

        return true;
      }
      // Adjust SchedulesDataObjects in DefaultRecordingSet to VSG
      if ( majorVersion == 30 )
      {
        // Adjust settings for alarm recording
        foreach ( VcsRecordingPlanDataObject recordingDo in helper.Broker[ typeof( VcsRecordingPlanDataObject ) ] )
        {
          if ( recordingDo.DeviceFamily == ChipSet.Vsg )
          {
            // Keep RecordingMode but set recording stream to 1.
            recordingDo.AlarmRecordingStream = RecordingStreamEnum.Stream1;
          }
        }
        return true;
      }
      // Rename CIF column to PIXELS
      if ( majorVersion == 31 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          switch ( quality.Platform )
          {
            // SD formats
            case EncoderPlatformEnum.None:     // upgrades lost their info
            case EncoderPlatformEnum.Other:
            case EncoderPlatformEnum.OtherHd:
              switch ( quality.CIF )
              {
                // CIF=1:  704x576
                // CIF=2:  640x480
                // CIF=3:  704x288
                // CIF=4:  352x576
                // CIF=5:  352x240
                // CIF=6:  320x240
                case 1:
                  quality.CIF = 1;
                  break;
                case 2:
                  quality.CIF = 2;
                  break;
                case 3:
                  quality.CIF = 0;
                  break;
                case 4:
                  quality.CIF = 3;
                  break;
                case 5:
                  quality.CIF = 4;
                  break;
                case 6:
                  quality.CIF = 5;
                  break;
              }
              break;
            // VGA/720P like encoders all share the same pixel format of 1280x720P
            case EncoderPlatformEnum.Cpp4Hd720P30:
            case EncoderPlatformEnum.Cpp4Hd720P60:
            case EncoderPlatformEnum.Cpp4Hd1080P30:
            case EncoderPlatformEnum.Cpp4Hd1080P30Dome:
            case EncoderPlatformEnum.Cpp6Hd1080P30:
              quality.CIF = 10;
              break;
            // CIF column to MP:  640x480
            case EncoderPlatformEnum.Cpp4Sd640X480:
            case EncoderPlatformEnum.Cpp4MpP12:
            case EncoderPlatformEnum.Cpp6Mp5Ratio4To3:
              quality.CIF = 11;
              break;
            case EncoderPlatformEnum.Cpp4Sd4CifDome: // CIF=3
            case EncoderPlatformEnum.Cpp5Sd4Cif:     // CIF=3
              quality.CIF = 3;
              break;
            case EncoderPlatformEnum.Cpp6Mp12Ration4To3:
            case EncoderPlatformEnum.Cpp6UltraHd:
            case EncoderPlatformEnum.Cpp6Mp5Ratio16To9:
              quality.CIF = 10;
              break;
          }
        }
        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 32 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
            quality.IFrameDistance = 30;  //the GOP was set to 30 by default before. Now the defaults are to be removed, and this value written explicitly
        }

        return true;
      }

      // Set additional Default Quality Proxy AnalogSettings
      if ( majorVersion == 33 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_BitRateOptimized )
            proxy.IsDefaultStream1 = true;
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
            proxy.IsDefaultStream2 = true;
        }
        return true;
      }

      if ( majorVersion == 34 )
      {
        // changes AlarmRecording as not TC or standard mode if VSG is present (and assigned) to the system
        if ( helper.Broker[ typeof( StreamingGatewayDataObject ) ].Count == 0 ) // Delay until we have real DataBase... 
        {
          foreach ( VcsRecordingSetDataObject recordingSet in helper.Broker[ typeof( VcsRecordingSetDataObject ) ] )
          {
            if ( recordingSet.DisplayName == Res.RecSetAlarmRecording || recordingSet.DisplayName == Res.RecSetAlarmRecordingNightWeekend )
            {
              if ( !recordingSet.IsUserDefined )
              {
                foreach ( VcsRecordingPlanDataObject recordingPlan in recordingSet.Settings )
                {
                  if ( recordingPlan.DeviceFamily == ChipSet.Vsg )
                    recordingPlan.RecordingMode = RecordingModeEnum.Prealarm;
                }
              }
            }
          }
        }
        return true;
      }

      // Set High quality option as default (since before; this wasn't the case)
      if ( majorVersion == 35 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_ImageOptimized to IsDefaultStream2 = false" );
            proxy.IsDefaultStream2 = false;
          }
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_Balanced to IsDefaultStream2 = true" );
            proxy.IsDefaultStream2 = true;
          }
        }
        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 36 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
            quality.IFrameDistance = 10;  // Before this version it was always 30 as the user was able to setup the IFrame distance
        }

        return true;
      }

      // Set the quality for CPP7 encoders
      if ( majorVersion == 37 )
      {
        AddDefaultGroupQualitiesIps2V37( helper.Broker );
        AddDefaultGroupQualitiesIps4V37( helper.Broker );
        AddDefaultGroupQualitiesIps8V37( helper.Broker );

        CreateRecordingQualityProxies2( helper.Broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced );

        return true;
      }

      // Adjust IFrame distance
      if ( majorVersion == 38 )
      {
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          if ( !quality.UseManualIFrameDistanceSettings )
          {
            quality.UseManualIFrameDistanceSettings = true;
            quality.IFrameDistance = 10;  // Before this version it was always 30 as the user was able to setup the IFrame distance
          }
        }

        return true;
      }

      // Adjust max bitrate
      if ( majorVersion == 39 )
      {
        foreach ( RecordingQualityPredefinedDataObject predefinedQualityDo in helper.Broker[ typeof( RecordingQualityPredefinedDataObject ) ] )
        {
          if ( predefinedQualityDo.Bitrate > predefinedQualityDo.MaxBitrate )
          {
            if ( predefinedQualityDo.Bitrate == 5625 )
            {
              predefinedQualityDo.Bitrate = 563;
            }
            else if ( predefinedQualityDo.Bitrate == 4219 )
            {
              predefinedQualityDo.Bitrate = 422;
            }
            else if ( predefinedQualityDo.Bitrate == 3164 )
            {
              predefinedQualityDo.Bitrate = 316;
            }
            else
            {
              predefinedQualityDo.Bitrate = predefinedQualityDo.MaxBitrate * 9 / 10;
            }
          }
        }
        return true;
      }

      // Add the quality for DINION IP starlight 8000 MP
      if ( majorVersion == 40 )
      {
        AddDefaultGroupQualitiesCpp73( helper.Broker );
        CreateRecordingQualityProxies2( helper.Broker, Res.Quality_BitRateOptimized, Res.Quality_Balanced );
        return true;
      }

      if ( majorVersion == 41 )
      {
        // Adjust BitrateOptimization
        foreach ( RecordingQualityDataObject quality in helper.Broker[ typeof( RecordingQualityDataObject ) ] )
        {
          quality.BitrateOptimization = BitrateOptimizationEnum.Medium;
        }

        return true;
      }

      // Add the quality for ONVIF encoders
      if ( majorVersion == 42 )
      {
        ResetDefaultProfiles( helper.Broker );

        CreateDefaultRecordingQualitiesV90( helper.Broker );

        return true;
      }

      // Set additional Default Quality Proxy AnalogSettings
      if ( majorVersion == 43 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_ImageOptimized )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_ImageOptimized to IsDefaultStream2 = false" );
            proxy.IsDefaultStream3 = false;
          }
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            Logger.InfoFormat( "Setting RecordingQualityProxyDataObject with Quality_Balanced to IsDefaultStream2 = true" );
            proxy.IsDefaultStream3 = true;
          }
        }
        return true;
      }

      // Set the quality for Dynamic Transcoder encoders
      if ( majorVersion == 44 )
      {
        UpgradeRecordingQualitiesV11dot1( helper.Broker );

        return true;
      }

      // Upgrade the default recording schedules colors
      if ( majorVersion == 45 )
      {
        UpgradeDefaultRecordingSchedulesColorsV45( helper.Broker );

        return true;
      }

      if ( majorVersion == 46 )
      {
        foreach ( RecordingQualityProxyDataObject proxy in helper.Broker[ typeof( RecordingQualityProxyDataObject ) ] )
        {
          if ( proxy.DisplayName == Res.Quality_Balanced )
          {
            proxy.IsDefaultStream3 = false;
          }
        }

        return true;
      }


      // reset default quality proxies
      if ( majorVersion == 47 )
      {
        foreach ( RecordingQualityPredefinedDataObject recordingQualityDo in helper.Broker[ typeof( RecordingQualityPredefinedDataObject ) ] )
        {
          if ( recordingQualityDo.InternalName == DefaultRecordingQuality.Balanced.ToString() )
          {
            recordingQualityDo.QualityProxy.IsDefaultStream3 = false;
            break;
          }
        }

        return true;
      }

      if ( majorVersion == 48 )
      {
        UpgradeV48( helper.Broker );
        return true;
      }

      return false;
    }

    /// Indicates whether recording quality proxy name is unique.
    private static bool IsQualityProxyNameUnique(string name, RecordingQualityProxyDataObject skipQualityProxy, RecordingQualityProxyDataObject[] qualityProxyDos )
    {
        return qualityProxyDos.All ( x => ReferenceEquals ( x, skipQualityProxy ) || x.DisplayName != name );
    }

    //Update when the name/display display name is too long.
    //It's only necessary up to version 2.71. In the versions later than 2.71, the name/display name is generated the same way as this method.
    //Previously, there is a bug that the name/display name is too long to an error.
    internal static void UpgradeV48 ( ObjectBroker objectBroker )
    {
      // returns the smallest length left for the display name over all qualities of the proxy.
      int GetQualityProxyDisplayNameMaxLength ( RecordingQualityProxyDataObject d, int aliasDisplayNameMaxLength )
      {
        return d.Qualities.Min ( qualityDo =>
        {
          var encoderPlatformNameFullLength =
            EncoderPlatformNameProvider.FullName ( string.Empty, qualityDo.Platform, qualityDo.Stream ).Length;

          return aliasDisplayNameMaxLength - encoderPlatformNameFullLength;
        } );
      }

      //Returns a unique quality proxy name by adding suffixes to the end.
      string ToUniqueStringWithMaxLength( string str, int maxLength, Func<string, bool> isUnique,  
        int minSuffixNumber, int maxSuffixNumber, Func<int, string> convertSuffixNumberToString )
      {
        var modifiedStr = str.Length > maxLength ? str.Substring( 0, maxLength ) : str;

        if ( isUnique ( modifiedStr ) )
        {
          return modifiedStr;
        }

        foreach ( var suffixNumber in Enumerable.Range ( minSuffixNumber, maxSuffixNumber - minSuffixNumber + 1 ) )
        {
          var suffix = convertSuffixNumberToString ( suffixNumber );

          //Return error to not end in infinity loop.
          if ( maxLength < suffix.Length )
          {
            break;
          }

          modifiedStr = str.Substring( 0, Math.Min( str.Length, maxLength - suffix.Length ) ) + suffix;

          if ( isUnique ( modifiedStr ) )
          {
            return modifiedStr;
          }
        }

        throw new InvalidOperationException("Unable to find a unique string");
      }


      var qualityProxyDos = objectBroker.GetAllObjects<RecordingQualityProxyDataObject>().ToArray();
      foreach ( var qualityProxyDo in qualityProxyDos )
      {
        var qualityProxyMaxLen = GetQualityProxyDisplayNameMaxLength( qualityProxyDo, 31 );

        if ( qualityProxyDo.DisplayName.Length > qualityProxyMaxLen )
        {
          //Find a unique quality proxy name by adding suffixes to end. i.e.: NameOfQualityProxy_2, NameOfQualityPr_3 ... NameOfQualityProxy_999 ,, N_999
          string generatedName = ToUniqueStringWithMaxLength( qualityProxyDo.DisplayName, qualityProxyMaxLen, 
            ( name ) => IsQualityProxyNameUnique( name, qualityProxyDo, qualityProxyDos ), 2, 999, 
            ( number ) => $"_{number}" );

          Logger.InfoFormat( "Changing DisplayName of RecordingQualityProxyDataObject with id '{0}' from '{1}' to '{2}'",
            qualityProxyDo.DataObjectId,
            qualityProxyDo.DisplayName,
            generatedName );

          qualityProxyDo.DisplayName = generatedName;

          foreach (var qualityDo in qualityProxyDo.Qualities)
          {
            Logger.InfoFormat( "Changing DisplayName of RecordingQualityDataObject with id '{0}' from '{1}' to '{2}' (parent id: {3})",
              qualityDo.DataObjectId,
              qualityDo.DisplayName,
              generatedName,
              qualityProxyDo.DataObjectId );
            
            qualityDo.DisplayName = generatedName;
          }

        }
      }
    }

    private void UpgradeDefaultRecordingSchedulesColorsV45( ObjectBroker objectBroker )
    {
      // update schedules display color
      foreach ( RecordingScheduleDataObject recordingSchedule in objectBroker[ typeof( RecordingScheduleDataObject ) ] )
      {
        if ( recordingSchedule.OrderBy >= 0 && recordingSchedule.OrderBy < 10 )
        {
          recordingSchedule.DisplayColor = defaultScheduleColor[ recordingSchedule.OrderBy ];
        }
        else
        {
          Logger.Error( $"ScheduleDataObject.OrderBy value {recordingSchedule.OrderBy} is invalid" );
        }
      }
    }

    /// <summary>
    /// Create Recording Schedules.
    /// </summary>
    /// <param name="broker">DataObject broker.</param>
    public static void CreateDefaultRecordingSchedules( ObjectBroker broker )
    {
      if ( broker[ typeof( RecordingScheduleDataObject ) ].Exists() )
        return;

      var arrayList = new ArrayList( DefaultSchedulesCount );

      for ( var i = 0; i < DefaultSchedulesCount; i++ )
      {
        var recordingSchedule = new RecordingScheduleDataObject();
        recordingSchedule.OrderBy = i;
        recordingSchedule.DisplayName = Res.GetString( "Default_Schedule_" + i );
        recordingSchedule.DisplayColor = defaultScheduleColor[ i ];
        broker.Add( recordingSchedule );
        arrayList.Add( recordingSchedule );
      }

      SetDayRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 0 ] );
      SetNightRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 1 ] );
      SetWeekendRecordingSchedule( ( RecordingScheduleDataObject ) arrayList[ 2 ] );
    }

    private static void SetDayRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 8, 0 ), TimeToTimeSpan( 18, 0 ) );
    }

    private static void SetNightRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Monday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Tuesday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Wednesday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Thursday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 8, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Friday, TimeToTimeSpan( 18, 0 ), TimeToTimeSpan( 0, 0 ) );
    }

    private static void SetWeekendRecordingSchedule( RecordingScheduleDataObject schedule )
    {
      schedule.IsDefault = true;
      schedule.CreateScheduledDay( DayOfWeek.Saturday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 0, 0 ) );
      schedule.CreateScheduledDay( DayOfWeek.Sunday, TimeToTimeSpan( 0, 0 ), TimeToTimeSpan( 0, 0 ) );
    }

    private static TimeSpan TimeToTimeSpan( int hour, int minute )
    {
      return new TimeSpan( hour, minute, 0 );
    }

    /// <summary>
    /// Objects of primary recording settings may be left with no recording settings values because of:
    /// - Import of VRM 3.x
    /// - Removed Recording Settings Package (Prototyping)
    /// - Failed linking at install of the Recording Settings Package
    /// </summary>
    /// <param name="broker">DataObject broker.</param>
    public static void GenerateRecordingSettings( ObjectBroker broker )
    {
      // defaults needed
      var defaultQualityGroupStream1 = GetDefaultQualityGroupStream1( broker );
      var defaultQualityGroupStream2 = GetDefaultQualityGroupStream2( broker );
      var defaultQualityGroupStream3 = GetDefaultQualityGroupStream3( broker );
      var defaultRecordingSet = GetDefaultRecordingSet( broker );

      // check the recording objects     
      foreach ( EncoderDeviceDataObject deviceDo in broker[ typeof( EncoderDeviceDataObject ) ] )
      {
        if ( deviceDo != null && !broker.IsRemoved( deviceDo ) )
        {
          bool vsgEncoder = deviceDo.Parent is StreamingGatewayDataObject;

          foreach ( CameraDataObject cameraDo in deviceDo.Cameras )
          {
            if ( vsgEncoder )
            {
              var vsgCameraDo = cameraDo.StreamingGatewayChannel;
              if ( vsgCameraDo != null )
              {
                // Just set the recording parameters if pending data found
                if ( vsgCameraDo.ScheduledRecordingSet == null )
                  vsgCameraDo.ScheduledRecordingSet = defaultRecordingSet;

                // Set default stream for BVIP cameras, VSG does not support any stream at all! Leads to empty views on Management Server!
                if ( vsgCameraDo.CameraLiveStream == LiveStreamEnum.None && vsgCameraDo.IsBvipCamera )
                {
                  vsgCameraDo.CameraLiveStream = LiveStreamEnum.Stream1;
                }
              }
            }
            else
            {
              var recordingCameraDo = cameraDo as RecordingCameraDataObject;
              if ( recordingCameraDo != null && !broker.IsRemoved( recordingCameraDo ) )
              {
                if ( deviceDo.Parent is VrmDataObject || deviceDo.Parent is LocalStorageDataObject || deviceDo.HasSecondaryRecordingParent )
                {
                  // No initial defaults available write new defaults!
                  if ( ( cameraDo.LiveStream == LiveStreamEnum.None ) || ( recordingCameraDo.Stream1Quality == null ) || ( recordingCameraDo.Stream2Quality == null ) )
                  {
                    cameraDo.LiveStream = cameraDo.NumberOfVideoStreamsSettings > 1 ? LiveStreamEnum.Stream2 : LiveStreamEnum.Stream1;
                    recordingCameraDo.Stream1Quality = defaultQualityGroupStream1.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                    recordingCameraDo.Stream2Quality = defaultQualityGroupStream2.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                    recordingCameraDo.RecordingSettings.Clear();
                  }
                  else
                  {
                    // Render all needded Stream1 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream1Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream1 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream1Quality.Platform != recordingCameraDo.ActivePlatformStream1 ) )
                      {
                        // No initial defaults available write new defaults!
                        recordingCameraDo.Stream1Quality = recordingCameraDo.Stream1Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                      }
                    }

                    // Render all needded Stream2 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream2Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream2 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream2Quality.Platform != recordingCameraDo.ActivePlatformStream2 ) )
                      {
                        recordingCameraDo.Stream2Quality = recordingCameraDo.Stream2Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                      }
                    }
                  }

                  // Set Stream3 if more then two streams
                  if ( recordingCameraDo.NumberOfLiveStreams > 2 )
                  {
                    if ( recordingCameraDo.Stream3Quality == null )
                    {
                      recordingCameraDo.Stream3Quality = defaultQualityGroupStream3.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                    }
                    else
                    {
                      // Render all needded Stream3 to actual Encoder Platform ( if pending platform delay it )
                      if ( recordingCameraDo.Stream3Quality.Platform != deviceDo.EncoderPlatform )
                      {
                        if ( ( recordingCameraDo.ActivePlatformStream3 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream3Quality.Platform != recordingCameraDo.ActivePlatformStream3 ) )
                        {
                          // No initial defaults available write new defaults!
                          recordingCameraDo.Stream3Quality = recordingCameraDo.Stream3Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                        }
                      }
                    }
                  }


                  // Just set recording parameters if pending data found
                  if ( recordingCameraDo.ScheduledRecordingSet == null && deviceDo.Parent != null )
                    recordingCameraDo.ScheduledRecordingSet = ( deviceDo.HasSecondaryRecordingParent && recordingCameraDo.SecondaryScheduledRecordingSet != null ) ? recordingCameraDo.SecondaryScheduledRecordingSet : defaultRecordingSet;

                  if ( deviceDo.Parent == null )
                    recordingCameraDo.ScheduledRecordingSet = null;

                  // Just set recording parameters if pending data found    
                  if ( recordingCameraDo.SecondaryScheduledRecordingSet == null && deviceDo.HasSecondaryRecordingParent )
                    recordingCameraDo.SecondaryScheduledRecordingSet = ( deviceDo.Parent != null && recordingCameraDo.ScheduledRecordingSet != null ? recordingCameraDo.ScheduledRecordingSet : defaultRecordingSet );

                  if ( !deviceDo.HasSecondaryRecordingParent )
                    recordingCameraDo.SecondaryScheduledRecordingSet = null;
                }
                else
                {
                  // No initial defaults available write new defaults!
                  if ( ( cameraDo.LiveStream == LiveStreamEnum.None ) || ( recordingCameraDo.Stream1Quality == null ) || ( recordingCameraDo.Stream2Quality == null ) )
                  {
                    cameraDo.LiveStream = cameraDo.NumberOfVideoStreamsSettings > 1 ? LiveStreamEnum.Stream2 : LiveStreamEnum.Stream1;
                    recordingCameraDo.Stream1Quality = defaultQualityGroupStream1.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                    recordingCameraDo.Stream2Quality = defaultQualityGroupStream2.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                    recordingCameraDo.ScheduledRecordingSet = null;
                    recordingCameraDo.RecordingSettings.Clear();
                  }
                  else
                  {
                    // Render all needded Stream1 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream1Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream1 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream1Quality.Platform != recordingCameraDo.ActivePlatformStream1 ) )
                      {
                        // No initial defaults available write new defaults!
                        recordingCameraDo.Stream1Quality = recordingCameraDo.Stream1Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream1, recordingCameraDo.ActivePlatformStream1 );
                      }
                    }

                    // Render all needded Stream2 to actual Encoder Platform ( if pending platform delay it )
                    if ( recordingCameraDo.Stream2Quality.Platform != deviceDo.EncoderPlatform )
                    {
                      if ( ( recordingCameraDo.ActivePlatformStream2 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream2Quality.Platform != recordingCameraDo.ActivePlatformStream2 ) )
                      {
                        recordingCameraDo.Stream2Quality = recordingCameraDo.Stream2Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream2, recordingCameraDo.ActivePlatformStream2 );
                      }
                    }
                  }

                  // Set Stream3 if more then two streams
                  if ( recordingCameraDo.NumberOfLiveStreams > 2 )
                  {
                    if ( recordingCameraDo.Stream3Quality == null )
                    {
                      recordingCameraDo.Stream3Quality = defaultQualityGroupStream3.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                    }
                    else
                    {
                      // Render all needded Stream3 to actual Encoder Platform ( if pending platform delay it )
                      if ( recordingCameraDo.Stream3Quality.Platform != deviceDo.EncoderPlatform )
                      {
                        if ( ( recordingCameraDo.ActivePlatformStream3 == EncoderPlatformEnum.None ) || ( recordingCameraDo.Stream3Quality.Platform != recordingCameraDo.ActivePlatformStream3 ) )
                        {
                          // No initial defaults available write new defaults!
                          recordingCameraDo.Stream3Quality = recordingCameraDo.Stream3Quality.QualityProxy.GetQuality( deviceDo.EncoderPlatform, EncoderStreamEnum.Stream3, recordingCameraDo.ActivePlatformStream3 );
                        }
                      }
                    }
                  }

                }
              }
            }
          }
        }
      }
    }

    public bool ReintegrateBranch( MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion )
    {
      resultingVersion = -1;
      return false;
    }


        internal static void CreateDefaultRecordingQualitiesV11dot1(ObjectBroker broker)
        {
            // Seeded with every existing profile's display name so that generated names can be
            // checked against profiles already in the broker. Every lambda below captures this
            // same set instance, so any name it records is seen by all later calls, across
            // platforms and both streams.
            HashSet<string> profilenames = new HashSet<string>();

            // The broker indexer yields the stored objects of that type. The foreach cast throws
            // if anything else is returned under this key.
            foreach (RecordingQualityDataObject p in broker[typeof(RecordingQualityDataObject)])
            {
                // Because the collection is a set, profiles that already share a display name
                // collapse into one entry. This is enough for collision checks, but it gives no
                // count of existing profiles.
                profilenames.Add(p.DisplayName);
            }

            // This relies on the numeric order of EncoderPlatformEnum. Every underlying value from
            // Cpp3SDV2 through Cpp13CrossbarVcaSdVariant1 is visited, including any value with no
            // named member, so adding or reordering enum members changes which platforms get
            // presets.
            for (EncoderPlatformEnum platformEnum = EncoderPlatformEnum.Cpp3SDV2;
                platformEnum <= EncoderPlatformEnum.Cpp13CrossbarVcaSdVariant1;
                platformEnum++)
            {
                // These out values are reset on every iteration so that a platform which
                // PlatformResolutionStream only partly fills never inherits the previous
                // platform's resolution, counts or default of 30.
                VcsCIFResolution selectedResolution = VcsCIFResolution.CIF;
                PlatformEnumV11dot1 platform = PlatformEnumV11dot1.Cpp3;
                int res = 0;
                int cif = 0;
                int cpl = 30;
                // A false result skips the platform entirely, with no presets for either stream,
                // which is how values in the range without a resolution mapping are passed over.
                if (PlatformResolutionStream(platformEnum, ref platform, ref res, ref cif, ref cpl, ref selectedResolution))
                {
                    // The split also depends on enum order. Platforms up to and including
                    // Cpp10Dual1 use the V1001 creators, and everything after them uses the
                    // V11dot1 creators.
                    if (platformEnum <= EncoderPlatformEnum.Cpp10Dual1)
                    {
                        // The cast from PlatformEnumV11dot1 to Bitrate.PlatformEnum keeps the
                        // underlying integer, not the member name. The two enums must therefore
                        // keep matching numeric values for the platforms in this branch, or
                        // presets get the wrong bitrate tables. Call order decides which preset
                        // asks for a name first, so reordering these lines can change which
                        // profile ends up with a given name.
                        CreateBalancedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreatePtzOptimizedV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        // The cloud preset takes no platform, resolution or count arguments, so it
                        // does not depend on what PlatformResolutionStream returned beyond the
                        // selected resolution.
                        CreateCloudOptimizedV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, broker, name => GenerateProfilename(name, profilenames));
                        // Stream2 repeats the same eleven presets with identical inputs. Only the
                        // stream differs, so both streams' presets compete for names in the same
                        // set.
                        CreateBalancedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedQuietSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedStandardSceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedBusySceneV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreatePtzOptimizedV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, (Bitrate.PlatformEnum)platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateCloudOptimizedV1001(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, broker, name => GenerateProfilename(name, profilenames));
                    }
                    else
                    {
                        // Unlike the V1001 branch, the platform is passed here without a cast.
                        CreateBalancedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreatePtzOptimizedV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateCloudOptimizedV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream1, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBalancedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateImageOptimizedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedQuietSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedStandardSceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateBitrateOptimizedBusySceneV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreatePtzOptimizedV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, platform, res, cif, cpl, broker, name => GenerateProfilename(name, profilenames));
                        CreateCloudOptimizedV11dot1(platformEnum, selectedResolution, EncoderStreamEnum.Stream2, broker, name => GenerateProfilename(name, profilenames));
                    }
                }
            }

            // Update all the Proxy Objects with the correct values (after adding the default ones)
            CreateRecordingQualityProxies2(broker, Res.Quality_Balanced_Standard, Res.Quality_Balanced_Standard);
        }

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
