/*
 * Turns a parsed CSV header and its keyed data lines into site device rows, all or nothing: the
 * first bad line ends the work and no rows are returned. Columns are found by name in the header,
 * so their order is free, and optional columns that are missing read as empty. On failure, an
 * error text naming the file is built only when createMessage is set; otherwise message stays
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// The layout of an unmonitored sites CSV file and the check that turns its lines into site device rows:
    /// the header names the columns (any order, case ignored), each data line one device of a site.
    /// </summary>
    internal static class UnmonitoredSitesValidator
    {
        internal const char SeparatorChar = ';';
        internal static readonly string Separator = SeparatorChar.ToString();
        internal const int LinesToSkip = 0;
        internal const int MaxColumnLength = 255;

        internal static bool TryCreateUnmonitoredSiteRawData(string[] header, Dictionary<int, string[]> datalist, string fileName, bool createMessage,
                                                             out IList<UnmonitoredSiteDeviceRawData> unmonitoredSiteList, out string message)
        {
            unmonitoredSiteList = null;
            message = null;
            // Maps each known column name to its header index, or -1 when the column is absent.
            // Header cells are trimmed, so "SiteName " still matches.
            var columns = UnmonitoredSitesCreator.AllHeaderElements.ToDictionary(name => name, name => Array.FindIndex(header, cell => string.Equals(cell.Trim(), name, StringComparison.OrdinalIgnoreCase)));
            if (UnmonitoredSitesCreator.ExpectedHeaderElements.Any(name => columns[name] < 0))
            {
                message = createMessage ? string.Format(Resources.CsvErrorDetected, string.Join(Separator, UnmonitoredSitesCreator.AllHeaderElements), LinesToSkip + 1, fileName) : null;
                return false;
            }

            var rows = new List<UnmonitoredSiteDeviceRawData>();
            // Lines are checked in key order, so an error message gives the key of the first bad
            // line.
            foreach (var line in datalist.OrderBy(entry => entry.Key))
            {
                // A column that is absent, or a line shorter than the header, yields an empty cell
                // instead of an index error. An empty site name or address then fails the checks
                // below.
                Func<string, string> cell = name => columns[name] >= 0 && columns[name] < line.Value.Length ? line.Value[columns[name]].Trim() : string.Empty;
                // The device type cell must equal a definition's ToString text, ignoring case. No
                // match leaves deviceType null, and the line is invalid.
                var deviceType = UnmonitoredDeviceTypeItemsDefinitions.Definitions.FirstOrDefault(item => string.Equals(item.ToString(), cell(UnmonitoredSitesCreator.DeviceTypeHeader), StringComparison.OrdinalIgnoreCase));
                TimeZoneInfo timeZoneInfo = null;
                var timeZoneId = cell(UnmonitoredSitesCreator.TimeZoneHeader);
                bool valid = cell(UnmonitoredSitesCreator.SiteNameHeader).Length > 0 && deviceType != null
                             && UnmonitoredNetworkDeviceValidator.IsNetworkAddressValid(cell(UnmonitoredSitesCreator.NetworkAddressHeader));
                try
                {
                    // An empty time zone cell means no time zone. An unknown id throws
                    // TimeZoneNotFoundException, which is caught and marks the line invalid.
                    timeZoneInfo = timeZoneId.Length > 0 ? TimeZoneInfo.FindSystemTimeZoneById(timeZoneId) : null;
                }
                catch (TimeZoneNotFoundException)
                {
                    valid = false;
                }
                if (!valid)
                {
                    message = createMessage ? string.Format(Resources.CsvErrorInvalidLine, line.Key, fileName) : null;
                    return false;
                }
                rows.Add(new UnmonitoredSiteDeviceRawData(deviceType.DeviceType, cell(UnmonitoredSitesCreator.SiteNameHeader), cell(UnmonitoredSitesCreator.NetworkAddressHeader),
                                                          cell(UnmonitoredSitesCreator.UserNameHeader), cell(UnmonitoredSitesCreator.PasswordHeader), timeZoneInfo));
            }
            unmonitoredSiteList = rows;
            return true;
        }
    }
}
