using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinGrid;
using System.Collections;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Compares two UltraGridCell based on their underlying objects.
    /// Objects need to implement IHasDisplayName.
    /// </summary>
    internal class DisplayNameComparer : IComparer
    {
        /// <summary>
        /// Compares two UltraGridCell state objects using their underlying objects, returns -1 if the first one and 1 if the second one does not implement IHasDisplayname/is null.
        /// </summary>
        public int Compare(object x, object y)
        {
            // Reference equality, including both being null, counts as equal before any cast is
            // tried.
            if (x == y)
            {
                return 0;
            }

            // Both arguments must be UltraGridCell; any other type throws InvalidCastException.
            UltraGridCell xCastedToGridCell = (UltraGridCell)x;
            UltraGridCell yCastedToGridCell = (UltraGridCell)y;
            IHasDisplayName xCastedToHasDisplayName = xCastedToGridCell.Value as IHasDisplayName;
            IHasDisplayName yCastedToHasDisplayName = yCastedToGridCell.Value as IHasDisplayName;

            // A cell without IHasDisplayName sorts first; when both lack it, they are equal.
            if (xCastedToHasDisplayName == null)
            {
                return yCastedToHasDisplayName == null ? 0 : -1;
            }

            if (yCastedToHasDisplayName == null)
            {
                return 1;
            }

            // Case-insensitive comparison of the display names.
            return string.Compare(xCastedToHasDisplayName.DisplayName, yCastedToHasDisplayName.DisplayName, true);
        }
    }
}
