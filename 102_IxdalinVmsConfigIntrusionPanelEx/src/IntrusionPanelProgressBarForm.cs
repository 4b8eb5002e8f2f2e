/*
 * Modal window that drives one IntrusionPanelScanClient. The scan starts when the form loads, and
 * the client's ScanFinished event decides how the form closes. The client posts ScanFinished to
 * the synchronization context captured in Start, and OnLoad calls Start on the UI thread, so the
 * handler can set DialogResult and show message boxes directly. ErrorText maps each scan error to
 * its localized message and can be called by other code in the assembly.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Runs a panel scan while it shows a running progress bar: closes with OK when the scan succeeded, shows the
    /// scan's error and closes with Abort when it failed, cancels the scan on Cancel.
    /// </summary>
    internal class IntrusionPanelProgressBarForm : Form
    {
        private readonly IntrusionPanelScanClient client;
        private readonly ProgressBar progressBar;
        private readonly Button cancelButton;

        public IntrusionPanelProgressBarForm(IntrusionPanelScanClient client)
        {
            this.client = client;
            progressBar = new ProgressBar { Name = "progressBar", Style = ProgressBarStyle.Marquee, Left = 12, Top = 12, Width = 300 };
            cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 237, Top = 45, DialogResult = DialogResult.Cancel };
            Controls.Add(progressBar);
            Controls.Add(cancelButton);
            CancelButton = cancelButton;
            Text = Resource.MenuScanDeviceTitle;
            ClientSize = new System.Drawing.Size(324, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // Cancel only sets the client's flag. The button's own DialogResult closes the form at
            // once, without waiting for the background scan. When the polling loop notices the
            // cancel, the client returns without raising ScanFinished.
            cancelButton.Click += (sender, e) => this.client.Cancel();
            this.client.ScanFinished += OnScanFinished;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Called after base.OnLoad on the UI thread, so Start captures the UI's
            // synchronization context and ScanFinished comes back on this thread.
            client.Start();
        }

        private void OnScanFinished(object sender, ScanEventArgs e)
        {
            // Success closes the form with OK. The panel data has already been merged by then.
            if (e.ScanErrorType == ScanErrorType.None)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(this, ErrorText(e.ScanErrorType), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Abort marks a failed scan whose error has already been shown, which the caller can
            // tell apart from Cancel, the result of a user cancel.
            DialogResult = DialogResult.Abort;
        }

        internal static string ErrorText(ScanErrorType error)
        {
            switch (error)
            {
                case ScanErrorType.ConnectionError:
                    return Resource.PanelConnectFailed;
                case ScanErrorType.ResponseError:
                    return Resource.PanelResponseError;
                case ScanErrorType.AuthenticationError:
                    return Resource.PanelAuthenticationFailed;
                case ScanErrorType.NoMoreScans:
                    return Resource.NoMorePanelScans;
                case ScanErrorType.ConnectedUnderOtherCredentials:
                    return Resource.ConnectedUnderOtherCredentials;
                // Any other value, including None, falls back to the general scan error text.
                default:
                    return Resource.OtherPanelScanError;
            }
        }
    }
}
