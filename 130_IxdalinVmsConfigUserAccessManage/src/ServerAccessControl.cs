/*
 * Shows, for the currently selected user group, a grid of servers with an access flag, a user
 * group name and a password marker for each server, and writes edits back into the model rows.
 * OnActivate gets the server access model for the selected group from the model provider,
 * subscribes to its change event and calls RebuildGrid. RebuildGrid copies each model row into the
 * data source and keeps that model row in the data row's Tag. The cell handlers read the Tag to
 * push access and user group edits into the model, while the password can only be set through a
 * dialog opened from the cell button. The suppressWarningMessage flag is set while a copy-paste
 * update runs, so bulk pastes raise no per-row warning, and RestrictControls disables every row
 * unless HasConfigurationPermission holds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Ixdalin.Vms.Config.UserAccessManagement.ServerAccess;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using log4net;
using Ixdalin.Vms.Config.UserAccessManagement;

using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The host must set ModelProvider, SelectionAccessor and ControlInformationData before
    /// OnActivate or the context menu is used, because OnActivate and HasConfigurationPermission
    /// use them without null checks.
    /// </summary>
    internal class ServerAccessControl : SpecialIxdalinControl, IFilterableUserGroupAccessControl, IUserGroupAccessControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ServerAccessControl));

        /// <summary>
        /// These keys must match the keys given to the grid columns and the data source columns in
        /// InitializeComponent, because RebuildGrid and OnInitializeLayout look the columns up by
        /// key.
        /// </summary>
        private const string ColServerName = "ColServerName";
        private const string ColNetworkAddress = "ColNetworkAddress";
        private const string ColLogicalNumber = "ColLogicalNumber";
        private const string ColServerDescription = "ColServerDescription";
        /// <summary>
        /// ColumKey joins this prefix with 1 to MaxAdditionalColumns to form Column1 to Column10,
        /// matching the ten extra columns built in InitializeComponent; a higher maximum would ask
        /// for keys that no column has.
        /// </summary>
        private const string ColColumn = "Column";
        private const int MaxAdditionalColumns = 10;

        private const string ColAccess = "ColAccess";
        private const string ColUserGroup = "ColUserGroup";
        private const string ColPassword = "ColPassword";

        /// <summary>
        /// This non-empty placeholder is written into the password cell when the row has a
        /// password, so the stored value itself never reaches the grid.
        /// </summary>
        private const string PasswordDisplayString = "     ";

        private ISelectionAccessor selectionAccessor;
        private IUserAccessModelProvider modelProvider;
        private IServerAccessModel currentModel;
        /// <summary>
        /// The flag is true only between the copy-paste helper's GridUpdateStarted and
        /// GridUpdatePerformed events, and OnAfterRowUpdate passes it on to silence the validity
        /// warning.
        /// </summary>
        private bool suppressWarningMessage;

        /// <summary>
        /// The editor is created before InitializeComponent, which attaches OnInitializeLayout, the
        /// method that assigns this editor to the password column.
        /// </summary>
        private readonly UltraTextEditor userGroupPasswordTextEditor;

        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox3;
        private Infragistics.Win.Misc.UltraLabel ultraLabel6;
        private Infragistics.Win.UltraWinGrid.UltraGrid serverListGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource serverListDataSource;
        private System.ComponentModel.IContainer components;

        public ServerAccessControl()
        {
            userGroupPasswordTextEditor = new UltraTextEditor
            {
                PasswordChar = SystemPasswordChar
            };

            InitializeComponent();

            // This replaces the resource caption that InitializeComponent gave the password
            // header.
            serverListGrid.DisplayLayout.Bands[0].Columns[ColPassword].Header.Caption = Resources.Resources.REMOTEUSERGROUP_ENTERPRISE_ACCOUNT_KEY;

            ultraLabel6.Text = Resources.Resources.ServerAccesssControl_generalInformationLabel_Text;

            // InitGrid works on serverListGrid, so it must run after InitializeComponent has
            // created the grid.
            InitGrid();
        }

        /// <summary>
        /// Copy-paste is limited to the three editable columns, and the server information and
        /// extra columns are excluded. Pasted passwords go through PasswordCellDataConverter, with
        /// UpdatePasswordDisplayString as its callback.
        /// </summary>
        internal void InitGrid()
        {
            GridHelper.Init(serverListGrid);
            var gridCopyPasteHelper = new GridCopyPasteHelper(serverListGrid);
            gridCopyPasteHelper.IncludeColumn(ColAccess);
            gridCopyPasteHelper.IncludeColumn(ColUserGroup);
            gridCopyPasteHelper.IncludeColumn(ColPassword);
            gridCopyPasteHelper.ExcludeColumn(ColServerName);
            gridCopyPasteHelper.ExcludeColumn(ColNetworkAddress);
            gridCopyPasteHelper.ExcludeColumn(ColLogicalNumber);
            gridCopyPasteHelper.ExcludeColumn(ColServerDescription);

            // The extra columns are read-only, so they are excluded from pasting as well.
            InitExcludeAdditionalColumns(MaxAdditionalColumns, gridCopyPasteHelper);

            gridCopyPasteHelper.SetCellDataConverter(ColPassword, new PasswordCellDataConverter(UpdatePasswordDisplayString));

            serverListGrid.DisplayLayout.Override.AllowColMoving = AllowColMoving.WithinBand;

            GridHelper.SetIpComparer(serverListGrid, ColNetworkAddress);

            gridCopyPasteHelper.GridUpdateStarted += OnGridUpdateStarted;
            gridCopyPasteHelper.GridUpdatePerformed += OnGridUpdatePerformed;

            var gridContextMenuHelper = new GridContextMenuHelper(serverListGrid,
                delegate(ContextMenu contextMenu, Control control, System.Drawing.Point point)
                {
                    // Permission is checked each time a menu is requested, so the check always
                    // uses the group that is selected at that moment.
                    if (HasConfigurationPermission())
                    {
                        contextMenu.Show(control, point);
                    }
                }
            );
            gridContextMenuHelper.AddMenuBuilder(gridCopyPasteHelper);
        }

        private void OnGridUpdateStarted(object sender, EventArgs e)
        {
            suppressWarningMessage = true;
        }

        private void OnGridUpdatePerformed(object sender, EventArgs e)
        {
            suppressWarningMessage = false;
        }

        public override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            GridHelper.SetAppearance(serverListGrid, appearance);
        }

        public IUserAccessModelProvider ModelProvider
        {
            set
            {
                modelProvider = value;
            }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set
            {
                selectionAccessor = value;
            }
        }

        public void OnCancel()
        {
            // not needed
        }

        public Guid HelpId
        {
            get
            {
                return new Guid("{156EDA63-4594-46B6-B624-E723F934C61D}");
            }
        }

        /// <summary>
        /// Ending edit mode commits a pending cell edit before the host acts on the accept.
        /// </summary>
        public void OnAccept()
        {
            logger.InfoFormat("OnAccept");
            GridHelper.EndEditing(serverListGrid);
        }

        /// <summary>
        /// If no group is selected, the method returns and leaves the grid as it was. For the same
        /// model it refreshes only the rows and keeps the current sort and extra-column headers. A
        /// new model triggers a full rebuild.
        /// </summary>
        public void OnActivate()
        {
            UserGroupBaseDataObject dataObject;
            if (!UserGroupTabHelper.TryGetSelectedUserGroup(selectionAccessor, out dataObject))
            {
                logger.InfoFormat("ISelectionAccessor provided null for Selected User Group - Swallowed OnActivate.");
                return;
            }

            logger.InfoFormat("OnActivate for User Group '{0}'", selectionAccessor.SelectedGroup.DisplayName);
            var model = modelProvider.GetServerAccessModel(selectionAccessor.SelectedGroup);
            if (currentModel != model)
            {
                if (currentModel != null)
                {
                    // Without unsubscribing, changes in the old model would still fire
                    // OnModelDataChanged, which rebuilds the grid from currentModel.
                    currentModel.ModelDataChanged -= OnModelDataChanged;
                }

                currentModel = model;
                currentModel.ModelDataChanged += OnModelDataChanged;

                RebuildGrid(currentModel, true, true);
            }
            else
            {
                RebuildGrid(currentModel, false, false);
            }

            logger.InfoFormat("{0}", currentModel);

            RestrictControls();
        }

        /// <summary>
        /// RebuildGrid recreates every row, so OnActivate and OnFilterChanged call this method
        /// after rebuilding to set each new row's Activation again.
        /// </summary>
        private void RestrictControls()
        {
            var userGroupToolTabHasConfigurationPermission = HasConfigurationPermission();
            serverListGrid.SuspendLayout();
            foreach (var row in serverListGrid.Rows)
            {
                row.Activation = userGroupToolTabHasConfigurationPermission ? Activation.AllowEdit : Activation.Disabled;
            }
            serverListGrid.ResumeLayout();
        }

        private bool HasConfigurationPermission()
        {
            // The && operators bind tighter than the ||, so an admin user always passes. Any other
            // user must be allowed to configure groups, and the selected group must be neither the
            // admin group nor the user's own login group; for example, a group configurator
            // viewing their own group gets false.
            return ControlInformationData.IsLoggedOnUserAdmin ||
                   PermissionChecker.CanLoginUserConfigureUserGroups()  &&
                   !PermissionChecker.IsAdminGroupSelected(selectionAccessor) &&
                   !PermissionChecker.IsLoginUserGroupSelected(selectionAccessor, ControlInformationData.CurrentLoginGroup);
        }

        private void OnModelDataChanged(object sender, ModelChangedEventArgs e)
        {
            // Changes that originate from a ServerAccessModelRow, such as those made by the cell
            // handlers, are already shown in the grid. Rebuilding for them would clear the data
            // source rows in the middle of an edit.
            if (e.GetOriginator().GetType() != typeof(ServerAccessModelRow))
            {
                RebuildGrid(currentModel, false, false);
            }
        }

        /// <summary>
        /// Everything is suspended so that clearing and refilling the rows reaches the grid as one
        /// reset. Sorting is refreshed and the extra-column headers are rebuilt only when the
        /// caller asks, which OnActivate does only for a new model.
        /// </summary>
        private void RebuildGrid(IServerAccessModel model, bool refreshSorting, bool rebuildAdditionalColumns)
        {
            serverListGrid.SuspendLayout();
            serverListGrid.SuspendRowSynchronization();
            serverListGrid.SuspendSummaryUpdates();
            serverListDataSource.SuspendBindingNotifications();

            if (rebuildAdditionalColumns)
            {
                foreach (var serverListDto in model.Columns)
                {
                    // Model column number n is mapped to grid column "Column" + n, which takes its
                    // header text and hidden state from the model.
                    var col = GridHelper.GetCol(serverListGrid, ColumKey(serverListDto.ColumnNumber));
                    col.Header.Caption = serverListDto.HeaderText;
                    col.Hidden = !serverListDto.Visible;
                }
            }

            serverListDataSource.Rows.Clear();
            foreach (var modelRow in model.Rows)
            {
                var dataRow = serverListDataSource.Rows.Add(false);

                // The Tag is the only link from a grid row back to its model row, and every
                // handler casts it to ServerAccessModelRow.
                dataRow.Tag = modelRow;
                dataRow[ColServerName] = modelRow.ServerName;
                dataRow[ColNetworkAddress] = modelRow.NetworkAddress;
                dataRow[ColLogicalNumber] = modelRow.LogicalNumber;
                dataRow[ColAccess] = modelRow.AccessEnabled;
                dataRow[ColUserGroup] = modelRow.UserGroupName;
                dataRow[ColServerDescription] = modelRow.ServerDescription;
                UpdatePasswordDisplayString(dataRow);

                RebuildAdditionalColumnValues(dataRow, modelRow, MaxAdditionalColumns);
            }

            // sendResetIfSuspended makes the data source send one reset for all the rows added
            // above.
            serverListDataSource.ResumeBindingNotifications(sendResetIfSuspended: true);
            serverListGrid.ResumeRowSynchronization();

            if (refreshSorting)
            {
                GridHelper.RefreshSortedColumns(serverListGrid);
            }

            serverListGrid.ResumeSummaryUpdates(updateImmediately: false);
            serverListGrid.ResumeLayout();
            // This applies sort and filter again to the freshly added rows.
            serverListGrid.Rows.EnsureSortedAndFiltered();
        }

        private void UpdatePasswordDisplayString(UltraDataRow dataRow)
        {
            // A null password leaves the cell null, and any other value shows the five-space
            // placeholder instead of the value.
            dataRow[ColPassword] = ((ServerAccessModelRow)dataRow.Tag).Password == null
                ? null
                : PasswordDisplayString;
        }

        private void OnCellChange(object sender, CellEventArgs e)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("OnCellChange {0}", e.Cell.Column.Key);
            }

            // CellChange fires while the value is being edited and AfterCellUpdate fires after it
            // is committed, and both send the value into the model row.
            HandleUltraGridCellChangeEvent(e);
        }

        private void OnAfterCellUpdate(object sender, CellEventArgs e)
        {
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("OnAfterCellUpdate {0}", e.Cell.Column.Key);
            }

            HandleUltraGridCellChangeEvent(e);
        }

        private void OnAfterRowUpdate(object sender, RowEventArgs e)
        {
            var row = e.Row;
            var dataRow = (UltraDataRow)row.ListObject;
            var modelRow = (ServerAccessModelRow)dataRow.Tag;
            // The check runs once the whole row has been committed, not after each cell.
            ShowMessageBoxForInvalidValues(modelRow, suppressWarningMessage);
        }

        private void OnClickCellButton(object sender, CellEventArgs e)
        {
            var key = e.Cell.Column.Key;

            // Only the password column has the EditButton style, so only it raises this event.
            if (key == ColPassword)
            {
                SelectPassword(e.Cell);
            }
        }

        private void SelectPassword(UltraGridCell cell)
        {
            var userGroup = cell.Row.Cells[ColUserGroup].Value;

            // A null or DBNull user group reaches the dialog as an empty string.
            var userGroupNameOrEmptyString = (userGroup == null || userGroup is DBNull) ? string.Empty : (string)userGroup;

            var dialog = new SelectPasswordDialog(userGroupNameOrEmptyString);

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                var passwordFromUser = dialog.Password;
                var dataRow = (UltraDataRow)cell.Row.ListObject;
                var modelRow = (ServerAccessModelRow)dataRow.Tag;
                // An empty dialog result clears the password to null; otherwise the model stores
                // what PasswordUtility.EncryptPasswordMd5 returns for the text.
                modelRow.Password = string.IsNullOrEmpty(passwordFromUser)
                    ? null
                    : PasswordUtility.EncryptPasswordMd5(passwordFromUser);

                UpdatePasswordDisplayString(dataRow);

                // cell.ExitEditMode() did not automatically cause storing of the editor value in the underlying table. Therefore we need to access the
                // editor and call its ExitEditMode method.
                cell.EditorResolved.ExitEditMode(forceExit: true, discardChanges: true);
            }
        }

        private static void HandleUltraGridCellChangeEvent(CellEventArgs e)
        {
            var editor = e.Cell.EditorResolved;
            if (editor == null)
            {
                return;
            }

            // During CellChange the cell's Value still holds the old value, so the editor's value
            // is read while it is in edit mode.
            var value = editor.IsInEditMode ? editor.Value : e.Cell.Value;

            var valueIsDbNull = value == null || value is DBNull;

            var row = e.Cell.Row;
            var dataRow = (UltraDataRow)row.ListObject;
            var modelRow = (ServerAccessModelRow)dataRow.Tag;

            var key = e.Cell.Column.Key;

            // A null or DBNull value counts as access disabled and as no user group. Other columns
            // are ignored here because they are read-only or, like the password, set through the
            // dialog.
            if (key == ColAccess)
            {
                modelRow.AccessEnabled = !valueIsDbNull && ((bool)value);
                return;
            }

            if (key == ColUserGroup)
            {
                modelRow.UserGroupName = valueIsDbNull ? null : ((string)value);
                return;
            }
        }

        private static void ShowMessageBoxForInvalidValues(ServerAccessModelRow modelRow, bool suppressWarningMessage)
        {
            if (suppressWarningMessage)
            {
                return;
            }

            // Only enabled rows that are not transient are checked. For example, a row with access
            // checked, user group "Ops" and a null password gets a warning naming its server.
            if (modelRow.AccessEnabled && !modelRow.IsTransient)
            {
                var userGroupNameOrEmptyString = string.IsNullOrEmpty(modelRow.UserGroupName);
                var passwordIsNull = modelRow.Password == null;

                var oneOrMoreInvalidValues = userGroupNameOrEmptyString || passwordIsNull;
                if (oneOrMoreInvalidValues)
                {
                    Ixdalin.HostApplication.GuiHost.MessageBox.ShowExclamation(string.Format(Resources.Resources.MESSAGE_SERVERACCESS_ONLY_WITH_VALID_DATA, modelRow.ServerName));
                }
            }
        }

        private static char SystemPasswordChar
        {
            get
            {
                // A new TextBox with UseSystemPasswordChar set is created on each call to read the
                // system's password character.
                var textBox = new TextBox { UseSystemPasswordChar = true };
                return textBox.PasswordChar;
            }
        }

        public void OnFilterChanged()
        {
            // The rows are rebuilt without refreshing the sort, and then the row activation is
            // applied again to the new rows.
            RebuildGrid(currentModel, false, false);
            RestrictControls();
        }

        private void OnInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The password column gets the masked editor, and the informational columns, including
            // Column1 to Column10, are drawn in gray text.
            e.Layout.Bands[0].Columns[ColPassword].EditorComponent = userGroupPasswordTextEditor;
            e.Layout.Bands[0].Columns[ColServerName].CellAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            e.Layout.Bands[0].Columns[ColNetworkAddress].CellAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            e.Layout.Bands[0].Columns[ColLogicalNumber].CellAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            e.Layout.Bands[0].Columns[ColServerDescription].CellAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            for (var i = 1; i <= MaxAdditionalColumns; i++)
            {
                e.Layout.Bands[0].Columns[ColumKey(i)].CellAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
            }
        }

        public string FilterTextBoxNullText
        {
            get
            {
                return Resources.Resources.FILTERTEXTBOXNULLTEXT_SERVERACCESS;
            }
        }

        public ControlInformationData ControlInformationData { get; set; }

        bool IUserGroupAccessControl.Visible
        {
            get
            {
                // The explicit interface member passes straight through to the control's own
                // Visible.
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        private static void InitExcludeAdditionalColumns(int maxAdditionalColumns, GridCopyPasteHelper gridCopyPasteHelper)
        {
            for (var i = 1; i <= maxAdditionalColumns; i++)
            {
                gridCopyPasteHelper.ExcludeColumn(ColumKey(i));
            }
        }

        private static void RebuildAdditionalColumnValues(UltraDataRow dataRow, ServerAccessModelRow modelRow, int maxAdditionalColumns)
        {
            for (var i = 1; i <= maxAdditionalColumns; i++)
            {
                dataRow[ColumKey(i)] = modelRow.AdditionalColumnValue(i);
            }
        }

        private static string ColumKey(int runningNumber)
        {
            // For example, ColumKey(3) returns "Column3".
            return ColColumn + runningNumber;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the objects in components are disposed here, and serverListDataSource is one of
            // them.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid columns and the data source columns use the same keys. The information columns
        /// are NoEdit, the access data column is typed bool, and the password column is NoEdit with
        /// an edit button, so its value changes only through SelectPassword or paste. The grid
        /// event handlers are also attached here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerAccessControl));
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ort_serversFullName = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ColServerName", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColNetworkAddress);
            Infragistics.Win.UltraWinGrid.UltraGridColumn column2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColLogicalNumber);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ortr_access = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColAccess);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ortr_usergroup = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColUserGroup);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ortr_password = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColPassword);
            Infragistics.Win.UltraWinGrid.UltraGridColumn column3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColServerDescription);
            Infragistics.Win.UltraWinGrid.UltraGridColumn column5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column1");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column2");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column3");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column4");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column5");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column6");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column7");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column8");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column9");
            Infragistics.Win.UltraWinGrid.UltraGridColumn column23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Column10");
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_server = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColServerName);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_networkAddressColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColNetworkAddress);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_logicalNumberColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColLogicalNumber);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_accessColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColAccess);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_userGroup = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColUserGroup);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_passwordColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColPassword);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ortr_descriptionColumn = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColServerDescription);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column1");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column2");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column3");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column4");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column12 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column5");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column6");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column7");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column8");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column9");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn column22 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Column10");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.serverListGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.serverListDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.serverListGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverListDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
            this.ultraGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // serverListGrid
            // 
            resources.ApplyResources(this.serverListGrid, "serverListGrid");
            this.serverListGrid.DataSource = this.serverListDataSource;
            appearance27.BackColor = System.Drawing.SystemColors.Window;
            appearance27.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.serverListGrid.DisplayLayout.Appearance = appearance27;
            ort_serversFullName.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ort_serversFullName.Header.Caption = resources.GetString("resource.Caption");
            ort_serversFullName.Header.VisiblePosition = 0;
            ort_serversFullName.Width = 135;
            column1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column1.Header.Caption = resources.GetString("resource.Caption1");
            column1.Header.VisiblePosition = 1;
            column1.Width = 145;
            column2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column2.Header.Caption = resources.GetString("resource.Caption2");
            column2.Header.VisiblePosition = 2;
            ortr_access.Header.Caption = resources.GetString("resource.Caption3");
            ortr_access.Header.VisiblePosition = 3;
            ortr_usergroup.Header.Caption = resources.GetString("resource.Caption4");
            ortr_usergroup.Header.VisiblePosition = 4;
            ortr_usergroup.Width = 138;
            ortr_password.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            ortr_password.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ortr_password.Header.Caption = resources.GetString("resource.Caption5");
            ortr_password.Header.VisiblePosition = 5;
            ortr_password.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
            ortr_password.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            column3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column3.Header.Caption = resources.GetString("resource.Caption6");
            column3.Header.VisiblePosition = 6;
            column5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column5.Header.VisiblePosition = 7;
            column7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column7.Header.VisiblePosition = 8;
            column9.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column9.Header.VisiblePosition = 9;
            column11.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column11.Header.VisiblePosition = 10;
            column13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column13.Header.VisiblePosition = 11;
            column15.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column15.Header.VisiblePosition = 12;
            column17.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column17.Header.VisiblePosition = 13;
            column19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column19.Header.VisiblePosition = 14;
            column21.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column21.Header.VisiblePosition = 15;
            column23.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            column23.Header.VisiblePosition = 16;
            ultraGridBand1.Columns.AddRange(new object[] {
            ort_serversFullName,
            column1,
            column2,
            ortr_access,
            ortr_usergroup,
            ortr_password,
            column3,
            column5,
            column7,
            column9,
            column11,
            column13,
            column15,
            column17,
            column19,
            column21,
            column23});
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.serverListGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.serverListGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.serverListGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance36.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance36.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance36.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance36.BorderColor = System.Drawing.SystemColors.Window;
            this.serverListGrid.DisplayLayout.GroupByBox.Appearance = appearance36;
            appearance37.ForeColor = System.Drawing.SystemColors.GrayText;
            this.serverListGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance37;
            this.serverListGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance38.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance38.BackColor2 = System.Drawing.SystemColors.Control;
            appearance38.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance38.ForeColor = System.Drawing.SystemColors.GrayText;
            this.serverListGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance38;
            this.serverListGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.serverListGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance39.BackColor = System.Drawing.SystemColors.Window;
            appearance39.ForeColor = System.Drawing.SystemColors.ControlText;
            this.serverListGrid.DisplayLayout.Override.ActiveCellAppearance = appearance39;
            appearance40.BackColor = System.Drawing.SystemColors.Highlight;
            appearance40.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.serverListGrid.DisplayLayout.Override.ActiveRowAppearance = appearance40;
            this.serverListGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.serverListGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance41.BackColor = System.Drawing.SystemColors.Window;
            this.serverListGrid.DisplayLayout.Override.CardAreaAppearance = appearance41;
            appearance42.BorderColor = System.Drawing.Color.Silver;
            appearance42.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.serverListGrid.DisplayLayout.Override.CellAppearance = appearance42;
            this.serverListGrid.DisplayLayout.Override.CellPadding = 0;
            appearance43.BackColor = System.Drawing.SystemColors.Control;
            appearance43.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance43.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance43.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance43.BorderColor = System.Drawing.SystemColors.Window;
            this.serverListGrid.DisplayLayout.Override.GroupByRowAppearance = appearance43;
            this.serverListGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.serverListGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance44.BackColor = System.Drawing.SystemColors.Window;
            appearance44.BorderColor = System.Drawing.Color.Silver;
            this.serverListGrid.DisplayLayout.Override.RowAppearance = appearance44;
            appearance45.BackColor = System.Drawing.SystemColors.ControlLight;
            this.serverListGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance45;
            this.serverListGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.serverListGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.serverListGrid.Name = "serverListGrid";
            this.serverListGrid.AfterCellUpdate += this.OnAfterCellUpdate;
            this.serverListGrid.InitializeLayout += this.OnInitializeLayout;
            this.serverListGrid.AfterRowUpdate += this.OnAfterRowUpdate;
            this.serverListGrid.CellChange += this.OnCellChange;
            this.serverListGrid.ClickCellButton += this.OnClickCellButton;
            ortr_server.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ortr_networkAddressColumn.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ortr_logicalNumberColumn.DataType = typeof(int);
            ortr_logicalNumberColumn.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ortr_accessColumn.DataType = typeof(bool);
            ortr_descriptionColumn.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column4.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column6.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column8.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column10.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column12.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column14.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column16.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column18.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column20.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            column22.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.serverListDataSource.Band.Columns.AddRange(new object[] {
            ortr_server,
            ortr_networkAddressColumn,
            ortr_logicalNumberColumn,
            ortr_accessColumn,
            ortr_userGroup,
            ortr_passwordColumn,
            ortr_descriptionColumn,
            column4,
            column6,
            column8,
            column10,
            column12,
            column14,
            column16,
            column18,
            column20,
            column22});
            // 
            // ultraGroupBox3
            // 
            resources.ApplyResources(this.ultraGroupBox3, "ultraGroupBox3");
            this.ultraGroupBox3.BackColorInternal = System.Drawing.Color.Transparent;
            this.ultraGroupBox3.Controls.Add(this.ultraLabel6);
            this.ultraGroupBox3.Name = "ultraGroupBox3";
            // 
            // ultraLabel6
            // 
            resources.ApplyResources(this.ultraLabel6, "ultraLabel6");
            resources.ApplyResources(appearance1, "appearance12");
            this.ultraLabel6.Appearance = appearance1;
            this.ultraLabel6.BackColorInternal = System.Drawing.Color.Transparent;
            this.ultraLabel6.Name = "ultraLabel6";
            // 
            // ServerAccessControl
            // 
            this.Controls.Add(this.serverListGrid);
            this.Controls.Add(this.ultraGroupBox3);
            resources.ApplyResources(this, "$this");
            this.Name = "ServerAccessControl";
            ((System.ComponentModel.ISupportInitialize)(this.serverListGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverListDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
            this.ultraGroupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
