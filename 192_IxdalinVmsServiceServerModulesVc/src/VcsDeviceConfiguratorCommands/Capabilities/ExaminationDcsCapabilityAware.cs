using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Commons;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using ObjectRepository.Packages.Vms;
using System;
using System.Linq;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Capabilities
{
    /// <summary>
    /// Capability defined for video code scan.
    /// </summary>
    internal class ExaminationDcsCapabilityAware : DcsCapabilityAwareBase
    {
        private readonly IEnumerable<VcsDeviceRecorderType> recorderTypes;
        private readonly IEnumerable<ChipSet> chipsets;

        /// <summary>
        /// Enumerated lazily from the enum each time it is read.
        /// </summary>
        private static readonly IEnumerable<ChipSet> allChipsetSet = Enum.GetValues(typeof(ChipSet)).Cast<ChipSet>();
        private static readonly IEnumerable<ChipSet> emptyChipsetSet = new ChipSet[0];
        private static readonly IEnumerable<VcsDeviceRecorderType> allRecorderTypeSet = Enum.GetValues(typeof(VcsDeviceRecorderType)).Cast<VcsDeviceRecorderType>();
        private static readonly IEnumerable<VcsDeviceRecorderType> emptyRecorderTypeSet = new VcsDeviceRecorderType[0];

        /// <summary>
        /// DCS aware vsc capability. It could be used for all device, all recorder and chip sets.
        /// </summary>
        public ExaminationDcsCapabilityAware(IEnumerable<ChipSet> chipsets, string name)
            : this(emptyRecorderTypeSet, chipsets, name)
        {
        }

        /// <summary>
        /// DCS aware vsc capability
        /// </summary>
        public ExaminationDcsCapabilityAware(IEnumerable<VcsDeviceRecorderType> recorderTypes, string name)
            : this(recorderTypes, emptyChipsetSet, name)
        {
        }

        /// <summary>
        /// DCS aware vsc capability
        /// </summary>
        public ExaminationDcsCapabilityAware(IEnumerable<VcsDeviceRecorderType> recorderTypes, IEnumerable<ChipSet> chipsets, string name)
            : base(name)
        {
            this.recorderTypes = recorderTypes;
            this.chipsets = chipsets;
        }

        /// <summary>
        /// Examination job is compatible with the device is a match exists.
        /// </summary>
        public override bool IsCompatible(IConfigurationJob configurationJob)
        {
            // Compatibility reuses the scoring pass and ignores the score itself.
            bool validMatch;
            GetDcsMatching(configurationJob, out validMatch);
            return validMatch;
        }

        /// <summary>
        /// Get match score for an examination job
        /// </summary>
        public override int GetDcsMatching(IConfigurationJob configurationJob, out bool validMatch)
        {
            // Starts true and is combined with AND, so validMatch is true only when every
            // individual match is valid (an empty set matches any value).
            validMatch = true;
            bool termValid;
            int recorderTypeScore = 0 + Matches(recorderTypes,
              configurationJob.Device.DeviceRecorderType, out termValid, 1);
            validMatch = validMatch & termValid;
            ChipSet chipset = GetChipset(configurationJob.Device);
            // A chipset match counts twice a recorder type match, so a chipset-specific capability
            // outranks a recorder-type-specific one.
            int score = recorderTypeScore + (2 * Matches(chipsets, chipset, out termValid, 1));
            validMatch = validMatch & termValid;
            return score;
        }
    }
}
