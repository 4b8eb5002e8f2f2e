/*
 * Holds one generated report as rows of strings: its name, column names, data rows, optional
 * comparers keyed by column name, and summary header rows that are assigned after generation.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config.Reporting
{
    internal class ReportData
    {
        public ReportData(string name, IEnumerable<IEnumerable<string>> rows, IEnumerable<string> columns) :
            this(name, rows, columns, null)
        {
        }

        public ReportData(string name, IEnumerable<IEnumerable<string>> rows, IEnumerable<string> columns, IDictionary<string, IComparer> columnSorters)
        {
            ReportName = name;
            // Both sequences are copied into new lists, enumerating them once; a null rows or
            // columns argument makes the List constructor throw ArgumentNullException.
            TableData = new List<IEnumerable<string>>(rows);
            TableHeader = new List<string>(columns);
            ColumnSorters = columnSorters;
        }

        public List<IEnumerable<string>> Header { get; set; }

        public string ReportName { get; private set; }

        public List<string> TableHeader { get; private set; }

        public IDictionary<string, IComparer> ColumnSorters { get; set; }

        public List<IEnumerable<string>> TableData { get; private set; }

        public bool IsValid
        {
            // Header is not set by either constructor, so a freshly built report stays invalid
            // until its header rows are assigned; an empty column list also makes it invalid.
            get { return TableHeader != null && TableHeader.Count > 0 && TableData != null && Header != null; }
        }
    }
}
