/*
 * Each BuildGridContextMenu call reads the band-0 columns, the column sets and the permanently
 * hidden keys afresh, so the checks match visibility at the moment the menu opens. Clicking an
 * item sets Hidden on the columns directly. Column looks keys up in band 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Controls.Toolkit.UltraGridTools
{
    /// <summary>
    /// Shows and hides a grid's columns from its context menu: one item per column (its caption, checked while shown)
    /// and one per named column set. A permanently hidden column is offered nowhere.
    /// </summary>
    public class UltraGridColumnChooserHelper : IGridContextMenuBuilder
    {
        private readonly UltraGrid grid;
        private readonly HashSet<string> permanentlyHidden = new HashSet<string>();
        private readonly List<KeyValuePair<string, string[]>> columnSets = new List<KeyValuePair<string, string[]>>();

        public UltraGridColumnChooserHelper(UltraGrid grid)
        {
            this.grid = grid;
        }

        public void SetPermanentlyHidden(string columnKey, bool hidden)
        {
            // Marking a column hides it. Unmarking keeps its current Hidden state rather than
            // showing it.
            Column(columnKey).Hidden = hidden || Column(columnKey).Hidden;
            if (hidden)
            {
                permanentlyHidden.Add(columnKey);
            }
            else
            {
                permanentlyHidden.Remove(columnKey);
            }
        }

        public void AddColumnSetDefinition(string name, params string[] columnKeys)
        {
            columnSets.Add(new KeyValuePair<string, string[]>(name, columnKeys));
        }

        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            var menu = new ContextMenu();
            foreach (var set in columnSets)
            {
                // Permanently hidden keys are dropped from the set, so a set item can never show
                // those columns again.
                string[] keys = set.Value.Where(k => !permanentlyHidden.Contains(k)).ToArray();
                // A set is checked only when it still has keys and all of them are shown. This
                // value is captured when the menu is built.
                bool shown = keys.Length > 0 && keys.All(k => !Column(k).Hidden);
                // Clicking a set hides all of its columns if all were shown, and otherwise shows
                // all of them.
                menu.MenuItems.Add(new MenuItem(set.Key, (s, e) => { foreach (string k in keys) Column(k).Hidden = shown; }) { Checked = shown });
            }

            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                if (!permanentlyHidden.Contains(column.Key))
                {
                    UltraGridColumn c = column;
                    // A column without a caption is listed by its key.
                    menu.MenuItems.Add(new MenuItem(c.Header.Caption ?? c.Key, (s, e) => c.Hidden = !c.Hidden) { Checked = !c.Hidden });
                }
            }

            return menu;
        }

        private UltraGridColumn Column(string key) => grid.DisplayLayout.Bands[0].Columns[key];
    }
}
