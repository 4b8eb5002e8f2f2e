/*
 * Scores how well a configuration job fits one named capability. The capability is defined by sets
 * of recorder types, firmware versions, codec types, codec profiles and chipsets, plus optional
 * device types. IsCompatible is a hard filter on recorder type and chipset only. GetDcsMatching
 * sums weighted terms for codec type, codec profile, firmware version and device type, and reports
 * through validMatch whether every term was valid. Set comparisons go through the base class's
 * Matches and GetChipset, while firmware versions are scored here by MaximumMatch, which favours
 * the most specific matching version entry.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using static Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion;
using ObjectRepository.Packages.Video;
using ObjectRepository.Packages.Vms;
using System.Linq;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Capabilities
{
    /// <summary>
    /// Capability defined for update/configuration.
    /// </summary>
    internal sealed class ConfigurationDcsCapabilityAware : DcsCapabilityAwareBase
    {
        private readonly IEnumerable<VcsDeviceRecorderType> recorderTypes;
        private readonly IEnumerable<Version> firmwareVersions;
        private readonly IEnumerable<VideoCodecType> codecTypes;
        private readonly IEnumerable<VcsVideoCodecProfileNew> codecProfiles;
        private readonly IEnumerable<ChipSet> chipsets;
        /// <summary>
        /// When empty, device type plays no part in either the score or the validity of
        /// GetDcsMatching.
        /// </summary>
        private readonly IEnumerable<string> deviceTypes;

        /// <summary>
        /// Passes an empty device-type list, so capabilities built this way never add the
        /// device-type term.
        /// </summary>
        public ConfigurationDcsCapabilityAware(
          string name,
          IEnumerable<VcsDeviceRecorderType> recorderTypes,
          IEnumerable<Version> firmwareVersions,
          IEnumerable<VideoCodecType> codecTypes,
          IEnumerable<VcsVideoCodecProfileNew> codecProfiles,
          IEnumerable<ChipSet> chipSets)
          : this(name, recorderTypes, firmwareVersions, codecTypes, codecProfiles, chipSets, new string[0])
        {
        }

        public ConfigurationDcsCapabilityAware(
          string name,
          IEnumerable<VcsDeviceRecorderType> recorderTypes,
          IEnumerable<Version> firmwareVersions,
          IEnumerable<VideoCodecType> codecTypes,
          IEnumerable<VcsVideoCodecProfileNew> codecProfiles,
          IEnumerable<ChipSet> chipSets,
          IEnumerable<string> deviceTypes)
          : base(name)
        {
            this.recorderTypes = recorderTypes;
            this.firmwareVersions = firmwareVersions;
            this.codecTypes = codecTypes;
            this.codecProfiles = codecProfiles;
            chipsets = chipSets;
            this.deviceTypes = deviceTypes;
        }

        public IEnumerable<VcsDeviceRecorderType> RecorderTypes
        {
            get
            {
                return recorderTypes;
            }
        }

        public IEnumerable<Version> FirmwareVersions
        {
            get
            {
                return firmwareVersions;
            }
        }

        public IEnumerable<VideoCodecType> CodecTypes
        {
            get
            {
                return codecTypes;
            }
        }

        public IEnumerable<VcsVideoCodecProfileNew> CodecProfiles
        {
            get
            {
                return codecProfiles;
            }
        }

        /// <summary>
        /// Validate job for processing with the capability.
        /// </summary>
        public override bool IsCompatible(IConfigurationJob configurationJob)
        {
            bool recorderTypeMatch;
            // Only the validity flags decide compatibility here; the returned scores are
            // discarded.
            Matches(RecorderTypes, configurationJob.Device.DeviceRecorderType, out recorderTypeMatch, 1);
            bool chipsetMatch;
            ChipSet chipset = GetChipset(configurationJob.Device);
            Matches(chipsets, chipset, out chipsetMatch, 1);
            return recorderTypeMatch && chipsetMatch;
        }

        /// <summary>
        /// Calculate the match score for the job configuration
        /// </summary>
        public override int GetDcsMatching(IConfigurationJob configurationJob, out bool validMatch)
        {
            int score = 0;
            validMatch = true;
            bool termValid;
            // A job without an encoder is scored as an eUndefined codec type and profile rather
            // than throwing.
            VideoCodecType codecType = configurationJob.Encoder != null ? configurationJob.Encoder.CodecType : VideoCodecType.eUndefined;
            score = score + Matches(CodecTypes, codecType, out termValid, 1);
            validMatch = validMatch && termValid;
            VcsVideoCodecProfileNew codecProfile = configurationJob.Encoder != null ? configurationJob.Encoder.CodecProfile : VcsVideoCodecProfileNew.eUndefined;
            // Factors grow per term: codec type 1, codec profile 10, firmware 100.
            score = score + Matches(CodecProfiles, codecProfile, out termValid, 10);
            validMatch = validMatch && termValid;
            Version firmwareVersion = configurationJob.Device.FirmwareVersion;
            // With no firmware versions listed, MaximumMatch returns 0 with validMatch false,
            // which makes the whole result invalid.
            score = score + MaximumMatch(FirmwareVersions, firmwareVersion, out termValid, 100);
            validMatch = validMatch && termValid;
            if (deviceTypes.Count() > 0)
            {
                // The largest possible firmware term is (1+1000+100+10+1)×100×2 = 222400, so
                // whenever Matches returns at least 1 here, the device-type term outweighs it.
                score = score + 1000000 * Matches(deviceTypes, configurationJob.Device.DeviceType, out termValid, 1);
                validMatch = validMatch && termValid;
            }
            return score;
        }

        private static int MaximumMatch(
          IEnumerable<Version> items,
          Version item,
          out bool validMatch,
          int factor)
        {
            // Stays false unless some listed version gives a positive match value, so an empty
            // list or no hit is invalid.
            validMatch = false;
            int bestMatch = 0;
            if (items.Count() > 0)
            {
                foreach (Version v1 in items)
                {
                    int matchValue = GetMatchValue(v1, item, factor);
                    if (matchValue > 0)
                    {
                        validMatch = true;
                        // Keeps the highest match value seen, doubled.
                        if (bestMatch < matchValue * 2)
                        {
                            bestMatch = matchValue * 2;
                        }
                    }
                }
            }
            return bestMatch;
        }

        private static int GetMatchValue(Version v1, Version v2, int factor)
        {
            // Example with factor 100: an entry with prefix, major and middle parts set but no
            // minor part gives (1+1000+100+0+1)×100 = 110200, so more specific entries beat looser
            // ones.
            if (v1.IsNullOrMatches(v2))
                return ((v1.Prefix == null ? 0 : 1) + (v1.MajorVersion.HasValue ? 1000 : 0) + (v1.MiddleVersion.HasValue ? 100 : 0) + (v1.MinorVersion.HasValue ? 10 : 0) + 1) * factor;
            // An entry that only satisfies MatchesComparison scores a flat 2×factor, i.e. 200 at
            // factor 100; this is below any IsNullOrMatches hit that has a major version set.
            return v1.MatchesComparison(v2) ? 2 * factor : 0;
        }
    }
}
