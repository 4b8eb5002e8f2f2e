using System.Data;
using Infragistics.Win.UltraWinGrid;
using Ixdalin.Vms.Config.Reporting.Comparers;

namespace Ixdalin.Vms.Config.Reporting.Display
{
    /// <summary>
    /// The grid of one report tab: a column per header name, a row per report row, sorted by the report's
    /// column sorters where it names one.
    /// </summary>
    internal class ReportDataGrid : UltraGrid
    {
        public ReportDataGrid(ReportData reportData)
        {
            ReportData = reportData;
            var table = new DataTable(reportData.ReportName);
            foreach (var column in reportData.TableHeader)
            {
                table.Columns.Add(column, typeof(string));
            }

            foreach (var row in reportData.TableData)
            {
                table.Rows.Add(System.Linq.Enumerable.ToArray(row));
            }

            DataSource = table;
            foreach (UltraGridColumn column in DisplayLayout.Bands[0].Columns)
            {
                column.CellActivation = Activation.NoEdit;
                if (reportData.ColumnSorters != null && reportData.ColumnSorters.ContainsKey(column.Key))
                {
                    column.SortComparer = new UltraGridCellComparer(reportData.ColumnSorters[column.Key]);
                }
            }
        }

        public ReportData ReportData { get; private set; }
    }
}
