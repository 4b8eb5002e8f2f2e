/*
 * Checks a remote iSCSI storage in two asynchronous stages and reports the result as a
 * PrepareStorageTaskResult. RunImpl starts a storage discovery against the VRM stored in the main
 * model. The discovery callback either ends the task with a failure state or hands the found
 * Storage to the LUN formatting check task. That task's Done event produces the final result.
 * Every result except Error pairs StorageDevice with the Storage it concerns. StorageDevice must
 * be set before Run.
 */
namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    #region Usings

    using System;
    using System.Collections.Generic;

    using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Impl;
    using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
    using Ixdalin.Vms.Shared.Vcs.VcsRcpWrapper;

    using log4net;

    #endregion

    /// <summary>
    ///     This class searches and checks the consistency of remote iSCSI storage.
    /// </summary>
    public class PrepareStorageTask : ExecutableTask
    {
        #region Fields

        /// <summary>
        /// Supplies the VRM address and credentials used to build the discovery URL.
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// Runs the second stage. It is reused for each run, so its Done handler is attached and
        /// detached per use.
        /// </summary>
        private readonly LunFormattingCheckTask lunFormattingCheckTask;
        private readonly ILog logger = LogManager.GetLogger(typeof(PrepareStorageTask));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareStorageTask"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="lunFormattingCheckTask">The LUN formatting check task.</param>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="lunFormattingCheckTask"/> is invalid.</exception>
        public PrepareStorageTask(MainModel mainModel, ExecutableTask lunFormattingCheckTask)
        {
            // The parameter is typed as ExecutableTask, but the concrete type is needed for its
            // Storage property. A null argument fails this cast as well and throws the same
            // ArgumentException.
            this.lunFormattingCheckTask = lunFormattingCheckTask as LunFormattingCheckTask;

            if (this.lunFormattingCheckTask == null)
            {
                throw new ArgumentException("Invalid parameter type.", "lunFormattingCheckTask");
            }

            this.mainModel = mainModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the storage device.
        /// </summary>
        /// <value>
        /// The storage device.
        /// </value>
        public IDevice StorageDevice { get; set; }

        #endregion

        #region Methods

        private void OnStorageDiscoveryFinished(object sender, DiscoveryFinishedArgs e)
        {
            // A missing Storage counts as a connection failure even without that error code. The
            // result pair may then carry a null Storage.
            if ((e.Storage == null) ||
                e.StorageDiscoveryError == StorageDiscoveryError.RemoteStorageConnectionFailure)
            {
                this.logger.Debug("The wizard could not connect to the remote iSCSI storage.");

                this.RaiseDone(
                    new PrepareStorageTaskResult(
                        this,
                        false,
                        StorageCheckState.RemoteStorageConnectionFailure,
                        new KeyValuePair<IDevice, Storage>(this.StorageDevice, e.Storage)));

                return;
            }

            if (e.StorageDiscoveryError == StorageDiscoveryError.RemoteStorageIsNotReadyForRecording)
            {
                this.logger.Debug("Remote storage device is not ready for recording.");

                this.RaiseDone(
                    new PrepareStorageTaskResult(
                        this,
                        false,
                        StorageCheckState.RemoteStorageIsNotReadyForRecording,
                        new KeyValuePair<IDevice, Storage>(this.StorageDevice, e.Storage)));

                return;
            }

            // The handler is attached and Storage is set before Run, so the check sees this
            // storage and its completion is not missed.
            this.lunFormattingCheckTask.Done += this.OnLunFormattingCheckTaskDone;
            this.lunFormattingCheckTask.Storage = e.Storage;
            this.lunFormattingCheckTask.Run();
        }

        private void OnLunFormattingCheckTaskDone(object sender, TaskDoneEventArgs e)
        {
            // Detaching first means a later run of the same check task does not call this handler
            // again, and repeated runs do not stack subscriptions.
            this.lunFormattingCheckTask.Done -= this.OnLunFormattingCheckTaskDone;

            // Storage is read back from the check task rather than from the discovery arguments. A
            // failed check is reported with the same state as a storage that discovery found not
            // ready.
            if (e.TaskResult.Succeeded)
            {
                this.RaiseDone(
                    new PrepareStorageTaskResult(
                        this,
                        true,
                        StorageCheckState.ConnectionSucceeded,
                        new KeyValuePair<IDevice, Storage>(this.StorageDevice, this.lunFormattingCheckTask.Storage)));
            }
            else
            {
                this.logger.Debug("Remote storage device is not ready for recording.");

                this.RaiseDone(
                    new PrepareStorageTaskResult(
                        this,
                        false,
                        StorageCheckState.RemoteStorageIsNotReadyForRecording,
                        new KeyValuePair<IDevice, Storage>(this.StorageDevice, this.lunFormattingCheckTask.Storage)));
            }
        }

        /// <summary>
        ///     Internal implementation of StorageCheckTask.
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                this.logger.Debug("Storage checks were started.");

                // Without a device there is no storage address to discover. The Error result
                // carries no device and storage pair.
                if (this.StorageDevice == null)
                {
                    this.logger.Error("Storage that should be validated is null! Task could not be launched.");

                    this.RaiseDone(
                        new PrepareStorageTaskResult(
                            this,
                            false,
                            StorageCheckState.Error));

                    return;
                }

                IStorageDiscoverer storageDiscoverer = new StorageDiscoverer();

                // The handler is attached before StartDiscovery so that a discovery finishing
                // quickly still reaches it.
                storageDiscoverer.DiscoveryFinished += this.OnStorageDiscoveryFinished;

                // The URL combines the "rcpp" scheme with the VRM device's IP address, user name
                // and password taken from mainModel.VrmDevice.Key.
                string vrmServerAddress =
                    VcsHelper.GetUrlString(
                        "rcpp",
                        this.mainModel.VrmDevice.Key.DeviceDescriptor.IpAddress,
                        this.mainModel.VrmDevice.Key.UserName,
                        this.mainModel.VrmDevice.Key.Password);

                storageDiscoverer.StartDiscovery(vrmServerAddress, this.StorageDevice.DeviceDescriptor.IpAddress);
            }
            catch (Exception x)
            {
                // Only exceptions thrown while starting the discovery end here, and they produce
                // the same Error state as a missing StorageDevice.
                this.logger.Error(x.Message, x.InnerException);

                this.RaiseDone(
                    new PrepareStorageTaskResult(
                        this,
                        false,
                        StorageCheckState.Error));
            }
        }

        #endregion
    }
}
