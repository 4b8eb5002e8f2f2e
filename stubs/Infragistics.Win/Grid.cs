// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinGrid): UltraGrid is built on a DataGridView
// docked inside it. The grid binds its DataSource (an UltraDataSource, a DataTable or any list) through Windows Forms
// data binding, keeps its own rows, cells, bands, columns and selection, shows them in the DataGridView and raises the
// grid events its callers subscribe to when the user activates, selects, edits, sorts and clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// UltraGrid hosts a DataGridView and keeps its own model of rows, cells, bands and columns
    /// over a bound list. DataBind resolves DataSource and DataMember to a list and adds a band
    /// column for each item property. It raises InitializeLayout once, then calls SynchronizeRows,
    /// which reuses rows by list object, raises InitializeRow for new ones, sorts, and rebuilds the
    /// DataGridView through RefreshView. Cells read and write their values through the list's
    /// property descriptors. The syncing counter marks the grid's own writes to the view so that
    /// its view event handlers ignore them. The updating and rowSynchronizationSuspended counters
    /// defer refreshes until EndUpdate or ResumeRowSynchronization.
    /// </summary>
    public class UltraGrid : UltraControlBase
    {
        private readonly GridView view;
        private readonly UltraGridLayout layout;
        private readonly RowsCollection rows;
        private readonly SelectedObjects selected;
        private readonly RowScrollRegion rowScrollRegion;
        private readonly List<GridKeyActionMapping> keyActionMappings = new List<GridKeyActionMapping>();
        private object dataSource;
        private string dataMember = string.Empty;
        private IList boundList;
        private PropertyDescriptorCollection boundProperties;
        private bool layoutInitialized;
        private int updating;
        private int rowSynchronizationSuspended;
        private bool refreshPending;
        private int syncing;
        private UltraGridRow lastActiveRow;
        private UltraGridCell lastActiveCell;
        private bool editorShown;

        public UltraGrid()
        {
            layout = new UltraGridLayout(this);
            rows = new RowsCollection(this);
            selected = new SelectedObjects(this);
            rowScrollRegion = new RowScrollRegion(this);
            view = new GridView(this)
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                AutoGenerateColumns = false,
                BorderStyle = BorderStyle.None,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                BackgroundColor = SystemColors.Window,
            };
            Host(view);
            view.CellValueChanged += OnViewCellValueChanged;
            view.CurrentCellDirtyStateChanged += OnViewCurrentCellDirtyStateChanged;
            view.CellBeginEdit += OnViewCellBeginEdit;
            view.CellEndEdit += OnViewCellEndEdit;
            view.CellClick += OnViewCellClick;
            view.CellDoubleClick += OnViewCellDoubleClick;
            view.CellContentClick += OnViewCellContentClick;
            view.SelectionChanged += OnViewSelectionChanged;
            view.CurrentCellChanged += OnViewCurrentCellChanged;
            view.ColumnHeaderMouseClick += OnViewColumnHeaderMouseClick;
            view.CellFormatting += OnViewCellFormatting;
            view.CellMouseEnter += OnViewCellMouseEnter;
            view.DataError += OnViewDataError;
            view.EditingControlShowing += OnViewEditingControlShowing;
            view.KeyDown += OnViewKeyDown;
        }

        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event CellEventHandler AfterCellUpdate;
        public event CellEventHandler CellChange;
        public event CellEventHandler ClickCellButton;
        public event CellEventHandler AfterCellListCloseUp;
        public event CellEventHandler AfterCellCancelUpdate;
        public event BeforeCellUpdateEventHandler BeforeCellUpdate;
        public event CancelableCellEventHandler BeforeCellListDropDown;
        public event CancelableCellEventHandler BeforeCellActivate;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event DoubleClickRowEventHandler DoubleClickRow;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event ClickCellEventHandler ClickCell;
        public event CellDataErrorEventHandler CellDataError;
        public event BandEventHandler AfterSortChange;
        public event RowEventHandler AfterRowUpdate;
        /// <summary>
        /// This stub never raises BeforeRowUpdate, whereas the Infragistics grid raises it before
        /// committing a row's changes to the data source.
        /// </summary>
        public event CancelableRowEventHandler BeforeRowUpdate;
        public event CancelEventHandler BeforeEnterEditMode;
        public event BeforeExitEditModeEventHandler BeforeExitEditMode;
        public event EventHandler AfterExitEditMode;
        public event EventHandler AfterRowActivate;
        public event EventHandler AfterCellActivate;
        public event UIElementEventHandler MouseEnterElement;

        public UltraGridLayout DisplayLayout { get { return layout; } }
        public RowsCollection Rows { get { return rows; } }
        public SelectedObjects Selected { get { return selected; } }
        public RowScrollRegion ActiveRowScrollRegion { get { return rowScrollRegion; } }
        public IList<GridKeyActionMapping> KeyActionMappings { get { return keyActionMappings; } }
        /// <summary>
        /// Only UpdateMode.OnCellChange has an effect here, committing each change of the current
        /// cell at once; no other mode holds back row commits as the Infragistics grid does.
        /// </summary>
        public UpdateMode UpdateMode { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; DataBind(); }
        }

        public string DataMember
        {
            get { return dataMember; }
            set { dataMember = value ?? string.Empty; if (dataSource != null) DataBind(); }
        }

        public UltraGridRow ActiveRow
        {
            get
            {
                var current = view.CurrentRow;
                return current == null ? null : current.Tag as UltraGridRow;
            }
            set
            {
                if (value == null)
                {
                    view.CurrentCell = null;
                    return;
                }
                var viewRow = value.ViewRow;
                if (viewRow == null || !viewRow.Visible) return;
                var cell = view.CurrentCell != null && view.CurrentCell.OwningColumn.Visible
                    ? viewRow.Cells[view.CurrentCell.ColumnIndex]
                    : viewRow.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                if (cell != null) view.CurrentCell = cell;
            }
        }

        public UltraGridCell ActiveCell
        {
            get
            {
                var current = view.CurrentCell;
                if (current == null) return null;
                var row = view.Rows[current.RowIndex].Tag as UltraGridRow;
                var column = view.Columns[current.ColumnIndex].Tag as UltraGridColumn;
                return row == null || column == null ? null : row.Cells[column];
            }
            set
            {
                if (value == null)
                {
                    view.CurrentCell = null;
                    return;
                }
                var viewCell = value.ViewCell;
                if (viewCell != null && viewCell.Visible) view.CurrentCell = viewCell;
            }
        }

        internal DataGridView View { get { return view; } }

        /// <summary>Binds the data source again and rebuilds the rows from its list.</summary>
        public void DataBind()
        {
            if (boundList is IBindingList oldBindingList) oldBindingList.ListChanged -= OnListChanged;
            boundList = null;
            boundProperties = null;
            if (dataSource != null)
            {
                boundList = ResolveList(dataSource, dataMember);
                boundProperties = ItemProperties(boundList);
            }
            if (boundList is IBindingList bindingList) bindingList.ListChanged += OnListChanged;
            layout.Bands[0].BindColumns(boundProperties);
            if (!layoutInitialized && dataSource != null)
            {
                layoutInitialized = true;
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(layout));
            }
            SynchronizeRows();
        }

        /// <summary>The list a data source and data member name (a list source's list, or a named list property of it).</summary>
        internal static IList ResolveList(object source, string member)
        {
            var list = source is IListSource listSource ? listSource.GetList() : source;
            if (!string.IsNullOrEmpty(member))
            {
                var property = list is ITypedList typed ? typed.GetItemProperties(null).Find(member, true) : TypeDescriptor.GetProperties(list).Find(member, true);
                var value = property?.GetValue(list is ITypedList && list is IList l && l.Count > 0 ? l[0] : list);
                list = value is IListSource inner ? inner.GetList() : value;
            }
            return list as IList;
        }

        /// <summary>The properties of the list's items: the typed list's, or those of the item type.</summary>
        private static PropertyDescriptorCollection ItemProperties(IList list)
        {
            if (list == null) return null;
            if (list is ITypedList typed) return typed.GetItemProperties(null);
            var itemType = list.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault()
                ?? (list.GetType().IsArray ? list.GetType().GetElementType() : null);
            if (itemType != null && itemType != typeof(object)) return TypeDescriptor.GetProperties(itemType);
            return list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : null;
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged
                || e.ListChangedType == ListChangedType.PropertyDescriptorAdded
                || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                boundProperties = ItemProperties(boundList);
                layout.Bands[0].BindColumns(boundProperties);
            }
            if (rowSynchronizationSuspended > 0)
            {
                refreshPending = true;
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0 && e.NewIndex < boundList.Count)
            {
                var row = rows.FindByListObject(boundList[e.NewIndex]);
                if (row != null)
                {
                    InitializeRow?.Invoke(this, new InitializeRowEventArgs(row, true));
                    UpdateViewRow(row);
                    return;
                }
            }
            SynchronizeRows();
        }

        /// <summary>Makes the grid's rows match the bound list, keeping the rows of list objects still there.</summary>
        internal void SynchronizeRows()
        {
            var band = layout.Bands[0];
            var newRows = new List<UltraGridRow>();
            var created = new List<UltraGridRow>();
            if (boundList != null)
            {
                for (var i = 0; i < boundList.Count; i++)
                {
                    var listObject = boundList[i];
                    var row = rows.FindByListObject(listObject);
                    if (row == null)
                    {
                        row = new UltraGridRow(this, band, listObject);
                        created.Add(row);
                    }
                    row.ListIndex = i;
                    newRows.Add(row);
                }
            }
            rows.Reset(newRows);
            foreach (var row in created) InitializeRow?.Invoke(this, new InitializeRowEventArgs(row, false));
            rows.Sort();
            RefreshView();
        }

        internal PropertyDescriptor FindProperty(string key)
        {
            return boundProperties?.Find(key, true);
        }

        /// <summary>Shows the grid's columns and rows in the DataGridView.</summary>
        internal void RefreshView()
        {
            if (updating > 0)
            {
                refreshPending = true;
                return;
            }
            syncing++;
            try
            {
                var activeRow = lastActiveRow;
                var activeColumn = lastActiveCell?.Column;
                if (view.IsCurrentCellInEditMode) view.CancelEdit();
                view.CurrentCell = null;
                view.SuspendLayout();
                view.Rows.Clear();
                layout.ApplyTo(view);
                foreach (var row in rows)
                {
                    var index = view.Rows.Add();
                    var viewRow = view.Rows[index];
                    viewRow.Tag = row;
                    row.ViewRow = viewRow;
                    FillViewRow(row);
                }
                view.ResumeLayout();
                if (activeRow != null && activeRow.ViewRow != null && rows.Contains(activeRow))
                {
                    var cell = activeColumn != null ? activeRow.Cells[activeColumn].ViewCell : null;
                    cell = cell ?? activeRow.ViewRow.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                    if (cell != null && cell.Visible) view.CurrentCell = cell;
                }
                else if (view.CurrentCell != null)
                {
                    view.CurrentCell = null;
                }
                foreach (var row in rows) if (row.SelectedInternal && row.ViewRow != null && row.ViewRow.Visible) row.ViewRow.Selected = true;
            }
            finally
            {
                syncing--;
            }
        }

        internal void UpdateViewRow(UltraGridRow row)
        {
            if (updating > 0) refreshPending = true;
            if (row.ViewRow == null || row.ViewRow.DataGridView != view || updating > 0) return;
            syncing++;
            try
            {
                FillViewRow(row);
            }
            finally
            {
                syncing--;
            }
        }

        private void FillViewRow(UltraGridRow row)
        {
            var viewRow = row.ViewRow;
            viewRow.Visible = !row.Hidden || viewRow.Index == view.NewRowIndex;
            viewRow.DefaultCellStyle = row.BuildStyle(view.DefaultCellStyle, Font);
            foreach (DataGridViewColumn viewColumn in view.Columns)
            {
                var column = (UltraGridColumn)viewColumn.Tag;
                var cell = row.Cells[column];
                var viewCell = viewRow.Cells[viewColumn.Index];
                cell.ApplyTo(viewCell);
            }
        }

        internal void UpdateViewCell(UltraGridCell cell)
        {
            var viewCell = cell.ViewCell;
            if (viewCell == null || updating > 0) return;
            syncing++;
            try
            {
                cell.ApplyTo(viewCell);
            }
            finally
            {
                syncing--;
            }
        }

        internal void RaiseInitializeRow(UltraGridRow row, bool reInitialize)
        {
            InitializeRow?.Invoke(this, new InitializeRowEventArgs(row, reInitialize));
        }

        internal bool IsSyncing { get { return syncing > 0; } }

        public void BeginUpdate() { updating++; }

        public void EndUpdate()
        {
            if (updating > 0 && --updating == 0 && refreshPending)
            {
                refreshPending = false;
                RefreshView();
            }
        }

        public void SuspendRowSynchronization() { rowSynchronizationSuspended++; }

        public void ResumeRowSynchronization()
        {
            if (rowSynchronizationSuspended > 0 && --rowSynchronizationSuspended == 0)
            {
                refreshPending = false;
                SynchronizeRows();
            }
        }

        /// <summary>The grid keeps no summaries; these only count calls.</summary>
        public void SuspendSummaryUpdates() { }

        /// <summary>
        /// recalculate is ignored in this stub, since no summaries are kept or recalculated.
        /// </summary>
        public void ResumeSummaryUpdates(bool recalculate) { }

        /// <summary>The grid keeps no undo history.</summary>
        public void ClearUndoHistory() { }

        /// <summary>Commits the cell being edited to the data source.</summary>
        public void UpdateData()
        {
            if (view.IsCurrentCellInEditMode) view.EndEdit();
        }

        /// <summary>
        /// Only these five actions do anything in this stub; every other UltraGridAction returns
        /// false without acting, while the Infragistics grid performs it.
        /// </summary>
        public bool PerformAction(UltraGridAction action)
        {
            switch (action)
            {
                case UltraGridAction.EnterEditMode:
                    return view.CurrentCell != null && view.BeginEdit(false);
                case UltraGridAction.ExitEditMode:
                    return !view.IsCurrentCellInEditMode || view.EndEdit();
                case UltraGridAction.DeactivateCell:
                    if (view.IsCurrentCellInEditMode) view.EndEdit();
                    return true;
                case UltraGridAction.CommitRow:
                case UltraGridAction.Update:
                    if (view.IsCurrentCellInEditMode) view.EndEdit();
                    var row = ActiveRow;
                    if (row != null) AfterRowUpdate?.Invoke(this, new RowEventArgs(row));
                    return true;
                default:
                    return false;
            }
        }

        private UltraGridCell ModelCell(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || columnIndex < 0) return null;
            var row = view.Rows[rowIndex].Tag as UltraGridRow;
            var column = view.Columns[columnIndex].Tag as UltraGridColumn;
            return row == null || column == null ? null : row.Cells[column];
        }

        private void OnViewCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (syncing > 0) return;
            var cell = ModelCell(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            var newValue = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            // Mono's combo cell commits the picked item's display text: the value is the item's data value.
            var picked = newValue is string text && view.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell
                ? cell.ValueListResolved?.ValueListItems.Cast<ValueListItem>().FirstOrDefault(i => i.DisplayText == text) : null;
            if (picked != null) newValue = picked.DataValue;
            var before = new BeforeCellUpdateEventArgs(cell, newValue);
            BeforeCellUpdate?.Invoke(this, before);
            if (before.Cancel)
            {
                UpdateViewCell(cell);
                AfterCellCancelUpdate?.Invoke(this, new CellEventArgs(cell));
                return;
            }
            try
            {
                cell.SetValueFromEditor(newValue);
            }
            catch (Exception ex)
            {
                var error = new CellDataErrorEventArgs(ex);
                CellDataError?.Invoke(this, error);
                UpdateViewCell(cell);
                return;
            }
            AfterCellUpdate?.Invoke(this, new CellEventArgs(cell));
        }

        private void OnViewCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (syncing > 0 || !view.IsCurrentCellDirty) return;
            var current = view.CurrentCell;
            var cell = current == null ? null : ModelCell(current.RowIndex, current.ColumnIndex);
            if (cell == null) return;
            CellChange?.Invoke(this, new CellEventArgs(cell));
            if (current is DataGridViewCheckBoxCell || current is DataGridViewComboBoxCell || UpdateMode == UpdateMode.OnCellChange)
            {
                view.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnEditingTextChanged(object sender, EventArgs e)
        {
            var current = view.CurrentCell;
            var cell = current == null || !view.IsCurrentCellInEditMode ? null : ModelCell(current.RowIndex, current.ColumnIndex);
            if (syncing > 0 || cell == null) return;
            CellChange?.Invoke(this, new CellEventArgs(cell));
        }

        private void OnViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (syncing > 0) return;
            editorShown = false;
            var args = new CancelEventArgs();
            BeforeEnterEditMode?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void OnViewCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (syncing > 0) return;
            // Nothing is read back from these arguments, so a handler cannot keep the cell in edit
            // mode as it can in the Infragistics grid.
            BeforeExitEditMode?.Invoke(this, new BeforeExitEditModeEventArgs(false));
            AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        }

        private void OnViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            var cell = ModelCell(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            ClickCell?.Invoke(this, new ClickCellEventArgs(cell));
            var action = layout.Bands[0].Override.CellClickAction != CellClickAction.Default ? layout.Bands[0].Override.CellClickAction : layout.Override.CellClickAction;
            var viewCell = view.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if ((action == CellClickAction.Edit || action == CellClickAction.EditAndSelectText || action == CellClickAction.Default)
                && !viewCell.ReadOnly && !(viewCell is DataGridViewButtonCell) && view.CurrentCell == viewCell && !view.IsCurrentCellInEditMode)
            {
                view.BeginEdit(action == CellClickAction.EditAndSelectText);
            }
        }

        private void OnViewCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var cell = ModelCell(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            DoubleClickCell?.Invoke(this, new DoubleClickCellEventArgs(cell));
            DoubleClickRow?.Invoke(this, new DoubleClickRowEventArgs(cell.Row));
        }

        private void OnViewCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var cell = ModelCell(e.RowIndex, e.ColumnIndex);
            if (cell != null && view.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewButtonCell && cell.ActivationResolved == Activation.AllowEdit)
            {
                ClickCellButton?.Invoke(this, new CellEventArgs(cell));
            }
        }

        private void OnViewSelectionChanged(object sender, EventArgs e)
        {
            if (syncing > 0) return;
            foreach (var row in rows) row.SelectedInternal = row.ViewRow != null && row.ViewRow.Selected;
            foreach (DataGridViewCell viewCell in view.SelectedCells)
            {
                var row = view.Rows[viewCell.RowIndex].Tag as UltraGridRow;
                if (row != null) row.SelectedInternal = true;
            }
            AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs(typeof(UltraGridRow)));
        }

        private void OnViewCurrentCellChanged(object sender, EventArgs e)
        {
            if (syncing > 0) return;
            var cell = ActiveCell;
            if (cell == lastActiveCell) return;
            if (cell != null)
            {
                var args = new CancelableCellEventArgs(cell);
                // Nothing is read back from these arguments, so cancelling in a BeforeCellActivate
                // handler does not stop the activation in this stub, unlike in the Infragistics
                // grid.
                BeforeCellActivate?.Invoke(this, args);
            }
            var rowChanged = cell?.Row != lastActiveRow;
            lastActiveCell = cell;
            lastActiveRow = cell?.Row;
            if (rowChanged && cell != null) AfterRowActivate?.Invoke(this, EventArgs.Empty);
            if (cell != null) AfterCellActivate?.Invoke(this, EventArgs.Empty);
        }

        private void OnViewColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var action = layout.Bands[0].Override.HeaderClickAction != HeaderClickAction.Default
                ? layout.Bands[0].Override.HeaderClickAction
                : layout.Override.HeaderClickAction;
            if (e.Button != MouseButtons.Left || (action != HeaderClickAction.SortSingle && action != HeaderClickAction.SortMulti)) return;
            var column = view.Columns[e.ColumnIndex].Tag as UltraGridColumn;
            if (column == null || !column.Band.SortedColumns.CanSort(column)) return;
            var multi = action == HeaderClickAction.SortMulti && (ModifierKeys & Keys.Control) == Keys.Control;
            column.Band.SortedColumns.Toggle(column, multi);
            rows.Sort();
            RefreshView();
            AfterSortChange?.Invoke(this, new BandEventArgs(column.Band));
        }

        private void OnViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var cell = ModelCell(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            var item = cell.ValueListResolved?.FindByDataValue(e.Value);
            if (item != null && !(view.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell && view.IsCurrentCellInEditMode && view.CurrentCell.RowIndex == e.RowIndex && view.CurrentCell.ColumnIndex == e.ColumnIndex))
            {
                e.Value = item.DisplayText;
                e.FormattingApplied = true;
                return;
            }
            object display;
            if (cell.TryConvertForDisplay(e.Value, out display))
            {
                e.Value = display;
                e.FormattingApplied = true;
            }
        }

        private void OnViewCellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (MouseEnterElement == null) return;
            var element = layout.UIElement.ElementAt(e.RowIndex, e.ColumnIndex);
            if (element != null) MouseEnterElement(this, new UIElementEventArgs(element));
        }

        private void OnViewDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A value that is not in a cell's value list is shown as text; nothing else to do.
            e.ThrowException = false;
        }

        private void OnViewEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Each keystroke in a text cell is a cell change (Mono's grid reports no dirty state for typing).
            e.Control.TextChanged -= OnEditingTextChanged;
            if (e.Control is TextBox) e.Control.TextChanged += OnEditingTextChanged;
            var combo = e.Control as ComboBox;
            var current = view.CurrentCell;
            var cell = current == null ? null : ModelCell(current.RowIndex, current.ColumnIndex);
            if (combo == null || cell == null) return;
            var args = new CancelableCellEventArgs(cell);
            // Nothing is read back from these arguments, so cancelling in a BeforeCellListDropDown
            // handler does not stop the list from being filled and dropped down in this stub.
            BeforeCellListDropDown?.Invoke(this, args);
            var viewCell = current as DataGridViewComboBoxCell;
            if (viewCell != null)
            {
                syncing++;
                try
                {
                    cell.FillItems(viewCell);
                    combo.DataSource = viewCell.DataSource;
                    combo.SelectedItem = combo.Items.Cast<ValueListItem>().FirstOrDefault(i => Equals(i.DataValue, cell.Value));
                }
                finally
                {
                    syncing--;
                }
            }
            combo.DropDownClosed -= OnEditingComboClosed;
            combo.DropDownClosed += OnEditingComboClosed;
            combo.SelectedIndexChanged -= OnEditingComboSelectedIndexChanged;
            combo.SelectedIndexChanged += OnEditingComboSelectedIndexChanged;
            editorShown = true;
        }

        /// <summary>Tells the cell's value list which of its items the user picked; picking another item is a cell change
        /// (Mono's combo editing control reports no dirty state), its data value committed at once as for any combo cell.</summary>
        private void OnEditingComboSelectedIndexChanged(object sender, EventArgs e)
        {
            var cell = ActiveCell;
            var list = cell?.ValueListResolved;
            var item = (sender as ComboBox)?.SelectedItem as ValueListItem;
            if (list != null) list.SelectedItem = item;
            if (syncing > 0 || !editorShown || cell == null || item == null || !view.IsCurrentCellInEditMode || Equals(item.DataValue, cell.Value)) return;
            CellChange?.Invoke(this, new CellEventArgs(cell));
            view.CurrentCell.Value = item.DataValue;
        }

        private void OnEditingComboClosed(object sender, EventArgs e)
        {
            var cell = ActiveCell;
            if (cell != null) AfterCellListCloseUp?.Invoke(this, new CellEventArgs(cell));
        }

        private void OnViewKeyDown(object sender, KeyEventArgs e)
        {
            // The state never includes UltraGridState.Row here, so a mapping that requires Row
            // never matches, whereas the Infragistics grid sets it when a row is active.
            var state = view.IsCurrentCellInEditMode ? UltraGridState.InEdit | UltraGridState.Cell
                : view.CurrentCell != null ? UltraGridState.Cell : 0;
            var special = (e.Shift ? SpecialKeys.Shift : 0) | (e.Control ? SpecialKeys.Ctrl : 0) | (e.Alt ? SpecialKeys.Alt : 0);
            foreach (var mapping in keyActionMappings)
            {
                if (mapping.Matches(e.KeyCode, state, special))
                {
                    PerformAction(mapping.ActionCode);
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>The DataGridView the grid is built on; it paints through the grid's OnPaint override chain.</summary>
        private sealed class GridView : DataGridView
        {
            private readonly UltraGrid owner;

            public GridView(UltraGrid owner)
            {
                this.owner = owner;
                DoubleBuffered = true;
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & Keys.KeyCode) == Keys.Return && owner.keyActionMappings.Count > 0)
                {
                    var args = new KeyEventArgs(keyData);
                    owner.OnViewKeyDown(this, args);
                    if (args.Handled) return true;
                }
                return base.ProcessDialogKey(keyData);
            }
        }
    }

    /// <summary>The grid's layout: bands, value lists and the settings that apply to the whole grid.</summary>
    public class UltraGridLayout
    {
        private readonly UltraGrid grid;
        private Appearance appearance = new Appearance();
        private DataGridViewCellStyle baseCellStyle;
        private DataGridViewCellStyle baseHeaderStyle;

        internal UltraGridLayout(UltraGrid grid)
        {
            this.grid = grid;
            Override = new UltraGridOverride();
            Bands = new BandsCollection(this);
            BandsSerializer = new BandsSerializer(Bands);
            ValueLists = new ValueListsCollection();
            Appearances = new AppearancesCollection();
            GroupByBox = new GroupByBox();
            ColScrollRegions = new ColScrollRegionsCollection();
            UIElement = new GridUIElement(grid);
            ScrollBarLook = new UltraWinScrollBar.ScrollBarLook();
            Bands.Add(new UltraGridBand("Band 0", -1));
        }

        public UltraGrid Grid { get { return grid; } }
        public UltraGridOverride Override { get; }
        public BandsCollection Bands { get; }
        public BandsSerializer BandsSerializer { get; }
        public ValueListsCollection ValueLists { get; }
        public AppearancesCollection Appearances { get; }
        public GroupByBox GroupByBox { get; }
        public ColScrollRegionsCollection ColScrollRegions { get; }
        public GridUIElement UIElement { get; }
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; }
        public Appearance Appearance { get { return appearance; } set { appearance = value ?? new Appearance(); } }
        public Appearance CaptionAppearance { get; set; } = new Appearance();
        public Appearance SplitterBarVerticalAppearance { get; set; } = new Appearance();
        public Appearance SplitterBarHorizontalAppearance { get; set; } = new Appearance();
        public Appearance ScrollbarIntersectionAppearance { get; set; } = new Appearance();
        /// <summary>
        /// The layout settings ScrollStyle through CaptionVisible and ViewStyle through Scrollbars
        /// are only stored; ApplyTo reads none of them, while each one changes the display in the
        /// Infragistics grid.
        /// </summary>
        public ScrollStyle ScrollStyle { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public int MaxColScrollRegions { get; set; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public AutoFitStyle AutoFitStyle { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public RowConnectorStyle RowConnectorStyle { get; set; }
        public Color RowConnectorColor { get; set; }
        public int InterBandSpacing { get; set; }
        public bool UseFixedHeaders { get; set; }
        public Scrollbars Scrollbars { get; set; }

        /// <summary>Copies the layout's settings onto the DataGridView and rebuilds its columns.</summary>
        internal void ApplyTo(DataGridView view)
        {
            var band = Bands[0];
            var ov = band.Override;
            var root = Override;
            view.BackgroundColor = appearance.BackColor.IsEmpty ? SystemColors.Window : appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) view.ForeColor = appearance.ForeColor;
            var cellClick = Pick(ov.CellClickAction, root.CellClickAction);
            view.SelectionMode = cellClick == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            var selectRow = Pick(ov.SelectTypeRow, root.SelectTypeRow);
            view.MultiSelect = selectRow == SelectType.Extended || selectRow == SelectType.Multiple || selectRow == SelectType.Default;
            var allowUpdate = Pick(ov.AllowUpdate, root.AllowUpdate);
            view.ReadOnly = allowUpdate == DefaultableBoolean.False;
            view.AllowUserToDeleteRows = Pick(ov.AllowDelete, root.AllowDelete) == DefaultableBoolean.True;
            view.RowHeadersVisible = Pick(ov.RowSelectors, root.RowSelectors) == DefaultableBoolean.True;
            view.AllowUserToResizeColumns = Pick(ov.AllowColSizing, root.AllowColSizing) != AllowColSizing.None;
            var moving = Pick(ov.AllowColMoving, root.AllowColMoving);
            view.AllowUserToOrderColumns = moving == AllowColMoving.WithinBand || moving == AllowColMoving.WithinGroup;
            view.ColumnHeadersVisible = !band.ColHeadersHidden;
            view.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            if (baseCellStyle == null)
            {
                baseCellStyle = view.DefaultCellStyle.Clone();
                baseHeaderStyle = view.ColumnHeadersDefaultCellStyle.Clone();
            }
            var cellStyle = baseCellStyle.Clone();
            foreach (var a in new[] { root.CellAppearance, ov.CellAppearance, root.RowAppearance, ov.RowAppearance }) a?.ApplyTo(cellStyle, cellStyle.Font ?? view.Font);
            view.DefaultCellStyle = cellStyle;
            var headerStyle = baseHeaderStyle.Clone();
            foreach (var a in new[] { root.HeaderAppearance, ov.HeaderAppearance }) a?.ApplyTo(headerStyle, headerStyle.Font ?? view.Font);
            headerStyle.WrapMode = band.ColHeaderLines > 1 ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
            view.ColumnHeadersDefaultCellStyle = headerStyle;
            view.EnableHeadersVisualStyles = headerStyle.BackColor == baseHeaderStyle.BackColor;
            var active = root.ActiveRowAppearance ?? ov.ActiveRowAppearance;
            if (active != null && !active.BackColor.IsEmpty) view.DefaultCellStyle.SelectionBackColor = active.BackColor;
            if (active != null && !active.ForeColor.IsEmpty) view.DefaultCellStyle.SelectionForeColor = active.ForeColor;
            view.AutoSizeColumnsMode = AutoFitStyle == AutoFitStyle.ResizeAllColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            band.BuildViewColumns(view, AutoFitStyle == AutoFitStyle.ExtendLastColumn);
        }

        private static T Pick<T>(T bandValue, T layoutValue) where T : struct
        {
            return EqualityComparer<T>.Default.Equals(bandValue, default(T)) ? layoutValue : bandValue;
        }

        internal static DataGridViewCellStyle BuildStyle(Font font, params Appearance[] appearances)
        {
            var style = new DataGridViewCellStyle();
            foreach (var a in appearances) a?.ApplyTo(style, style.Font ?? font);
            return style;
        }
    }

    /// <summary>The designer adds its bands here; the first one replaces the grid's default band.</summary>
    public class BandsSerializer
    {
        private readonly BandsCollection bands;

        internal BandsSerializer(BandsCollection bands) { this.bands = bands; }

        public void Add(UltraGridBand band) { bands.Replace(band); }
    }

    public class BandsCollection : IEnumerable
    {
        private readonly List<UltraGridBand> bands = new List<UltraGridBand>();
        private readonly UltraGridLayout layout;

        internal BandsCollection(UltraGridLayout layout) { this.layout = layout; }

        public int Count { get { return bands.Count; } }
        public UltraGridBand this[int index] { get { return bands[index]; } }
        public UltraGridBand this[string key] { get { return bands.First(b => b.Key == key); } }

        internal void Add(UltraGridBand band)
        {
            band.Layout = layout;
            bands.Add(band);
        }

        internal void Replace(UltraGridBand band)
        {
            band.Layout = layout;
            if (bands.Count > 0) bands[0] = band; else bands.Add(band);
        }

        public IEnumerator GetEnumerator() { return bands.GetEnumerator(); }
    }

    public class UltraGridBand
    {
        /// <summary>
        /// parentIndex is ignored, and only Bands[0] is ever bound and shown, so the child bands
        /// that the Infragistics grid builds for related lists never appear here.
        /// </summary>
        public UltraGridBand(string key, int parentIndex)
        {
            Key = key;
            Columns = new ColumnsCollection(this);
            Groups = new GroupsCollection(this);
            Override = new UltraGridOverride();
            SortedColumns = new SortedColumnsCollection(this);
            Header = new BandHeader();
            ColHeaderLines = 1;
        }

        public string Key { get; set; }
        public UltraGridLayout Layout { get; internal set; }
        public ColumnsCollection Columns { get; }
        public GroupsCollection Groups { get; }
        public UltraGridOverride Override { get; }
        public SortedColumnsCollection SortedColumns { get; }
        public BandHeader Header { get; }
        public int ColHeaderLines { get; set; }
        public bool ColHeadersHidden { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// This stub always returns 0 here, rather than the band's position in the layout's bands.
        /// </summary>
        public int Index { get { return 0; } }

        internal UltraGrid Grid { get { return Layout?.Grid; } }

        /// <summary>Adds a column for each bound property the band does not have yet.</summary>
        internal void BindColumns(PropertyDescriptorCollection properties)
        {
            if (properties == null) return;
            foreach (PropertyDescriptor property in properties)
            {
                if (!Columns.Exists(property.Name)) Columns.Add(property.Name);
            }
        }

        internal void BuildViewColumns(DataGridView view, bool extendLast)
        {
            var wanted = Columns.Cast<UltraGridColumn>()
                .Where(c => !c.Hidden && (c.Group == null || !c.Group.Hidden))
                .OrderBy(c => c.Group?.Header.VisiblePosition ?? 0)
                .ThenBy(c => c.Header.VisiblePosition)
                .ToList();
            view.Columns.Clear();
            foreach (var column in wanted) view.Columns.Add(column.CreateViewColumn(view));
            if (extendLast && view.Columns.Count > 0)
            {
                view.Columns[view.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }
    }

    public class BandHeader
    {
        public string Caption { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
    }

    public class UltraGridOverride
    {
        public HeaderClickAction HeaderClickAction { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        /// <summary>
        /// AllowAddNew has no effect in this stub: the DataGridView is built with
        /// AllowUserToAddRows false, so no add-new row appears, unlike the Infragistics grid's
        /// template add row.
        /// </summary>
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        /// <summary>
        /// AllowRowFiltering is only stored in this stub, and no filter row or filter UI is shown.
        /// </summary>
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public RowSizing RowSizing { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public HeaderStyle RowSelectorStyle { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public int CellPadding { get; set; }
        public int RowSpacingBefore { get; set; }
        public int RowSelectorWidth { get; set; }
        public MergedCellStyle MergedCellStyle { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public FixedRowIndicator FixedRowIndicator { get; set; }
        public FixedRowSortOrder FixedRowSortOrder { get; set; }
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public ColumnSizingArea ColumnSizingArea { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance ActiveCellAppearance { get; set; }
        public Appearance ActiveRowAppearance { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }
        public Appearance GroupByRowAppearance { get; set; }
        public Appearance RowSelectorAppearance { get; set; }
        public Appearance RowSelectorHeaderAppearance { get; set; }
        public Appearance EditCellAppearance { get; set; } = new Appearance();
        public Appearance CellButtonAppearance { get; set; } = new Appearance();
        /// <summary>
        /// SelectedRowAppearance, RowAlternateAppearance and EditCellAppearance are never applied
        /// in this stub; ApplyTo uses only the cell, row, header and active row appearances.
        /// </summary>
        public Appearance SelectedRowAppearance { get; set; }
        public Appearance RowAlternateAppearance { get; set; }
        public int RowSpacingAfter { get; set; }
    }

    public class GroupByBox
    {
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; set; }
        public Appearance PromptAppearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public string Prompt { get; set; }
        public bool Hidden { get; set; }
    }

    public class ColScrollRegion
    {
        public ColScrollRegion(int width) { Width = width; }
        public int Width { get; set; }
    }

    public class ColScrollRegionsCollection : List<ColScrollRegion> { }

    /// <summary>The grid's rows area: scrolls the DataGridView.</summary>
    public class RowScrollRegion
    {
        private readonly UltraGrid grid;

        internal RowScrollRegion(UltraGrid grid) { this.grid = grid; }

        public int ScrollPosition
        {
            get { return Math.Max(0, grid.View.FirstDisplayedScrollingRowIndex); }
            set
            {
                var view = grid.View;
                if (value >= 0 && value < view.Rows.Count && view.Rows[value].Visible) view.FirstDisplayedScrollingRowIndex = value;
            }
        }

        public void ScrollRowIntoView(UltraGridRow row)
        {
            var viewRow = row?.ViewRow;
            if (viewRow != null && viewRow.DataGridView == grid.View && viewRow.Visible)
            {
                grid.View.FirstDisplayedScrollingRowIndex = viewRow.Index;
            }
        }
    }

    public class ValueListsCollection : IEnumerable
    {
        private readonly List<ValueList> lists = new List<ValueList>();

        public int Count { get { return lists.Count; } }
        public ValueList this[int index] { get { return lists[index]; } }
        public ValueList this[string key] { get { return lists.First(l => l.Key == key); } }

        public ValueList Add(string key)
        {
            var list = new ValueList { Key = key };
            lists.Add(list);
            return list;
        }

        public void Add(ValueList list) { lists.Add(list); }

        public void AddRange(ValueList[] newLists) { lists.AddRange(newLists); }

        public bool Exists(string key) { return lists.Any(l => l.Key == key); }

        public void Clear() { lists.Clear(); }

        public IEnumerator GetEnumerator() { return lists.GetEnumerator(); }
    }

    public class ColumnsCollection : IEnumerable
    {
        private readonly List<UltraGridColumn> columns = new List<UltraGridColumn>();
        private readonly UltraGridBand band;

        internal ColumnsCollection(UltraGridBand band) { this.band = band; }

        public int Count { get { return columns.Count; } }
        public UltraGridColumn this[int index] { get { return columns[index]; } }

        public UltraGridColumn this[string key]
        {
            get
            {
                var column = Find(key);
                if (column == null) throw new ArgumentException("Key not found: " + key);
                return column;
            }
        }

        internal UltraGridColumn Find(string key)
        {
            return columns.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public bool Exists(string key) { return Find(key) != null; }

        public int IndexOf(UltraGridColumn column) { return columns.IndexOf(column); }

        public UltraGridColumn Add(string key)
        {
            var column = new UltraGridColumn(key);
            Add(column);
            return column;
        }

        public UltraGridColumn Add(string key, string caption)
        {
            var column = Add(key);
            column.Header.Caption = caption;
            return column;
        }

        private void Add(UltraGridColumn column)
        {
            var indicator = column.SortIndicator;
            column.Band = band;
            if (column.Header.VisiblePosition < 0) column.Header.VisiblePosition = columns.Count;
            columns.Add(column);
            column.SortIndicator = indicator;
        }

        public void AddRange(object[] newColumns)
        {
            foreach (UltraGridColumn column in newColumns) Add(column);
        }

        public List<UltraGridColumn>.Enumerator GetEnumerator() { return columns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return columns.GetEnumerator(); }
    }

    public class GroupsCollection : IEnumerable
    {
        private readonly List<UltraGridGroup> groups = new List<UltraGridGroup>();
        private readonly UltraGridBand band;

        internal GroupsCollection(UltraGridBand band) { this.band = band; }

        public int Count { get { return groups.Count; } }
        public UltraGridGroup this[int index] { get { return groups[index]; } }
        public UltraGridGroup this[string key] { get { return groups.First(g => g.Key == key); } }

        public void AddRange(UltraGridGroup[] newGroups)
        {
            foreach (var group in newGroups)
            {
                group.Band = band;
                groups.Add(group);
            }
        }

        internal UltraGridGroup FindById(int id) { return groups.FirstOrDefault(g => g.Id == id); }

        public IEnumerator GetEnumerator() { return groups.GetEnumerator(); }
    }

    /// <summary>A header above several columns; the DataGridView shows its columns side by side in group order.</summary>
    public class UltraGridGroup
    {
        public UltraGridGroup(string key, int id)
        {
            Key = key;
            Id = id;
            Header = new GroupHeader(this);
        }

        public UltraGridGroup(string key) : this(key, 0) { }

        public UltraGridGroup(int id) : this(null, id) { }

        public string Key { get; set; }
        internal int Id { get; }
        internal UltraGridBand Band { get; set; }
        public GroupHeader Header { get; }
        public int Index { get { return Band == null ? -1 : Band.Groups.Cast<UltraGridGroup>().ToList().IndexOf(this); } }

        public bool Hidden { get; set; }

        public IList<UltraGridColumn> Columns
        {
            get { return Band == null ? new List<UltraGridColumn>() : Band.Columns.Cast<UltraGridColumn>().Where(c => c.Group == this).ToList(); }
        }
    }

    public abstract class HeaderBase
    {
        public string Caption { get; set; }
        public int VisiblePosition { get; set; } = -1;
        public Appearance Appearance { get; set; } = new Appearance();
        public string ToolTipText { get; set; }
        public object Tag { get; set; }
        public bool Fixed { get; set; }
        public FixedHeaderIndicator FixedHeaderIndicator { get; set; }
    }

    public class GroupHeader : HeaderBase
    {
        internal GroupHeader(UltraGridGroup group) { Group = group; }
        public UltraGridGroup Group { get; }
    }

    public class ColumnHeader : HeaderBase
    {
        internal ColumnHeader(UltraGridColumn column) { Column = column; }
        public UltraGridColumn Column { get; }
        public UltraGridGroup Group { get { return Column.Group; } }
    }

    public class UltraGridColumn
    {
        private readonly int groupId;
        private UltraGridGroup group;

        public UltraGridColumn(string key)
        {
            Key = key;
            Header = new ColumnHeader(this);
            CellActivation = Activation.AllowEdit;
            Width = 100;
        }

        public UltraGridColumn(string key, int index, object valueList, int groupId, int visiblePosition, int level)
            : this(key)
        {
            ValueList = valueList as ValueList;
            this.groupId = groupId;
            Header.VisiblePosition = visiblePosition;
        }

        /// <summary>
        /// span and level are ignored, so a multi-level column layout of the Infragistics grid is
        /// flattened here into a single row of columns ordered by group and visible position.
        /// </summary>
        public UltraGridColumn(string key, int index, object valueList, int groupId, int visiblePosition, int level, int span, SortIndicator sortIndicator, bool hidden)
            : this(key, index, valueList, groupId, visiblePosition, level)
        {
            SortIndicator = sortIndicator;
            Hidden = hidden;
        }

        /// <summary>
        /// sortIndex is ignored here; the column only joins the band's sort order through
        /// sortIndicator once it is added to a band.
        /// </summary>
        public UltraGridColumn(string key, int index, object valueList, int sortIndex, SortIndicator sortIndicator, bool hidden)
            : this(key)
        {
            ValueList = valueList as ValueList;
            SortIndicator = sortIndicator;
            Hidden = hidden;
        }

        public string Key { get; set; }
        public UltraGridBand Band { get; internal set; }
        public ColumnHeader Header { get; }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
        public bool Hidden { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public Activation CellActivation { get; set; }
        public ColumnStyle Style { get; set; }
        public ValueList ValueList { get; set; }
        public Nullable Nullable { get; set; }
        public string NullText { get; set; }
        public string Format { get; set; }
        public Type DataType { get { return Band?.Grid?.FindProperty(Key)?.PropertyType ?? typeof(object); } }
        public Appearance CellAppearance { get; set; } = new Appearance();
        public AutoCompleteMode AutoCompleteMode { get; set; }
        public IComparer SortComparer { get; set; }
        /// <summary>
        /// In this stub MinValue, MaxValue, PasswordChar, MaskInput and AutoCompleteMode are only
        /// stored, and CreateViewColumn reads none of them, so edits are neither limited nor masked
        /// as in the Infragistics grid.
        /// </summary>
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public char PasswordChar { get; set; }
        public EmbeddableEditorBase Editor { get; set; }
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public InvalidValueBehavior InvalidValueBehavior { get; set; }
        public UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
        public char PadChar { get; set; }
        public string MaskInput { get; set; }
        public string ForceApplyResources { get; set; }
        public IFormatProvider FormatInfo { get; set; }
        public Control EditorComponent { get; set; }

        public SortIndicator SortIndicator
        {
            get { return Band == null ? sortIndicator : Band.SortedColumns.IndicatorOf(this); }
            set
            {
                sortIndicator = value;
                Band?.SortedColumns.Set(this, value);
            }
        }

        private SortIndicator sortIndicator;

        public UltraGridGroup Group
        {
            get { return group ?? (groupId != 0 ? Band?.Groups.FindById(groupId) : null); }
            set { group = value; }
        }

        internal DataGridViewColumn CreateViewColumn(DataGridView view)
        {
            DataGridViewColumn viewColumn;
            var type = DataType;
            if (Editor is EmbeddableImageRenderer)
            {
                viewColumn = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
            }
            else if (Style == ColumnStyle.Button || Style == ColumnStyle.EditButton)
            {
                viewColumn = new DataGridViewButtonColumn();
            }
            else if (Style == ColumnStyle.CheckBox || ((type == typeof(bool) || type == typeof(bool?)) && ValueList == null && Style != ColumnStyle.DropDownList))
            {
                viewColumn = new DataGridViewCheckBoxColumn { ThreeState = type == typeof(bool?) };
            }
            else if (ValueList != null || Style == ColumnStyle.DropDownList || Style == ColumnStyle.DropDown)
            {
                viewColumn = new DataGridViewComboBoxColumn
                {
                    DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                    DisplayMember = "DisplayText",
                    ValueMember = "DataValue",
                    FlatStyle = FlatStyle.Flat,
                };
            }
            else
            {
                viewColumn = new DataGridViewTextBoxColumn();
            }
            viewColumn.Name = Key;
            viewColumn.HeaderText = Header.Caption ?? Key;
            viewColumn.Tag = this;
            viewColumn.Width = Math.Max(Width, 20);
            if (MinWidth > 2) viewColumn.MinimumWidth = MinWidth;
            viewColumn.ToolTipText = Header.ToolTipText ?? string.Empty;
            viewColumn.ValueType = typeof(object);
            viewColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
            var indicator = SortIndicator;
            viewColumn.HeaderCell.SortGlyphDirection = indicator == SortIndicator.Ascending ? System.Windows.Forms.SortOrder.Ascending
                : indicator == SortIndicator.Descending ? System.Windows.Forms.SortOrder.Descending : System.Windows.Forms.SortOrder.None;
            viewColumn.HeaderCell.Style = UltraGridLayout.BuildStyle(view.Font, Group?.Header.Appearance, Header.Appearance);
            viewColumn.DefaultCellStyle = UltraGridLayout.BuildStyle(view.Font, CellAppearance);
            if (!string.IsNullOrEmpty(NullText)) viewColumn.DefaultCellStyle.NullValue = NullText;
            if (!string.IsNullOrEmpty(Format)) viewColumn.DefaultCellStyle.Format = Format;
            return viewColumn;
        }
    }

    /// <summary>The band's sort order: the columns sorted by and their directions.</summary>
    public class SortedColumnsCollection : IEnumerable
    {
        private readonly List<KeyValuePair<UltraGridColumn, SortIndicator>> sorted = new List<KeyValuePair<UltraGridColumn, SortIndicator>>();
        private readonly UltraGridBand band;

        internal SortedColumnsCollection(UltraGridBand band) { this.band = band; }

        public int Count { get { return sorted.Count; } }
        public UltraGridColumn this[int index] { get { return sorted[index].Key; } }

        public void Add(UltraGridColumn column, bool descending)
        {
            Set(column, descending ? SortIndicator.Descending : SortIndicator.Ascending);
            Resort();
        }

        public void Add(string key, bool descending) { Add(band.Columns[key], descending); }

        public void Clear()
        {
            sorted.Clear();
            Resort();
        }

        /// <summary>Sorts the rows again by the sorted columns (after rows were added in bulk).</summary>
        public void RefreshSort(bool regroup) { Resort(); }

        private void Resort()
        {
            var grid = band.Grid;
            if (grid == null) return;
            grid.Rows.EnsureSortedAndFiltered();
        }

        internal SortIndicator IndicatorOf(UltraGridColumn column)
        {
            foreach (var entry in sorted) if (entry.Key == column) return entry.Value;
            return SortIndicator.None;
        }

        internal void Set(UltraGridColumn column, SortIndicator indicator)
        {
            sorted.RemoveAll(e => e.Key == column);
            if (indicator == SortIndicator.Ascending || indicator == SortIndicator.Descending)
            {
                sorted.Add(new KeyValuePair<UltraGridColumn, SortIndicator>(column, indicator));
            }
        }

        internal bool CanSort(UltraGridColumn column) { return column.Style != ColumnStyle.Button; }

        internal void Toggle(UltraGridColumn column, bool keepOthers)
        {
            var next = IndicatorOf(column) == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
            if (!keepOthers) sorted.Clear();
            Set(column, next);
        }

        /// <summary>Compares two rows by the sorted columns, with each column's SortComparer when it has one.</summary>
        internal int Compare(UltraGridRow x, UltraGridRow y)
        {
            foreach (var entry in sorted)
            {
                var column = entry.Key;
                var a = x.Cells[column];
                var b = y.Cells[column];
                int result;
                if (column.SortComparer != null)
                {
                    result = column.SortComparer.Compare(a, b);
                }
                else
                {
                    result = CompareValues(a.Value, b.Value, a.Text, b.Text);
                }
                if (result != 0) return entry.Value == SortIndicator.Descending ? -result : result;
            }
            return x.ListIndex.CompareTo(y.ListIndex);
        }

        private static int CompareValues(object a, object b, string textA, string textB)
        {
            if (a == null || a is DBNull) return b == null || b is DBNull ? 0 : -1;
            if (b == null || b is DBNull) return 1;
            if (a.GetType() == b.GetType() && a is IComparable comparable) return comparable.CompareTo(b);
            return string.Compare(textA, textB, StringComparison.CurrentCultureIgnoreCase);
        }

        public IEnumerator GetEnumerator() { return sorted.Select(e => e.Key).GetEnumerator(); }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGrid grid;
        private List<UltraGridRow> rows = new List<UltraGridRow>();

        internal RowsCollection(UltraGrid grid) { this.grid = grid; }

        public int Count { get { return rows.Count; } }
        public UltraGridRow this[int index] { get { return rows[index]; } }
        public UltraGridBand Band { get { return grid.DisplayLayout.Bands[0]; } }

        /// <summary>All rows, in display order.</summary>
        public object[] All { get { return rows.ToArray(); } }

        public bool Contains(UltraGridRow row) { return rows.Contains(row); }

        public int VisibleRowCount { get { return rows.Count(r => !r.Hidden); } }

        public int IndexOf(UltraGridRow row) { return rows.IndexOf(row); }

        public UltraGridRow GetRowWithListIndex(int listIndex) { return rows.FirstOrDefault(r => r.ListIndex == listIndex); }

        /// <summary>Sorts the rows by the band's sorted columns and shows them again.</summary>
        public void EnsureSortedAndFiltered()
        {
            Sort();
            grid.RefreshView();
        }

        /// <summary>Moves a row; the stand-in raises no row events, so fireEvents changes nothing.</summary>
        public void Move(UltraGridRow row, int index, bool fireEvents)
        {
            Move(row, index);
        }

        /// <summary>Moves a row to another position in display order.</summary>
        public void Move(UltraGridRow row, int index)
        {
            if (!rows.Remove(row)) return;
            rows.Insert(Math.Max(0, Math.Min(index, rows.Count)), row);
            grid.RefreshView();
        }

        internal UltraGridRow FindByListObject(object listObject)
        {
            foreach (var row in rows) if (ReferenceEquals(row.ListObject, listObject) || (row.ListObject is ValueType && Equals(row.ListObject, listObject))) return row;
            return null;
        }

        internal void Reset(List<UltraGridRow> newRows) { rows = newRows; }

        internal void Sort()
        {
            var band = Band;
            if (band.SortedColumns.Count == 0) return;
            var sorted = rows.ToList();
            sorted.Sort(band.SortedColumns.Compare);
            rows = sorted;
        }

        public IEnumerator<UltraGridRow> GetEnumerator() { return rows.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return rows.GetEnumerator(); }
    }

    public class UltraGridRow
    {
        private readonly UltraGrid grid;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> cells = new Dictionary<UltraGridColumn, UltraGridCell>();
        private Appearance appearance;
        private bool hidden;

        internal UltraGridRow(UltraGrid grid, UltraGridBand band, object listObject)
        {
            this.grid = grid;
            Band = band;
            ListObject = listObject;
            Cells = new CellsCollection(this);
            Activation = Activation.AllowEdit;
        }

        public UltraGridBand Band { get; }
        public object ListObject { get; }
        public CellsCollection Cells { get; }
        public object Tag { get; set; }
        public int Index { get { return grid.Rows.IndexOf(this); } }
        public int ListIndex { get; internal set; }
        public Activation Activation { get; set; }
        internal UltraGrid Grid { get { return grid; } }
        internal DataGridViewRow ViewRow { get; set; }
        internal bool SelectedInternal { get; set; }

        public bool Hidden
        {
            get { return hidden; }
            set
            {
                hidden = value;
                if (ViewRow != null && ViewRow.DataGridView == grid.View)
                {
                    if (value && grid.View.CurrentRow == ViewRow) grid.View.CurrentCell = null;
                    ViewRow.Visible = !value;
                }
            }
        }

        public bool Selected
        {
            get { return SelectedInternal; }
            set
            {
                SelectedInternal = value;
                if (ViewRow != null && ViewRow.DataGridView == grid.View && ViewRow.Visible) ViewRow.Selected = value;
            }
        }

        public bool Activated
        {
            get { return grid.ActiveRow == this; }
            set { if (value) grid.ActiveRow = this; }
        }

        public Appearance Appearance
        {
            get
            {
                if (appearance == null) Appearance = new Appearance();
                return appearance;
            }
            set
            {
                if (appearance != null) appearance.Changed -= OnAppearanceChanged;
                appearance = value;
                if (appearance != null) appearance.Changed += OnAppearanceChanged;
                grid.UpdateViewRow(this);
            }
        }

        private void OnAppearanceChanged(object sender, EventArgs e) { grid.UpdateViewRow(this); }

        internal DataGridViewCellStyle BuildStyle(DataGridViewCellStyle baseStyle, Font font)
        {
            var style = new DataGridViewCellStyle();
            appearance?.ApplyTo(style, font);
            return style;
        }

        internal UltraGridCell GetCell(UltraGridColumn column)
        {
            UltraGridCell cell;
            if (!cells.TryGetValue(column, out cell))
            {
                cell = new UltraGridCell(this, column);
                cells.Add(column, cell);
            }
            return cell;
        }

        /// <summary>Removes the row's list object from the bound list.</summary>
        public bool Delete()
        {
            var list = UltraGrid.ResolveList(grid.DataSource, grid.DataMember);
            if (list == null) return false;
            list.Remove(ListObject);
            if (!(list is IBindingList)) grid.SynchronizeRows();
            return true;
        }

        /// <summary>
        /// displayPrompt is ignored in this stub and no confirmation is shown, unlike the
        /// Infragistics grid, which asks the user before deleting when it is true.
        /// </summary>
        public bool Delete(bool displayPrompt) { return Delete(); }

        /// <summary>Throws away the edit of the active cell.</summary>
        public void CancelUpdate()
        {
            if (grid.View.IsCurrentCellInEditMode && grid.ActiveRow == this) grid.View.CancelEdit();
            grid.UpdateViewRow(this);
        }

        public void Refresh() { grid.UpdateViewRow(this); }

        public void Refresh(RefreshRow action)
        {
            if (action == RefreshRow.FireInitializeRow) grid.RaiseInitializeRow(this, true);
            grid.UpdateViewRow(this);
        }
    }

    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow row;

        internal CellsCollection(UltraGridRow row) { this.row = row; }

        public int Count { get { return row.Band.Columns.Count; } }
        public UltraGridCell this[int index] { get { return row.GetCell(row.Band.Columns[index]); } }
        public UltraGridCell this[string key] { get { return row.GetCell(row.Band.Columns[key]); } }
        public UltraGridCell this[UltraGridColumn column] { get { return row.GetCell(column); } }

        public bool Exists(string key) { return row.Band.Columns.Exists(key); }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            return row.Band.Columns.Cast<UltraGridColumn>().Select(c => row.GetCell(c)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraGridCell : IElementContextOwner
    {
        private object unboundValue;
        private Appearance appearance;
        private Activation? activation;
        private ValueList valueList;
        private string toolTipText;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            Row = row;
            Column = column;
            EditorResolved = new CellEditor(this);
        }

        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public UltraGridBand Band { get { return Row.Band; } }
        public EmbeddableEditorBase EditorResolved { get; }

        /// <summary>The value before the edit in progress.</summary>
        public object OriginalValue { get { return Value; } }

        public object Value
        {
            get
            {
                var property = Row.Grid.FindProperty(Column.Key);
                return property != null && Row.ListObject != null ? property.GetValue(Row.ListObject) : unboundValue;
            }
            set
            {
                SetValueInternal(value);
                Row.Grid.UpdateViewCell(this);
            }
        }

        internal void SetValueFromEditor(object value)
        {
            if (value is ValueListItem item) value = item.DataValue;
            SetValueInternal(value);
        }

        private void SetValueInternal(object value)
        {
            var property = Row.Grid.FindProperty(Column.Key);
            if (property != null && Row.ListObject != null)
            {
                if (value != null && !(value is DBNull) && !property.PropertyType.IsInstanceOfType(value))
                {
                    var converter = TypeDescriptor.GetConverter(property.PropertyType);
                    if (converter.CanConvertFrom(value.GetType())) value = converter.ConvertFrom(value);
                }
                property.SetValue(Row.ListObject, value);
            }
            else
            {
                unboundValue = value;
            }
        }

        /// <summary>The text the cell shows: the value list's display text for its value, or the value as text.</summary>
        public string Text
        {
            get
            {
                var value = Value;
                var item = ValueListResolved?.FindByDataValue(value);
                if (item != null) return item.DisplayText;
                object display;
                if (TryConvertForDisplay(value, out display) && display is string s) return s;
                return value == null || value is DBNull ? string.Empty : value.ToString();
            }
        }

        public Appearance Appearance
        {
            get
            {
                if (appearance == null) Appearance = new Appearance();
                return appearance;
            }
            set
            {
                if (appearance != null) appearance.Changed -= OnAppearanceChanged;
                appearance = value;
                if (appearance != null) appearance.Changed += OnAppearanceChanged;
                Row.Grid.UpdateViewCell(this);
            }
        }

        /// <summary>
        /// This stub always returns false here, and ActiveAppearance and SelectedAppearance are
        /// never applied to the view.
        /// </summary>
        public bool HasActiveAppearance { get { return false; } }
        public Appearance ActiveAppearance { get; set; } = new Appearance();
        public Appearance SelectedAppearance { get; set; } = new Appearance();

        public bool Activated
        {
            get { return Row.Grid.ActiveCell == this; }
            set { if (value) Row.Grid.ActiveCell = this; }
        }

        private void OnAppearanceChanged(object sender, EventArgs e) { Row.Grid.UpdateViewCell(this); }

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; Row.Grid.UpdateViewCell(this); }
        }

        public Activation Activation
        {
            get { return activation ?? Activation.AllowEdit; }
            set { activation = value; Row.Grid.UpdateViewCell(this); }
        }

        /// <summary>The most restrictive of the cell's, the row's and the column's activation.</summary>
        internal Activation ActivationResolved
        {
            get
            {
                var result = Column.CellActivation;
                if (Row.Activation > result) result = Row.Activation;
                if (activation.HasValue && activation.Value > result) result = activation.Value;
                return result;
            }
        }

        public ValueList ValueList
        {
            get { return valueList; }
            set { valueList = value; Row.Grid.UpdateViewCell(this); }
        }

        internal ValueList ValueListResolved { get { return valueList ?? Column.ValueList; } }

        public bool Selected
        {
            get { return ViewCell != null && ViewCell.Selected; }
            set { if (ViewCell != null) ViewCell.Selected = value; }
        }

        public bool IsInEditMode
        {
            get { var v = ViewCell; return v != null && v.IsInEditMode; }
        }

        public bool CanEnterEditMode
        {
            get { return ActivationResolved == Activation.AllowEdit && !Column.Hidden && !Row.Hidden; }
        }

        internal DataGridViewCell ViewCell
        {
            get
            {
                var viewRow = Row.ViewRow;
                if (viewRow == null || viewRow.DataGridView == null) return null;
                var viewColumn = viewRow.DataGridView.Columns[Column.Key];
                return viewColumn == null || viewColumn.Tag != Column ? null : viewRow.Cells[viewColumn.Index];
            }
        }

        internal bool TryConvertForDisplay(object value, out object display)
        {
            display = null;
            var filter = Column.Editor?.DataFilter;
            if (filter == null) return false;
            var args = new EditorDataFilterConvertArgs(value, ConversionDirection.EditorToDisplay);
            var result = filter.Convert(args);
            if (!args.Handled) return false;
            display = result;
            return true;
        }

        /// <summary>Puts the cell's value list items into the DataGridView combo cell.</summary>
        internal void FillItems(DataGridViewComboBoxCell viewCell)
        {
            var items = new List<ValueListItem>();
            var list = ValueListResolved;
            if (list != null) items.AddRange(list.ValueListItems.Cast<ValueListItem>());
            var value = Value;
            if (value != null && !items.Any(i => Equals(i.DataValue, value))) items.Add(new ValueListItem(value, Text));
            viewCell.DisplayMember = "DisplayText";
            viewCell.ValueMember = "DataValue";
            viewCell.DataSource = items;
        }

        internal void ApplyTo(DataGridViewCell viewCell)
        {
            var activationResolved = ActivationResolved;
            if (viewCell is DataGridViewComboBoxCell combo) FillItems(combo);
            var value = Value;
            if (viewCell is DataGridViewCheckBoxCell) value = value is bool ? value : false;
            else if (viewCell is DataGridViewImageCell)
            {
                object display;
                value = TryConvertForDisplay(value, out display) ? display : value as Image;
            }
            viewCell.Value = value;
            viewCell.ReadOnly = activationResolved != Activation.AllowEdit;
            var style = new DataGridViewCellStyle();
            appearance?.ApplyTo(style, viewCell.DataGridView?.Font);
            if (activationResolved == Activation.Disabled) style.ForeColor = SystemColors.GrayText;
            viewCell.Style = style;
            viewCell.ToolTipText = toolTipText ?? string.Empty;
        }

        object IElementContextOwner.GetContext(Type type)
        {
            if (type == null) return null;
            if (type.IsInstanceOfType(Row)) return Row;
            if (type.IsInstanceOfType(Column)) return Column;
            return null;
        }

        /// <summary>The editor of a cell: its value while editing, and leaving edit mode.</summary>
        private sealed class CellEditor : EmbeddableEditorBase
        {
            private readonly UltraGridCell cell;

            public CellEditor(UltraGridCell cell) { this.cell = cell; }

            public override bool IsInEditMode { get { return cell.IsInEditMode; } }

            public override object Value
            {
                get
                {
                    var viewCell = cell.ViewCell;
                    if (viewCell != null && viewCell.IsInEditMode && viewCell.DataGridView.EditingControl is IDataGridViewEditingControl editing)
                    {
                        var formatted = editing.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
                        if (viewCell is DataGridViewComboBoxCell && viewCell.DataGridView.EditingControl is ComboBox comboBox)
                        {
                            return (comboBox.SelectedItem as ValueListItem)?.DataValue ?? formatted;
                        }
                        return formatted;
                    }
                    return cell.Value;
                }
            }

            /// <summary>
            /// This stub always reports a valid value, whereas the Infragistics editor checks the
            /// edit text against the data type.
            /// </summary>
            public override bool IsValid { get { return true; } }

            public override bool ExitEditMode(bool forceExit, bool applyChanges)
            {
                var view = cell.Row.Grid.View;
                if (!cell.IsInEditMode) return true;
                return applyChanges ? view.EndEdit() : view.CancelEdit() && view.EndEdit();
            }
        }
    }

    public class SelectedObjects
    {
        private readonly UltraGrid grid;

        internal SelectedObjects(UltraGrid grid)
        {
            this.grid = grid;
            Rows = new SelectedRowsCollection(grid);
        }

        public SelectedRowsCollection Rows { get; }

        /// <summary>The selected cells, in the order the DataGridView lists them.</summary>
        public IEnumerable<UltraGridCell> Cells
        {
            get
            {
                var view = grid.View;
                return view.SelectedCells.Cast<DataGridViewCell>()
                    .Select(c => new { Row = view.Rows[c.RowIndex].Tag as UltraGridRow, Column = view.Columns[c.ColumnIndex].Tag as UltraGridColumn })
                    .Where(c => c.Row != null && c.Column != null)
                    .Select(c => c.Row.Cells[c.Column])
                    .ToList();
            }
        }
    }

    /// <summary>The selected rows, in display order.</summary>
    public class SelectedRowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGrid grid;

        internal SelectedRowsCollection(UltraGrid grid) { this.grid = grid; }

        private List<UltraGridRow> Current { get { return grid.Rows.Where(r => r.Selected).ToList(); } }

        public int Count { get { return Current.Count; } }
        public UltraGridRow this[int index] { get { return Current[index]; } }

        public void Clear() { foreach (var row in grid.Rows) row.Selected = false; }

        public void Add(UltraGridRow row) { row.Selected = true; }

        public void AddRange(UltraGridRow[] rows) { foreach (var row in rows) row.Selected = true; }

        public bool Contains(UltraGridRow row) { return row.Selected; }

        public IEnumerator<UltraGridRow> GetEnumerator() { return Current.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The grid's element tree, worked out from the DataGridView's hit test.</summary>
    public class GridUIElement : UIElement
    {
        private readonly UltraGrid grid;

        internal GridUIElement(UltraGrid grid) : base(null, grid, Rectangle.Empty, grid) { this.grid = grid; }

        public override UIElement ElementFromPoint(Point point)
        {
            var hit = grid.View.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && hit.ColumnIndex >= 0)
            {
                var column = grid.View.Columns[hit.ColumnIndex].Tag as UltraGridColumn;
                return new UIElement(this, column?.Header, grid.View.GetCellDisplayRectangle(hit.ColumnIndex, -1, false), grid);
            }
            return ElementAt(hit.RowIndex, hit.ColumnIndex);
        }

        internal UIElement ElementAt(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0) return this;
            var row = grid.View.Rows[rowIndex].Tag as UltraGridRow;
            if (row == null) return this;
            var rowElement = new UIElement(this, row, grid.View.GetRowDisplayRectangle(rowIndex, false), grid) { SelectableItem = row };
            if (columnIndex < 0) return rowElement;
            var column = grid.View.Columns[columnIndex].Tag as UltraGridColumn;
            if (column == null) return rowElement;
            return new CellUIElement(rowElement, row.Cells[column], grid.View.GetCellDisplayRectangle(columnIndex, rowIndex, false), grid) { SelectableItem = row };
        }
    }

    public class CellUIElement : UIElement
    {
        internal CellUIElement(UIElement parent, UltraGridCell cell, Rectangle rect, Control control) : base(parent, cell, rect, control) { }

        public UltraGridCell Cell { get { return (UltraGridCell)Context; } }
        public UltraGridColumn Column { get { return Cell.Column; } }
    }

    public class GridKeyActionMapping
    {
        public GridKeyActionMapping(Keys keyCode, UltraGridAction actionCode, UltraGridState stateDisallowed, UltraGridState stateRequired, SpecialKeys specialKeysDisallowed, SpecialKeys specialKeysRequired)
        {
            KeyCode = keyCode;
            ActionCode = actionCode;
            StateDisallowed = stateDisallowed;
            StateRequired = stateRequired;
            SpecialKeysDisallowed = specialKeysDisallowed;
            SpecialKeysRequired = specialKeysRequired;
        }

        public Keys KeyCode { get; }
        public UltraGridAction ActionCode { get; }
        public UltraGridState StateDisallowed { get; }
        public UltraGridState StateRequired { get; }
        public SpecialKeys SpecialKeysDisallowed { get; }
        public SpecialKeys SpecialKeysRequired { get; }

        internal bool Matches(Keys key, UltraGridState state, SpecialKeys special)
        {
            if (key != KeyCode) return false;
            if ((state & StateRequired) != StateRequired || (state & StateDisallowed) != 0) return false;
            if ((special & SpecialKeysRequired) != SpecialKeysRequired) return false;
            var disallowed = SpecialKeysDisallowed & ~SpecialKeysRequired;
            return (special & disallowed) == 0;
        }
    }

    [Flags]
    public enum UltraGridState { Cell = 1, InEdit = 2, Row = 4 }

    [Flags]
    public enum SpecialKeys { None = 0, Shift = 1, Ctrl = 2, Alt = 4, All = 7 }

    public enum RefreshRow { RefreshDisplay, FireInitializeRow, ReloadData }
}
