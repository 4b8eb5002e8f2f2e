using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Controls.Toolkit.UltraGridTools.Filter;

namespace Ixdalin.Controls.Toolkit.UltraGridTools
{
    /// <summary>Tells which column's filter changed.</summary>
    public class ColumnFilterChangedEventArgs : EventArgs
    {
        public ColumnFilterChangedEventArgs(string columnKey)
        {
            ColumnKey = columnKey;
        }

        public string ColumnKey { get; private set; }
    }

    /// <summary>
    /// Column filters of a grid, set from its context menu: a column's filter text (typed or picked from the column's
    /// values in the filter window) hides the rows whose cell text does not hold it. "Clear all filters" also stands
    /// for the page's global filter (isGloballyFiltered), which the page clears on AllFiltersCleared.
    /// </summary>
    public class UltraGridColumnFilterHelper : IGridContextMenuBuilder
    {
        private readonly UltraGrid grid;
        private readonly Func<bool> isGloballyFiltered;
        private readonly Dictionary<string, string> filters = new Dictionary<string, string>();

        public UltraGridColumnFilterHelper(UltraGrid grid, Func<bool> isGloballyFiltered)
        {
            this.grid = grid;
            this.isGloballyFiltered = isGloballyFiltered;
        }

        public event EventHandler<ColumnFilterChangedEventArgs> ColumnFilterChanged;

        public event EventHandler AllFiltersCleared;

        public bool IsFiltered => filters.Count > 0;

        public void SetFilter(string columnKey, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                filters.Remove(columnKey);
            }
            else
            {
                filters[columnKey] = text;
            }

            Apply();
            ColumnFilterChanged?.Invoke(this, new ColumnFilterChangedEventArgs(columnKey));
        }

        /// <summary>Clears the column filters (the page clears its own filter itself; AllFiltersCleared is the menu's).</summary>
        public void ClearAllFilters()
        {
            filters.Clear();
            Apply();
        }

        /// <summary>Filters again after the rows changed.</summary>
        public void Apply()
        {
            foreach (UltraGridRow row in grid.Rows)
            {
                row.Hidden = filters.Any(f => row.Cells.Exists(f.Key) && (row.Cells[f.Key].Text ?? string.Empty).IndexOf(f.Value, StringComparison.CurrentCultureIgnoreCase) < 0);
            }
        }

        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            var menu = new ContextMenu();
            UltraGridColumn column = gridContext.Column;
            if (column != null)
            {
                menu.MenuItems.Add(new MenuItem(Text("FilterColumn"), (s, e) => ShowFilterWindow(column.Key)));
                if (filters.ContainsKey(column.Key))
                {
                    menu.MenuItems.Add(new MenuItem(Text("ClearColumnFilter"), (s, e) => SetFilter(column.Key, null)));
                }
            }

            if (IsFiltered || isGloballyFiltered())
            {
                menu.MenuItems.Add(new MenuItem(Text("ClearAllFilters"), (s, e) =>
                {
                    ClearAllFilters();
                    AllFiltersCleared?.Invoke(this, EventArgs.Empty);
                }));
            }

            return menu;
        }

        private void ShowFilterWindow(string columnKey)
        {
            var values = grid.Rows.Cast<UltraGridRow>().Select(r => r.Cells[columnKey].Text).Where(t => !string.IsNullOrEmpty(t)).Distinct().OrderBy(t => t);
            using (var window = new FilterEntryWindow(values))
            {
                window.FilterText = filters.TryGetValue(columnKey, out string text) ? text : string.Empty;
                if (window.ShowDialog(grid) == DialogResult.OK)
                {
                    SetFilter(columnKey, window.FilterText);
                }
            }
        }

        internal static string Text(string key) => Resource.ResourceManager.GetString(key) ?? key;
    }
}
