namespace Ixdalin.Vms.Config.Reporting.Display
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ixdalin.Vms.Config.Reporting.Resources;

    /// <summary>
    /// Shows progress to the user. Usually you would create an instance of this 
    /// class to show progress when generating Excel-Reports, because there are 
    /// no intermediate progress notifications from Excel, so it would look like 
    /// our application is hanging. This class helps preventing that.
    /// </summary>
    internal class ReportingProgressBarForm : Form
    {
        private const int RequestProgressintervalInMs = 200;
        private bool isClosingPending;
        private readonly ReportProgressNotifier progressNotifier;
        private readonly Timer requestProgressTimer;
        private IContainer components;
        private ProgressBar progressBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingProgressBarForm" /> class.
        /// </summary>
        /// <param name="progressNotifier">The progress notifier.</param>
        public ReportingProgressBarForm(ReportProgressNotifier progressNotifier)
        {
            if (progressNotifier == null)
            {
                throw new ArgumentNullException("progressNotifier");
            }

            this.progressNotifier = progressNotifier;

            this.InitializeComponent();

            // The Windows Forms timer raises Tick on the UI thread, so the progress bar can be
            // updated directly. The timer is started only through the Load handler.
            this.requestProgressTimer = new Timer { Interval = RequestProgressintervalInMs };
            this.requestProgressTimer.Tick += this.OnProgressTimerTick;

            this.FormClosing += this.OnFormClosing;

            this.Load += this.OnFormLoad;
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            this.Text = string.Format(Resource.ProgressBarFormHeaderTemplate, this.progressNotifier.ReportName);
            // Polls once at load so the bar does not wait a full interval. This first call is also
            // what starts the timer.
            this.CheckBuildManagerState();
        }

        private void OnProgressTimerTick(object sender, EventArgs e)
        {
            this.CheckBuildManagerState();
        }

        /// <summary>
        /// Sets the form text to <i>cancellation pending</i> and informs the controller 
        /// about a close request. If we canceled the build manager, we would get an exception 
        /// as soon as  the controller is trying to access it, so we defer the close until the 
        /// cancellation is pending to prevent that.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // The first close attempt, including the user's, is cancelled and turned into a
            // cancellation request. The form stays open until the notifier reports it is ready.
            // Further attempts just request cancellation again.
            if (!this.isClosingPending)
            {
                this.Text = Resource.ProgressBarFormCancellationPending;

                e.Cancel = true;

                this.progressNotifier.RequestCancellation();
            }
        }

        /// <summary>
        /// Updates the progress bar and closes the form when the controller is ready for it.
        /// </summary>
        private void CheckBuildManagerState()
        {
            // Stopped before the check so that no further tick reaches the form once Close runs.
            // It is restarted only while the form stays open.
            this.requestProgressTimer.Stop();

            if (this.IsBuildManagerReadyToClose())
            {
                this.Close();
            }
            else
            {
                this.requestProgressTimer.Start();
            }
        }

        private bool IsBuildManagerReadyToClose()
        {
            if (this.progressNotifier.IsReadyToClose())
            {
                // Must be set before Close is called. Otherwise OnFormClosing would cancel this
                // close and request cancellation instead.
                this.isClosingPending = true;

                return true;
            }

            int progress = this.progressNotifier.GetProgressValue();

            // A value of -1 keeps the marquee style. Once a value arrives, the bar stays
            // continuous.
            if (progress >= 0)
            {
                this.progressBar.Style = ProgressBarStyle.Continuous;
                // Clamped because setting Value above Maximum throws. Negative values are already
                // excluded by the check above.
                this.progressBar.Value = (progress < this.progressBar.Maximum) ? progress : this.progressBar.Maximum;
            }

            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportingProgressBarForm));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // ReportingProgressBarForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "ReportingProgressBarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
