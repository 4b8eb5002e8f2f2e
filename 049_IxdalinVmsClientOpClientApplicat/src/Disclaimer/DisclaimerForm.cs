namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Disclaimer
{
    using System.Windows.Forms;

    /// <summary>
    /// The disclaimer the configuration may hold for playback (a document or image resource): shown once before
    /// the first playback of the session; the user accepts or declines it. Without a disclaimer nothing is asked.
    /// </summary>
    public class DisclaimerForm : Form
    {
        private static string disclaimerFilePath;
        private static bool accepted;

        private DisclaimerForm(string filePath)
        {
            Text = "Disclaimer";
            Width = 640;
            Height = 480;
            var browser = new WebBrowser { Dock = DockStyle.Fill, Url = new System.Uri(filePath) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var decline = new Button { Text = "Decline", DialogResult = DialogResult.Cancel };
            var accept = new Button { Text = "Accept", DialogResult = DialogResult.OK };
            buttons.Controls.Add(decline);
            buttons.Controls.Add(accept);
            Controls.Add(browser);
            Controls.Add(buttons);
            AcceptButton = accept;
            CancelButton = decline;
        }

        public static void SetDisclaimerFilePath(string filePath)
        {
            disclaimerFilePath = filePath;
            accepted = false;
        }

        public static bool UserDeclinedDisclaimer()
        {
            if (accepted || string.IsNullOrEmpty(disclaimerFilePath))
            {
                return false;
            }

            using (var form = new DisclaimerForm(disclaimerFilePath))
            {
                accepted = form.ShowDialog() == DialogResult.OK;
            }

            return !accepted;
        }
    }
}
