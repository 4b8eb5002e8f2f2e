using System;
using System.Collections.Generic;
using ObjectRepository.Packages.RecordingSettings.Schedule;
using ObjectRepository.Packages.RecordingSettings.Bitrate;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using Times = ObjectRepository.Packages.RecordingSettings.Schedule.Times;

namespace ObjectRepository.Packages.RecordingSettings
{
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
            foreach (RecordingQualityDataObject obj in broker[typeof(RecordingQualityDataObject)])
            {
                profilenames.Add(obj.DisplayName);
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
            foreach (RecordingQualityDataObject obj in broker[typeof(RecordingQualityDataObject)])
            {
                profilenames.Add(obj.DisplayName);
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

    }
}
