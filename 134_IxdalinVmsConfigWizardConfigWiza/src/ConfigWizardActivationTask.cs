/*
 * Triggers activation of the latest configuration and reports the outcome asynchronously. RunImpl
 * starts an ActivationObserver poll and asks the activation service to activate, but raises Done
 * itself only on an exception or a duplicate run. The activation's own success or failure arrives
 * later through the observer's AfterActivationEvent or OnErrorOccured. The isActivating flag is
 * shared by these paths and blocks a second request until one of them clears it. After success,
 * repository credentials may be switched to NewPassword, and the configuration context is
 * reopened.
 */
using System;
using Ixdalin.Vms.Config.OffsiteConfig;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Config.OffsiteConfig.Exceptions;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Shared.Activation;
using Ixdalin.Vms.Shared.WebServices.Contracts.ActivationService;
using log4net;
using ObjectRepository.Packages.Core;
using ObjectRepository.Vms;
using ObjectRepository;
using ObjectRepository.Vms.Wcf;
using ApplicationType = Ixdalin.Vms.Core.AuthApplicationType;
using ActivationState = ObjectRepository.Packages.Core.ActivationState;
using ConfigurationMode = Ixdalin.Configuration.ConfigurationMode;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class ConfigWizardActivationTask : ExecutableTask, IConfigurationChanger, IActivationController
    {

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigWizardActivationTask));
        /// <summary>
        /// Created once per task and kept subscribed until Unregister, so every activation this
        /// task starts reports back through the same two handlers.
        /// </summary>
        private readonly ActivationObserver activationObserver;
        private readonly IConfigurationContext configurationContext;
        private readonly ConfigWizardCentralServerProxyInfo centralServerProxyInfo;

        /// <summary>
        /// Set when a request is sent. AfterActivation, the observer error handler, or an exception
        /// in RunImpl clears it.
        /// </summary>
        private bool isActivating;

        public ConfigWizardActivationTask(IConfigurationContext configurationContext, ConfigWizardCentralServerProxyInfo centralServerProxyInfo)
        {
            this.configurationContext = configurationContext ?? throw new ArgumentNullException("configurationContext");
            this.centralServerProxyInfo = centralServerProxyInfo ?? throw new ArgumentNullException("centralServerProxyInfo");

            activationObserver = new ActivationObserver();
            activationObserver.AfterActivationEvent += OnAfterActivationEvent;
            activationObserver.OnErrorOccured += OnActivationObserverError;
        }

        /// <summary>
        /// Event expected by the ActivationObserver upon
        /// success.
        /// </summary>
        private void OnAfterActivationEvent(object sender, EventArgs eventArgs)
        {
            AfterActivation();
        }

        /// <summary>
        /// Event expected by the ActivationObserver upon
        /// errors
        /// </summary>
        private void OnActivationObserverError(object sender, EventArgs e)
        {
            isActivating = false;
            RaiseDone(new ActivationTaskResult(this, false, false));
        }

        protected override void RunImpl()
        {
            try
            {
                // Fetched before the duplicate check, so a failure here ends in the catch below
                // even while an activation is running.
                IActivationService activationService = ConfigHelper.GetActivationService();
                if (!isActivating)
                {
                    isActivating = true;
                    // Polling starts before the request is sent. No Done is raised on this path;
                    // the result comes only from the observer callbacks.
                    activationObserver.StartPollingActivationState();

                    Logger.Debug("Config Wizard activation is started.");

                    // Any null link in the chain yields an empty string, which is then replaced
                    // with a placeholder for the warning.
                    string loginName = centralServerProxyInfo?.CredentialProvider?.Credentials?.UserName ?? string.Empty;
                    if (string.IsNullOrEmpty(loginName))
                    {
                        loginName = "<???>";
                        Logger.Warn("Could not get LoginName from ICentralServerProxyInfo object; using '" + loginName + "' instead.");
                    }

                    activationService.ActivateLatestConfiguration(Ixdalin.Vms.ConfigWizard.UiStrings.ResConfigWizardAppTasks.CONFIG_WIZARD_ACTIVATION_LABEL_NAME, false, false);
                }
                else
                {
                    Logger.Debug("Configuration is now activating. Duplicate activation is forbidden.");
                    // The duplicate run fails without touching isActivating, so the running
                    // activation still owns the flag.
                    RaiseDone(new ActivationTaskResult(this, false, false));
                }
            }
            catch (Exception exception)
            {
                // Reset so that an exception during the request does not block later runs.
                isActivating = false;

                Logger.Error(exception.Message, exception.InnerException);
                RaiseDone(new ActivationTaskResult(this, false, false));
            }
        }

        #region IConfigurationChanger Members

        public void BeforeActivation()
        {
            Logger.Debug("Config Wizard activation: Commit changes.");
        }

        public void AfterActivation()
        {
            isActivating = false;
            Logger.Debug("Config Wizard activation: After activation message.");
            // Checked before the reload below, so the repository service already holds the new
            // password when the context is reopened.
            if (centralServerProxyInfo.NewPassword != null)
            {
                var loginName = centralServerProxyInfo.Credentials.UserName;
                Logger.Debug("The logged-on user '" + loginName +
                    "' has changed his password; updating credentials for RepositoryService.");
                ((WcfServiceClient)ObjectRepositoryAccess.RepositoryService).SetCredentials(
                        loginName, centralServerProxyInfo.NewPassword,
                        ConfigurationMode.RemoteIp, ApplicationType.ConfigWizard);
            }

            try
            {
                // reload the changed objects into the configuration context
                ObjectRepositoryAccess.Invalidate();
                // Close comes before Open so the context is rebuilt after the repository data has
                // been invalidated.
                configurationContext.Close();
                configurationContext.Open();
            }
            catch (RepositoryException e)
            {
                // already committed; tell the user
                RaiseDone(new ActivationTaskResult(this, false, true));
                Logger.Info(
                        "Config Wizard activation succeeded, but user needs to restart " +
                        "ConfigWizard to re-login: " + e.Message);
                // Returns so that only this result is raised. Activation has already committed by
                // this point, so success is false and the third argument is true.
                return;
            }

            Logger.Info("Config Wizard activation is succeeded.");
            RaiseDone(new ActivationTaskResult(this, true, false));
        }

        public void Unregister()
        {
            // After these removals the observer's events no longer reach this task, so a pending
            // activation will not raise Done.
            activationObserver.AfterActivationEvent -= OnAfterActivationEvent;
            activationObserver.OnErrorOccured -= OnActivationObserverError;

        }

        public bool HasPendingChanges
        {
            get
            {
                // Reads the first ActivationState from the latest repository view. When none is
                // stored, the property is false.
                ActivationState activationState = ObjectRepositoryAccess.Latest[typeof(ActivationState)].GetFirst<ActivationState>();
                return activationState != null && activationState.ConfigImportedButNotYetActivated;
            }
        }

        #endregion

    }

}
