/*
 * Borderless splash form that shows a background image with a progress bar and label while an
 * application starts. Callers drive it through IProgressIndicator and IProgressIndicatorEx, and
 * each call goes to an Imp method. The Imp methods ignore calls made before the window handle
 * exists, repost themselves to the UI thread when needed, and otherwise update the controls.
 * closeDisabled links Start, Stop and the Closing handler, so the window refuses to close from
 * Start until Stop. The bar is reset to the range 0 to numberOfSteps in StartImp, which is called
 * from OnLoad.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixdalin.Diagnostics;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.Gui.InfragisticsTools;
using Ixdalin.HostApplication.GuiHost.GuiElements;
using Application = System.Windows.Forms.Application;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using Ixdalin.Vms.Core;

namespace Ixdalin.HostApplication.GuiHost
{
    public sealed class GuiProcessIndicator : IxdalinForm, IProgressIndicatorEx
    {
private Infragistics.Win.UltraWinProgressBar.UltraProgressBar progressBar;
private Infragistics.Win.Misc.UltraLabel progressLabel;

private System.ComponentModel.IContainer components;

/// <summary>
/// This is the bar's Maximum, and PerformStep adds 1, so with 5 steps five Step calls fill the bar.
/// A value set through Steps takes effect only when StartImp next runs.
/// </summary>
private int numberOfSteps;
private ApplicationLoginTagUserControl applicationLoginTagUserControl;

private System.Drawing.Image backgroundImage;

        /// <summary>
        /// While this is true the Closing handler cancels every close request. Start and StartImp
        /// set it, and Stop and the parameterless constructor clear it.
        /// </summary>
        private bool closeDisabled = true;

/// <summary>
/// This constructor leaves the form closable and sets no image, name, icon or step count.
/// </summary>
private GuiProcessIndicator()
{
InitializeComponent();

InitializeFormFont();

this.ShowInTaskbar = true;
applicationLoginTagUserControl.Visible = false;

UltraProgressBarTools.MarkProgressBarAsFormatted(progressBar);
closeDisabled = false;
        }

        public GuiProcessIndicator(int numberOfSteps, IGuiApplication guiApplication)
            : this(numberOfSteps, guiApplication, AuthApplicationType.HostApplication)
        {
        }

        /// <summary>
        /// Name and icon come from the application, and the background is its login image merged
        /// with its overlay image.
        /// </summary>
        public GuiProcessIndicator(int numberOfSteps, IGuiApplication guiApplication, AuthApplicationType applicationType)
            : this(guiApplication.Name, applicationType, guiApplication.Icon, ImageUtils.MergeWith(guiApplication.LoginImage, guiApplication.ApplicationOverlayImage), numberOfSteps)
        {
        }

        public GuiProcessIndicator(string applicationName, AuthApplicationType applicationType, Icon icon, Image backgroundImage, int numberOfSteps)
        {
            InitializeComponent();

            InitializeFormFont();

            this.numberOfSteps        = numberOfSteps;
            Icon                      = icon;
            Text                      = applicationName;
            this.ShowInTaskbar        = true;

            // The BackImage setter also sizes the form to the image, so the image must not be
            // null.
            BackImage = backgroundImage;
            ApplicationModeVisualizer.VisualizeApplicationMode(BackImage);

            applicationLoginTagUserControl.Visible        = false;
            applicationLoginTagUserControl.ApplicationName = applicationName;
            applicationLoginTagUserControl.ApplicationType = applicationType;

            UltraProgressBarTools.MarkProgressBarAsFormatted(progressBar);
        }

        public void MakeVersionNumberVisible()
        {
            applicationLoginTagUserControl.ShowVersionNumberOnly();
        }

        private void InitializeFormFont()
        {
            this.Font           = SettingFontForm.NormalFont;
            progressLabel.Font  = SettingFontForm.SmallFont;
        }

        public Image BackImage
        {
            get {return backgroundImage; }
            set
            {
                backgroundImage     = value;
                BackgroundImage     = backgroundImage;
                Size                = backgroundImage.Size;
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GuiProcessIndicator));
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            this.progressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.progressLabel = new Infragistics.Win.Misc.UltraLabel();
            this.applicationLoginTagUserControl = new ApplicationLoginTagUserControl();
            this.SuspendLayout();
// 
// progressBar
// 
resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            this.progressBar.TextVisible = false;
// 
// progressLabel
// 
resources.ApplyResources(this.progressLabel, "progressLabel");
            resources.ApplyResources(appearance, "appearance1");
            this.progressLabel.Appearance = appearance;
            this.progressLabel.BackColorInternal = System.Drawing.Color.Transparent;
            this.progressLabel.Name = "progressLabel";
// 
// applicationLoginTagUserControl
// 
            this.applicationLoginTagUserControl.ApplicationName = null;
            this.applicationLoginTagUserControl.ApplicationType = AuthApplicationType.HostApplication;
            this.applicationLoginTagUserControl.BackColor = System.Drawing.Color.Transparent;
            this.applicationLoginTagUserControl.Bitmap = null;
            resources.ApplyResources(this.applicationLoginTagUserControl, "applicationLoginTagUserControl");
            this.applicationLoginTagUserControl.Name = "applicationLoginTagUserControl";
// 
// GuiProcessIndicator
// 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.applicationLoginTagUserControl);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "GuiProcessIndicator";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.GuiProgressIndicator_Closing);
            this.ResumeLayout(false);

        }

		
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In TestMode the bar is not reset and StartImp does not show the form.
            if (TestMode)
            {
                return;
            }

            StartImp();
        }

        protected override void OnAppearanceChanged(Appearance appearance)
        {
            CustomizeAppearance(appearance);
        }
		
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected override void ScaleCore(float dx, float dy)
        {
            // this shouldn't scale to not mess up the control positions
        }

        private void GuiProgressIndicator_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks close requests until Stop clears the flag.
            e.Cancel = closeDisabled;
        }

        #region IProgressIndicator implementation

        void IProgressIndicator.Step(string message)
        {
            StepImp(message);
        }

        void IProgressIndicator.UpdateText(string message)
        {
            UpdateTextImp(message);
        }

        void IProgressIndicator.Step(string message, int progress)
        {
            StepImp(message, progress);
        }

        void IProgressIndicator.Stop()
        {
            StopImp();
        }

        #endregion

        #region IProgressIndicatorEx implementation

        void IProgressIndicatorEx.Start()
        {
            // Load, and with it the bar reset in StartImp, comes only with the first Show. A Start
            // after Stop shows the form again with the bar as it was left.
            closeDisabled = true;
            Show();
        }

        int IProgressIndicatorEx.Steps
        {
            get
            {
                return numberOfSteps;
            }

            set
            {
                numberOfSteps = value;
            }
        }

        #endregion

        /// <summary>
        /// Every Imp method follows one pattern. Without a handle the call is dropped. Off the UI
        /// thread it posts itself with doEvents false. On the UI thread it repaints at once and
        /// calls DoEvents so the splash keeps drawing while the caller holds the thread.
        /// </summary>
        private void UpdateTextImp(string message, bool doEvents = true)
        {
            if (!IsHandleCreated)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { UpdateTextImp(message, false); }));
                return;
            }
            progressLabel.Text = message;
            // Update repaints now instead of waiting for the message loop.
            progressLabel.Update();
            if (doEvents)
            {
                Application.DoEvents();
            }
        }

        private void StepImp(string message, bool doEvents = true)
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { StepImp(message, false); }));
                return;
            }

            progressLabel.Text = message;
            progressLabel.Update();
            progressBar.PerformStep();
            progressBar.Update();

            if (doEvents)
            {
                Application.DoEvents();
            }
        }

        private void StepImp(string message, int progress, bool doEvents = true)
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { StepImp(message, progress, false); }));
                return;
            }

            progressLabel.Text = message;
            progressLabel.Update();
            // This sets the position directly in the units of Maximum. With 8 steps, a progress of
            // 4 shows the bar half full.
            progressBar.Value = progress;
            progressBar.Update();

            if (doEvents)
            {
                Application.DoEvents();
            }
        }

        private void StartImp(bool doEvents = true)
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { StartImp(false); }));
                return;
            }

            // Resets the bar to empty, with one unit per step.
            closeDisabled               = true;
            progressBar.Minimum         = 0;
            progressBar.Maximum         = numberOfSteps;
            progressBar.Step            = 1;
            progressBar.Value           = 0;
            progressLabel.Text          = "";

            Show();

            if (doEvents)
            {
                Application.DoEvents();
            }
        }

        private void StopImp()
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new Action(StopImp));
                return;
            }

            // The flag is cleared so the window may close again; Hide() keeps it usable for a later Start.
            closeDisabled = false;
            Hide();
        }

        private void CustomizeAppearance(Appearance appearance)
        {
            appearance.ApplyTo(this);

            // The progress fill colors come from the named appearance entries only for the default
            // window style, and other styles keep the bar's current colors.
            if (appearance.WindowStyle == WindowStyle.Default)
            {
                progressBar.FillAppearance.BackColor = appearance["LoginProgressBarFilledBackground"];
                progressBar.FillAppearance.ForeColor = appearance["LoginProgressBarFilledForeground"];
            }
        }
    }
}
