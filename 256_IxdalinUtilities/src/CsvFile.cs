using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Reads and writes character separated files. A cell that holds the separator, a quote or a line
    /// break is enclosed in double quotes, with inner quotes doubled.
    /// </summary>
    public static class CsvFile
    {
        /// <summary>
        /// The separator <see cref="Write"/> uses.
        /// </summary>
        public const char DefaultSeparator = ',';

        /// <summary>
        /// Reads <paramref name="stream"/>: skips <paramref name="linesToSkip"/> lines, takes the next line
        /// as header and all following non-empty lines as data, keyed by their line number (counted from
        /// 1). <paramref name="verifyLine"/> gets the cells, <paramref name="fileName"/> and the line number
        /// of the header and of each data line; when it returns false reading stops and false is returned.
        /// </summary>
        public static bool Read(Stream stream, string fileName, char separator, int linesToSkip, out string[] header, out Dictionary<int, string[]> datalist, Func<string[], string, int, bool> verifyLine)
        {
            header = null;
            datalist = new Dictionary<int, string[]>();
            using (var reader = new StreamReader(stream, Encoding.Default, true))
            {
                var lineNumber = 0;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineNumber++;
                    if (lineNumber <= linesToSkip)
                    {
                        continue;
                    }

                    var firstLineNumber = lineNumber;
                    var cells = SplitLine(reader, line, separator, ref lineNumber);
                    if (header == null)
                    {
                        if (verifyLine != null && !verifyLine(cells, fileName, firstLineNumber))
                        {
                            return false;
                        }

                        header = cells;
                        continue;
                    }

                    if (line.Length == 0)
                    {
                        continue;
                    }

                    if (verifyLine != null && !verifyLine(cells, fileName, firstLineNumber))
                    {
                        return false;
                    }

                    datalist.Add(firstLineNumber, cells);
                }
            }

            return header != null;
        }

        /// <summary>
        /// Writes one row with <see cref="DefaultSeparator"/> and ends the line.
        /// </summary>
        public static void Write(TextWriter writer, IEnumerable<string> row)
        {
            writer.WriteLine(string.Join(DefaultSeparator.ToString(), row.Select(cell => Quote(cell, DefaultSeparator))));
        }

        private static string Quote(string cell, char separator)
        {
            cell = cell ?? string.Empty;
            if (cell.IndexOfAny(new[] { separator, '"', '\r', '\n' }) < 0)
            {
                return cell;
            }

            return "\"" + cell.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Splits one record; a quoted cell may go on over further lines, which are read from
        /// <paramref name="reader"/>.
        /// </summary>
        private static string[] SplitLine(TextReader reader, string line, char separator, ref int lineNumber)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            var inQuotes = false;
            var position = 0;
            while (true)
            {
                if (position >= line.Length)
                {
                    if (inQuotes)
                    {
                        var next = reader.ReadLine();
                        if (next != null)
                        {
                            lineNumber++;
                            cell.Append(Environment.NewLine);
                            line = next;
                            position = 0;
                            continue;
                        }
                    }

                    cells.Add(cell.ToString());
                    return cells.ToArray();
                }

                var c = line[position++];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (position < line.Length && line[position] == '"')
                        {
                            cell.Append('"');
                            position++;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                }
                else if (c == separator)
                {
                    cells.Add(cell.ToString());
                    cell.Clear();
                }
                else
                {
                    cell.Append(c);
                }
            }
        }
    }
}
