/*
 * A modal dialog asking for a network address, plus a variant that rejects local host addresses.
 * Each text change enables OK for non-empty text and turns commas into dots. While loaded, the
 * form is an application-wide message filter that closes it on Escape or Return.
 */
using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;

namespace Ixdalin.HostApplication.Gui
{
    public class ExcludeNetworkAddressForm : NetworkAddressForm
    {
        protected override void OnNetworkAddressTextChanged(object sender, EventArgs e)
        {
            base.OnNetworkAddressTextChanged(sender, e);
            // This runs after the base has enabled OK, so a local host address overrides that. The
            // error box appears on every change that leaves such an address in the box.
            if (Network.IsLocalHostAddress(networkAddress.Text))
            {
                okBtn.Enabled = false;
                GuiHost.MessageBox.ShowError(Resources.LocalHostNotAllowed);
            }
        }
    }

    public class NetworkAddressForm : Form, IMessageFilter
    {
        #region Fields

        private Panel panel1;
        private Panel panel2;
        private GroupBox groupBox;
        private Label helpText;
        protected TextBox networkAddress;
        protected Button okBtn;
        private Button cancelBtn;

        #endregion

        #region Constructors

        public NetworkAddressForm()
            : this(false)
        {
        }

        public NetworkAddressForm(bool forceToLocalMachineName)
        {
            InitializeComponent();
            InitForm();
            // The handler is virtual, so a derived override runs. Subscribing before the machine
            // name is assigned lets that name pass through the handler, which enables OK.
            networkAddress.TextChanged += OnNetworkAddressTextChanged;
            if (forceToLocalMachineName)
            {
                networkAddress.Enabled = false;
                networkAddress.Text = Environment.MachineName;
            }
        }

        #endregion

        #region Properties

        public string NetworkAddress
        {
            get
            {
                return networkAddress.Text.Trim();
            }
            set
            {
                networkAddress.Text = value;
            }
        }

        public string FormTitle
        {
            get { return Text; }
            set { Text = value; }
        }

        public string HelpText
        {
            get { return helpText.Text; }
            set { helpText.Text = value; }
        }

        public string GroupBoxText
        {
            get { return groupBox.Text; }
            set { groupBox.Text = value; }
        }

        #endregion

        #region UI Methods

        private void InitForm()
        {
            FormTitle = Resources.FormTitle;
            GroupBoxText = Resources.GroupBoxText;
            HelpText = Resources.HelpText;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkAddressForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.networkAddress = new System.Windows.Forms.TextBox();
            this.helpText = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelBtn);
            this.panel1.Controls.Add(this.okBtn);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okBtn, "okBtn");
            this.okBtn.Name = "okBtn";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.networkAddress);
            this.groupBox.Controls.Add(this.helpText);
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // networkAddress
            // 
            this.networkAddress.AcceptsReturn = true;
            resources.ApplyResources(this.networkAddress, "networkAddress");
            this.networkAddress.Name = "networkAddress";
            // 
            // helpText
            // 
            resources.ApplyResources(this.helpText, "helpText");
            this.helpText.Name = "helpText";
            // 
            // NetworkAddressForm
            // 
            this.AcceptButton = this.okBtn;
            this.CancelButton = this.cancelBtn;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkAddressForm";
            this.Activated += new System.EventHandler(this.NetworkAddressForm_Activated);
            this.Load += new System.EventHandler(this.NetworkAddressForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Event handler

        protected virtual void OnNetworkAddressTextChanged(object sender, EventArgs e)
        {
            // Length counts untrimmed text, so a lone space enables OK, although NetworkAddress
            // then returns an empty string.
            okBtn.Enabled = (networkAddress.Text.Length > 0);
            var selStart = networkAddress.SelectionStart;
            networkAddress.Text = networkAddress.Text.Replace(',', '.');
            // Assigning Text moves the caret. Restoring the saved index keeps it in place, and the
            // index stays valid because the replacement keeps the length.
            if (selStart > 0)
            {
                networkAddress.SelectionStart = selStart;
            }
        }

        #endregion

        #region IMessageFilter Members

        public bool PreFilterMessage(ref Message m)
        {
            // Only the low 16 bits of WParam are kept as the key code. Going through long converts
            // the pointer-sized value before it is cut down to int.
            var keyVal = (Keys)((int)(long)m.WParam & 0xFFFF);
            // Only message 0x100 is acted on, and only while OK is enabled. Every branch returns
            // false, so the key message still reaches its target.
            if (m.Msg != 0x100 || !this.okBtn.Enabled)
            {
                return false;
            }

            // Escape
            if (keyVal == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return false;
            }
            if (keyVal == Keys.Return)
            {
                DialogResult = DialogResult.OK;
                Close();
                return false;
            }
            return false;
        }

        #endregion

        #region Event handler

        private void NetworkAddressForm_Load(object sender, EventArgs e)
        {
            // Added on Load and removed on FormClosed, so the filter sees the application's
            // messages only while this form is open.
            Application.AddMessageFilter(this);
            FormClosed += (s, args) => Application.RemoveMessageFilter(this);
        }

        private void NetworkAddressForm_Activated(object sender, EventArgs e)
        {
            networkAddress.Focus();
        }

        #endregion
    }
}
