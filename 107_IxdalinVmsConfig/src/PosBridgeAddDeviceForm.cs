/*
 * Shows a modal dialog that collects a name, a network address and two port numbers for a new POS
 * bridge. Clicking OK runs the validation, and the dialog closes with DialogResult.OK only if
 * every check passes. Callers then read the entered values through the read-only properties.
 */
using System;
using System.Windows.Forms;
using GuiHost = Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Winform side code behind for adding POSBridge devices
    /// </summary>
    public partial class PosBridgeAddDeviceForm : Form
    {
        #region Properties

        public string BridgeName { get { return name.Text; } }

        public string NetworkAddress { get { return networkAddress.Text; } }

        /// <summary>
        /// Parses the control's displayed text; validation only guarantees that this text is not
        /// empty.
        /// </summary>
        public int Port1 { get { return Int32.Parse(port1.Text); } }

        public int Port2 { get { return Int32.Parse(port2.Text); } }

        #endregion

        #region constructor / destructor 


        public PosBridgeAddDeviceForm()
        {
            InitializeComponent();
            Text = Resources.IDS_ADD_POSBRIDGE_MENU;
            // Setting focus here happens before the form is shown, so the Activated handler sets
            // it again.
            name.Focus();
        }

        #endregion

        #region dispose handlers
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container can be null when the designer created no components.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region private methods
      
        //<summary>
        //Validates the values entered by the user
        //</summary>
        private bool AddingPosBridgeOkay()
        {
            // The checks run in order and stop at the first failure, so each click shows at most
            // one message. A name made only of whitespace counts as empty.
            if (name.Text.Trim().Length == 0)
            {
                GuiHost.MessageBox.ShowError(Resources.IDS_ADDFORM_ERROR_NOTSPECIFIED_NAME);
                name.Focus();
                return false;
            }
            if (!ClassAbcIPAddress.IsValid(networkAddress.Text))
            {                
                GuiHost.MessageBox.ShowError(Resources.IDS_ADDFORM_ERROR_NOTSPECIFIED_IP);
                networkAddress.Focus();
                return false;
            }
            if (port1.Text == string.Empty)
            {
                GuiHost.MessageBox.ShowError(Resources.IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT1);
                port1.Focus();
                return false;
            }
            if (port2.Text == string.Empty)
            {
                GuiHost.MessageBox.ShowError(Resources.IDS_ADDFORM_ERROR_NOTSPECIFIED_PORT2);
                port2.Focus();
                return false;
            }
            // The duplicate check matches the untrimmed name against the stored DisplayName. It
            // shows a plain message rather than an error and does not move focus.
            if (PosBridgeCounter.PosBridgeAlreadyInDB(name.Text))
            {
                GuiHost.MessageBox.Show(Resources.IDS_ALREADY_IN_SYSTEM_MESSAGEBOX);
                return false;
            }
            return true;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // When validation fails, the dialog stays open and ShowDialog does not return.
            if (AddingPosBridgeOkay())
            {
                // DialogResult is set before Close so that ShowDialog returns OK to the caller.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void OnPosBridgeAddDeviceFormActivated(object sender, EventArgs e)
        {
            // Activated fires each time the form becomes active, so focus returns to the name
            // field every time.
            name.Focus();
        }

        #endregion
    }
}
