/*
 * Hosts the SNMP trap receiver settings: two grids, one for IP ranges and one for OID/value filter
 * rules, each backed by an UltraDataSource whose rows carry the matching DataObject in Tag. Every
 * grid change passes through an ISnmpTrapDeviceEditor, which validates values and owns the data
 * objects, so the grids are only views that RebuildGrid refills from the editor. The host calls
 * OnActivate first to hand over the receiver; OnAccept validates and prunes, while OnCancel and
 * OnDeActivate simply redraw from the editors' current state. Both grids share the same handlers,
 * parameterised by grid, data source and editor.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.Api;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.SnmpTrap;
using EditorActionResult = Ixdalin.HostApplication.Api.EditorActionResult;
using DataObject = ObjectRepository.DataObject;
using SelectType = Infragistics.Win.UltraWinGrid.SelectType;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    public partial class SnmpTrapReceiverEditor : UserControl, IDeviceEditor
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (SnmpTrapReceiverEditor));

        /// <summary>
        /// One editor per grid; both are activated with the same receiver in OnActivate and are
        /// later passed into every shared handler.
        /// </summary>
        private readonly ISnmpTrapDeviceEditor<DataObject> filterruleEditor = new SnmpTrapDeviceFilterruleEditor();
        private readonly ISnmpTrapDeviceEditor<DataObject> ipRangeEditor = new SnmpTrapDeviceIpRangeEditor();
        /// <summary>
        /// Set only while OnAccept ends editing, so OnBeforeExitEditMode neither cancels the exit
        /// nor shows a validation message during accept.
        /// </summary>
        private bool skipExitEditModeValidation;

        public SnmpTrapReceiverEditor()
        {
            InitializeComponent();
            // The trap logger dialog is only reachable when the configuration is not in local
            // mode.
            btnTrapLogger.Enabled = !Ixdalin.Configuration.ConfigurationMode.Local;
            TabHelper.Init(snmpTrapTabControl);
            // Only the IP range grid hooks BeforeRowUpdate, because OnBeforeRowUpdate reads cells
            // 0 and 1 as the RangeFrom/RangeTo pair.
            InitalizeEventHandler(gridIpRanges, dataSourceIpRanges, btnAddRangeFrom, btnDeleteRangeFrom,
                () => RebuildIpRangeGrid(false), ipRangeEditor, true);
            InitalizeEventHandler(gridFilterrules, dataSourceFilterrules, btnAddFilterRule, btnDeleteFilterRule,
                () => RebuildFilterruleGrid(false), filterruleEditor, false);

            // Return ends the cell edit by deactivating the cell, which raises BeforeExitEditMode
            // and so runs validation.
            gridIpRanges.KeyActionMappings.Add(new GridKeyActionMapping(Keys.Return, UltraGridAction.DeactivateCell, 0, UltraGridState.Cell, SpecialKeys.All, SpecialKeys.None));
            gridFilterrules.KeyActionMappings.Add(new GridKeyActionMapping(Keys.Return, UltraGridAction.DeactivateCell, 0, UltraGridState.Cell, SpecialKeys.All, SpecialKeys.None));

            // Overrides the designer's single-row selection so several rows can be selected and
            // removed by one delete click.
            gridIpRanges.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
            gridFilterrules.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
        }

        /// <summary>
        /// While typing, cell changes are validated silently; leaving edit mode is validated with a
        /// message.
        /// </summary>
        private void InitalizeEventHandler(UltraGrid grid, UltraDataSource dataSource, UltraButton addButton,
            UltraButton deleteButton, System.Action rebuildGrid, ISnmpTrapDeviceEditor<DataObject> editor,
            bool hookOnRowUpdate)
        {
            grid.CellChange += (sender, eventArgs) => OnCellChange(sender, eventArgs, editor, false);
            grid.BeforeExitEditMode += (sender, eventArgs) => OnBeforeExitEditMode(sender, eventArgs, editor, true);
            if (hookOnRowUpdate)
            {
                grid.BeforeRowUpdate += (sender, eventArgs) => OnBeforeRowUpdate(sender, eventArgs, editor);
            }
            grid.KeyUp += (sender, eventArgs) => OnKeyUp(sender, eventArgs, dataSource, editor, true);
            addButton.Click += (sender, eventArgs) => AddNewRow(grid, dataSource, editor, true);
            // DeleteSelectedRows removes only the data objects, so the grid must be rebuilt
            // afterwards to drop the rows too.
            deleteButton.Click += (sender, eventArgs) =>
            {
                DeleteSelectedRows(grid, editor);
                rebuildGrid();
            };
        }

        /// <summary>
        /// Only the first object is used; a null or empty list, or a first item that is not a
        /// SnmpTrapReceiverDeviceDataObject, returns FailTryAgain without touching the grids.
        /// </summary>
        public EditorActionResult OnActivate(IList objects)
        {
            Logger.InfoFormat("OnActivate");
            if ((objects == null) || (objects.Count == 0))
            {
                return EditorActionResult.FailTryAgain;
            }

            var reciever = objects[0] as SnmpTrapReceiverDeviceDataObject;
            if (reciever == null)
            {
                return EditorActionResult.FailTryAgain;
            }

            ipRangeEditor.Activate(reciever);
            filterruleEditor.Activate(reciever);
            RebuildIpRangeGrid(false);
            RebuildFilterruleGrid(false);

            return EditorActionResult.Success;
        }

        public EditorActionResult OnAccept()
        {
            Logger.InfoFormat("OnAccept");
            // Ending edit mode raises BeforeExitEditMode; with the flag set, an invalid pending
            // value does not cancel the exit. The flag is cleared once both grids have finished
            // editing.
            skipExitEditModeValidation = true;
            GridHelper.EndEditing(gridIpRanges);
            GridHelper.EndEditing(gridFilterrules);
            skipExitEditModeValidation = false;
            // Validating rebuilds remove every data object that fails ValidateDataObject before
            // the grids are refilled.
            RebuildIpRangeGrid(true);
            RebuildFilterruleGrid(true);
            return EditorActionResult.Success;
        }

        public System.Guid HelpId
        {
            get { return new System.Guid(0x70054bfa, 0x14fd, 0x4245, 0x85, 0xd0, 0x8e, 0xad, 0x85, 0xc5, 0x18, 0xcd); }
        }

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Redraws without validation, so the grids show exactly what the editors currently return.
        /// </summary>
        public EditorActionResult OnDeActivate()
        {
            Logger.InfoFormat("OnDeActivate");
            RebuildIpRangeGrid(false);
            RebuildFilterruleGrid(false);
            return EditorActionResult.Success;
        }

        public Control Editor
        {
            get { return this; }
        }

        public EditorActionResult OnCancel()
        {
            Logger.InfoFormat("OnCancel");
            RebuildIpRangeGrid(false);
            RebuildFilterruleGrid(false);
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Runs on every keystroke: the in-progress value comes from the cell's resolved editor,
        /// and nothing happens when there is no editor or no value.
        /// </summary>
        internal static void OnCellChange(object sender, CellEventArgs e, ISnmpTrapDeviceEditor<DataObject> editor,
            bool showValidationMessage)
        {
            var embeddableEditorBase = e.Cell.EditorResolved;
            if (embeddableEditorBase == null)
            {
                return;
            }

            var value = embeddableEditorBase.Value;
            if (value == null)
            {
                return;
            }

            HandleUltraGridCellChangeEvent(e.Cell, ((string) value), editor, showValidationMessage);
        }

        /// <summary>
        /// Writes through to the row's data object only when the value is valid; an invalid
        /// intermediate value is ignored, leaving the last valid value in the data object.
        /// </summary>
        private static void HandleUltraGridCellChangeEvent(UltraGridCell cell, string cellValue, ISnmpTrapDeviceEditor<DataObject> editor, bool showValidationMessage)
        {
            var validationResult = editor.ValidateNewValue(cellValue, showValidationMessage);
            Logger.DebugFormat("cellValue={0} / validationResult={1}", cellValue, validationResult);
            if (!validationResult)
            {
                return;
            }

            var dataRow = ((UltraDataRow) cell.Row.ListObject);
            editor.SetDataObjectValue((DataObject) dataRow.Tag, cell.Column.Key, cellValue);
        }

        /// <summary>
        /// Cancelling the exit keeps the cell in edit mode until the value is valid or the edit is
        /// cancelled.
        /// </summary>
        internal void OnBeforeExitEditMode(object sender, BeforeExitEditModeEventArgs eventArgs,
            ISnmpTrapDeviceEditor<DataObject> editor, bool showValidationMessage)
        {
            UltraGrid grid = (UltraGrid) sender;

            if (!eventArgs.CancellingEditOperation && !skipExitEditModeValidation)
            {
                UltraGridCell cell = grid.ActiveCell;
                // While editing, the committed cell value is still the old one, so the editor's
                // value is the one to check. null and DBNull both become null.
                var newValue = cell.IsInEditMode ? cell.EditorResolved.Value : cell.Value;
                var newCellValue = (newValue == null) || (newValue == System.DBNull.Value) ? null : newValue.ToString();
                Logger.DebugFormat("newValue = {0}", newCellValue);

                var isValid = editor.ValidateNewValue(newCellValue, showValidationMessage);
                if (!isValid)
                {
                    eventArgs.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Fills a half-entered range by copying the valid end into the invalid one. Example:
        /// RangeFrom valid and RangeTo failing validation makes RangeTo take RangeFrom's text; when
        /// both are valid or both invalid, nothing changes.
        /// </summary>
        internal static void OnBeforeRowUpdate(object sender, CancelableRowEventArgs eventArgs,
            ISnmpTrapDeviceEditor<DataObject> editor)
        {
            UltraGridCell rangeFromCell = eventArgs.Row.Cells[0];
            UltraGridCell rangeToCell = eventArgs.Row.Cells[1];

            var rangeFromCellValue = ((rangeFromCell.Value == null) || (rangeFromCell.Value == System.DBNull.Value))
                ? null
                : rangeFromCell.Value.ToString();
            var rangeToCellValue = ((rangeToCell.Value == null) || (rangeToCell.Value == System.DBNull.Value))
                ? null
                : rangeToCell.Value.ToString();

            UltraGridCell targetUpdateCell = null;
            string newValueForTargetUpdateCell = null;
            if (!editor.ValidateNewValue(rangeFromCellValue, false) &&
                editor.ValidateNewValue(rangeToCellValue, false))
            {
                targetUpdateCell = rangeFromCell;
                newValueForTargetUpdateCell = rangeToCellValue;
            }
            else if (!editor.ValidateNewValue(rangeToCellValue, false) &&
                     editor.ValidateNewValue(rangeFromCellValue, false))
            {
                targetUpdateCell = rangeToCell;
                newValueForTargetUpdateCell = rangeFromCellValue;
            }

            if ((targetUpdateCell != null) && (newValueForTargetUpdateCell != null))
            {
                Logger.DebugFormat("Updating Cell {0} with value: {1}", targetUpdateCell.Column.Key, newValueForTargetUpdateCell);
                var ultraGridRow = ((UltraDataRow) eventArgs.Row.ListObject);
                // The value is set on the data row and on the grid cell, then written into the
                // data object, with no message shown.
                ultraGridRow.SetCellValue(targetUpdateCell.Column.Key, newValueForTargetUpdateCell);
                targetUpdateCell.Value = newValueForTargetUpdateCell;
                HandleUltraGridCellChangeEvent(targetUpdateCell, newValueForTargetUpdateCell, editor, false);
            }
        }

        private void RebuildIpRangeGrid(bool validate)
        {
            RebuildGrid(validate, ipRangeEditor, gridIpRanges, dataSourceIpRanges);
        }

        private void RebuildFilterruleGrid(bool validate)
        {
            RebuildGrid(validate, filterruleEditor, gridFilterrules, dataSourceFilterrules);
        }

        /// <summary>
        /// When validating, invalid data objects are removed from the editor first. The grid and
        /// data source are then suspended, cleared and refilled with one row per editor object,
        /// with Tag set to that object, and resumed in reverse order.
        /// </summary>
        private static void RebuildGrid(bool validate, ISnmpTrapDeviceEditor<DataObject> editor, UltraGrid ultraGrid, UltraDataSource ultraDataSource)
        {
            if (validate)
            {
                foreach (UltraDataRow ultraDataRow in ultraDataSource.Rows)
                {
                    if (!editor.ValidateDataObject((DataObject) ultraDataRow.Tag, false))
                    {
                        editor.RemoveDataObject((DataObject) ultraDataRow.Tag);
                    }
                }
            }
            ultraGrid.SuspendLayout();
            ultraGrid.SuspendRowSynchronization();

            ultraGrid.SuspendSummaryUpdates();
            ultraDataSource.SuspendBindingNotifications();
            ultraDataSource.Rows.Clear();

            var dataObjects = editor.RetrieveAllDataObjects();
            foreach (var dataObject in dataObjects)
            {
                UltraDataRow dataRow = ultraDataSource.Rows.Add(false);
                dataRow.Tag = dataObject;
                editor.InitializeDataRow(dataObject, dataRow);
            }

            ultraDataSource.ResumeBindingNotifications(true);
            ultraGrid.ResumeRowSynchronization();
            ultraGrid.ResumeSummaryUpdates(false);

            ultraGrid.ResumeLayout();

            // Reapplies any active column sort to the freshly added rows.
            GridHelper.RefreshSortedColumns(ultraGrid);
        }

        /// <summary>
        /// Shows the SNMP trap logger.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonTrapLoggerClick(object sender, System.EventArgs e)
        {
            SnmpTrapLoggerDlg trapLoggerDlg = new SnmpTrapLoggerDlg();
            trapLoggerDlg.ShowDialog(this);
        }

        private static void OnKeyUp(object sender, KeyEventArgs keyEventArgs, UltraDataSource dataSource,
            ISnmpTrapDeviceEditor<DataObject> editor, bool showValidationMessageBox)
        {
            UltraGrid grid = (UltraGrid) sender;
            // KeyValue is a Keys code, so the '-' case (value 45) matches Keys.Insert.
            switch ((char) keyEventArgs.KeyValue)
            {
                case '-':
                    keyEventArgs.Handled = true;
                    AddNewRow(grid, dataSource, editor, showValidationMessageBox);
                    break;

                // Escape on a row whose data object fails validation triggers a validating
                // rebuild, which removes that object and redraws the grid.
                case (char) Keys.Escape: //Escape
                    keyEventArgs.Handled = true;
                    if (grid.ActiveRow != null)
                    {
                        var dataObject = ((DataObject)((UltraDataRow)grid.ActiveRow.ListObject).Tag);
                        if (!editor.ValidateDataObject(dataObject, false))
                        {
                            RebuildGrid(true, editor, grid, dataSource);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A pending edit must pass validation, with a message when requested, before a new row is
        /// added; otherwise the method returns and no row is created.
        /// </summary>
        private static void AddNewRow(UltraGrid grid, UltraDataSource dataSource, ISnmpTrapDeviceEditor<DataObject> editor,
            bool showValidationMessageBox)
        {
            var activeCell = grid.ActiveCell;
            if ((activeCell != null) && activeCell.IsInEditMode)
            {
                var editValue = activeCell.EditorResolved.Value;
                if (editor.ValidateNewValue((editValue == null) || (editValue == System.DBNull.Value) ? null : editValue.ToString(), showValidationMessageBox))
                {
                    grid.PerformAction(UltraGridAction.ExitEditMode);
                    grid.PerformAction(UltraGridAction.DeactivateCell);
                }
                else
                {
                    return;
                }
            }

            // The new data row is tagged with a fresh data object from the editor, then its first
            // cell becomes active and enters edit mode when allowed.
            var dataRow = dataSource.Rows.Add();
            dataRow.Tag = editor.CreateNewDataObject();

            UltraGridRow gridRow = GridHelper.GetGridRow(grid, dataRow);
            gridRow.Selected = true;
            UltraGridCell newActiveCell = gridRow.Cells[0];
            newActiveCell.Selected = true;
            grid.ActiveCell = newActiveCell;
            if (grid.ActiveCell.CanEnterEditMode)
            {
                grid.PerformAction(UltraGridAction.EnterEditMode);
            }
        }

        /// <summary>
        /// Grid rows stay in place here; callers rebuild the grid to make the removal visible.
        /// </summary>
        private static void DeleteSelectedRows(UltraGrid grid, ISnmpTrapDeviceEditor<DataObject> editor)
        {
            foreach (UltraGridRow gridRow in GridHelper.GetSelectedRows(grid))
            {
                editor.RemoveDataObject((DataObject) (((UltraDataRow) gridRow.ListObject).Tag));
            }
        }
    }
}
