using System;
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using log4net;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfiguratorCommands.Commands
{
    /// <summary>
    /// Command to set the recording of management parameters.
    /// </summary>
    internal class VcsDualRecordingManagementSetter : IConfiguratorCommand
    {
        #region Fields and Constructors

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsDualRecordingManagementSetter));
        private readonly IVcsDeviceConfiguration vcsDeviceConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="VcsDualRecordingManagementSetter"/> class.
        /// </summary>
        /// <param name="vcsDeviceConfiguration">The vcs device configuration.</param>
        public VcsDualRecordingManagementSetter(IVcsDeviceConfiguration vcsDeviceConfiguration)
        {
            this.vcsDeviceConfiguration = vcsDeviceConfiguration;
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
            // A missing encoder is logged and then thrown, so the command fails instead of sending
            // an empty recording configuration.
            if (configurationJob.Encoder == null)
            {
                Logger.Error("configurationJob.Encoder is null!");
                throw new Exception("Invalid Encoder object!");
            }

            // If DeviceDataObject is not an IEncoder, the cast passes null into
            // GetRecordingManagement.
            VcsRecordingManagement recordingManagement = vcsDeviceConfiguration.GetRecordingManagement((configurationJob.Encoder.DeviceDataObject as Cctv.DeviceApi.IEncoder));

            rcpSession.Add(rcpCallFactory.CreateSetConfRecMgntCall(recordingManagement));
        }

        #endregion
    }
}
