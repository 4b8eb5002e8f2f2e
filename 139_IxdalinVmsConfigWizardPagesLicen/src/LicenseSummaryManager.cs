/*
 * Connects the license summary page to its view models and background tasks. It shows a progress
 * dialog while tasks run and swaps pop-up dialogs as the user moves between the summary, the
 * license wizard and the license view. ManagePage supplies the data provider factory, resets the
 * summary view model, starts a background data-source check and subscribes the handlers. Tasks run
 * on thread-pool threads, and their Started and Done events drive the dialog changes. The
 * license-check and data-source tasks are subscribed just before a run and unsubscribed in their
 * own Done handlers.
 */
using System;
using System.Threading;
using Ixdalin.Vms.Client.ConfigClient.LicenseManager;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.LicenseWizardApp;

namespace Ixdalin.Vms.ConfigWizard.Pages.LicenseSummary
{
    public class LicenseSummaryManager : IPageManager
    {
        private readonly MainViewModel mainViewModel;
        private readonly LicenseSummaryViewModel licenseSummaryViewModel;
        private readonly IResetAvailable progressDialogViewModel;
        private readonly ExecutableTask resetLicenseWizardTask;
        private readonly LicenseWizardViewModel licenseWizardViewModel;
        private readonly LicenseViewModel licenseViewModel;
        private readonly LicenseCheckTask licenseCheckTask;
        private readonly LicenseDataSourceTask licenseDataSourceTask;
        private readonly ILicensesDataProviderFactory licensesDataProviderFactory;

        /// <summary>
        /// Looked up from the page shown at that moment on every access. It is null when that
        /// page's content does not host pop-up dialogs, which is why the handlers check it before
        /// use.
        /// </summary>
        private IPopUpDialogProvider CurrentDialogProvider
        {
            get
            {
                return mainViewModel.CurrentPage.PageContent as IPopUpDialogProvider;
            }
        }

        public LicenseSummaryManager(MainViewModel mainViewModel, LicenseSummaryViewModel licenseSummaryViewModel, IResetAvailable progressDialogViewModel, ExecutableTask resetLicenseWizardTask, LicenseWizardViewModel licenseWizardViewModel, LicenseViewModel licenseViewModel, LicenseCheckTask licenseCheckTask, LicenseDataSourceTask licenseDataSourceTask, ILicensesDataProviderFactory licensesDataProviderFactory)
        {
            this.mainViewModel = mainViewModel;
            this.licenseSummaryViewModel = licenseSummaryViewModel;
            this.progressDialogViewModel = progressDialogViewModel;
            this.resetLicenseWizardTask = resetLicenseWizardTask;
            this.licenseViewModel = licenseViewModel;
            this.licenseWizardViewModel = licenseWizardViewModel;
            this.licenseCheckTask = licenseCheckTask;
            this.licenseDataSourceTask = licenseDataSourceTask;
            this.licensesDataProviderFactory = licensesDataProviderFactory;
        }

        /// <summary>
        /// Shared Started handler for the reset and license-check tasks. It passes the sending task
        /// along with the progress dialog view model.
        /// </summary>
        private void OnTaskStarted(object sender, EventArgs e)
        {
            PopUpDialogHelper.ShowDialogWithContent(CurrentDialogProvider, progressDialogViewModel, sender);
        }

        /// <summary>
        /// Replaces the progress dialog with the license wizard once the reset task finishes.
        /// </summary>
        private void OnResetLicenseWizardTaskDone(object sender, TaskDoneEventArgs e)
        {
            if (CurrentDialogProvider == null)
            {
                return;
            }

            CurrentDialogProvider.HideDialog();
            CurrentDialogProvider.ShowDialog(licenseWizardViewModel);
        }

        private void OnLicenseWizardCancel(object sender, EventArgs eventArgs)
        {
            if (CurrentDialogProvider != null)
            {
                CurrentDialogProvider.HideDialog();
            }
        }

        /// <summary>
        /// Handles both wizard activation and closing of the license view. It closes the open
        /// dialog, then re-checks the license in the background.
        /// </summary>
        private void OnLicenseActivated(object sender, EventArgs eventArgs)
        {
            if (CurrentDialogProvider != null)
            {
                CurrentDialogProvider.HideDialog();
            }

            // Attached here and detached in OnLicenseCheckTaskDone, so these subscriptions last
            // for one check run.
            licenseCheckTask.Started += OnTaskStarted;
            licenseCheckTask.Done += OnLicenseCheckTaskDone;
            ThreadPool.QueueUserWorkItem(_ => licenseCheckTask.Run());
        }

        private void OnShowLicenseWizard(object sender, EventArgs eventArgs)
        {
            // Runs the reset off the calling thread. Its Started and Done handlers, attached in
            // ManagePage, show progress and then the wizard.
            ThreadPool.QueueUserWorkItem(_ => resetLicenseWizardTask.Run());
        }

        private void OnLicenseCheckTaskDone(object sender, TaskDoneEventArgs e)
        {
            // Detaching first means the next activation starts again from a single subscription
            // per event.
            licenseCheckTask.Started -= OnTaskStarted;
            licenseCheckTask.Done -= OnLicenseCheckTaskDone;
            // The same check result goes to both the summary page and the main view model before
            // the progress dialog closes.
            licenseSummaryViewModel.ReloadLicense(e.TaskResult);
            mainViewModel.ReloadLicense(e.TaskResult);

            if (CurrentDialogProvider != null)
            {
                CurrentDialogProvider.HideDialog();
            }
        }

        private void OnAddLicense(object sender, EventArgs e)
        {
            if (CurrentDialogProvider == null)
            {
                return;
            }

            CurrentDialogProvider.HideDialog();
            CurrentDialogProvider.ShowDialog(licenseViewModel);
        }

        private void CheckLicenseDataSource()
        {
            // Subscribing before queuing the run ensures a handler is attached before Done can
            // fire.
            licenseDataSourceTask.Done += OnLicenseDataSourceTaskDone;
            ThreadPool.QueueUserWorkItem(_ => licenseDataSourceTask.Run());
        }

        private void OnLicenseDataSourceTaskDone(object sender, TaskDoneEventArgs e)
        {
            licenseDataSourceTask.Done -= OnLicenseDataSourceTaskDone;
            licenseSummaryViewModel.UpdateClassicalLicenseWizard(e.TaskResult);
        }

        public void ManagePage()
        {
            licenseSummaryViewModel.LicensesDataProviderFactory = licensesDataProviderFactory;
            licenseSummaryViewModel.Reset();
            CheckLicenseDataSource();
            // These subscriptions are never removed, so each further call to ManagePage adds one
            // more handler per event.
            licenseSummaryViewModel.ShowLicenseWizard += OnShowLicenseWizard;
            licenseSummaryViewModel.AddLicense += OnAddLicense;
            resetLicenseWizardTask.Started += OnTaskStarted;
            resetLicenseWizardTask.Done += OnResetLicenseWizardTaskDone;
            licenseWizardViewModel.Cancel += OnLicenseWizardCancel;
            licenseWizardViewModel.Activated += OnLicenseActivated;
            // Closing the license view goes through the same handler as wizard activation, so
            // either one starts a license check.
            licenseViewModel.Closed += OnLicenseActivated;
        }
    }
}
