using System;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfigurationProvider;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using log4net;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Commands
{
    /// <summary>
    /// Command to read capabilities from device.
    /// </summary>
    internal class VcsCapabilitiesReader : IConfiguratorCommand
    {
        #region Fields and Constructors

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsCapabilitiesReader));
        private readonly IVcsDeviceConfigurationProvider deviceConfigurationProvider;

        /// <summary>
        /// Initialize a new instance of the <see cref="VcsCapabilitiesReader"/> class.
        /// </summary>
        public VcsCapabilitiesReader(IVcsDeviceConfigurationProvider deviceConfigurationProvider)
        {
            this.deviceConfigurationProvider = deviceConfigurationProvider;
        }

        #endregion

        #region IConfiguratorCommand Members

        /// <summary>
        /// Executes the specified <paramref name="configurationJob"/>.
        /// </summary>
        /// <param name="configurationJob">The configuration job.</param>
        /// <param name="rcpSession">The RCP session.</param>
        /// <param name="rcpCallFactory">The RCP call factory.</param>
        /// <param name="isWritingSession">Indicates whether this is a writing or creation session.</param>
        /// <param name="requiredCalls">The required calls to be performed.</param>
        public void Execute(IConfigurationJob configurationJob, ISequencerSession rcpSession, IRcpCallFactory rcpCallFactory, bool isWritingSession, System.Collections.Generic.ICollection<ISequencerCall> requiredCalls)
        {
            // The call only queues the read; coder indices and resolutions are filled in later by
            // the callback, so later steps relying on them must run after the response arrives.
            rcpSession.Add(rcpCallFactory.CreateGetCapabilityListCall(GetEncoderIndexListCallback, configurationJob));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the encoder index list callback.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="callbackData">The callback data.</param>
        /// <param name="header">The header.</param>
        /// <param name="status">The status.</param>
        /// <param name="receiveException">The receive exception.</param>
        private void GetEncoderIndexListCallback(IRcpInputStreamAssignable response, object callbackData, IRcpHeader header, RcpStatusCodes status, Exception receiveException)
        {
            IConfigurationJob configurationJob = (IConfigurationJob)callbackData;

            // The status is checked before the exception, so a failed status is logged without the
            // exception detail.
            if (status != RcpStatusCodes.Success)
            {
                Logger.ErrorFormat("Cannot read capability list from encoder {0} (response code {1}).", configurationJob.Encoder.NetworkAddress, status);
                return;
            }

            if (receiveException != null)
            {
                Logger.Error("Error while reading capabilities list", receiveException);
                return;
            }

            // A direct cast throws if the response is some other type; the null check below only
            // covers a missing response.
            VcsCapabilityList capabilityList = (VcsCapabilityList)response;

            if (capabilityList == null)
            {
                Logger.ErrorFormat("Cannot read capability list from encoder {0} (empty list received).", configurationJob.Encoder.NetworkAddress);
                return;
            }

            // create dictionary of encoder/channel to coderIndex
            foreach (var vcsCameraData in configurationJob.Encoder.Cameras)
            {
                int numberOfVideoStreamSettings = vcsCameraData.NumberOfVideoStreamSettings;
                // Operation modes are registered 1-based, while the capability list is queried
                // 0-based. Example: mode 1 reads coder slot 0.
                for (int operationMode = 1; operationMode <= numberOfVideoStreamSettings; operationMode++)
                {
                    int coderIndex = capabilityList.GetVcsCoderIndex(vcsCameraData.VideoInputNumber, operationMode - 1);

                    deviceConfigurationProvider.RegisterCoderInstance(configurationJob.Encoder.NetworkAddress, vcsCameraData.VideoInputNumber, operationMode, coderIndex);
                }
            }

            // read availabe resolutions

            VcsSpatialResolutionFlag availableResolutions;

            // Only the resolutions at capability index 1 are read. If that lookup fails,
            // SupportedSdResolutions keeps its previous value, and the preset setter treats None
            // as no supported resolutions.
            const int sdIndex = 1;
            if (capabilityList.GetAvailableResolutions(sdIndex, out availableResolutions))
            {
                configurationJob.SupportedSdResolutions = availableResolutions;
            }
        }

        #endregion
    }
}
