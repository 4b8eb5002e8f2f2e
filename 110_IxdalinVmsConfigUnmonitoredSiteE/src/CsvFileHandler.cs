/*
 * Lets the user pick a CSV file and turns it into unmonitored site raw data. ImportFile opens the
 * chosen file and passes the stream to ReadCsvFile, which calls CsvFile.Read with VerifyLine as
 * its per-line check. Once reading succeeds, UnmonitoredSitesValidator builds the raw data list.
 * Every error goes through the static, replaceable DisplayErrorHandler, which shows a message box
 * by default. The wait cursor is set once the file is open and put back before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    internal class CsvFileHandler
    {
        /// <summary>
        /// The resource supplies the filter description, and this suffix adds the pattern part of
        /// the "description|pattern" pair.
        /// </summary>
        private readonly string csvFilterPart = @"|*.csv";

        public delegate void DisplayErrorDelegate(string format, params object[] args);
        /// <summary>
        /// Every call site checks this for null, so setting it to null silences the error messages.
        /// </summary>
        public static DisplayErrorDelegate DisplayErrorHandler { get; set; }

        static CsvFileHandler()
        {
            DisplayErrorHandler = ShowError;
        }
        public bool ImportFile(out IList<UnmonitoredSiteDeviceRawData> unmonitoredSiteList)
        {
            // The list stays null when the dialog is cancelled or reading fails, so the return at
            // the end gives false.
            unmonitoredSiteList = null;
            var prevCursor = Cursor.Current;
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = Resources.CsvFilter + csvFilterPart;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    Stream stream;
                    try
                    {
                        stream = ofd.OpenFile();
                    }
                    catch (IOException)
                    {
                        // The wait cursor is not set yet here, so there is nothing to restore
                        // before returning.
                        if (null != DisplayErrorHandler)
                        {
                            DisplayErrorHandler(Resources.CsvErrorCouldNotOpenFile, ofd.FileName);
                        }
                        return false;
                    }

                    Cursor.Current = Cursors.WaitCursor;

                    string[] header;
                    Dictionary<int, string[]> datalist;
                    // When this gives false, no message is shown here, because VerifyLine reports
                    // its own errors.
                    if (ReadCsvFile(UnmonitoredSitesValidator.SeparatorChar, stream, ofd.SafeFileName, UnmonitoredSitesValidator.LinesToSkip, out header, out datalist))
                    {
                        string msgtext;
                        if (!UnmonitoredSitesValidator.TryCreateUnmonitoredSiteRawData(header, datalist, ofd.SafeFileName, true,
                                out unmonitoredSiteList, out msgtext))
                        {
                            // The cursor is put back before the error is shown, so the message box
                            // does not appear under a wait cursor.
                            Cursor.Current = prevCursor;
                            // A null message means failure without text, so nothing is shown.
                            if (null != msgtext)
                            {
                                if (null != DisplayErrorHandler)
                                {
                                    DisplayErrorHandler(msgtext);
                                }
                            }
                            return false;
                        }
                    }
                }
            }
            Cursor.Current = prevCursor;
            // True only if the validator filled the list.
            return null != unmonitoredSiteList;
        }

        private static void ShowError(string format, params object[] args)
        {
            MessageBox.ShowError(string.Format(format, args));
        }

        internal static bool ReadCsvFile(char separator, Stream stream, string fileName, int linesToSkip, out string[] header, out Dictionary<int, string[]> datalist)
        {
            // VerifyLine is passed as a callback, and its false result stops the read.
            return CsvFile.Read(stream, fileName, separator, linesToSkip, out header, out datalist, VerifyLine);
        }

        // local delegate implementation to verify the parsed input line
        private static bool VerifyLine(string[] cells, string filename, int lineNumber)
        {
            // check how long every cell is
            int cellNumber = 0;
            foreach (var cell in cells)
            {
                // Incremented before the check, so cells are counted from 1 in the message: the
                // third cell is reported as 3.
                ++cellNumber;
                if (cell.Length > UnmonitoredSitesValidator.MaxColumnLength)
                {
                    if (null != DisplayErrorHandler)
                    {
                        DisplayErrorHandler(Resources.CsvErrorItemTooLong, cell.Length, cellNumber, lineNumber, filename, UnmonitoredSitesValidator.MaxColumnLength);
                    }
                    return false;
                }
            }

            // check for correct header length
            if (lineNumber == UnmonitoredSitesValidator.LinesToSkip + 1 && cells.Length < UnmonitoredSitesCreator.ExpectedHeaderElements.Count())
            {
                var fields = UnmonitoredSitesCreator.AllHeaderElements;
                // The message lists AllHeaderElements, while the count check above uses
                // ExpectedHeaderElements.
                string expected = fields.ConcatItems(fields.Count, UnmonitoredSitesValidator.Separator, string.Empty);
                int element = UnmonitoredSitesValidator.LinesToSkip + 1;

                if (null != DisplayErrorHandler)
                {
                    DisplayErrorHandler(Resources.CsvErrorDetected, expected, element, filename);
                }
                return false;
            }

            return true;
        }
    }
}
