/*
 * Runs a configuration import with no dialogs and reports each outcome as a
 * ConfigurationImportState through the ConfigurationImportResult event. Import stores the caller's
 * credentials. If IsImportPossible fails it raises ImportIsNotPossible and stops; otherwise it
 * hands off to the base importer. The overrides replace the interactive steps: CheckCredentials
 * validates the stored credentials, the license and finish hooks raise events, and
 * ShowProgressDialog blocks the calling thread on a ManualResetEvent until a finish hook sets it.
 */
using System;
using System.Threading;
using Ixdalin.Net;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using log4net;
using ObjectRepository;
using ObjectRepository.Vms;
using ObjectRepository.Vms.ImportExport;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class EventBasedConfigurationImporter : ConfigImporter, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EventBasedConfigurationImporter));
        private readonly ICentralServerProxyInfo centralServerProxyInfo;
        /// <summary>
        /// Starts unsignaled and is never reset, so once a finish hook sets it, later waits return
        /// at once.
        /// </summary>
        private readonly ManualResetEvent exportDone = new ManualResetEvent(false);
        private string userName;
        private string password;
        private bool disposed;

        public event EventHandler<ConfigurationImportEventArgs> ConfigurationImportResult;
        
        public EventBasedConfigurationImporter(IObjectRepositoryAccess destinationRepository, IRemotingSetting remotingSetting, ICentralServerProxyInfo centralServerProxyInfo) : base(destinationRepository, remotingSetting)
        {
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        private void OnConfigurationImportResult(ConfigurationImportState configurationImportState)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a NullReferenceException.
            var handler = ConfigurationImportResult;

            handler?.Invoke(this, new ConfigurationImportEventArgs(configurationImportState));
        }

        /// <summary>
        /// Imports the specified source file name.
        /// </summary>
        /// <param name="sourceFileName">Name of the source file.</param>
        public void Import(string sourceFileName, string userNameParam, string passwordParam)
        {
            // CheckCredentials reads these fields instead of taking parameters, so they are set
            // before anything else runs.
            userName = userNameParam;
            password = passwordParam;
            if (!IsImportPossible())
            {
                OnConfigurationImportResult(ConfigurationImportState.ImportIsNotPossible);

                return;
            }

            // The user name passed on comes from the central server proxy credentials, not from
            // userNameParam.
            base.Import(sourceFileName, centralServerProxyInfo.Credentials.UserName);
        }

        protected override void ShowProgressDialog()
        {
            // Waits with no timeout until ExecuteFinishedSuccessfully or ExecuteFinishedWithError
            // sets exportDone.
            exportDone.WaitOne();
        }

        protected override void SetProgress(int progress)
        {

        }

        protected override void ExecuteFinishedSuccessfully()
        {
            // Setting the event before raising the result releases the waiting thread even if a
            // handler throws.
            exportDone.Set();
            OnConfigurationImportResult(ConfigurationImportState.Succeeded);
        }

        protected override void ExecuteFinishedWithError(Exception ex)
        {
            exportDone.Set();
            Logger.Error("Config Wizard: error importing config.", ex);
            ObjectRepositoryAccess.Invalidate();
            OnConfigurationImportResult(ConfigurationImportState.Error);
        }

        /// <summary>
        /// Checks the credentials.
        /// </summary>
        /// <param name="checkCredentialsDelegate">The check credentials delegate.</param>
        /// <param name="sourceFileName">Name of the source file.</param>
        protected override bool CheckCredentials(CheckCredentialsDelegate checkCredentialsDelegate, string sourceFileName)
        {
            if (checkCredentialsDelegate == null)
                throw new ArgumentNullException("checkCredentialsDelegate");

            // A false result raises InvalidCredentials here and is also returned.
            var result = checkCredentialsDelegate(userName, password);

            if (!result)
            {
                OnConfigurationImportResult(ConfigurationImportState.InvalidCredentials);
            }

            return result;
        }

        protected override bool ShowInsufficientLicenseMessage(ObjectBroker broker)
        {
            // Shows no message; it only raises InvalidLicense.
            OnConfigurationImportResult(ConfigurationImportState.InvalidLicense);
            return true;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Releases the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless, and exportDone is closed only when
        /// called from Dispose, not from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    exportDone.Close();
                }

                disposed = true;
            }
        }

        #endregion
    }
}
