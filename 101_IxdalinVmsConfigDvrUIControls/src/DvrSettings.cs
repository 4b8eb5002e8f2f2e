/*
 * Modal form that collects a DVR's connection details. Callers read them through the read-only
 * properties after ShowDialog returns OK. Cancel and Escape close the form through the Cancel
 * button's own DialogResult. The OK button has none, so the form closes with OK only after
 * OnOkClick has checked the address with the DvrValidator passed in.
 */
using System;
using System.Windows.Forms;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Asks for the network address, port, user and password of a DVR and whether it is reached by HTTPS; OK closes it
    /// only with an address of a valid form.
    /// </summary>
    public class DvrSettings : Form
    {
        private readonly DvrValidator validator;
        private readonly TextBox tbNetworkAddress = new TextBox { Name = "tbNetworkAddress" };
        /// <summary>
        /// The range is the full TCP port range. The start value 80 matches the unchecked HTTPS
        /// box. Because setting Value outside the range throws, the HTTPS toggle writes only 80 or
        /// 443.
        /// </summary>
        private readonly NumericUpDown udPort = new NumericUpDown { Name = "udPort", Minimum = 1, Maximum = 65535, Value = 80 };
        private readonly TextBox tbUsername = new TextBox { Name = "tbUsername" };
        /// <summary>
        /// The typed text is masked on screen, but Password still returns it as typed.
        /// </summary>
        private readonly TextBox tbPassword = new TextBox { Name = "tbPassword", UseSystemPasswordChar = true };
        private readonly CheckBox cbUseHttps = new CheckBox { Name = "cbUseHttps", Text = Resources.IDS_USE_HTTPS };

        public DvrSettings(DvrValidator validator)
        {
            this.validator = validator;
            Text = Resources.IDS_DVR_SETTINGS;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.Controls.Add(new Label { Text = Resources.IDS_NETWORK_ADDRESS, AutoSize = true });
            layout.Controls.Add(tbNetworkAddress);
            layout.Controls.Add(new Label { Text = Resources.IDS_PORT, AutoSize = true });
            layout.Controls.Add(udPort);
            layout.Controls.Add(new Label { Text = Resources.IDS_USERNAME, AutoSize = true });
            layout.Controls.Add(tbUsername);
            layout.Controls.Add(new Label { Text = Resources.IDS_PASSWORD, AutoSize = true });
            layout.Controls.Add(tbPassword);
            layout.Controls.Add(cbUseHttps);
            var ok = new Button { Name = "buttonOk", Text = "OK" };
            // Only Cancel carries a DialogResult, so clicking it closes the modal form at once. OK
            // has to go through OnOkClick.
            var cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += OnOkClick;
            layout.Controls.Add(ok);
            layout.Controls.Add(cancel);
            Controls.Add(layout);
            // Enter presses OK and so goes through the same address check as a click. Escape
            // presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            // The port follows the protocol's default (80 for HTTP, 443 for HTTPS).
            cbUseHttps.CheckedChanged += (sender, e) => udPort.Value = cbUseHttps.Checked ? 443 : 80;
        }

        public string NetworkAddress => tbNetworkAddress.Text;

        public int Port => (int)udPort.Value;

        public string Username => tbUsername.Text;

        public string Password => tbPassword.Text;

        public bool UseHttps => cbUseHttps.Checked;

        private void OnOkClick(object sender, EventArgs e)
        {
            // The validator sees the trimmed text. An invalid address leaves DialogResult at None,
            // so the form stays open with the address box focused for correction.
            if (!validator.IsNetworkAddressValid(NetworkAddress.Trim()))
            {
                MessageBox.ShowError(Resources.IDS_INVALID_NETWORKADDRESS);
                tbNetworkAddress.Focus();
                return;
            }

            // Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
