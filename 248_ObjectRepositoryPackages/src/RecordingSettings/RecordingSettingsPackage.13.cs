using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.MonitorLayout;
using ObjectRepository.Packages.RecordingSettings.Bitrate;
using ObjectRepository.Packages.RecordingSettings.BitrateV11dot1;
using ObjectRepository.Packages.RecordingSettings.RecordingSchedule;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Properties;
using ObjectRepository.TypeSystem;
using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;
using StreamingContextStates = System.Runtime.Serialization.StreamingContextStates;

namespace ObjectRepository.Packages.RecordingSettings
{
    public partial class RecordingSettingsPackage : IDataPackage
    {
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
    }
}
