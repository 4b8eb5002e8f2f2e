/*
 * Gives a form the shared dialog frame. It adds a bottom strip with OK and Cancel buttons whose
 * dialog results close the form, and binds Enter and Escape to those buttons. It also sets a fixed
 * border, centres the form on its parent, and removes the minimize box, maximize box and taskbar
 * entry.
 */
using System.Windows.Forms;

namespace Ixdalin.Vms.Config
{
    /// <summary>The OK/Cancel buttons and fixed frame the recording settings page's small dialogs share.</summary>
    internal static class DialogLayout
    {
        internal static void AddButtons(Form form)
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // With right-to-left flow the first control added sits at the far right, so Cancel
            // ends up to the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = form.MaximizeBox = false;
            form.ShowInTaskbar = false;
        }
    }
}
