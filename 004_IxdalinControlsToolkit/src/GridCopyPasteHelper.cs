/*
 * BuildGridContextMenu builds a new menu on each right-click, and its items capture the clicked
 * row. Copy fills the shared copied dictionary and the clipboard; Paste later writes that
 * dictionary back into rows. CopiedColumns reads the column configuration (included, excluded,
 * identity, converters) again on every copy and on every paste. A change made between a copy and a
 * paste therefore affects which copied values are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Copy and paste of a grid row's settings from its context menu: Copy takes the values of the copied columns of
    /// the clicked row (the included columns, or all but the excluded ones; never the identity column, which names the
    /// row), Paste writes them into the selected rows (or the clicked one), through a column's cell data converter
    /// where one is set. GridUpdateStarted and GridUpdatePerformed enclose a paste.
    /// </summary>
    public class GridCopyPasteHelper : IGridContextMenuBuilder
    {
        private readonly UltraGrid grid;
        private readonly HashSet<string> included = new HashSet<string>();
        private readonly HashSet<string> excluded = new HashSet<string>();
        private readonly Dictionary<string, ICellDataConverter> converters = new Dictionary<string, ICellDataConverter>();
        private readonly Dictionary<string, ICellTextConverter> textConverters = new Dictionary<string, ICellTextConverter>();
        private string identityColumn;
        /// <summary>
        /// Null until the first Copy. Keys are column keys; values are either a data converter's
        /// output or the raw cell value.
        /// </summary>
        private Dictionary<string, object> copied;

        public GridCopyPasteHelper(UltraGrid grid)
        {
            this.grid = grid;
        }

        public event EventHandler GridUpdateStarted;

        public event EventHandler GridUpdatePerformed;

        public void IncludeColumn(string key)
        {
            this.included.Add(key);
        }

        public void ExcludeColumn(string key)
        {
            this.excluded.Add(key);
        }

        public void SetIdentityColumn(string key)
        {
            this.identityColumn = key;
        }

        public void SetIdentityColumn(UltraGridColumn column) => SetIdentityColumn(column.Key);

        public void ExcludeColumn(UltraGridColumn column) => ExcludeColumn(column.Key);

        /// <summary>The column's cells are put on the clipboard as the converter's text (e.g. a check box as "on"/"off").</summary>
        public void SetCellTextConverter(UltraGridColumn column, ICellTextConverter converter)
        {
            this.textConverters[column.Key] = converter;
        }

        public void SetCellDataConverter(string key, ICellDataConverter converter)
        {
            this.converters[key] = converter;
        }

        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            var menu = new ContextMenu();
            var row = gridContext.Row;
            // A click that is not on a row gets an empty menu, so neither Copy nor Paste is
            // offered.
            if (row == null)
            {
                return menu;
            }

            menu.MenuItems.Add(new MenuItem("Copy", (s, e) => this.Copy(row)));
            // Enabled is evaluated when the menu is built, so Paste stays greyed out until some
            // earlier Copy has run.
            menu.MenuItems.Add(new MenuItem("Paste", (s, e) => this.Paste(row)) { Enabled = this.copied != null });
            return menu;
        }

        private IEnumerable<UltraGridColumn> CopiedColumns()
        {
            // The identity column is always left out and excluded columns are always left out. Any
            // other column is copied if it is included or visible. For example, a hidden column
            // that was included is copied, and a visible column that was excluded is not.
            return this.grid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>()
                .Where(c => c.Key != this.identityColumn && !this.excluded.Contains(c.Key) && (this.included.Contains(c.Key) || !c.Hidden));
        }

        private void Copy(UltraGridRow row)
        {
            // A new dictionary on each copy keeps values from an earlier copy, possibly of
            // different columns, from leaking into a later paste.
            this.copied = new Dictionary<string, object>();
            foreach (var column in this.CopiedColumns())
            {
                var cell = row.Cells[column];
                ICellDataConverter converter;
                this.copied[column.Key] = this.converters.TryGetValue(column.Key, out converter) ? converter.GetCellData(cell) : cell.Value;
            }

            // The clipboard gets tab-separated display text in CopiedColumns order, using the text
            // converter where one is set. Data converters play no part here.
            string rowText = string.Join("\t", this.CopiedColumns().Select(c => this.textConverters.TryGetValue(c.Key, out var converter) ? converter.GetText(row.Cells[c]) : row.Cells[c].Text));
            // The text is empty only when no column is copied, or when the single copied column
            // has empty text; in that case the clipboard is left unchanged.
            if (rowText.Length > 0)
            {
                Clipboard.SetText(rowText);
            }
        }

        private void Paste(UltraGridRow clicked)
        {
            // The selection is used only if it contains the clicked row. For example, with rows 2
            // and 3 selected, a right-click on row 5 pastes into row 5 alone.
            var rows = this.grid.Selected.Rows.Cast<UltraGridRow>().ToList();
            if (!rows.Contains(clicked))
            {
                rows = new List<UltraGridRow> { clicked };
            }

            // The finally block raises GridUpdatePerformed even when setting a cell throws, so
            // listeners always see a matching end to GridUpdateStarted.
            this.GridUpdateStarted?.Invoke(this, EventArgs.Empty);
            try
            {
                foreach (var row in rows)
                {
                    // A column is written only if it is copied now and was also copied at the time
                    // of Copy.
                    foreach (var column in this.CopiedColumns().Where(c => this.copied.ContainsKey(c.Key)))
                    {
                        var cell = row.Cells[column];
                        ICellDataConverter converter;
                        // A data converter takes precedence and is called whatever the column's
                        // activation is. Without a converter, NoEdit and Disabled columns are
                        // skipped silently.
                        if (this.converters.TryGetValue(column.Key, out converter))
                        {
                            converter.SetCellData(cell, this.copied[column.Key]);
                        }
                        else if (column.CellActivation != Activation.NoEdit && column.CellActivation != Activation.Disabled)
                        {
                            cell.Value = this.copied[column.Key];
                        }
                    }
                }
            }
            finally
            {
                this.GridUpdatePerformed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
