using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Shortcuts for grids bound to an UltraDataSource: columns and groups of the first band by key, the data row
    /// behind a cell or grid row, the selected rows, the end of editing and the application's appearance.
    /// (It reads the host's appearance, so it builds with the host and not with the controls toolkit assembly.)
    /// </summary>
    public static class GridHelper
    {
        /// <summary>
        /// The column of the grid's first band with the given key.
        /// </summary>
        public static UltraGridColumn GetCol(this UltraGrid grid, string key)
        {
            return grid.DisplayLayout.Bands[0].Columns[key];
        }

        /// <summary>
        /// Sorts the rows of the grid's first band again by its sorted columns (after rows were added in bulk).
        /// </summary>
        public static void RefreshSortedColumns(UltraGrid grid)
        {
            grid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(false);
        }

        /// <summary>
        /// Sorts the column's cells as IP addresses (by their text).
        /// </summary>
        public static void SetIpComparer(UltraGrid grid, string key)
        {
            GetCol(grid, key).SortComparer = new IpCellComparer();
        }

        /// <summary>
        /// Shows the column's passwords masked or in clear text. The forbidden characters and their message are for
        /// typing into the cells, which the callers' password columns do not allow (NoEdit).
        /// </summary>
        public static void SetPasswordWithForbiddenChars(UltraGrid grid, string key, bool hidePassword, string forbiddenCharacters, string message)
        {
            GetCol(grid, key).PasswordChar = hidePassword ? '*' : '\0';
        }

        /// <summary>
        /// Makes the column an integer column with the given range.
        /// </summary>
        public static void SetIntCol(UltraGrid grid, string key, int minValue, int maxValue)
        {
            SetIntCol(GetCol(grid, key), minValue, maxValue);
        }

        public static void SetIntCol(UltraGridColumn column, int minValue, int maxValue)
        {
            column.MaskInput = new string('n', maxValue.ToString().Length);
            column.MinValue = minValue;
            column.MaxValue = maxValue;
        }

        private sealed class IpCellComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                return IpAddressStringComparer.Instance.Compare(((UltraGridCell)x).Text, ((UltraGridCell)y).Text);
            }
        }

        /// <summary>
        /// The group of the grid's first band with the given key.
        /// </summary>
        public static UltraGridGroup GetGroup(UltraGrid grid, string key)
        {
            return grid.DisplayLayout.Bands[0].Groups[key];
        }

        /// <summary>
        /// The data source row shown by the cell's row.
        /// </summary>
        public static UltraDataRow GetDataRow(this UltraGridCell cell)
        {
            return cell.Row.ListObject as UltraDataRow;
        }

        /// <summary>
        /// The cell's value as the given type; the type's default for an empty cell.
        /// </summary>
        public static T GetCellValue<T>(this UltraGridCell cell)
        {
            object value = cell.Value;
            return value == null || value is System.DBNull ? default(T) : (T)value;
        }

        /// <summary>
        /// The grid row that shows the given data source row; null when no row shows it.
        /// </summary>
        public static UltraGridRow GetGridRow(UltraGrid grid, UltraDataRow dataRow)
        {
            return grid.Rows.FirstOrDefault(row => ReferenceEquals(row.ListObject, dataRow));
        }

        /// <summary>
        /// The selected rows, in the order they were selected.
        /// </summary>
        public static List<UltraGridRow> GetSelectedRows(this UltraGrid grid)
        {
            return grid.Selected.Rows.ToList();
        }

        /// <summary>
        /// The first selected row; null when no row is selected.
        /// </summary>
        public static UltraGridRow GetSelectedRow(this UltraGrid grid)
        {
            return grid.Selected.Rows.FirstOrDefault();
        }

        /// <summary>
        /// Makes the row the only selected (and the active) row; null clears the selection.
        /// </summary>
        public static void SetSelectedRow(UltraGrid grid, UltraGridRow row)
        {
            grid.Selected.Rows.Clear();
            if (row != null)
            {
                grid.Selected.Rows.Add(row);
            }
            grid.ActiveRow = row;
        }

        /// <summary>
        /// Ends the editing of the active cell and writes the edited values to the data source.
        /// </summary>
        public static void EndEditing(UltraGrid grid)
        {
            grid.PerformAction(UltraGridAction.ExitEditMode);
            grid.UpdateData();
        }

        /// <summary>
        /// Styles the grid with the given appearance.
        /// </summary>
        public static void SetAppearance(this UltraGrid grid, Appearance appearance)
        {
            appearance.ApplyTo(grid);
        }
    
        /// <summary>
        /// The common setup of a grid: its cells are edited in place where their columns allow it (the event and alarm
        /// pages edit schedules and titles in grids set up so; fixed columns are NoEdit).
        /// </summary>
        public static void Init(UltraGrid grid)
        {
            Init(grid, true);
        }

        /// <summary>
        /// The common setup of a grid whose cells are edited in place (each column's activation says which). What the
        /// flag chooses is in no file: the grids that pass false (120's camera, ONVIF and NVR grids, clicked into edit
        /// mode) edit their cells as well.
        /// </summary>
        public static void Init(this UltraGrid grid, bool flag)
        {
            grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
        }

        /// <summary>
        /// The layout of the grid's first band: width, position and hidden state of each column.
        /// </summary>
        public static UserPreferences GetUserPreferences(UltraGrid grid)
        {
            var prefs = new UserPreferences();
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                prefs.OfTypeInt()[column.Key + ".Width"] = column.Width;
                prefs.OfTypeInt()[column.Key + ".Position"] = column.Header.VisiblePosition;
                prefs.OfTypeBool()[column.Key + ".Hidden"] = column.Hidden;
            }

            return prefs;
        }

        /// <summary>
        /// Restores a layout saved by GetUserPreferences; columns it does not name keep theirs.
        /// </summary>
        public static void SetUserPreferences(UltraGrid grid, UserPreferences prefs)
        {
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                column.Width = prefs.OfTypeInt()[column.Key + ".Width", column.Width];
                column.Header.VisiblePosition = prefs.OfTypeInt()[column.Key + ".Position", column.Header.VisiblePosition];
                column.Hidden = prefs.OfTypeBool()[column.Key + ".Hidden", column.Hidden];
            }
        }
    }
}
