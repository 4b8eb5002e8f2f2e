using System.Drawing;
using System.Windows.Forms;
using GuiMessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// Asks for a password of the named account and its confirmation (written from its callers: the user access page
    /// gives a user its password with it, the server access page a server's user group its key). OK with two different
    /// entries shows the page's message and keeps the dialog open.
    /// </summary>
    internal class SelectPasswordDialog : Form
    {
        private readonly TextBox passwordTextBox = new TextBox { Name = "passwordTextBox", UseSystemPasswordChar = true, Location = new Point(150, 12), Width = 180 };
        private readonly TextBox confirmPasswordTextBox = new TextBox { Name = "confirmPasswordTextBox", UseSystemPasswordChar = true, Location = new Point(150, 42), Width = 180 };

        internal SelectPasswordDialog(string name)
        {
            Text = name;
            Name = "SelectPasswordDialog";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(345, 110);
            var ok = new Button { Name = "okButton", Text = "OK", Location = new Point(174, 76) };
            var cancel = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(256, 76) };
            ok.Click += delegate
            {
                if (Password != confirmPasswordTextBox.Text)
                {
                    GuiMessageBox.ShowError(Resources.Resources.MESSAGE_KEY_NOT_MATCHING);
                    return;
                }

                DialogResult = DialogResult.OK;
            };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Password:", Location = new Point(12, 15), AutoSize = true }, passwordTextBox,
                new Label { Text = "Confirm password:", Location = new Point(12, 45), AutoSize = true }, confirmPasswordTextBox, ok, cancel,
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        internal string Password
        {
            get { return passwordTextBox.Text; }
        }
    }
}
