/*
 * Wires up the finish-configuration page. ManagePage subscribes handlers to the view model's
 * events and to the Started/Done events of the backup-sync and table-export tasks, and hands the
 * device-preparation task to the view model. When the view model asks for a backup or an export, a
 * save-file dialog is shown. Only on confirmation does the handler set the chosen path on the
 * task, fill in export data if needed, and run the task on a thread-pool thread. Both tasks share
 * the same start and done handlers, so ManagePage must be called before any of this can happen.
 */
namespace Ixdalin.Vms.ConfigWizard.Pages.FinishConfiguration
{
    using System;
    using System.Linq;
    using System.Threading;
    using Ixdalin.Cctv.VideoApi.Utility.Runner;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
    using Ixdalin.Vms.ConfigWizard.Pages.ConfigurationSummary;
    using Ixdalin.Vms.ConfigWizard.UiStrings;

    public class FinishConfigurationManager : IPageManager
    {
        /// <summary>
        /// With DefaultExt set, the dialog appends ".gartevo" when the user types a bare name such
        /// as "Backup", giving "Backup.gartevo".
        /// </summary>
        private const string DefaultFileName = "ElementsBackUpCopy";
        private const string FileExtensionGartevo = "gartevo";
        private const string FilterMaskGartevo = "*.gartevo";
        private const string DefaultFileExtension = ".gartevo";

        private const string DefaultExportFileName = "Export";

        private const string FileExtensionTxt = "txt";
        private const string FilterMaskTxt = "*.txt";
        private const string DefaultExportFileExtension = ".txt";

        private readonly MainViewModel mainViewModel;
        private readonly FinishConfigurationViewModel finishConfigurationViewModel;
        private readonly IResetAvailable finishConfigurationDialogViewModel;
        /// <summary>
        /// Held as the base type; the backup handler needs the SyncElementsFileTask subtype to
        /// reach its file-path property.
        /// </summary>
        private readonly ExecutableTask syncElementsFileTask;
        private readonly ExecutableTask prepareLocalMvsDeviceTask;
        private readonly ExecutableTask exportTablesTask;

        public FinishConfigurationManager(MainViewModel mainViewModel, FinishConfigurationViewModel finishConfigurationViewModel, IResetAvailable finishConfigurationDialogViewModel, ExecutableTask syncElementsFileTask, ExecutableTask prepareLocalMvsDeviceTask, ExecutableTask exportTablesTask)
        {
            this.mainViewModel = mainViewModel;
            this.finishConfigurationViewModel = finishConfigurationViewModel;
            this.finishConfigurationDialogViewModel = finishConfigurationDialogViewModel;
            this.syncElementsFileTask = syncElementsFileTask;
            this.prepareLocalMvsDeviceTask = prepareLocalMvsDeviceTask;
            this.exportTablesTask = exportTablesTask;
        }

        private void OnSaveBackUpCopyRequired(object sender, EventArgs e)
        {
            // If the injected task is some other ExecutableTask subtype, the handler returns
            // silently and no dialog appears.
            if (!(this.syncElementsFileTask is SyncElementsFileTask saveBackUpCopyTask))
            {
                return;
            }

            FileDialogFilterBuilder fileDialogFilterBuilder = new FileDialogFilterBuilder();
            fileDialogFilterBuilder.AddFilterItem(FilterMaskGartevo, ResFinishConfiguration.FilterDescriptionGartevoConfigurationFiles);
            var saveBackupFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = ResFinishConfiguration.SaveConfigurationDialogTitle,
                FileName = DefaultFileName,
                DefaultExt = DefaultFileExtension,
                Filter = fileDialogFilterBuilder.BuildFileDialogFilter()
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both cancel
            // (false) and null as "do nothing".
            var result = saveBackupFileDialog.ShowDialog();

            if (result == true)
            {
                saveBackUpCopyTask.ClientSideFilePath = saveBackupFileDialog.FileName;
                // The task runs on a pool thread so the dialog-owning thread is not blocked; its
                // progress reaches the page only through the Started/Done handlers attached in
                // ManagePage.
                ThreadPool.QueueUserWorkItem(o => { this.syncElementsFileTask.Run(); });
            }
        }

        private void OnExportTables(object sender, EventArgs e)
        {
            if (!(this.exportTablesTask is ExportTablesTask exportTask))
            {
                return;
            }

            FileDialogFilterBuilder fileDialogFilterBuilder = new FileDialogFilterBuilder();
            fileDialogFilterBuilder.AddFilterItem(FilterMaskTxt, ResFinishConfiguration.FilterDescriptionTextFiles);
            var exportConfigurationFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = ResFinishConfiguration.ExportConfigurationDialogTitle,
                FileName = DefaultExportFileName,
                DefaultExt = DefaultExportFileExtension,
                Filter = fileDialogFilterBuilder.BuildFileDialogFilter()
            };

            var result = exportConfigurationFileDialog.ShowDialog();

            if (result == true)
            {
                // Reset runs before the new path and tables are set, so whatever it clears cannot
                // discard this export's input.
                exportTask.Reset();
                exportTask.ClientSideFilePath = exportConfigurationFileDialog.FileName;

                var configSummaryViewModel = this.finishConfigurationViewModel.ConfigSummaryViewModel;

                // OfType skips items that are not DeviceItemViewModel, so only those rows are
                // exported; an empty list still produces a devices table.
                var deviceData = ExportDataProvider.GetDeviceData(configSummaryViewModel.AllDevices.Items.OfType<DeviceItemViewModel>().ToArray());
                exportTask.AddExportTable(ResFinishConfiguration.DevicesTableName, deviceData);

                // The export has two tables when port mapping is enabled and only the devices
                // table otherwise.
                if (configSummaryViewModel.MainModel.EnablePortMapping)
                {
                    var portMappingData = ExportDataProvider.GetPortMappingData(configSummaryViewModel.AllPortForwardedDevices.Items.OfType<PortMappingViewModel>().ToArray());
                    exportTask.AddExportTable(ResFinishConfiguration.PortMappingTableName, portMappingData);
                }

                ThreadPool.QueueUserWorkItem(o => { this.exportTablesTask.Run(); });
            }
        }

        private void OnTaskStarted(object sender, EventArgs e)
        {
            // The sender is the task that raised Started, and it is passed through to the pop-up
            // helper together with both view models.
            PopUpDialogHelper.ShowDialogWithContent(this.finishConfigurationViewModel, this.finishConfigurationDialogViewModel, sender);
        }

        private void OnTaskDone(object sender, TaskDoneEventArgs e)
        {
            // The task's result object becomes the page's new content.
            var resultPageViewModel = e.TaskResult;

            // The dialog is hidden first, then the content is replaced, so the result is not set
            // while the pop-up is still shown.
            this.finishConfigurationViewModel.HideDialog();
            this.finishConfigurationViewModel.SetContent(resultPageViewModel);
        }

        public void ManagePage()
        {
            // The page view model listens to the main view model directly; this manager only
            // connects the two.
            this.mainViewModel.DataAvailable += this.finishConfigurationViewModel.OnMainViewModelDataAvailable;
            this.finishConfigurationViewModel.SaveBackUpCopyRequired += this.OnSaveBackUpCopyRequired;
            this.finishConfigurationViewModel.ExportTables += this.OnExportTables;

            // Both tasks share OnTaskStarted and OnTaskDone, which rely on the sender and the
            // event arguments to tell them apart.
            this.syncElementsFileTask.Started += this.OnTaskStarted;
            this.syncElementsFileTask.Done += this.OnTaskDone;

            this.exportTablesTask.Started += this.OnTaskStarted;
            this.exportTablesTask.Done += this.OnTaskDone;

            // The device-preparation task is only passed to the view model; none of its events are
            // subscribed here.
            this.finishConfigurationViewModel.PrepareLocalMvsDeviceTask = this.prepareLocalMvsDeviceTask;
        }
    }
}
