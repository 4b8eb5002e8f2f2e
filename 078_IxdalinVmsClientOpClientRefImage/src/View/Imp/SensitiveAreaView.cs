using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.RefImage.Command.Imp;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter;
using Infragistics.Win.Misc;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Imp
{
    /// <summary>
    /// Sensitive area view used to select source area where reference image should be compared.
    /// </summary>
    public sealed class SensitiveAreaView : UltraIxdalinForm, ISensitiveAreaView, IBasicView, ISensitiveAreaViewEventProvider, IFeedbackProvider
    {
        #region Fields

        /// <summary>
        /// The parent of this child window.
        /// </summary>
       private readonly IBasicView parent;

        /// <summary>
        /// The view content presenter for the video content.
        /// </summary>
        private readonly ViewContentPresenter sourceViewContentPresenter;
        
        /// <summary>
        /// The view content presenter for the video content.
        /// </summary>
        private readonly ViewContentPresenter configViewContentPresenter;
        
        /// <summary>
        /// Cached user feedback provider interface pointer.
        /// </summary>
        private readonly IFeedbackProvider feedbackProvider;

        /// <summary>
        /// Synchronization context for the dedicated thread.
        /// </summary>
        private readonly SynchronizationContext sc;

        /// <summary>
        /// Event raised when the view is fully initialized.
        /// </summary>
        private event EventHandler<EventArgs> ViewInitialized;

        /// <summary>
        /// Event raised when the view is deinitializating.
        /// </summary>
        private event EventHandler<EventArgs> ViewDeinitializating;

        /// <summary>
        /// Update requested event.
        /// </summary>
        private event EventHandler<EventArgs> UpdateRequested;
        #endregion

        #region Construction etc.

        /// <summary>
        /// Prevents a default instance of the <see cref="SensitiveAreaView"/> class from being created.
        /// </summary>
        /// <remarks>Support for WFD designer.</remarks>
        private SensitiveAreaView()
        {
            // Only the designer uses this. parent, presenters and sc stay unset, so the interface
            // members need the public constructor.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensitiveAreaView"/> class.
        /// </summary>
        /// <param name="parent">The parent of this child window.</param>
        /// <param name="sourceViewContentPresenter">Presenter to display the source content.</param>
        /// <param name="configViewContentPresenter">Presenter to display the configuration.</param>
        public SensitiveAreaView(
            IBasicView parent,
            IViewContentPresenter sourceViewContentPresenter,
            IViewContentPresenter configViewContentPresenter)
        {
            //// get synchronization context of the current (UI) thread
            this.sc = SynchronizationContext.Current;

            // parent serves as owner for ShowDialog and as the source of the start position. It is
            // used only when it is also a window or a Form.
            this.parent = parent;
            // Both presenters must be ViewContentPresenter instances, or Setup below throws on a
            // null field.
            this.sourceViewContentPresenter = (sourceViewContentPresenter as ViewContentPresenter);
            this.configViewContentPresenter = (configViewContentPresenter as ViewContentPresenter);

            this.InitializeComponent();
            this.feedbackProvider = new StatusFeedbackControl(this.labelProgressBarTarget, this.progressBarTarget);
            
            this.sourceViewContentPresenter.Setup(this.panelSource);
            // The config presenter is placed inside the source presenter's host. If that host is
            // not a Control, null is passed.
            this.configViewContentPresenter.Setup(this.sourceViewContentPresenter.Host as Control);

            // label3 is recomputed every time configuration content is displayed, so the hint
            // follows the camera currently shown.
            this.configViewContentPresenter.ContentDisplayed += this.ConfigViewPresenterContentDisplayed;

            SetFormLocationFrom(this, parent as Form);
        }

        private void ConfigViewPresenterContentDisplayed(object sender, ContentAccessEventArgs e)
        {
            // The general hint stays unless the client data resolves to a camera object whose
            // platform check succeeds. Null args, other client data or other content all keep it.
            var drawingString = ResourcesReferenceImageView.SensitiveAreaViewExplainingText;

            if (e != null && e.ClientData != null)
            {
                var videoDataController = e.ClientData as VideoDataController;
                if (videoDataController != null)
                {
                    var content = videoDataController.Content as VcsCameraDataObject;
                    if (content != null && IsLiveStreamCpp6Or7(content))
                    {
                        drawingString = ResourcesReferenceImageView.SensitiveAreaViewExplainingTextForCPP6and7;
                    }
                }
            }

            this.label3.Text = drawingString;
        }

        private bool IsLiveStreamCpp6Or7(VcsCameraDataObject vcsCamera)
        {
            // A parent device that is not an encoder counts as Unknown and yields false. The test
            // lists exclusions, so any platform value other than Unknown, CPP4, CPP4Ultra and CPP5
            // selects the CPP6/7 wording.
            var platform = (vcsCamera.ParentDevice as VcsEncoderDeviceDataObject)?.Platform ?? DevicePlatformEnum.None;

            //Check if platform is CPP6, CPP7
            return (platform != DevicePlatformEnum.None
                    && platform != DevicePlatformEnum.Cpp4
                    && platform != DevicePlatformEnum.CppEnc
                    && platform != DevicePlatformEnum.Cpp5);
        }
        #endregion

        #region ISensitiveAreaView Members

        // IBasicView
        bool IBasicView.Show()
        {
            var dr = DialogResult.None;

            // If parent is not an IWin32Window, the dialog is shown without an owner.
            this.sc.Send(
                delegate { dr = this.ShowDialog(this.parent as IWin32Window); },
                null);

            // Any result except Cancel counts as success. buttonOk sets no DialogResult, so OK
            // only raises UpdateRequested. The dialog stays open until IBasicView.Close or a
            // cancel.
            return dr != DialogResult.Cancel;
        }

        // IBasicView
        void IBasicView.Close(string message)
        {
            this.sc.Send(
                delegate { this.ViewTermination(message); },
                null);
        }

        // IBasicView
        void IBasicView.DisplayWarning(string message)
        {
            this.sc.Send(
                delegate { MessageBox.ShowError(message); },
                null);
       }

        // IBasicView
        bool IBasicView.ActionsEnabled
        {
            get { return this.buttonOk.Enabled; }
            set { this.EnableControlButtons(value); }
        }

        // IBasicView
        event EventHandler<EventArgs> IBasicView.ViewInitialized
        {
            add { this.ViewInitialized += value; }
            remove { this.ViewInitialized -= value; }
        }

        // IBasicView
        event EventHandler<EventArgs> IBasicView.ViewDeinitializating
        {
            add { this.ViewDeinitializating += value; }
            remove { this.ViewDeinitializating -= value; }
        }

        // ISensitiveAreaViewEventProvider.UpdateReqested
        event EventHandler<EventArgs> ISensitiveAreaViewEventProvider.UpdateRequested
        {
            add { this.UpdateRequested += value; }
            remove { this.UpdateRequested -= value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Enables the OK button.
        /// </summary>
        /// <param name="enabled">Flag indicating whether the control button is enabled.</param>
        private void EnableControlButtons(bool enabled)
        {
            // Only OK follows ActionsEnabled. Cancel stays usable so the operator can always
            // leave.
            this.sc.Send(
                delegate { this.buttonOk.Enabled = enabled; },
                null);
        }

        /// <summary>
        /// Hack to set child form to be always placed over the desired parent form.
        /// </summary>
        /// <param name="child">The child instance.</param>
        /// <param name="parentForm">The parent instance.</param>
        private static void SetFormLocationFrom(Form child, Form parentForm)
        {
            if (parentForm != null)
            {
                // Only the parent's top-left corner is copied. With no Form parent, the location
                // is left as it is.
                child.Location = parentForm.Location;
            }
        }

        /// <summary>
        /// Ends the Sensitive Area selection view.
        /// </summary>
        /// <param name="messageText">The message text to be displayed.</param>
        private void ViewTermination(string messageText)
        {
            // A null or empty message closes the view without an error box.
            if (!string.IsNullOrEmpty(messageText))
            {
                DisplayMessage(messageText);
            }

            this.Close();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Pops up an error dialog.
        /// </summary>
        /// <param name="messageText">Text to be displayed.</param>
        private static void DisplayMessage(string messageText)
        {
            MessageBox.ShowError(messageText);
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Sets up the dialog and starts initialization.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SensitiveAreaView_Load(object sender, EventArgs e)
        {
            // In test mode the presenter never receives ViewInitialized.
            if (this.TestMode)
            {
                return;
            }

            EventRaiser.RaiseEvent(this.ViewInitialized, this, EventArgs.Empty);
        }

        /// <summary>
        /// Dialog closing event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SensitiveAreaView_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.TestMode)
            {
                return;
            }

            // Unlike the main view, this view tears down its presenters on every close, after
            // announcing deinitialization so subscribers still find them intact.
            EventRaiser.RaiseEvent(this.ViewDeinitializating, this, EventArgs.Empty);

            this.sourceViewContentPresenter.TearDown();
            this.configViewContentPresenter.TearDown();
        }

        /// <summary>
        /// The event handler for the OK action.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            EventRaiser.RaiseEvent(this.UpdateRequested, this, EventArgs.Empty);
        }
        #endregion

        #region Explicit Interface Members

        // IFeedbackProvider
        void IFeedbackProvider.ActivateFeedback(string message)
        {
            this.sc.Send(
                delegate
                {
                    this.feedbackProvider.ActivateFeedback(message);
                },
                null);
        }

        // IFeedbackProvider
        void IFeedbackProvider.DeactivateFeedback()
        {
            this.sc.Send(
                delegate
                {
                    this.feedbackProvider.DeactivateFeedback();
                },
                null);
        }

        IViewContentPresenter ISensitiveAreaView.SourceContentPresenter
        {
            get { return this.sourceViewContentPresenter; }
        }

        IViewContentPresenter ISensitiveAreaView.ConfigContentPresenter
        {
            get { return this.configViewContentPresenter; }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Panel panelSource;
        private UltraButton buttonCancel;
        private UltraButton buttonOk;
        private Label label3;
        private Label label1;
        private Label labelProgressBarTarget;
        private Infragistics.Win.UltraActivityIndicator.UltraActivityIndicator progressBarTarget;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SensitiveAreaView));
            this.panelSource = new Panel();
            this.labelProgressBarTarget = new Label();
            this.progressBarTarget = new Infragistics.Win.UltraActivityIndicator.UltraActivityIndicator();
            this.buttonCancel = new UltraButton();
            this.buttonOk = new UltraButton();
            this.label3 = new Label();
            this.label1 = new Label();
            this.panelSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSource
            // 
            this.panelSource.Controls.Add(this.labelProgressBarTarget);
            this.panelSource.Controls.Add(this.progressBarTarget);
            resources.ApplyResources(this.panelSource, "panelSource");
            this.panelSource.Name = "panelSource";
            // 
            // labelProgressBarTarget
            // 
            this.labelProgressBarTarget.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProgressBarTarget, "labelProgressBarTarget");
            this.labelProgressBarTarget.Name = "labelProgressBarTarget";
            // 
            // progressBarTarget
            // 
            this.progressBarTarget.CausesValidation = true;
            resources.ApplyResources(this.progressBarTarget, "progressBarTarget");
            this.progressBarTarget.Name = "progressBarTarget";
            this.progressBarTarget.TabStop = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += this.buttonOk_Click;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SensitiveAreaView
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.CanSize = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panelSource);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SensitiveAreaView";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.FormClosing += this.SensitiveAreaView_FormClosing;
            this.Load += this.SensitiveAreaView_Load;
            this.panelSource.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
