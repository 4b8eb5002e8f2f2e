/*
 * Connects the device passwords page to its task, dialogs and settings. The constructor only
 * stores dependencies, and ManagePage does all the wiring. ManagePage hands the VRM initializer,
 * state pinger and enforcement capability to the view model, and subscribes to the fill task's
 * Started and Done events and the warning's Accepted event. It then copies the server's default
 * password settings into the main model. While running, the task's start shows the dialog, its
 * completion refreshes the view model, and accepting the warning hides the dialog.
 */
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    public class DevicePasswordsManager : IPageManager
    {
        private readonly DevicePasswordsViewModel devicePasswordsViewModel;
        private readonly IResetAvailable devicePasswordsDialogViewModel;
        private readonly Client.ConfigClient.RcpPlus.RcppConnector.IVrmInitializer vrmInitializer;
        private readonly ExecutableTask fillModelWithConfigurationDevicesTask;
        private readonly IConfigurationContext configurationContext;
        private readonly MainModel mainModel;
        private readonly PasswordWarningViewModel passwordWarningViewModel;
        private readonly Config.DeviceStatePinger.ICallbackDeviceStatePinger deviceStatePinger;
        private readonly Frontend.Shared.ConfigurationApi.If.Capabilities.IDisablePasswordEnforcement disablePasswordEnforcement;
        
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DevicePasswordsManager));

        public DevicePasswordsManager(DevicePasswordsViewModel devicePasswordsViewModel,
                                   IResetAvailable devicePasswordsDialogViewModel,
                                   Client.ConfigClient.RcpPlus.RcppConnector.IVrmInitializer vrmInitializer,
                                   ExecutableTask fillModelWithConfigurationDevicesTask,
                                   IConfigurationContext configurationContext,
                                   MainModel mainModel,
                                   PasswordWarningViewModel passwordWarningViewModel,
                                   Config.DeviceStatePinger.ICallbackDeviceStatePinger deviceStatePinger,
                                   Frontend.Shared.ConfigurationApi.If.Capabilities.IDisablePasswordEnforcement disablePasswordEnforcement)
        {
            this.devicePasswordsViewModel = devicePasswordsViewModel;
            this.devicePasswordsDialogViewModel = devicePasswordsDialogViewModel;
            this.vrmInitializer = vrmInitializer;
            this.fillModelWithConfigurationDevicesTask = fillModelWithConfigurationDevicesTask;
            this.configurationContext = configurationContext;
            this.mainModel = mainModel;
            this.passwordWarningViewModel = passwordWarningViewModel;
            this.deviceStatePinger = deviceStatePinger;
            this.disablePasswordEnforcement = disablePasswordEnforcement;
        }

        /// <summary>
        /// The sender, the task that started, is passed through to the dialog helper together with
        /// the page and dialog view models.
        /// </summary>
        private void OnTaskStarted(object sender, System.EventArgs e)
        {
            PopUpDialogHelper.ShowDialogWithContent(devicePasswordsViewModel, devicePasswordsDialogViewModel, sender);
        }

        private void OnFillModelWithConfigurationDevicesTaskDone(object sender, TaskDoneEventArgs e)
        {
            // Refreshes the page only after the task reports done, so the view model reads the
            // devices the task has filled in.
            devicePasswordsViewModel.Update();
        }

        /// <summary>
        /// Manages the instance of devicePasswordsViewModel.
        /// </summary>
        public void ManagePage()
        {
            // Each ManagePage call adds the event subscriptions again and none are removed here,
            // so a second call makes each handler run twice.
            devicePasswordsViewModel.VrmInitializer = vrmInitializer;
            devicePasswordsViewModel.DeviceStatePinger = deviceStatePinger;
            devicePasswordsViewModel.DisablePasswordEnforcement = disablePasswordEnforcement;

            fillModelWithConfigurationDevicesTask.Started += OnTaskStarted;
            fillModelWithConfigurationDevicesTask.Done += OnFillModelWithConfigurationDevicesTaskDone;
            // The handlers are attached before the task is handed to the view model, so a start
            // triggered through the view model already shows the dialog.
            devicePasswordsViewModel.FillModelWithConfigurationDevicesTask = fillModelWithConfigurationDevicesTask;

            passwordWarningViewModel.Accepted += OnCloseWarning;
            devicePasswordsViewModel.WarningPopUp = passwordWarningViewModel;

            // Reads the settings once and writes the same values into both ServerSystemSettings
            // and SystemSettings, so the two start out equal.
            var systemSettings = configurationContext.SystemSettingsManagement.GetSystemSettings();
            mainModel.ServerSystemSettings.DevicesDefaultPassword = systemSettings.DefaultPassword;
            mainModel.ServerSystemSettings.EnforceDefaultPassword = systemSettings.EnforceDefaultPassword;
            mainModel.SystemSettings.DevicesDefaultPassword = systemSettings.DefaultPassword;
            mainModel.SystemSettings.EnforceDefaultPassword = systemSettings.EnforceDefaultPassword;

            // Logs the view model's EnforceDefaultPassword property, not the systemSettings value
            // read above.
            Logger.DebugFormat("EnforceDefaultPassword is set to {0}", devicePasswordsViewModel.EnforceDefaultPassword);
        }

        private void OnCloseWarning(object sender, System.EventArgs e)
        {
            // Accepting the password warning closes the dialog the view model shows.
            devicePasswordsViewModel.HideDialog();
        }
    }
}
