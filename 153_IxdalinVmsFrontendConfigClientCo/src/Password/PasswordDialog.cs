/*
 * Modal dialog that edits the user name and password of a NetworkCredential in place. The fields
 * start from the credential's current values and are written back only when the dialog closes with
 * OK, so Cancel, Esc or closing the window leaves the credential unchanged.
 */
using System.Net;
using System.Windows.Forms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Password
{
    /// <summary>Edits a device's user name and password; the credentials given take them when closed with OK.</summary>
    public class PasswordDialog : Form
    {
        private readonly NetworkCredential credentials;
        private readonly TextBox userNameTextBox = new TextBox { Left = 110, Top = 12, Width = 180 };
        private readonly TextBox passwordTextBox = new TextBox { Left = 110, Top = 40, Width = 180, UseSystemPasswordChar = true };

        public PasswordDialog(NetworkCredential credentials)
        {
            // Keeps the caller's credential object itself, so the caller sees the new values
            // through its own reference after an OK.
            this.credentials = credentials;
            Text = Resource.PasswordDialogTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(305, 105);
            userNameTextBox.Text = credentials.UserName;
            passwordTextBox.Text = credentials.Password;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 134, Top = 72 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 215, Top = 72 };
            Controls.AddRange(new Control[]
            {
                new Label { Text = Resource.UserNameLabel, Left = 12, Top = 15, Width = 95 }, userNameTextBox,
                new Label { Text = Resource.PasswordLabel, Left = 12, Top = 43, Width = 95 }, passwordTextBox, ok, cancel
            });
            // Enter triggers OK and Esc triggers Cancel; the DialogResult of each button closes
            // the modal dialog and sets its result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Checked in OnClosed, once the result is final; any result other than OK, including
            // closing from the title bar, discards what was typed.
            if (DialogResult == DialogResult.OK)
            {
                credentials.UserName = userNameTextBox.Text;
                credentials.Password = passwordTextBox.Text;
            }

            base.OnClosed(e);
        }
    }
}
