/*
 * Writes one report to a stream as CSV: first the header rows, then the row of column names, then
 * every data row, each row passed to CsvFile.Write in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Config.Reporting
{
    internal static class CsvWriter
    {
        public static void WriteFile(StreamWriter writer, ReportData reportData)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (reportData == null)
            {
                throw new ArgumentNullException("reportData");
            }

            // Header is filled in only after generation (ReportManager.GenerateHeader), so it must
            // be set before this call or the foreach in WriteCsvRows throws on null.
            WriteCsvRows(writer, reportData.Header);
            CsvFile.Write(writer, reportData.TableHeader);
            WriteCsvRows(writer, reportData.TableData);
        }

        private static void WriteCsvRows(StreamWriter writer, List<IEnumerable<string>> data)
        {
            foreach (IEnumerable<string> row in data)
            {
                CsvFile.Write(writer, row);
            }
        }
    }
}
