using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// The window menu (restore, minimize, maximize, close) of the form that holds a control, for forms that draw
    /// their own caption bar and so have no window menu of the system.
    /// </summary>
    public class SystemMenuProvider
    {
        private readonly Control container;

        public SystemMenuProvider(Control container)
        {
            this.container = container;
        }

        /// <summary>
        /// Shows the menu at the top left corner of the form's client area; items that do not apply to the form's
        /// current state are disabled.
        /// </summary>
        public void Show()
        {
            Form form = container as Form ?? container.FindForm();
            if (form == null)
            {
                return;
            }

            ContextMenuStrip menu = new ContextMenuStrip();
            bool normal = form.WindowState == FormWindowState.Normal;
            // A restyled form that cannot be sized is not maximized either (its WndProc drops that command).
            UltraIxdalinForm restyled = form as UltraIxdalinForm;
            bool sizable = restyled == null ? form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow : restyled.CanSize;
            Add(menu, "Restore", !normal, () => form.WindowState = FormWindowState.Normal);
            Add(menu, "Minimize", form.MinimizeBox && form.WindowState != FormWindowState.Minimized, () => form.WindowState = FormWindowState.Minimized);
            Add(menu, "Maximize", sizable && form.MaximizeBox && form.WindowState != FormWindowState.Maximized, () => form.WindowState = FormWindowState.Maximized);
            menu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem close = Add(menu, "Close", true, form.Close);
            close.ShortcutKeys = Keys.Alt | Keys.F4;
            close.Font = new Font(close.Font, FontStyle.Bold);
            menu.Closed += (sender, e) => menu.BeginInvoke((Action)menu.Dispose);
            menu.Show(form, Point.Empty);
        }

        private static ToolStripMenuItem Add(ContextMenuStrip menu, string text, bool enabled, Action action)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Enabled = enabled };
            item.Click += (sender, e) => action();
            menu.Items.Add(item);
            return item;
        }
    }
}
