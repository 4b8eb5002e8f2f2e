/*
 * Modal dialog that gathers the connection data for a new intrusion panel. The caller reads
 * NetworkAddress, NetworkPort and Passcode once ShowDialog returns OK. The injected
 * INetworkAddressValidator does two jobs: its IsValid check enables or disables OK on every
 * keystroke, and its Exist check in OnOk turns away a duplicate address. Only OnOk sets the OK
 * result, so an accepted dialog has passed both checks.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Asks for a new panel's network address, port and passcode. OK is enabled for a valid address; an address a
    /// configured device already has is refused with a message and the dialog stays open.
    /// </summary>
    internal class AddIntrusionPanelDialog : Form
    {
        /// <summary>The port the panels' automation interface listens on unless set otherwise.</summary>
        private const int DefaultPort = 7700;

        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly TextBox networkAddressTextBox = new TextBox { Name = "networkAddressTextBox", Left = 110, Top = 12, Width = 200 };
        private readonly NumericUpDown networkPortUpDown = new NumericUpDown { Name = "networkPortUpDown", Left = 110, Top = 40, Width = 80, Minimum = 1, Maximum = 65535, Value = DefaultPort };
        private readonly TextBox passcodeTextBox = new TextBox { Name = "passcodeTextBox", Left = 110, Top = 68, Width = 200, UseSystemPasswordChar = true };
        /// <summary>
        /// Starts disabled because the address box starts empty. Only the TextChanged handler
        /// enables it.
        /// </summary>
        private readonly Button okButton = new Button { Name = "okButton", Text = "OK", Left = 154, Top = 100, Enabled = false };
        private readonly Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 235, Top = 100, DialogResult = DialogResult.Cancel };

        public AddIntrusionPanelDialog(INetworkAddressValidator networkAddressValidator)
        {
            this.networkAddressValidator = networkAddressValidator;
            Controls.Add(new Label { Text = "Network address:", Left = 12, Top = 15, AutoSize = true });
            Controls.Add(new Label { Text = "Port:", Left = 12, Top = 43, AutoSize = true });
            Controls.Add(new Label { Text = "Passcode:", Left = 12, Top = 71, AutoSize = true });
            Controls.AddRange(new Control[] { networkAddressTextBox, networkPortUpDown, passcodeTextBox, okButton, cancelButton });
            Text = Resource.IntrusionPanelDescription;
            ClientSize = new System.Drawing.Size(322, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Runs again on every change of the text, using the trimmed address, so OK is enabled
            // exactly while the current address passes IsValid.
            networkAddressTextBox.TextChanged += (sender, e) => okButton.Enabled = networkAddressValidator.IsValid(NetworkAddress);
            okButton.Click += OnOk;
        }

        /// <summary>
        /// Trimmed, so spaces typed around the address never reach the validator or the caller.
        /// </summary>
        public string NetworkAddress => networkAddressTextBox.Text.Trim();

        public int NetworkPort => (int)networkPortUpDown.Value;

        public string Passcode => passcodeTextBox.Text;

        private void OnOk(object sender, EventArgs e)
        {
            // Checked against all device types, not only panels, so an address that any configured
            // device already uses is refused.
            if (networkAddressValidator.Exist(NetworkAddress, AddressTypes.AllDevices))
            {
                // The message box is owned by the dialog and uses its caption as title. The return
                // skips setting DialogResult, so the dialog stays open for a different address.
                MessageBox.Show(this, string.Format(Resource.DoubleIntrusionPanelIp, NetworkAddress), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
