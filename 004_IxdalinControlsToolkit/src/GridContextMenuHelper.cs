using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit
{
    /// <summary>
    /// Shows a context menu on a right click into an <see cref="UltraGrid"/>, joined from the menus of the added
    /// builders in the order they were added.
    /// </summary>
    public class GridContextMenuHelper
    {
        private readonly UltraGrid grid;
        private readonly Action<ContextMenu, Control, Point> showMenu;
        private readonly List<IGridContextMenuBuilder> builders = new List<IGridContextMenuBuilder>();

        public GridContextMenuHelper(UltraGrid grid)
            : this(grid, (menu, control, point) => menu.Show(control, point))
        {
        }

        /// <param name="showMenu">Shows the joined menu; lets the caller decide whether it is shown.</param>
        public GridContextMenuHelper(UltraGrid grid, Action<ContextMenu, Control, Point> showMenu)
        {
            this.grid = grid;
            this.showMenu = showMenu;
            this.grid.MouseUp += OnMouseUp;
        }

        public void AddMenuBuilder(IGridContextMenuBuilder builder)
        {
            builders.Add(builder);
        }

        /// <summary>
        /// A separator between the items of the builders before and after it (null stands for it in the list).
        /// </summary>
        public void AddSeparator()
        {
            builders.Add(null);
        }

        /// <summary>
        /// Returns the action that stops the helper from handling the grid's mouse.
        /// </summary>
        public Action GetDeregisterAction()
        {
            return () => grid.MouseUp -= OnMouseUp;
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            ContextMenu menu = BuildMenu(GetContext(e.Location));
            if (menu.MenuItems.Count > 0)
            {
                showMenu(menu, grid, e.Location);
            }
        }

        private GridContext GetContext(Point point)
        {
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(point);
            if (element == null)
            {
                return new GridContext(grid, null, null, null);
            }

            UltraGridCell cell = element.GetContext(typeof(UltraGridCell), true) as UltraGridCell;
            UltraGridRow row = cell != null ? cell.Row : element.GetContext(typeof(UltraGridRow), true) as UltraGridRow;
            UltraGridColumn column = cell != null ? cell.Column : element.GetContext(typeof(UltraGridColumn), true) as UltraGridColumn;
            if (column == null && element.Context is Infragistics.Win.UltraWinGrid.ColumnHeader header)
            {
                column = header.Column;
            }

            return new GridContext(grid, row, cell, column);
        }

        private ContextMenu BuildMenu(GridContext context)
        {
            ContextMenu result = new ContextMenu();
            bool separatorPending = false;
            foreach (IGridContextMenuBuilder builder in builders)
            {
                if (builder == null)
                {
                    separatorPending = result.MenuItems.Count > 0;
                    continue;
                }

                ContextMenu part = builder.BuildGridContextMenu(context);
                if (part == null || part.MenuItems.Count == 0)
                {
                    continue;
                }

                if (separatorPending)
                {
                    result.MenuItems.Add("-");
                    separatorPending = false;
                }

                while (part.MenuItems.Count > 0)
                {
                    MenuItem item = part.MenuItems[0];
                    part.MenuItems.RemoveAt(0);
                    result.MenuItems.Add(item);
                }
            }

            return result;
        }
    }
}
