/*
 * Two small Windows Forms views for the device dialog: a two-column list without headers that
 * shows name and value pairs, filled once when it is built, and a modal wait form whose centred
 * label text the caller sets while capabilities are being fetched.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.View
{
    /// <summary>The device's properties (name and value) in the add/edit device dialog.</summary>
    public class DevicePropertiesGrid : ListView
    {
        public DevicePropertiesGrid(IEnumerable<KeyValuePair<string, string>> properties)
        {
            View = System.Windows.Forms.View.Details;
            HeaderStyle = ColumnHeaderStyle.None;
            // Both headers are empty, and the columns have fixed widths of 150 and 200 pixels;
            // each pair becomes one row, with the key in the first column and the value in the
            // second.
            Columns.Add(string.Empty, 150);
            Columns.Add(string.Empty, 200);
            foreach (var property in properties)
            {
                Items.Add(new ListViewItem(new[] { property.Key, property.Value }));
            }
        }
    }

    /// <summary>Shown while the dialog waits for the device's capabilities.</summary>
    public class WaitDeviceCapabilities : Form
    {
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public WaitDeviceCapabilities()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The form has no control box, so the user cannot close it; the code that shows it
            // must also close it.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(messageLabel);
        }

        public string MessageText
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }
    }
}
