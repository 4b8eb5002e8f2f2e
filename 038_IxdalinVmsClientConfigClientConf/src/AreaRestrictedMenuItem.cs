/*
 * A WinForms menu item tagged with a permission area, whose copy operations keep that tag.
 */
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    internal class AreaRestrictedMenuItem : MenuItem, IAreaRestrictedControl
    {
        public AreaRestrictedMenuItem(AreasEnum area, MenuItem decorated)
        {
            // Copies the decorated item's settings into this item rather than holding a reference
            // to it.
            CloneMenu(decorated);
            Area = area;
        }
        public AreaRestrictedMenuItem()
        {
        }
        public AreasEnum Area { get; private set; }
        public override MenuItem CloneMenu()
        {
            AreaRestrictedMenuItem ret = new AreaRestrictedMenuItem();
            ret.CloneMenu(this);
            ret.Area = Area;
            return ret;
        }
        /// <summary>
        /// The area is copied only if the base merge returned an item of this type.
        /// </summary>
        public override MenuItem MergeMenu()
        {
            MenuItem ret = base.MergeMenu();
            if (ret is AreaRestrictedMenuItem mi)
            {
                mi.Area = Area;
            }
            return ret;
        }
    }
}
