/*
 * Sorts grid cells by their named object's display name, ignoring case; cells without a named
 * object sort first.
 */
namespace Ixdalin.Vms.Config
{
    using Infragistics.Win.UltraWinGrid;

    internal class QualityNameComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            if (x == y)
                return 0;

            UltraGridCell cellX = (UltraGridCell)x;
            UltraGridCell cellY = (UltraGridCell)y;
            Vms.Shared.Infrastructure.Services.INamedObject inx = cellX.Value as Vms.Shared.Infrastructure.Services.INamedObject;
            Vms.Shared.Infrastructure.Services.INamedObject iny = cellY.Value as Vms.Shared.Infrastructure.Services.INamedObject;
            // A value that is null or not an INamedObject ranks below any named one; two such
            // values tie.
            if (inx == null)
                return iny == null ? 0 : -1;

            if (iny == null)
                return 1;

            return string.Compare(inx.DisplayName, iny.DisplayName, true);
        }
    }
}
