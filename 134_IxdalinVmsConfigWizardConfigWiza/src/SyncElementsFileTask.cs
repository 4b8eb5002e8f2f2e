/*
 * Sends an elements file from the client to the central server as a runnable task and reports the
 * outcome when done. RunImpl builds an authenticated file transfer client from the proxy info,
 * wraps it in a transfer service and hands the client path and a local root folder to an elements
 * helper. Only a Successful sync result counts as success, and any exception ends the task as
 * failed.
 */
using System;
using System.IO;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Ixdalin.Vms.Shared.WebServices.Contracts.FileTransfer;
using log4net;

using Ixdalin.Vms.Shared.Communication.WcfClient;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class SyncElementsFileTask : ExecutableTask
    {
        private readonly ICentralServerProxyInfo centralServerProxyInfo;
        /// <summary>
        /// Joined onto the machine-wide application data folder to form the root folder passed to
        /// the sync.
        /// </summary>
        private const string RootForFiles = "Ixdalin\\VMS";

        /// <summary>
        /// Set this before the task runs, because RunImpl passes it to the sync as the client-side
        /// file path.
        /// </summary>
        public string ClientSideFilePath
        {
            get;
            set;
        }

        private readonly ILog logger = LogManager.GetLogger(typeof(SyncElementsFileTask));

        public SyncElementsFileTask(ICentralServerProxyInfo centralServerProxyInfo)
        {
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        protected override void RunImpl()
        {
            try
            {
                var commonApplicationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string rootFolderPath = Path.Combine(commonApplicationPath, RootForFiles);

                // The endpoint name selects a client endpoint configuration, and the credentials
                // and server name both come from the constructor's proxy info.
                var clientWhichTransfersFilesToCentralServer =
                    WcfClientFactory
                        .CreateAuthenticatedWcfClient<IFileTransferService>(centralServerProxyInfo.CredentialProvider, "FileTransferClientEndPoint", centralServerProxyInfo.ServerName);

                var fileTransferClientService = new FileTransferClientService(centralServerProxyInfo, clientWhichTransfersFilesToCentralServer);

                var elementsHelper = new ElementsHelper(fileTransferClientService);

                var sendToCentral = elementsHelper.SyncElements(ClientSideFilePath, rootFolderPath, centralServerProxyInfo);
                // Any sync result other than Successful is reported as failure.
                var syncWasSuccessful = sendToCentral == CentralServerSyncResult.Successful;
                logger.DebugFormat("Elements file synchronization was done = {0}.", syncWasSuccessful);
                RaiseDone(syncWasSuccessful);
            }
            catch (Exception exception)
            {
                // Exceptions from any step, including client creation, end the task with a failed
                // done result instead of propagating.
                logger.Error(exception.Message, exception.InnerException);
                RaiseDone(false);
            }
        }

        protected override void CancelImpl()
        {
            throw new NotImplementedException();
        }
    }
}
