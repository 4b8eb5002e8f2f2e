/*
 * Provides a base user control for config grids that exposes its data source, active row and
 * change events to callers through interface members, while subclasses supply the data source,
 * list data, filters and column visibility by overriding virtual members. The raise methods
 * forward row, cell and filter changes to subscribers with this control as the sender. Export
 * captions combine an optional group caption with either an override from a per-key dictionary or
 * the column header caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinDataSource;

using Ixdalin.Controls.Toolkit;
using Ixdalin.Controls.Toolkit.UltraGridTools;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Base class for all config grids.
    /// </summary>
    internal class GridView : UserControl, IGridView, IGridContextMenuBuilder, IDataProvider
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Keyed by column key; an entry here replaces the column header caption in
        /// GetColumnCaptionForExport, and the base class never adds entries itself.
        /// </summary>
        protected readonly IDictionary<string, string> ColumnCaptionsForExport = new Dictionary<string, string>();

        /// <summary>
        /// Must be assigned before GetActiveRow or IGridView.ActiveRow is used, because
        /// GetActiveRow dereferences it without a null check.
        /// </summary>
        public Infragistics.Win.UltraWinGrid.UltraGrid Grid { get; set; }

        /// <summary>
        /// Chains to the id constructor, so Id is an empty string rather than null.
        /// </summary>
        protected GridView() : this(String.Empty) { }

        protected GridView(string id)
            : base()
        {
            Id = id;

            InitializeComponent();
        }

        public string Id { get; private set; }

        /// <summary>
        /// Forwards to the protected virtual property, so callers going through IDataProvider get
        /// whatever a subclass override returns.
        /// </summary>
        UltraDataSource IDataProvider.DataSource
        {
            get
            {
                return DataSource;
            }
        }

        /// <summary>
        /// The base getter always throws NotImplementedException, so any subclass reached through
        /// IDataProvider.DataSource must override it.
        /// </summary>
        protected virtual UltraDataSource DataSource
        {
            get
            {
                throw new NotImplementedException("DataSource must be assigned!");
            }
        }

        /// <summary>
        /// Does nothing and does not call the protected Reset, so overriding Reset has no effect on
        /// this interface member.
        /// </summary>
        void IDataProvider.Reset()
        {
        }

        protected virtual void SetListData(IListData listData)
        {
        }

        /// <summary>
        /// Forwards to the protected virtual, letting subclasses override the behavior while the
        /// interface entry point stays fixed.
        /// </summary>
        void IGridView.SetListData(IListData listData)
        {
            SetListData(listData);
        }

        public virtual void SetColumnVisibilites(bool showOnvif, bool showSecondaryRecording)
        {
        }

        public event EventHandler<GridRowEventArgs> RowActivate;
        public event EventHandler<GridRowEventArgs> RowChanged;
        public event EventHandler<GridCellEventArgs> AfterCellUpdate;
        public event EventHandler<GridBeforeCellUpdateEventArgs> BeforeCellUpdate;

        protected void OnRowActivate(UltraDataRow row)
        {
            if (RowActivate != null)
            {
                RowActivate(this, new GridRowEventArgs(row));
            }
        }

        protected void OnRowChanged(UltraDataRow dataRow)
        {
            if (RowChanged != null)
            {
                RowChanged(this, new GridRowEventArgs(dataRow));
            }
        }

        protected virtual void OnAfterCellUpdate(string key, object value, UltraDataRow row)
        {
            if (AfterCellUpdate != null)
            {
                AfterCellUpdate(this, new GridCellEventArgs(key, value, row));
            }
        }

        /// <summary>
        /// The incoming cancel value seeds the event args and is read back after the handlers run,
        /// so a handler can set or clear it; with no subscribers, cancel is unchanged and
        /// resultInfo stays null.
        /// </summary>
        protected void OnBeforeCellUpdate(string key, object value, UltraDataRow row, ref bool cancel, out object resultInfo)
        {
            resultInfo = null;

            if (BeforeCellUpdate != null)
            {
                GridBeforeCellUpdateEventArgs args = new GridBeforeCellUpdateEventArgs(key, value, row, cancel);
                BeforeCellUpdate(this, args);
                cancel = args.Cancel;
                resultInfo = args.Result;
            }
        }

        public event EventHandler<EventArgs> ColumnFilterChanged;

        public event EventHandler<EventArgs> AllFiltersCleared;

        public bool IsColumnFiltered { get; private set; }

        public bool IsGloballyFiltered { get; set; }

        protected virtual void OnColumnFilterChanged(object sender, ColumnFilterChangedEventArgs args)
        {
            // The sender must be an UltraGridColumnFilterHelper, otherwise the cast throws
            // InvalidCastException; IsColumnFiltered is updated before notifying so handlers read
            // the current state.
            var ultraGridColumnFilterHelper = (UltraGridColumnFilterHelper)sender;
            this.IsColumnFiltered = ultraGridColumnFilterHelper.IsFiltered;

            // Copying the delegate to a local keeps the null check and the invocation on the same
            // instance.
            EventHandler<EventArgs> handler = ColumnFilterChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnAllFiltersCleared(object sender, EventArgs eventArgs)
        {
            var handler = this.AllFiltersCleared;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual void ClearFilters()
        {
        }

        /// <summary>
        /// Returns null when the grid has no active row or when its list object is not an
        /// UltraDataRow.
        /// </summary>
        protected virtual UltraDataRow GetActiveRow()
        {
            if (Grid.ActiveRow == null)
            {
                return null;
            }

            return Grid.ActiveRow.ListObject as UltraDataRow;
        }

        UltraDataRow IGridView.ActiveRow
        {
            get
            {
                return this.GetActiveRow();
            }
        }

        protected virtual void Reset()
        {
        }

        /// <summary>
        /// Builds the context menu for the configuration grid.
        /// </summary>
        /// <param name="context"> The cell or row in which the context menu was called.</param>
        /// <returns> Returns an empty context menu for the grid.</returns>
        ContextMenu IGridContextMenuBuilder.BuildGridContextMenu(GridContext context)
        {
            // Each call builds a new, empty menu.
            return new ContextMenu();
        }

        /// <summary>
        ///     Gets the full column caption for the export.
        ///     If the column belongs to a group with more than one column, the group caption is prepended.
        /// </summary>
        /// <param name="col">The column to get the caption of</param>
        /// <returns>the column caption</returns>
        protected string GetColumnCaptionForExport(Infragistics.Win.UltraWinGrid.UltraGridColumn col)
        {
            Infragistics.Win.UltraWinGrid.UltraGridGroup group = col.Header.Group;
            string grpCaption = String.Empty;
            string colCaption;
            // The group caption is prepended only for groups past index 0 that hold more than one
            // column; a group at index 0 never contributes a caption.
            if (group.Index > 0 && group.Columns.Count > 1)
            {
                grpCaption = group.Header.Caption;
            }

            if (!this.ColumnCaptionsForExport.TryGetValue(col.Key, out colCaption))
            {
                colCaption = col.Header.Caption;
            }

            // Example: group "Recording" with column caption "Frame" + Environment.NewLine +
            // "Rate" joins to "Recording Frame" + newline + "Rate", and the newline becomes a
            // space, giving "Recording Frame Rate".
            return String.Join(" ", new string[] { grpCaption, colCaption }).Replace(Environment.NewLine, " ").Replace("  ", " ");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are disposed only on an explicit dispose, and base.Dispose runs in
            // both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(571, 450);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
