/*
 * Collects one network device for an unmonitored site in a modal dialog. The dialog closes with OK
 * only after the trimmed address passes two checks in order: a format check, then a check against
 * addresses already in use. After ShowDialog the caller reads the entered values through the
 * public properties. NetworkAddress returns the untrimmed text, not the trimmed text that was
 * checked.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Asks for a new network device of an unmonitored site: its type, a valid network address no other
    /// device uses, the user name and password and whether to connect over HTTPS.
    /// </summary>
    internal class AddUnmonitoredNetworkDeviceForm : Form
    {
        /// <summary>
        /// Used only for the check, in OnOk, that the address is not already in use.
        /// </summary>
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly ComboBox deviceTypeComboBox = new ComboBox { Name = "deviceTypeComboBox", Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox networkAddressTextBox = new TextBox { Name = "networkAddressTextBox", Width = 300 };
        private readonly TextBox userNameTextBox = new TextBox { Name = "userNameTextBox", Width = 300 };
        private readonly TextBox passwordTextBox = new TextBox { Name = "passwordTextBox", Width = 300, UseSystemPasswordChar = true };
        private readonly CheckBox useHttpsCheckBox = new CheckBox { Name = "useHttpsCheckBox", Text = "HTTPS", Checked = true };
        private readonly Button okButton = new Button { Name = "okButton", Text = "OK" };

        public AddUnmonitoredNetworkDeviceForm(INetworkAddressValidator networkAddressValidator)
        {
            this.networkAddressValidator = networkAddressValidator;
            Text = Resources.MenuEntryAddUnmonitoredNetworkDevice;
            deviceTypeComboBox.Items.AddRange(UnmonitoredDeviceTypeItemsDefinitions.GetDefinitionsObjects());
            // Needs at least one definition: with an empty list this assignment throws
            // ArgumentOutOfRangeException. With items present, DeviceType can rely on a selected
            // item from the start.
            deviceTypeComboBox.SelectedIndex = 0;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            // Cancel closes the dialog through its own DialogResult. OK has no DialogResult, so
            // the dialog closes with OK only when OnOk sets one.
            panel.Controls.AddRange(new Control[] { deviceTypeComboBox, networkAddressTextBox, userNameTextBox, passwordTextBox, useHttpsCheckBox, okButton, new Button { Text = "Cancel", DialogResult = DialogResult.Cancel } });
            Controls.Add(panel);
            okButton.Click += OnOk;
        }

        /// <summary>
        /// The cast holds because the combo is filled only with definition objects, and a
        /// DropDownList does not let the user type a free value.
        /// </summary>
        public UnmonitoredNetworkDeviceTypeEnum DeviceType => ((UnmonitoredDeviceTypeItem)deviceTypeComboBox.SelectedItem).DeviceType;

        public string NetworkAddress => networkAddressTextBox.Text;

        public string UserName => userNameTextBox.Text;

        public string Password => passwordTextBox.Text;

        public bool UseHttps => useHttpsCheckBox.Checked;

        private void OnOk(object sender, EventArgs e)
        {
            var networkAddress = NetworkAddress.Trim();
            if (!UnmonitoredNetworkDeviceValidator.IsNetworkAddressValid(networkAddress))
            {
                MessageBox.Show(this, Resources.ErrorMessageNetworkAddressIsInvalid);
                return;
            }
            // Runs only after the format check has passed. If another device already uses the
            // address, a message is shown and the dialog stays open.
            if (new UnmonitoredNetworkDeviceValidator(networkAddressValidator, null).NetworkAddressAlreadyExists(networkAddress))
            {
                MessageBox.Show(this, Resources.ErrorMessageNetworkAddressExistsAlready);
                return;
            }
            // Setting DialogResult on a modal form closes it, and ShowDialog then returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
