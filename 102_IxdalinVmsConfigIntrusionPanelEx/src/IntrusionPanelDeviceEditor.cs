/*
 * Device-tree editor for one intrusion panel. OnActivate loads the first selected panel into the
 * controls. Each control's change handler writes its value straight back into that data object
 * through Write, which then marks the configuration dirty via the shared DataChangedNotifier. The
 * loading flag, set by OnActivate and read by Write, keeps the values OnActivate fills in from
 * being written back or counted as edits. OnScan runs a scan in a modal progress form, then
 * refreshes the type label and asks for a tree update. Deactivate, Accept, Cancel and appearance
 * changes do nothing and report success.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Editor of an intrusion panel: its network address, port and passcode, written to the panel as they are
    /// edited (an address only while it is valid), each change reported to the notifier; "Scan" rescans the panel.
    /// </summary>
    public class IntrusionPanelDeviceEditor : UserControl, IDeviceEditor
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly DataChangedNotifier dataChangedNotifier;
        private readonly IntrusionPanelScanServiceFactory scanServiceFactory;
        private readonly ObjectBroker broker;
        private readonly TextBox networkAddressTextBox = new TextBox { Name = "networkAddressTextBox", Left = 130, Top = 12, Width = 200 };
        private readonly NumericUpDown networkPortUpDown = new NumericUpDown { Name = "networkPortUpDown", Left = 130, Top = 40, Width = 80, Minimum = 1, Maximum = 65535 };
        private readonly TextBox passcodeTextBox = new TextBox { Name = "passcodeTextBox", Left = 130, Top = 68, Width = 200, UseSystemPasswordChar = true };
        private readonly Label panelTypeLabel = new Label { Name = "panelTypeLabel", Left = 130, Top = 99, AutoSize = true };
        private readonly Button scanButton = new Button { Name = "scanButton", Text = "Scan", Left = 130, Top = 125 };
        /// <summary>
        /// The panel being edited. It stays null until OnActivate finds one, and Write does nothing
        /// while it is null.
        /// </summary>
        private IntrusionPanelDeviceDataObject panel;
        /// <summary>
        /// True only while OnActivate fills the controls, so the change events they raise are not
        /// taken as user edits.
        /// </summary>
        private bool loading;

        public IntrusionPanelDeviceEditor(INetworkAddressValidator networkAddressValidator, DataChangedNotifier dataChangedNotifier, IntrusionPanelScanServiceFactory scanServiceFactory, ObjectBroker broker)
        {
            this.networkAddressValidator = networkAddressValidator;
            this.dataChangedNotifier = dataChangedNotifier;
            this.scanServiceFactory = scanServiceFactory;
            this.broker = broker;
            Controls.Add(new Label { Text = "Network address:", Left = 12, Top = 15, AutoSize = true });
            Controls.Add(new Label { Text = "Port:", Left = 12, Top = 43, AutoSize = true });
            Controls.Add(new Label { Text = "Passcode:", Left = 12, Top = 71, AutoSize = true });
            Controls.Add(new Label { Text = "Panel type:", Left = 12, Top = 99, AutoSize = true });
            Controls.AddRange(new Control[] { networkAddressTextBox, networkPortUpDown, passcodeTextBox, panelTypeLabel, scanButton });
            networkAddressTextBox.TextChanged += (sender, e) => Write(() =>
            {
                // An address is written only while it passes IsValid. Typing an invalid one leaves
                // the panel's previous address in place, but Write still raises SetDirty
                // afterwards.
                if (networkAddressValidator.IsValid(networkAddressTextBox.Text))
                {
                    panel.NetworkAddress = networkAddressTextBox.Text;
                }
            });
            // The control keeps the value within 1 to 65535, so only ports in that range are
            // written.
            networkPortUpDown.ValueChanged += (sender, e) => Write(() => panel.NetworkPort = (int)networkPortUpDown.Value);
            passcodeTextBox.TextChanged += (sender, e) => Write(() => panel.UserPassword = passcodeTextBox.Text);
            scanButton.Click += OnScan;
        }

        public Control Editor => this;

        public Guid HelpId => new Guid("{6e2b4f1a-93d7-4c5e-8a0b-71f2d3c9e6b8}");

        public EditorActionResult OnActivate(IList objects)
        {
            // Only the first object of the selection is edited. A null or empty list, or a first
            // object of another type, fails activation and leaves panel null.
            panel = objects != null && objects.Count > 0 ? objects[0] as IntrusionPanelDeviceDataObject : null;
            if (panel == null)
            {
                return EditorActionResult.Failure;
            }
            loading = true;
            networkAddressTextBox.Text = panel.NetworkAddress;
            // Clamped into the control's 1 to 65535 range because setting Value outside it throws;
            // a stored port of 0, for example, shows as 1. Since loading is set, the clamped value
            // is not written back to the panel until the user changes the port.
            networkPortUpDown.Value = Math.Max(networkPortUpDown.Minimum, Math.Min(networkPortUpDown.Maximum, panel.NetworkPort));
            passcodeTextBox.Text = panel.UserPassword;
            panelTypeLabel.Text = panel.PanelTypeName;
            loading = false;
            return EditorActionResult.Success;
        }

        public EditorActionResult OnDeActivate()
        {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnAccept()
        {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel()
        {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Success;
        }

        private void Write(Action write)
        {
            // Skips both the writes caused by OnActivate filling the controls and any change made
            // before a panel is loaded.
            if (loading || panel == null)
            {
                return;
            }
            write();
            // Raised after the write, so listeners that react to the dirty notice already see the
            // new value.
            dataChangedNotifier.RaiseDataChanged(this, new DataChangedEventArgs(DataChangedAction.SetDirty));
        }

        private void OnScan(object sender, EventArgs e)
        {
            // ShowDialog blocks until the progress form closes. Disposing the client afterwards
            // only sets its cancel flag.
            using (var client = new IntrusionPanelScanClient(panel, scanServiceFactory, broker))
            {
                new IntrusionPanelProgressBarForm(client).ShowDialog(this);
            }
            // After a successful scan, the client has already merged the results into the panel by
            // the time ShowDialog returns, because Merge runs just before the ScanFinished handler
            // closes the form; so the new type name is read here. UpdateTree is raised whatever
            // the outcome, so the tree picks up areas, points, keypads, outputs and doors that
            // were added or removed.
            panelTypeLabel.Text = panel.PanelTypeName;
            dataChangedNotifier.RaiseDataChanged(this, new DataChangedEventArgs(DataChangedAction.UpdateTree));
        }
    }
}
