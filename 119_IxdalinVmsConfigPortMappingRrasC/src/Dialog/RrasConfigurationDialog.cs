/*
 * Shows the controls for an RRAS run and forwards user input to the view model, which does the
 * work. Each control writes its value straight into the model. Every PropertyChanged from the
 * model, raised on this form's thread through SyncInvoker, refreshes which controls are enabled
 * and updates the progress and message. Closing is held back while a run is configuring or
 * aborting, and the form detaches from the model once closed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Dialog
{
    /// <summary>
    /// The RRAS configuration dialog: the user picks the machine (and credentials for a remote one),
    /// connects, picks the adapter and starts; the model reports state, progress and message.
    /// </summary>
    internal class RrasConfigurationDialog : Form
    {
        private readonly IRrasConfigurationViewModel model;
        private readonly ComboBox address = new ComboBox { Dock = DockStyle.Top };
        private readonly TextBox userName = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly Button connect = new Button { Dock = DockStyle.Top, Text = "Connect" };
        private readonly ComboBox adapter = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label message = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40 };
        private readonly Button start = new Button { Dock = DockStyle.Bottom, Text = "Start" };
        private readonly Button cancel = new Button { Dock = DockStyle.Bottom, Text = "Cancel" };

        public RrasConfigurationDialog(IRrasConfigurationViewModel model)
        {
            this.model = model;
            Text = "RRAS Configuration";
            Width = 400;
            Height = 320;
            // Docked controls are laid out from the last added to the first, so this array runs in
            // reverse: address ends up topmost and cancel at the very bottom, with start just
            // above it.
            Controls.AddRange(new Control[] { message, progress, adapter, connect, password, userName, address, start, cancel });
            address.DataSource = model.NetworkAddressSuggestions;
            adapter.DataSource = model.AdapterList;
            userName.Text = model.UserName;
            userName.TextChanged += (s, e) => model.UserName = userName.Text;
            password.TextChanged += (s, e) => model.Password = password.Text;
            adapter.SelectedIndexChanged += (s, e) => model.Adapter = adapter.SelectedItem as MachineAccess.NetworkInterfaceInfo;
            connect.Click += (s, e) => model.Connect();
            start.Click += (s, e) => model.Start();
            cancel.Click += OnCancel;
            // With the form as invoker, events the model raises from its worker threads arrive on
            // the UI thread.
            model.SyncInvoker = this;
            model.PropertyChanged += OnModelChanged;
        }

        /// <summary>Closes the dialog when the run has finished and AutoCloseOnFinish is set.</summary>
        public bool AutoCloseOnFinish { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Setting the address connects at once to the local machine.
            model.NetworkAddress = address.Text;
            // The handler is attached only after the first assignment, so text changes during
            // construction, such as from binding the suggestion list, never reach the model.
            address.TextChanged += (s, a) => model.NetworkAddress = address.Text;
            UpdateControls();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // While configuring, Cancel only asks the model to stop; the dialog stays open.
            if (model.State == RrasConfigurationState.Configuring)
            {
                model.Cancel();
            }
            else
            {
                Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A running configuration is stopped first; the dialog stays until it has stopped.
            if (model.State == RrasConfigurationState.Configuring || model.State == RrasConfigurationState.Aborting)
            {
                model.Cancel();
                // Cancelling the close keeps the form open; it has to be closed again once the
                // state has left Configuring and Aborting.
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaching here keeps later model events from reaching the closed form.
            model.PropertyChanged -= OnModelChanged;
            model.SyncInvoker = null;
            base.OnFormClosed(e);
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Adapter")
            {
                adapter.SelectedItem = model.Adapter;
            }
            UpdateControls();
            // Only a change of State into Finished closes the form; other property changes while
            // finished do not.
            if (e.PropertyName == "State" && model.State == RrasConfigurationState.Finished && AutoCloseOnFinish)
            {
                Close();
            }
        }

        private void UpdateControls()
        {
            RrasConfigurationState state = model.State;
            bool idle = state == RrasConfigurationState.Init || state == RrasConfigurationState.Connected;
            address.Enabled = idle;
            // Credentials and the connect button are usable only while idle and only when the
            // model asks for authentication.
            userName.Enabled = password.Enabled = idle && model.IsAuthenticationRequired;
            connect.Enabled = idle && model.IsAuthenticationRequired;
            adapter.Enabled = state == RrasConfigurationState.Connected;
            start.Enabled = state == RrasConfigurationState.Connected && model.Adapter != null;
            // ProgressBar.Value throws outside its default 0 to 100 range, so the model's value is
            // clamped: 130 becomes 100 and -5 becomes 0.
            progress.Value = Math.Max(0, Math.Min(100, model.Progress));
            message.Text = model.Message;
        }
    }
}
