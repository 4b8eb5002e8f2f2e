using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Builds the Filter string of a file dialog from (mask, description) items, in the order they
    /// were added.
    /// </summary>
    public class FileDialogFilterBuilder
    {
        private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Adds one filter, e.g. mask "*.csv" with description "CSV files".
        /// </summary>
        public void AddFilterItem(string filterMask, string description)
        {
            items.Add(new KeyValuePair<string, string>(filterMask, description));
        }

        /// <summary>
        /// Returns the filter in the file dialog format, e.g. "CSV files (*.csv)|*.csv|All files (*.*)|*.*".
        /// </summary>
        public string BuildFileDialogFilter()
        {
            return string.Join("|", items.Select(item => string.Format("{0} ({1})|{1}", item.Value, item.Key)));
        }
    }
}
