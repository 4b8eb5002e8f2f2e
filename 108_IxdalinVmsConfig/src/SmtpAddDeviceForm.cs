using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.Resource;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Gap fill: the Add E-Mail/SMTP Server dialog: asks the new server's name; OK closes it only for a name
    /// that no e-mail server has yet.
    /// </summary>
    public class SmtpAddDeviceForm : Form
    {
        private readonly TextBox name = new TextBox { Dock = DockStyle.Top };

        public SmtpAddDeviceForm()
        {
            Text = Resources.IDS_ADD_SMTPDEVICE_MENU;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            ok.Click += OnOkClicked;
            Controls.AddRange(new Control[] { name, cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string EnteredDisplayName => name.Text;

        private void OnOkClicked(object sender, EventArgs e)
        {
            if (name.Text.Trim().Length == 0)
            {
                name.Focus();
                return;
            }
            if (SmtpCheck.SmtpDeviceAlreadyInDB(name.Text))
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowExclamation(Resources.IDS_SMTP_NAME_EXISTS);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
