/*
 * View model for the last wizard page: it tracks whether the configuration has just been saved
 * and, from license validity, which one of two "before save" or two "after save" messages is
 * shown. Update runs the local device preparation task and refreshes the configuration summary,
 * while OnMainViewModelDataAvailable sets the "after" state that the next Update consumes. The
 * displayed result lives in ApplyChangesResult through GetContent/SetContent, and a
 * PrepareDivarDevicesTaskResult also refills Warnings on the UI dispatcher. The backup and export
 * commands clear that result and raise events for subscribers outside this class.
 */
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.Pages.ConfigurationSummary;
using Ixdalin.Vms.ConfigWizard.Pages.LicenseSummary;
using Ixdalin.Vms.ConfigWizard.UiStrings;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Ixdalin.Vms.ConfigWizard.Pages.FinishConfiguration
{
    /// <summary>
    /// Acts as the content holder and pop-up provider for the page besides reacting to model
    /// updates and license reloads.
    /// </summary>
    public class FinishConfigurationViewModel : IUpdateModel, INotifyPropertyChanged, IPopUpDialogProvider, IContentHolder, ILicenseAware
    {
        #region Fields

        private object popUpDialog;
        private object applyChangesResult;
        private bool canSaveBackUpCopy;

        private bool showBeforeSaveAndActivateMessage;
        private bool showAfterSaveAndActivateMessage;
        private bool showBeforeSaveMessage;
        private bool showAfterSaveMessage;
        /// <summary>
        /// Set by OnMainViewModelDataAvailable and consumed by the next Update, which then clears
        /// the result and disables the backup command.
        /// </summary>
        private bool configurationActivatedOrSaved;
        private bool isDetailedView;

        #endregion Fields

        #region Constructors

        public FinishConfigurationViewModel(LicenseSummaryViewModel licenseSummaryViewModel, ConfigSummaryViewModel configSummaryViewModel)
        {
            LicenseSummaryViewModel = licenseSummaryViewModel;
            ConfigSummaryViewModel = configSummaryViewModel;

            // The command parameter is ignored by all three commands.
            SaveBackUpCopyCommand = new DelegateCommand(p => OnSaveBackUpCopyCommand());
            SwitchDetailedViewCommand = new DelegateCommand(_ => OnSwitchDetailedViewCommand());
            ExportTablesCommand = new DelegateCommand(_ => OnExportTablesCommand());
            Warnings = new ObservableCollection<object>();
        }

        #endregion Constructors

        #region Events

        public event EventHandler SaveBackUpCopyRequired;

        public event EventHandler ExportTables;

        #endregion Events

        #region Properties

        public DelegateCommand SaveBackUpCopyCommand { get; private set; }

        public DelegateCommand SwitchDetailedViewCommand { get; private set; }

        public DelegateCommand ExportTablesCommand { get; private set; }

        public ConfigSummaryViewModel ConfigSummaryViewModel { get; private set; }

        public IMainModel MainModel { get; private set; }

        public object PopUpDialog
        {
            get { return popUpDialog; }
            set { PropertyChanged.SetPropertyValue(value, () => PopUpDialog, c => popUpDialog = c); }
        }

        public ObservableCollection<object> Warnings { get; private set; }

        public object ApplyChangesResult
        {
            get { return applyChangesResult; }
            set { PropertyChanged.SetPropertyValue(value, () => ApplyChangesResult, p => applyChangesResult = p); }
        }

        public bool CanSaveBackUpCopy
        {
            get { return canSaveBackUpCopy; }
            set { PropertyChanged.SetPropertyValue(value, () => CanSaveBackUpCopy, c => canSaveBackUpCopy = c); }
        }

        public LicenseSummaryViewModel LicenseSummaryViewModel { get; private set; }

        public bool IsDetailedView
        {
            get { return isDetailedView; }
            set
            {
                // Any view switch drops the shown result; since null is not a task result,
                // Warnings is left as it was.
                SetContent(null);
                PropertyChanged.SetPropertyValue(value, () => IsDetailedView, c => isDetailedView = c);
            }
        }

        public bool ShowBeforeSaveAndActivateMessage
        {
            get { return showBeforeSaveAndActivateMessage; }
            set { PropertyChanged.SetPropertyValue(value, () => ShowBeforeSaveAndActivateMessage, c => showBeforeSaveAndActivateMessage = c); }
        }

        public bool ShowAfterSaveAndActivateMessage
        {
            get { return showAfterSaveAndActivateMessage; }
            set { PropertyChanged.SetPropertyValue(value, () => ShowAfterSaveAndActivateMessage, c => showAfterSaveAndActivateMessage = c); }
        }

        public bool ShowBeforeSaveMessage
        {
            get { return showBeforeSaveMessage; }
            set { PropertyChanged.SetPropertyValue(value, () => ShowBeforeSaveMessage, c => showBeforeSaveMessage = c); }
        }

        public bool ShowAfterSaveMessage
        {
            get { return showAfterSaveMessage; }
            set { PropertyChanged.SetPropertyValue(value, () => ShowAfterSaveMessage, c => showAfterSaveMessage = c); }
        }

        public ExecutableTask PrepareLocalMvsDeviceTask { get; set; }

        #endregion Properties

        #region Public methods

        public void OnMainViewModelDataAvailable(object sender, EventArgs args)
        {
            configurationActivatedOrSaved = true;
            CanSaveBackUpCopy = true;
            ShowBeforeSaveAndActivateMessage = false;
            ShowBeforeSaveMessage = false;
            // Exactly one after-message is shown: a valid license selects "save and activate",
            // otherwise "save"; both before-messages are hidden.
            ShowAfterSaveAndActivateMessage = LicenseSummaryViewModel.LicenseCheckViewModel.IsLicenseValid;
            ShowAfterSaveMessage = !ShowAfterSaveAndActivateMessage;
        }

        private void OnSwitchDetailedViewCommand()
        {
            IsDetailedView = !IsDetailedView;
        }

        private void OnSaveBackUpCopyCommand()
        {
            // Clearing first means handlers of the event see no stale result; subscribers run
            // synchronously on the calling thread.
            SetContent(null);
            OnSaveBackUpCopyRequired(EventArgs.Empty);
        }

        private void OnExportTablesCommand()
        {
            SetContent(null);
            OnExportTables(EventArgs.Empty);
        }

        private void OnSaveBackUpCopyRequired(EventArgs e)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // subscriber detaches meanwhile.
            EventHandler handler = SaveBackUpCopyRequired;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnExportTables(EventArgs e)
        {
            EventHandler handler = ExportTables;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Update(IMainModel mainModel)
        {
            // Only the first model passed is kept; later calls with another model do not replace
            // it.
            if (MainModel == null)
            {
                //first time call
                MainModel = mainModel;
            }

            // PrepareLocalMvsDeviceTask is set from outside and must be assigned before Update
            // runs, or this line throws.
            PrepareLocalMvsDeviceTask.Run();
            ConfigSummaryViewModel.UpdateNewItems();

            // Example: after OnMainViewModelDataAvailable, CanSaveBackUpCopy is true and the flag
            // set; here both are reset, so the check below switches back to the before-messages.
            if (configurationActivatedOrSaved)
            {
                SetContent(null);
                CanSaveBackUpCopy = false;
                configurationActivatedOrSaved = false;
            }

            // Also true on a first Update with no save, as CanSaveBackUpCopy starts false, so the
            // before-messages are chosen from the license state.
            if (!CanSaveBackUpCopy)
            {
                ShowBeforeSaveAndActivateMessage = LicenseSummaryViewModel.LicenseCheckViewModel.IsLicenseValid;
                ShowBeforeSaveMessage = !ShowBeforeSaveAndActivateMessage;
                ShowAfterSaveAndActivateMessage = false;
                ShowAfterSaveMessage = false;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void ShowDialog(object parameter)
        {
            // The dialog object is reset through the helper before it is published to the view.
            PopUpDialogHelper.TryReset(parameter);
            PopUpDialog = parameter;
        }

        public void HideDialog()
        {
            PopUpDialog = null;
        }

        public object GetContent()
        {
            return ApplyChangesResult;
        }

        public void SetContent(object content)
        {
            ApplyChangesResult = content;

            // Only preparation results affect Warnings; any other content, including null, leaves
            // the list untouched.
            if (content is PrepareDivarDevicesTaskResult prepareDivarDevicesResult)
            {
                // Both updates are queued on the application dispatcher so the bound collection
                // changes on the UI thread; equal priority keeps the clear ahead of the add.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { Warnings.Clear(); }));

                // A null or empty warning leaves the list empty after the queued clear.
                if (!String.IsNullOrEmpty(prepareDivarDevicesResult.WarningMessage))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { Warnings.Add(prepareDivarDevicesResult.WarningMessage); }));
                }
            }
        }

        /// <summary>
        /// Recomputes whichever message pair is active from the current license validity. If a
        /// before-message is shown, the after pair is all false and the second branch refreshes the
        /// before pair; if an after-message is shown, only the first branch runs. When all four are
        /// false, the first branch sets an after-message, which then skips the second.
        /// </summary>
        public void ReloadLicense(object tag)
        {
            if (!ShowBeforeSaveAndActivateMessage && !ShowBeforeSaveMessage)
            {
                ShowAfterSaveAndActivateMessage = LicenseSummaryViewModel.LicenseCheckViewModel.IsLicenseValid;
                ShowAfterSaveMessage = !ShowAfterSaveAndActivateMessage;
            }
            if (!ShowAfterSaveAndActivateMessage && !ShowAfterSaveMessage)
            {
                ShowBeforeSaveAndActivateMessage = LicenseSummaryViewModel.LicenseCheckViewModel.IsLicenseValid;
                ShowBeforeSaveMessage = !ShowBeforeSaveAndActivateMessage;
            }
        }

        #endregion Public methods
    }
}
