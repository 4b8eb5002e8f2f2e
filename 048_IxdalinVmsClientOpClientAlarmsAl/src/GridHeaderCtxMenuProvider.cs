/*
 * Supplies a context menu for one control and rebuilds it whenever MenuEntries is assigned. Each
 * entry becomes a menu item. Clicking it flips the entry's IsChecked and then raises
 * MenuItemClicked with that entry. Menu returns the menu only when the context refers to the
 * control passed to the constructor, and null for any other control.
 */
using System.Collections;
using System.Windows.Forms;

using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal class GridHeaderCtxMenuProvider : IContextMenuProvider
    {
        private ContextMenu contextMenu;
        private ArrayList menuEntries;
        private Control control;

        /// <summary>
        /// Represents the method that will handle the event raised when a menu item is clicked.
        /// </summary>
        public event MenuItemClickedHandler MenuItemClicked;

        public GridHeaderCtxMenuProvider(Control control)
        {
            contextMenu = new ContextMenu();
            this.control = control;
        }

        public Menu Menu(IContext context)
        {
            // This compares references, so only that exact control instance gets the menu.
            if (context.Control == control)
            {
                return contextMenu;
            }

            return null;
        }

        /// <summary>
        /// A list of <see cref="MenuItemData"/> objects 
        /// that populate this <see cref="System.Windows.Forms.Menu"/>.
        /// </summary>
        public ArrayList MenuEntries
        {
            get { return menuEntries; }
            set
            {
                menuEntries = value;
                // Only assignment rebuilds the menu. Changing the same list in place does not
                // change the menu items until the list is assigned again.
                BuildMenu();
            }
        }

        private void BuildMenu()
        {
            contextMenu.MenuItems.Clear();
            foreach (MenuItemData itemData in menuEntries)
            {
                // Each lambda captures its own itemData, so each item toggles the entry it was
                // built from.
                var menuItem = new MenuItem(itemData.Text, (sender, args) =>
                {
                    // The flag is flipped before the event is raised, so handlers see the new
                    // value.
                    itemData.IsChecked = !itemData.IsChecked;
                    if (MenuItemClicked != null)
                    {
                        MenuItemClicked(itemData);
                    }
                });

                // The item's Checked mark is set only here, so a click changes the displayed check
                // only after the next rebuild.
                menuItem.Checked = itemData.IsChecked;
                menuItem.Enabled = itemData.IsEnabled;

                contextMenu.MenuItems.Add(menuItem);
            }
        }
    }
}
