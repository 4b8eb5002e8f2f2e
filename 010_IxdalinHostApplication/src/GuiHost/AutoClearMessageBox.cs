using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A message box with an OK button that closes itself when the operator does not answer it in time, so that a
    /// message from a background operation does not stay on an unattended workstation.
    /// </summary>
    public static class AutoClearMessageBox
    {
        /// <summary>
        /// How long a message stays when nobody closes it.
        /// </summary>
        public static TimeSpan ClearAfter { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Shows the text with an OK button on the GUI thread and waits until it is closed or cleared.
        /// </summary>
        public static void ShowOkOnly(string text)
        {
            if (GuiHost.InvokeRequired)
            {
                GuiHost.Invoke(() => ShowOkOnly(text));
                return;
            }

            using (var form = new Form
            {
                Text = GuiHost.Application != null ? GuiHost.Application.Name : string.Empty,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(12)
            })
            using (var timer = new Timer { Interval = (int)ClearAfter.TotalMilliseconds })
            {
                var label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0), Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(label);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                timer.Tick += (sender, args) => form.Close();
                timer.Start();
                form.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
