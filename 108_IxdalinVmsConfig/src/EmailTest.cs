using System;
using System.Net.Mail;
using System.Windows.Forms;
using Ixdalin.Vms.Config.Resource;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Gap fill: the SMTP editor's test dialog: sends a test e-mail through the editor's mail client
    /// (<see cref="SmtpClient"/>, made from the entered settings) from and to the addresses entered.
    /// </summary>
    public class EmailTest : Form
    {
        private readonly TextBox sender = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox recipient = new TextBox { Dock = DockStyle.Top };

        public EmailTest()
        {
            Text = "E-Mail Test";
            var send = new Button { Text = "Send", Dock = DockStyle.Bottom };
            send.Click += OnSend;
            Controls.AddRange(new Control[] { recipient, sender, send });
        }

        public SmtpClient SmtpClient { get; set; }

        private void OnSend(object s, EventArgs e)
        {
            try
            {
                SmtpClient.Send(sender.Text, recipient.Text, Text, Text);
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowInformation(Resources.IDS_SMTP_TEST_SENT);
            }
            catch (Exception ex)
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(ex.Message);
            }
        }
    }
}
