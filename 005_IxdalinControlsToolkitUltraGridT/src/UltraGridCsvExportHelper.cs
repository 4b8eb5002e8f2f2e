/*
 * Export writes a header line, then one line per row of grid.Rows that is not hidden. It uses the
 * band-0 columns that are not hidden and each cell's display text. ExportToFile only picks the
 * file and hands a UTF-8 writer to Export. The select-all helper marks every such row as selected.
 * Both menus take their item text from UltraGridColumnFilterHelper.Text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit.UltraGridTools
{
    /// <summary>
    /// Exports a grid's shown rows and columns as a CSV file (";"-separated, captions from GetColumnCaption or the
    /// column headers), chosen in a save dialog from the grid's context menu.
    /// </summary>
    public class UltraGridCsvExportHelper : IGridContextMenuBuilder
    {
        private readonly UltraGrid grid;

        public UltraGridCsvExportHelper(UltraGrid grid)
        {
            this.grid = grid;
        }

        public Func<UltraGridColumn, string> GetColumnCaption { get; set; }

        public void Export(TextWriter writer)
        {
            // The column list is fixed once, so the header and every row line share the same
            // columns in the same order.
            var columns = grid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>().Where(c => !c.Hidden).ToList();
            // When GetColumnCaption is set it names every column; otherwise the header caption is
            // used, falling back to the key.
            writer.WriteLine(string.Join(";", columns.Select(c => Quote(GetColumnCaption != null ? GetColumnCaption(c) : c.Header.Caption ?? c.Key))));
            foreach (UltraGridRow row in grid.Rows.Cast<UltraGridRow>().Where(r => !r.Hidden))
            {
                writer.WriteLine(string.Join(";", columns.Select(c => Quote(row.Cells[c.Key].Text))));
            }
        }

        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            var menu = new ContextMenu();
            menu.MenuItems.Add(new MenuItem(UltraGridColumnFilterHelper.Text("ExportCsv"), (s, e) => ExportToFile()));
            return menu;
        }

        private void ExportToFile()
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", DefaultExt = "csv" })
            {
                if (dialog.ShowDialog(grid) == DialogResult.OK)
                {
                    // An existing file is overwritten, and Encoding.UTF8 writes a byte order mark
                    // at its start.
                    using (var writer = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                    {
                        Export(writer);
                    }
                }
            }
        }

        private static string Quote(string text)
        {
            // A null text becomes an empty field.
            text = text ?? string.Empty;
            // Fields containing ';', '"' or a line feed are wrapped in quotes with inner quotes
            // doubled. For example, a"b becomes "a""b".
            return text.IndexOfAny(new[] { ';', '"', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>"Select all" in a grid's context menu: selects every shown row.</summary>
    public class GridSelectAllContextMenuHelper : IGridContextMenuBuilder
    {
        private readonly UltraGrid grid;

        public GridSelectAllContextMenuHelper(UltraGrid grid)
        {
            this.grid = grid;
        }

        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            var menu = new ContextMenu();
            menu.MenuItems.Add(new MenuItem(UltraGridColumnFilterHelper.Text("SelectAll"), (s, e) =>
            {
                foreach (UltraGridRow row in grid.Rows.Cast<UltraGridRow>().Where(r => !r.Hidden))
                {
                    row.Selected = true;
                }
            }));
            return menu;
        }
    }
}
