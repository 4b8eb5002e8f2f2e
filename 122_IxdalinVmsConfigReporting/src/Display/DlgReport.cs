/*
 * Displays one or more reports in a form, with one tab per valid report under a shared header
 * grid, and exports them to CSV. The constructor builds the controls through InitializeComponent,
 * then InitializeReports fills the header from the first report and adds a ReportDataGrid on its
 * own tab for each valid report. The export button reuses one SaveFileDialog. When there are
 * several grids, each report is written to its own file, and the names are derived from the chosen
 * path. The overwrite check for those files runs in a FileOk handler that is attached only while
 * the dialog is open. WriteCsvFile returns an error message instead of throwing, so export stops
 * at the first failure and shows one message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Infragistics.Win.UltraWinTabControl;
using log4net;
using GuiHost = Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Config.Reporting.Display
{
    internal class DlgReport : Form
    {
        private const string FileExtensionCsv = "csv";
        private const string FilterMaskCsv = "*.csv";
        /// <summary>
        /// Each derived file that already exists becomes one " - name" line; the lines are joined
        /// with new lines in the overwrite question.
        /// </summary>
        private const string FileNameTemplateForOverwriteMessage = " - {0}";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DlgReport));

        private readonly string name;
        /// <summary>
        /// Created on the first export and then kept, so later exports reuse the same dialog
        /// instance and its last FileName.
        /// </summary>
        private SaveFileDialog saveReportDialog;
        /// <summary>
        /// Holds only grids for valid reports, in tab order; both the export and the overwrite
        /// check iterate this list.
        /// </summary>
        private readonly List<ReportDataGrid> reportDataGrids = new List<ReportDataGrid>();

        private IContainer components;
        private Button buttonCsvFile;
        private Panel panelTop;
        private Panel panelBottom;
        private Panel panelCenter;
        private Button buttonClose;
        private UltraTabControl ultraTabControlReports;
        private TableLayoutPanel panelHeader;

        public DlgReport(string name, IList<ReportData> reports)
        {
            // An empty list is rejected because InitializeReports reads the title and header from
            // the first report.
            if (reports == null || reports.Count == 0)
            {
                throw new ArgumentException("Must not be null or empty", "reports");
            }

            this.name = name;
            InitializeComponent();
            InitializeReports(reports);
            // Must run after InitializeComponent, which creates buttonCsvFile.
            AreaServiceAccessor.SetArea(AreasEnum.Reporting, new Control[] { buttonCsvFile });
        }

        #region Private Methods

        private void InitializeReports(IEnumerable<ReportData> reports)
        {
            var firstReport = reports.First();
            // The title and header come from the first report even if it is invalid; a non-empty
            // name overrides the title.
            this.Text = string.IsNullOrEmpty(name) ? firstReport.ReportName : name;

            InitializeHeader(firstReport.Header);

            foreach (var reportData in reports)
            {
                // Invalid reports get no tab and no grid, so they are also left out of CSV export.
                if (!reportData.IsValid)
                {
                    continue;
                }

                var dataGrid = new ReportDataGrid(reportData);
                reportDataGrids.Add(dataGrid);

                var tab = ultraTabControlReports.Tabs.Add(reportData.ReportName, reportData.ReportName);
                tab.TabPage.Controls.Add(dataGrid);
                dataGrid.Dock = DockStyle.Fill;
            }

            // Runs once, after every tab has been added.
            TabHelper.Init(ultraTabControlReports);

            // if there is only once report hide the tab header
            if (reportDataGrids.Count <= 1)
            {
                // The "<= 1" test also covers the case where every report was invalid and no tab
                // exists.
                ultraTabControlReports.Style = UltraTabControlStyle.Wizard;
            }
        }

        private void InitializeHeader(List<IEnumerable<string>> tableHeader)
        {
            // The column count is the longest row, so shorter rows leave trailing cells empty;
            // rows of 3, 1 and 2 cells give 3 columns and 3 rows. The header needs at least one
            // row, because Max throws on an empty sequence.
            panelHeader.ColumnCount = tableHeader.Max(row => row.Count());
            panelHeader.RowCount = tableHeader.Count;

            // Clears any existing styles so that each row and column ends up with exactly one
            // AutoSize style.
            panelHeader.RowStyles.Clear();
            panelHeader.ColumnStyles.Clear();

            for (int x = 0; x < panelHeader.ColumnCount; x++)
            {
                panelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            }

            for (int y = 0; y < panelHeader.RowCount; y++)
            {
                panelHeader.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }

            for (int line = 0; line < tableHeader.Count; line++)
            {
                int colomnIndex = 0;

                foreach (var textCell in tableHeader[line])
                {
                    var label = new Label
                    {
                        Text = textCell,
                        AutoSize = true,
                        Margin = new Padding(0, 0, 0, 0)
                    };
                    // Cells fill from column 0 in each row, and the index restarts for every
                    // header line.
                    panelHeader.Controls.Add(label, colomnIndex++, line);
                }
            }

            panelHeader.Update();
        }

        private void OnButtonClickExportCsvFile(object sender, EventArgs e)
        {
            // Nothing is exported when no report was valid.
            if (reportDataGrids.Count == 0)
            {
                return;
            }

            // The first grid's report supplies the default file name and is the only one written
            // in single-file mode.
            var reportData = reportDataGrids.First().ReportData;
            var exportMultipleFiles = reportDataGrids.Count > 1;

            if (saveReportDialog == null)
            {
                saveReportDialog = new SaveFileDialog
                {
                    DefaultExt = FileExtensionCsv,
                    Filter = GetFileDialogFilter(),
                    CheckFileExists = false,
                    FileName = string.IsNullOrEmpty(name) ? reportData.ReportName : name + ".csv"
                };
            }

            if (exportMultipleFiles)
            {
                // In multi-file mode the chosen name itself is never written, so the dialog's own
                // prompt is off and CheckForExistingReportFiles asks about the derived files
                // instead.
                saveReportDialog.OverwritePrompt = false;
                // The handler is attached for each click and removed in finally, so reusing the
                // dialog never leaves it attached twice.
                saveReportDialog.FileOk += CheckForExistingReportFiles;
            }

            string errorMessage = null;
            try
            {
                if (saveReportDialog.ShowDialog() == DialogResult.OK)
                {
                    string message;
                    string fileNames = string.Empty;
                    if (exportMultipleFiles)
                    {
                        message = Resource.ExportCsvFilesSaved;
                        foreach (var dataGrid in reportDataGrids)
                        {
                            string fileName, fullFileName;
                            GetFileNamesFromReport(saveReportDialog.FileName, dataGrid.ReportData, out fileName, out fullFileName);

                            errorMessage = WriteCsvFile(dataGrid.ReportData, fullFileName);
                            if (!string.IsNullOrEmpty(errorMessage))
                            {
                                // Files written before the failure stay on disk, and no success
                                // message is shown.
                                break;
                            }

                            fileNames += string.IsNullOrEmpty(fileNames) ? fileName : string.Format(" ,{0}", fileName);
                        }
                    }
                    else
                    {
                        message = Resource.ExportCsvFileSaved;
                        errorMessage = WriteCsvFile(reportData, saveReportDialog.FileName);
                        // A single report is written to exactly the path the user chose.
                        fileNames = saveReportDialog.FileName;
                    }

                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        GuiHost.MessageBox.Show(string.Format(message, fileNames));
                    }
                }
            }
            catch (PathTooLongException exception)
            {
                Logger.Error("Error in obtaining path to export file", exception);
                errorMessage = Resource.ExportPathIsTooLong;
            }
            finally
            {
                if (exportMultipleFiles)
                {
                    saveReportDialog.FileOk -= CheckForExistingReportFiles;
                }
            }

            // The error is shown after the FileOk handler has been removed.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                GuiHost.MessageBox.Show(errorMessage);
            }
        }

        private static string GetFileDialogFilter()
        {
            FileDialogFilterBuilder filterBuilder = new FileDialogFilterBuilder();
            filterBuilder.AddFilterItem(FilterMaskCsv, Resource.FilterDescriptionCsvFiles);
            filterBuilder.AddFilterItem("*.*", Resource.FilterDescriptionAllFiles);
            return filterBuilder.BuildFileDialogFilter();
        }

        /// <summary>
        /// Setting e.Cancel keeps the save dialog open so the user can pick another name.
        /// </summary>
        private void CheckForExistingReportFiles(object sender, CancelEventArgs e)
        {
            var fileName = string.Empty;
            var pathTooLong = false;
            try
            {
                // The FileName getter can throw for an overlong path; the exception is caught so
                // the dialog stays open with a message.
                fileName = saveReportDialog.FileName;
            }
            catch (PathTooLongException)
            {
                pathTooLong = true;
            }

            if (pathTooLong)
            {
                GuiHost.MessageBox.Show(Resource.ExportPathIsTooLong, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Cancel = true;
                return;
            }

            var fileNames = new List<string>();

            foreach (var reportDataGrid in reportDataGrids)
            {
                string partialFileName, fullFileName;
                GetFileNamesFromReport(fileName, reportDataGrid.ReportData, out partialFileName, out fullFileName);

                if (File.Exists(fullFileName))
                {
                    fileNames.Add(string.Format(FileNameTemplateForOverwriteMessage, partialFileName));
                }
            }

            // The default button is No, so pressing Enter does not overwrite; any answer other
            // than Yes cancels.
            if (fileNames.Any() && GuiHost.MessageBox.Show(string.Format(Resource.ExportCsvFileAlreadyExists, string.Join(Environment.NewLine, fileNames)), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns null on success or a message for the user otherwise. Other exception types
        /// propagate. PathTooLongException derives from IOException, so its catch must stay before
        /// the IOException catch.
        /// </summary>
        private static string WriteCsvFile(ReportData reportData, string fileName)
        {
            string errorMessage = null;

            try
            {
                // Overwrites any existing file and writes UTF-8 with a byte order mark.
                using (var streamWriter = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    CsvWriter.WriteFile(streamWriter, reportData);
                }
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                errorMessage = string.Format(Resource.WriteCsvFileAccessDenied, fileName);
                Logger.Error(errorMessage, unauthorizedAccessException);
            }
            catch (PathTooLongException pathTooLongException)
            {
                errorMessage = Resource.ExportPathIsTooLong;
                Logger.Warn(errorMessage, pathTooLongException);
            }
            catch (IOException ioException)
            {
                errorMessage = string.Format(Resource.WriteCsvFileError, fileName);
                Logger.Error(errorMessage, ioException);
            }

            return errorMessage;
        }

        /// <summary>
        /// Joins the chosen base name, the report name without spaces, and the chosen extension in
        /// the chosen folder; "C:\out\Export.csv" with report "Camera List" gives
        /// "Export_CameraList.csv".
        /// </summary>
        private static void GetFileNamesFromReport(string inputFileName, ReportData reportData, out string fileName, out string fullFileName)
        {
            var inputFileWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(inputFileName);
            var reportTitle = reportData.ReportName.Replace(" ", string.Empty);
            var fileExtension = Path.GetExtension(inputFileName);
            fileName = string.Format("{0}_{1}{2}", inputFileWithoutExtension, reportTitle, fileExtension);
            fullFileName = System.IO.Path.Combine(Path.GetDirectoryName(inputFileName), fileName);
        }

        #endregion

        /// <summary>
        /// The components container is disposed only when called from Dispose(); base.Dispose
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the buttons, panels and tab control and applies their localized resources.
        /// buttonClose returns Cancel and serves as CancelButton, so Escape closes the form. The
        /// final SetChildIndex calls fix the z-order, which WinForms uses to decide the order in
        /// which docked controls are laid out.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DlgReport));
            buttonCsvFile = new Button();
            panelTop = new Panel();
            panelBottom = new Panel();
            panelHeader = new TableLayoutPanel();
            panelCenter = new Panel();
            ultraTabControlReports = new UltraTabControl();
            buttonClose = new Button();
            panelTop.SuspendLayout();
            panelBottom.SuspendLayout();
            panelCenter.SuspendLayout();
            ((ISupportInitialize)ultraTabControlReports).BeginInit();
            SuspendLayout();

            resources.ApplyResources(buttonCsvFile, "buttonCsvFile");
            buttonCsvFile.Name = "buttonCsvFile";
            buttonCsvFile.UseVisualStyleBackColor = true;
            buttonCsvFile.Click += OnButtonClickExportCsvFile;

            panelTop.Controls.Add(panelHeader);
            resources.ApplyResources(panelTop, "panelTop");
            panelTop.Name = "panelTop";

            panelBottom.Controls.Add(buttonClose);
            panelBottom.Controls.Add(buttonCsvFile);
            resources.ApplyResources(panelBottom, "panelBottom");
            panelBottom.Name = "panelBottom";

            resources.ApplyResources(panelHeader, "panelHeader");
            panelHeader.Name = "panelHeader";

            resources.ApplyResources(panelCenter, "panelCenter");
            panelCenter.Controls.Add(ultraTabControlReports);
            panelCenter.Name = "panelCenter";

            resources.ApplyResources(ultraTabControlReports, "ultraTabControlReports");
            ultraTabControlReports.Name = "ultraTabControlReports";

            resources.ApplyResources(buttonClose, "buttonClose");
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Name = "buttonClose";
            buttonClose.UseVisualStyleBackColor = true;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
            Controls.Add(panelCenter);
            MinimizeBox = false;
            Name = "DlgReport";

            panelCenter.ResumeLayout(false);
            panelTop.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            ((ISupportInitialize)ultraTabControlReports).EndInit();
            ResumeLayout(false);
            Controls.SetChildIndex(panelCenter, 1);
            Controls.SetChildIndex(panelTop, 2);
            Controls.SetChildIndex(panelBottom, 3);
        }
    }
}
