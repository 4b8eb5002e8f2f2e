using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfigurationProvider;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using log4net;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Vms.QualityPreset;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Commands
{
    /// <summary>
    /// Command to set the common quality preset.
    /// </summary>
    internal class VcsCommonQualityPresetSetter : IConfiguratorCommand
    {
        #region Fields and Constants

        /// <summary>
        /// Represents the index in quality presets where no recording occurs.
        /// </summary>
        public const int NoRecordingIndex = 0;
        /// <summary>
        /// Preset names longer than this are cut to the first 32 characters before they are sent.
        /// </summary>
        private const int MaxMpeg4NameLength = 32;

        private readonly IVcsDeviceConfigurationProvider deviceConfigurationProvider;
        private readonly IEnumerable<string> devicesSupportingD1Resolutions;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsCommonQualityPresetSetter));

        /// <summary>
        /// Gates the I-frame distance call in addition to the firmware check; the two-argument
        /// constructor leaves it true.
        /// </summary>
        protected readonly bool setIFrameDistance = true;

        #endregion

        #region Constructor

        internal VcsCommonQualityPresetSetter(IVcsDeviceConfigurationProvider deviceConfigurationProvider, bool setIFrameDistance, IEnumerable<string> devicesSupportingD1Resolutions)
        {
            this.deviceConfigurationProvider = deviceConfigurationProvider;
            this.setIFrameDistance = setIFrameDistance;
            this.devicesSupportingD1Resolutions = devicesSupportingD1Resolutions;
        }

        internal VcsCommonQualityPresetSetter(IVcsDeviceConfigurationProvider deviceConfigurationProvider, IEnumerable<string> devicesSupportingD1Resolutions)
            : this(deviceConfigurationProvider, true, devicesSupportingD1Resolutions)
        {
        }

        #endregion

        #region IConfiguratorCommand Members

        /// <summary>
        /// Executes the specified <paramref name="configurationJob"/>.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="isWritingSession">Indicates whether this is a writing or a a create session.</param>
        /// <param name="requiredCalls">The required calls to be performed.</param>
        public void Execute(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, bool isWritingSession, ICollection<ISequencerCall> requiredCalls)
        {
            // On a writing session the names are first scrambled and then set again, so the final
            // names always arrive after the random ones.
            if (isWritingSession)
            {
                ResetPresetNames(rcpCallFactory, rcpSession, requiredCalls);
            }

            SetQualityPresetNames(configurationJob, rcpCallFactory, rcpSession, requiredCalls);
            SetQualityPresets(configurationJob, rcpSession, rcpCallFactory);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the quality presets.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        private void SetQualityPresets(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory)
        {
            for (int index = 1; index <= configurationJob.Encoder.QualityPresetList.Count; index++)
            {
                IQualityPreset preset = configurationJob.Encoder.QualityPresetList[index];
                AppendCommonParameters(configurationJob, rcpSession, rcpCallFactory, preset, index);
            }
        }

        /// <summary>
        /// Resets device's preset names to random Guid strings.
        /// Without this call, the device won't accept setting operation mode as AVC + V.24 for encoders.
        /// </summary>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="requiredCalls">The required calls to be performed.</param>
        private static void ResetPresetNames(IRcpCallFactory rcpCallFactory, ISequencerSession rcpSession, ICollection<ISequencerCall> requiredCalls)
        {
            var setPresetCalls = new List<ISequencerCall>();
            // All 8 preset slots are renamed, whatever number of presets the encoder actually has.
            for (int i = 1; i <= 8; i++)
            {
                // A GUID without dashes is exactly 32 hex characters, so the strip below leaves it
                // unchanged.
                string presetName = Guid.NewGuid().ToString().Replace("-", "");

                ISequencerCall call = rcpCallFactory.CreateSetQualityPresetNameCall(i, StripMpeg4Name(presetName));
                requiredCalls.Add(call);
                setPresetCalls.Add(call);
            }

            // Added as a blocking list so the random names are applied before the real preset
            // names that follow.
            rcpSession.AddBlockingList(setPresetCalls);
        }

        /// <summary>
        /// Sets the quality preset names.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="requiredCalls">The required calls to be performed.</param>
        private static void SetQualityPresetNames(IConfigurationJob configurationJob, IRcpCallFactory rcpCallFactory, ISequencerSession rcpSession, ICollection<ISequencerCall> requiredCalls)
        {
            for (int index = 1; index <= configurationJob.Encoder.QualityPresetList.Count; index++)
            {
                IQualityPreset preset = configurationJob.Encoder.QualityPresetList[index];
                // The slot index follows the 1-based preset list index, matching the slots renamed
                // above.
                ISequencerCall setQualityPresetNameCall = rcpCallFactory.CreateSetQualityPresetNameCall(index, StripMpeg4Name(preset.PresetName));

                requiredCalls.Add(setQualityPresetNameCall);
                rcpSession.Add(setQualityPresetNameCall);
            }
        }

        /// <summary>
        /// Strips Mpeg4 preset name to a maximum of <see cref="MaxMpeg4NameLength"/> characters.
        /// </summary>
        /// <param name="presetName">The original preset name.</param>
        /// <returns>The stripped preset name.</returns>
        private static string StripMpeg4Name(string presetName)
        {
            if (presetName.Length > MaxMpeg4NameLength)
            {
                return presetName.Substring(0, MaxMpeg4NameLength);
            }

            return presetName;
        }

        /// <summary>
        /// Appends the common parameters.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="preset">The preset.</param>
        /// <param name="index">The preset index.</param>
        private void AppendCommonParameters(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, IQualityPreset preset, int index)
        {
            VcsSpatialResolution deviceResolution = GetDeviceSpecificResolution(configurationJob, configurationJob.Encoder, preset, index);
            // With no usable resolution the resolution call is skipped and the device keeps
            // whatever it had; the other preset parameters are still sent.
            if (deviceResolution != VcsSpatialResolution.Invalid)
            {
                rcpSession.Add(rcpCallFactory.CreateSetQualityResolutionCall(index, deviceResolution));
            }

            rcpSession.Add(rcpCallFactory.CreateSetQualityEncodingIntervalCall(index, preset.EncodingInterval));

            // Hook for subclasses, placed between the encoding interval and the maximum bandwidth
            // so their calls go in that position.
            AppendCommonParametersCustom(configurationJob, rcpSession, rcpCallFactory, preset, index);

            rcpSession.Add(rcpCallFactory.CreateSetQualityBandwidthMaxCall(index, preset.BandwidthMax));

            // Dependent on firmware version >= 5.5
            if (IsGreaterThanOrEqualFw55(configurationJob.Encoder))
            {
                rcpSession.Add(rcpCallFactory.CreateSetVideoBitrateAveragingPeriod(index, preset.AveragingPeriod));
            }

            // Dependent on firmware version >= 4.1
            AppendIFrameDistanceParameters(rcpSession, rcpCallFactory, index, preset.IFrameDistance, configurationJob);

            // Dependent on firmware version >= 6.4
            AppendBitrateOptimzeModeParameters(rcpSession, rcpCallFactory, index, preset.BitrateOptimization, configurationJob);
        }

        private void AppendBitrateOptimzeModeParameters(ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, int index, BitrateOptimizationEnum bitrateOptimization, IConfigurationJob configurationJob)
        {
            if (IsGreaterThanOrEqualFw64(configurationJob.Encoder))
            {
                rcpSession.Add(rcpCallFactory.CreateSetAvcBitrateOptimization(index, (int)bitrateOptimization));
            }
        }

        protected virtual void AppendIFrameDistanceParameters(
            ISequencerSession rcpSession,
            IRcpCallFactory rcpCallFactory,
            int index,
            int iFrameDistance,
            IConfigurationJob configurationJob)
        {
            if (setIFrameDistance && IsGreaterThanFw41(configurationJob.Encoder))
            {
                rcpSession.Add(rcpCallFactory.CreateSetQualityIFrameDistanceCall(index, iFrameDistance));
            }
        }

        /// <summary>
        /// Returns whether the firmware version is greater than or equal to 5.5
        /// </summary>
        public bool IsGreaterThanOrEqualFw55(IVcsCoderDevice coderDevice)
        {
            VcsEncoderFirmwareVersion.Version encoderVersion = coderDevice.FirmwareVersion;
            // A missing major version counts as 0, so the result is false. Example: 5.4 gives
            // false, 5.5 and 6.0 give true.
            if (encoderVersion.MajorVersion.GetValueOrDefault() <= 5)
            {
                if (encoderVersion.MajorVersion == 5)
                {
                    return encoderVersion.MiddleVersion >= 5;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the firmware version is greater than or equal to 6.4
        /// </summary>
        public bool IsGreaterThanOrEqualFw64(IVcsCoderDevice coderDevice)
        {
            VcsEncoderFirmwareVersion.Version encoderVersion = coderDevice.FirmwareVersion;
            // Example: 6.3 gives false, 6.4 gives true and 7.x gives true regardless of the middle
            // number.
            if (encoderVersion.MajorVersion.GetValueOrDefault() <= 6)
            {
                if (encoderVersion.MajorVersion == 6)
                {
                    return encoderVersion.MiddleVersion >= 4;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the firmware version is greater than or equal to 4.1
        /// </summary>
        public bool IsGreaterThanFw41(IVcsCoderDevice coderDevice)
        {
            VcsEncoderFirmwareVersion.Version encoderVersion = coderDevice.FirmwareVersion;
            // Despite the name, this is a greater-than-or-equal check. Example: 4.0 gives false,
            // 4.1 gives true.
            if (encoderVersion.MajorVersion.GetValueOrDefault() <= 4)
            {
                if (encoderVersion.MajorVersion == 4)
                {
                    return encoderVersion.MiddleVersion >= 1;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends the common parameters of rcp session.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="preset">The preset.</param>
        /// <param name="index">The index.</param>
        protected virtual void AppendCommonParametersCustom(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, IQualityPreset preset, int index)
        {
        }

        /// <summary>
        /// Gets the device specific resolution.
        /// </summary>
        /// <param name="coderDevice">The coder device.</param>
        /// <param name="preset">The preset.</param>
        /// <param name="presetIndex">The preset index.</param>
        /// <param name="configurationJob">The configuration job.</param>
        /// <returns>The supported or <see cref="VcsSpatialResolution.Invalid"/>.</returns>
        protected virtual VcsSpatialResolution GetDeviceSpecificResolution(IConfigurationJob configurationJob, IVcsEncoderDevice coderDevice, IQualityPreset preset, int presetIndex)
        {
            return this.GetBestMatchingAvailableResolution(configurationJob, (VcsSpatialResolution)preset.Resolution);
        }

        /// <summary>
        /// Returns the best matching feasible resolution.
        /// Looks for the requested or a lower supported resolution first, then for a higher one.
        /// </summary>
        /// <param name="job">The configuration job.</param>
        /// <param name="spatialResolution">The spatial resolution.</param>
        /// <returns>The alternative resolution.</returns>
        protected VcsSpatialResolution GetBestMatchingAvailableResolution(IConfigurationJob job, VcsSpatialResolution spatialResolution)
        {
            // With no resolutions read from the device, every preset is left without a resolution
            // call.
            if (job.SupportedSdResolutions == VcsSpatialResolutionFlag.None)
            {
                Logger.ErrorFormat("SupportedSdResolutions are empty for device: {0} of type: {1} with FW: {2}", job.Device.NetworkAddress, job.Device.DeviceType, job.Device.FirmwareVersion);

                return VcsSpatialResolution.Invalid;
            }

            // The lower search runs first so that a match never exceeds the request unless nothing
            // at or below it is supported.
            VcsSpatialResolution vcsSpatialResolution = this.GetBestLowerMatch(job, spatialResolution);
            if (vcsSpatialResolution == VcsSpatialResolution.Invalid)
            {
                Logger.DebugFormat("No lower resolution found for device: {0} of type: {1}. Requested resolution was: {2}.", job.Device.NetworkAddress, job.Device.DeviceType, spatialResolution);

                vcsSpatialResolution = this.GetBestHigherMatch(job, spatialResolution);

                if (vcsSpatialResolution == VcsSpatialResolution.Invalid)
                {
                    Logger.ErrorFormat("No alternative resolution found for device: {0} of type: {1} with FW:{2}. Requested resolution was: {3}. Supported Resolutions: {4}", job.Device.NetworkAddress, job.Device.DeviceType, job.Device.FirmwareVersion, spatialResolution, job.SupportedSdResolutions);
                }
                else
                {
                    Logger.InfoFormat("Only higher resolution found for device: {0} of type: {1}. Requested resolution was: {2}. Found resolution: {3}", job.Device.NetworkAddress, job.Device.DeviceType, spatialResolution, vcsSpatialResolution);
                }
            }
            else
            {
                Logger.DebugFormat("Resolution found for device: {0} of type: {1}. Requested resolution was: {2}. Found resolution: {3}", job.Device.NetworkAddress, job.Device.DeviceType, spatialResolution, vcsSpatialResolution);
            }

            return vcsSpatialResolution;
        }

        private bool CheckSpatialResolution(IConfigurationJob job, VcsSpatialResolution spatialResolution, out VcsSpatialResolution vcsSpatialResolution)
        {
            vcsSpatialResolution = VcsSpatialResolution.Invalid;

            // Reaching Invalid ends the recursion. It returns true with an Invalid result, which
            // tells the caller that no match was found.
            if (spatialResolution == VcsSpatialResolution.Invalid)
            {
                // last chance
                return true;
            }

            // VGA and CIF are accepted as requested for device types containing one of the
            // configured strings, whatever the capability flags say.
            if (spatialResolution == VcsSpatialResolution.Vga || spatialResolution == VcsSpatialResolution.Cif)
            {
                // Some devices do not advertise D1 resolutions in GetAvailableResolution even though they support them.
                if (devicesSupportingD1Resolutions.Any(str => job.Device.DeviceType.Contains(str)))
                {
                    Logger.DebugFormat("Resolution {0} requested for device: {1} of type: {2}; Device probably supporting requested resolution. SupportedSdResolutions: {3}", spatialResolution, job.Device.NetworkAddress, job.Device.DeviceType, job.SupportedSdResolutions);
                    vcsSpatialResolution = spatialResolution;
                    return true;
                }
            }

            // An unmappable resolution also stops the search with Invalid rather than stepping
            // further.
            VcsSpatialResolutionFlag resolutionFlag = spatialResolution.ToFlag();

            if (resolutionFlag == VcsSpatialResolutionFlag.None)
            {
                Logger.ErrorFormat("SpatialResolution: {0} could not be mapped to any ResolutionFlag!", spatialResolution);

                // this should never happen
                return true;
            }

            if (job.SupportedSdResolutions.HasFlag(resolutionFlag))
            {
                Logger.DebugFormat("SD resolution available for device: {0} of type: {1} SupportedResolutions: {2}, selected resolution {3}", job.Device.NetworkAddress, job.Device.DeviceType, job.SupportedSdResolutions, spatialResolution);
                vcsSpatialResolution = spatialResolution;
                return true;
            }

            return false;
        }

        private VcsSpatialResolution GetBestHigherMatch(IConfigurationJob job, VcsSpatialResolution spatialResolution)
        {
            VcsSpatialResolution result;
            if (CheckSpatialResolution(job, spatialResolution, out result))
            {
                return result;
            }

            VcsSpatialResolution nextResolution = spatialResolution.GetNextHigherResolution();

            // This terminates only if GetNextHigherResolution eventually yields Invalid; otherwise
            // the recursion never ends.
            return GetBestHigherMatch(job, nextResolution);
        }

        private VcsSpatialResolution GetBestLowerMatch(IConfigurationJob job, VcsSpatialResolution spatialResolution)
        {
            VcsSpatialResolution result;
            if (CheckSpatialResolution(job, spatialResolution, out result))
            {
                return result;
            }

            VcsSpatialResolution nextResolution = spatialResolution.GetNextLowerResolution();

            // This terminates only if GetNextLowerResolution eventually yields Invalid.
            return GetBestLowerMatch(job, nextResolution);
        }

        #endregion
    }
}
