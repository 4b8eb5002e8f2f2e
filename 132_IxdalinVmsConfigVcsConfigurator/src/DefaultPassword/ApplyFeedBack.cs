/*
 * A modal progress dialog that tallies per-device results of an apply run and shows them as a
 * progress bar, a subtitle and a summary text. Other code reports each device through AddItem and
 * the end of the run through OnOperationsFinished. Both methods post their work onto the
 * synchronization context captured in the constructor, so the controls are only touched on that
 * thread. The text comes from two provider delegates, given the succeeded, failed, unreachable and
 * not-responding counts plus a finished flag. With a cancel action the cancel button runs it;
 * without one, a timer turns that button into a close button after ten seconds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Vms.Config.VcsConfigurator.View;
using Infragistics.Win.UltraWinProgressBar;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    internal class ApplyFeedBack : Form, IApplyFeedbackDialog
    {
        #region Fields


        /// <summary>
        /// Captured in the constructor and used by AddItem and OnOperationsFinished, so the dialog
        /// has to be created on the UI thread, where SynchronizationContext.Current is set.
        /// </summary>
        private readonly SynchronizationContext context;
        private readonly int numberOfSelectedDevices;
        private readonly int numberOfUnreachableDevices;
        /// <summary>
        /// Starts at the full selection and drops by one per AddItem, so it counts devices not yet
        /// reported: 5 selected with 2 results gives 3.
        /// </summary>
        private int numberOfNotRespondingDevices;
        private const int TimerIntervalMilliSec = 10000;
        private readonly Action cancelAction;
        private readonly bool hideProgressWhenFinished;
        private readonly ApplyFeedbackTextProviderDelegate subTitleProvider;
        private readonly ApplyFeedbackTextProviderDelegate summaryTextProvider;
        private readonly string titleFormat;
        /// <summary>
        /// Set when the last result arrives or the cancel button is clicked, and passed to both
        /// providers as their finished flag.
        /// </summary>
        private bool isOperationsCanceledOrFinished;
        private IContainer components = null;
        private Button btnCancel;
        private Label tbResult;
        private UltraProgressBar progressBar;
        private System.Windows.Forms.Timer okButtonStateTimer;
        private Button btnOk;
        private Label lblSubTitle;
        private FlowLayoutPanel panel;
        private FlowLayoutPanel panelButtons;

        #endregion


        /// <summary>
        /// The subtitle provider always returns null, which keeps the subtitle hidden. summaryText
        /// is a format string whose placeholders 0 to 3 receive the succeeded, failed, unreachable
        /// and not-responding counts. The progress bar stays visible after the run.
        /// </summary>
        internal ApplyFeedBack(string titleFormat, int numberOfDevices, int numberOfUnreachableDevices, string summaryText, Action cancelAction)
            : this(titleFormat, numberOfDevices, numberOfUnreachableDevices, (_, __, ___, ____, _____) => null,
                (succeeded, failed, unreachable, notResponding, isFinished) => string.Format(summaryText, succeeded, failed, unreachable, notResponding), false, cancelAction)
        {
        }

        internal ApplyFeedBack(string titleFormat, int numberOfDevices, int numberOfUnreachableDevices, ApplyFeedbackTextProviderDelegate subTitleProvider, ApplyFeedbackTextProviderDelegate summaryTextProvider, bool hideProgressWhenFinished, Action cancelAction)
        {
            this.context = SynchronizationContext.Current;
            this.InitializeComponent();
            this.titleFormat = titleFormat;
            this.numberOfSelectedDevices = numberOfDevices;
            this.numberOfUnreachableDevices = numberOfUnreachableDevices;
            this.numberOfNotRespondingDevices = numberOfDevices;

            // The designer sets Step to 1, so each AddItem moves the bar one device toward this
            // maximum.
            this.progressBar.Maximum = numberOfDevices;
            this.progressBar.Value = 0;
            this.btnCancel.Enabled = false;
            // Abort stays the result unless the OK button sets OK before closing.
            this.DialogResult = DialogResult.Abort;
            this.subTitleProvider = subTitleProvider;
            this.summaryTextProvider = summaryTextProvider;

            // Shows the initial text with zero results before the form is displayed.
            this.UpdateSummary();
            this.hideProgressWhenFinished = hideProgressWhenFinished;

            okButtonStateTimer.Interval = TimerIntervalMilliSec;
            okButtonStateTimer.Tick += this.OnTimerElapsed;

            // Without an action the cancel button stays disabled until the timer tick re-enables
            // it.
            if (cancelAction != null)
            {
                this.cancelAction = cancelAction;
                btnCancel.Text = Resource.CancelButtonText;
                btnCancel.Enabled = true;
                btnCancel.Visible = true;
            }
        }

        private int Count { get; set; }

        private int Succeeded { get; set; }

        public int Failed { get; private set; }

        public void AddItem(bool success)
        {
            context.Post(_ =>
            {
                numberOfNotRespondingDevices--;

                progressBar.PerformStep();
                Count++;
                if (success)
                {
                    Succeeded++;
                }
                else
                {
                    Failed++;
                }

                UpdateSummary();

                // Finishing is detected by count, not by OnOperationsFinished. With 3 devices, the
                // third call reaches the maximum, enables OK and sets the finished flag.
                if (Count < progressBar.Maximum)
                {
                    return;
                }

                btnOk.Enabled = true;
                isOperationsCanceledOrFinished = true;
            }, null);
        }

        /// <summary>
        /// Enables OK and removes the cancel button and subtitle, then refreshes the summary with
        /// the current counts.
        /// </summary>
        public void OnOperationsFinished()
        {
            context.Post(_ =>
            {
                this.btnOk.Enabled = true;
                this.btnCancel.Visible = false;

                this.lblSubTitle.Visible = false;
                this.progressBar.Visible = !this.hideProgressWhenFinished;
                UpdateSummary();
            }, null);
        }

        private bool CanCancel
        {
            get { return cancelAction != null; }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            isOperationsCanceledOrFinished = true;
            OnCancelClick();
        }

        /// <summary>
        /// One-shot: the handler stops and unsubscribes itself, then relabels the cancel button.
        /// Because no cancel action exists, a click on that button closes the dialog.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs e)
        {
            okButtonStateTimer.Stop();
            okButtonStateTimer.Tick -= this.OnTimerElapsed;
            btnCancel.Text = Resource.OkButtonText;
            btnCancel.Enabled = true;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // The title format receives the number of selected devices as its only argument.
            Text = string.Format(titleFormat, numberOfSelectedDevices);

            if (CanCancel == false)
            {
                okButtonStateTimer.Start();
            }
        }

        /// <summary>
        /// With an action, the button is disabled while it shows the cancelling text, so the action
        /// can't be started twice from the dialog.
        /// </summary>
        private void OnCancelClick()
        {
            if (CanCancel == false)
            {
                Close();
                return;
            }

            btnCancel.Text = Resource.CancellingButtonText;
            btnCancel.Enabled = false;
            cancelAction();
        }

        private void UpdateSummary()
        {
            // Both providers are null-tolerant through the conditional call, and a null or empty
            // result hides its label.
            string formattedString = summaryTextProvider?.Invoke(Succeeded, Failed, numberOfUnreachableDevices, numberOfNotRespondingDevices, isOperationsCanceledOrFinished);
            string subTitle = subTitleProvider?.Invoke(Succeeded, Failed, numberOfUnreachableDevices, numberOfNotRespondingDevices, isOperationsCanceledOrFinished);
            lblSubTitle.Text = subTitle;
            lblSubTitle.Visible = string.IsNullOrEmpty(subTitle) == false;
            tbResult.Text = formattedString;
            tbResult.Visible = string.IsNullOrEmpty(formattedString) == false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplyFeedBack));
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbResult = new System.Windows.Forms.Label();
            this.progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.okButtonStateTimer = new System.Windows.Forms.Timer(this.components);
            this.btnOk = new System.Windows.Forms.Button();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.panel.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // tbResult
            // 
            resources.ApplyResources(this.tbResult, "tbResult");
            this.tbResult.Name = "tbResult";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // lblSubTitle
            // 
            resources.ApplyResources(this.lblSubTitle, "lblSubTitle");
            this.lblSubTitle.Name = "lblSubTitle";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.lblSubTitle);
            this.panel.Controls.Add(this.progressBar);
            this.panel.Controls.Add(this.tbResult);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // panelButtons
            // 
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Name = "panelButtons";
            // 
            // ApplyFeedBack
            // 
            this.AcceptButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplyFeedBack";
            this.Load += new System.EventHandler(this.OnLoad);
            this.panel.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// These explicit interface members forward to the Form's own ShowDialog and DialogResult.
        /// </summary>
        DialogResult IApplyFeedbackDialog.ShowDialog()
        {
            return ShowDialog();
        }

        DialogResult IApplyFeedbackDialog.DialogResult
        {
            get { return DialogResult; }
        }
    }
}
