/*
 * Builds the WinForms views for the select and authenticate pages. Each view makes a ListView,
 * fills it from its view model, and rebuilds it completely on every DevicesChanged. The select
 * view turns checkbox changes into Select calls, with a flag so its own refills are not echoed
 * back. The authenticate view passes the selected rows and the typed credentials to Authenticate.
 * IFilterableView is the contract for a page that the wizard's filter box drives.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.SelectDevices;
using Ixdalin.Vms.Filter;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Views
{
    /// <summary>A page the wizard's filter box filters.</summary>
    internal interface IFilterableView
    {
        string FilterDescription { get; }

        void OnFilterChanged(object sender, FilterChangedEventArgs e);
    }

    /// <summary>The select page: one checked row per scanned device (name, address, type).</summary>
    internal class SelectDevicesView : UserControl
    {
        private readonly SelectDevicesViewModel model;
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, Name = "devices" };
        /// <summary>
        /// True while Fill rebuilds the rows, so check events raised by the rebuild are not taken
        /// as the user's choices.
        /// </summary>
        private bool filling;

        public SelectDevicesView(SelectDevicesViewModel model)
        {
            this.model = model;
            list.Columns.Add("Name", 200);
            list.Columns.Add("Network address", 150);
            list.Columns.Add("Type", 150);
            list.ItemChecked += OnItemChecked;
            Controls.Add(list);
            // Any change in the scanned devices, or an UnselectAllExcept call, rebuilds every row.
            model.DevicesChanged += (s, e) => Fill();
            Fill();
        }

        private void Fill()
        {
            filling = true;
            // Clearing removes all rows, so the list's row selection is lost on each refill.
            list.Items.Clear();
            foreach (var device in model.Devices)
            {
                // The Tag carries the device, so a check event can be mapped back to it. Checked
                // comes from the model, so selection survives a refill.
                var item = new ListViewItem(new[] { device.DisplayName, device.NetworkAddress, device.DeviceType.Name }) { Tag = device, Checked = model.IsSelected(device) };
                list.Items.Add(item);
            }

            filling = false;
        }

        private void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!filling)
            {
                // The model updates AllowGoForward from the new selection.
                model.Select((IScannedDevice)e.Item.Tag, e.Item.Checked);
            }
        }
    }

    /// <summary>The authenticate page: one row per device with its state; a password given below is tried on the
    /// selected rows.</summary>
    internal class AuthenticateDevicesView : UserControl
    {
        private readonly AuthenticateDevicesViewModel model;
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "devices" };
        private readonly TextBox userName = new TextBox { Name = "userName", Width = 120 };
        private readonly TextBox password = new TextBox { Name = "password", UseSystemPasswordChar = true, Width = 120 };

        public AuthenticateDevicesView(AuthenticateDevicesViewModel model)
        {
            this.model = model;
            list.Columns.Add("Network address", 200);
            list.Columns.Add("State", 150);
            var authenticate = new Button { Text = "Authenticate", Name = "authenticate", AutoSize = true };
            // Rows and text boxes are read when the button is clicked. No selected rows means
            // nothing is pinged.
            authenticate.Click += (s, e) => model.Authenticate(list.SelectedItems.Cast<ListViewItem>().Select(i => (AuthenticateDeviceViewModel)i.Tag).ToList(), userName.Text, password.Text);
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bottom.Controls.AddRange(new Control[] { new Label { Text = "User name", AutoSize = true }, userName, new Label { Text = "Password", AutoSize = true }, password, authenticate });
            Controls.Add(list);
            Controls.Add(bottom);
            // Each ping raises DevicesChanged twice, and every refill clears the rows the user had
            // selected.
            model.DevicesChanged += (s, e) => Fill();
            Fill();
        }

        private void Fill()
        {
            list.Items.Clear();
            foreach (var device in model.Devices)
            {
                // The state is shown as its enum name, for example "Pending" or "Unreachable".
                list.Items.Add(new ListViewItem(new[] { device.NetworkAddress, device.AuthenticationState.ToString() }) { Tag = device });
            }
        }
    }
}
