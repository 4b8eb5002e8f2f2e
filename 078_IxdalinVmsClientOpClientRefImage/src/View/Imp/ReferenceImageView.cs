using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Utility;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.RefImage.Command;
using Ixdalin.Vms.Client.OpClient.RefImage.Content;
using Ixdalin.Vms.Client.OpClient.RefImage.Shared;
using Ixdalin.Vms.Client.OpClient.RefImage.View.Presenter;
using Infragistics.Win.Misc;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.RefImage.View.Imp
{
    /// <summary>
    /// The <see cref="ReferenceImageView"/> class implements the presentation layer of the display of the reference
    /// image view.
    /// </summary>
    public sealed class ReferenceImageView : UltraIxdalinForm, IMainView, IBasicView, IImageStateReceiver, IMainViewActionEventProvider, IFeedbackProvider
    {
        #region Fields

        /// <summary>
        /// The view content presenter for the source image control.
        /// </summary>
        private readonly ViewContentPresenter sourceViewContentPresenter;
        
        /// <summary>
        /// The view content presenter for the target image control.
        /// </summary>
        private readonly ViewContentPresenter targetViewContentPresenter;

        /// <summary>
        /// The view content presenter for the video content.
        /// </summary>
        private readonly ViewContentPresenter configViewContentPresenter;

        /// <summary>
        /// Cached user feedback provider interface pointer for the target control.
        /// </summary>
        private readonly IFeedbackProvider targetFeedback;

        /// <summary>
        /// Application application to verify the gui application status.
        /// </summary>
        private readonly IGuiApplication guiApplication;

        /// <summary>
        /// Synchronization context for the dedicated thread.
        /// </summary>
        private readonly SynchronizationContext sc;

        /// <summary>
        /// Flag indicating whether the presenters have already been torn down.
        /// </summary>
        private bool presentersTornDown;

        /// <summary>
        /// Format specification string for the window title.
        /// </summary>
        private const string TitleFormatString = "{0} {1}";

        /// <summary>
        /// Event for the update action.
        /// </summary>
        private event EventHandler<EventArgs> ReferenceImageUpdateRequested;

        /// <summary>
        /// Event for the area selection action.
        /// </summary>
        private event EventHandler<EventArgs> AreaSelectionRequested;

        /// <summary>
        /// Event raised when the view is fully initialized.
        /// </summary>
        private event EventHandler<EventArgs> ViewInitialized;

        /// <summary>
        /// Event raised when the view is deinitializating.
        /// </summary>
        private event EventHandler<EventArgs> ViewDeinitializating;
        #endregion

        #region Construction etc.

        /// <summary>
        /// Prevents a default instance of the <see cref="ReferenceImageView"/> class from being created.
        /// </summary>
        /// <remarks>Support for WFD designer.</remarks>
        private ReferenceImageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceImageView"/> class.
        /// </summary>
        /// <param name="subTitle">The subtitle for the view.</param>
        /// <param name="sourceViewContentPresenter">The view presenter for the source image display.</param>
        /// <param name="targetViewContentPresenter">The view presenter for the target image display.</param>
        /// <param name="configViewContentPresenter">The view presenter for the configuration display.</param>
        /// <param name="guiApplication">The gui application provide access to the gui application status.</param>
        /// <param name="enableAreaSelection">If true, enable the select Area Area Selection button.</param>
        public ReferenceImageView(
            string subTitle, 
            IViewContentPresenter sourceViewContentPresenter, 
            IViewContentPresenter targetViewContentPresenter, 
            IViewContentPresenter configViewContentPresenter,
            IGuiApplication guiApplication,
            bool enableAreaSelection)
        {
            // Construct this view on the UI thread. sc is captured from the current context, and
            // every interface call below uses sc.Send, which blocks the caller until the UI thread
            // has run the delegate.
            this.guiApplication = guiApplication;
            // The Stopping subscription is removed again in ReferenceImageViewFormClosing. That
            // way an application stop after the dialog has closed does not tear down its
            // presenters.
            this.guiApplication.Stopping += this.GuiApplicationStopping;
            //// get synchronization context of the current (UI) thread
            this.sc = SynchronizationContext.Current;

            // All three presenters must be ViewContentPresenter instances. Any other
            // implementation leaves the field null, and the Setup calls below then throw.
            this.sourceViewContentPresenter = (sourceViewContentPresenter as ViewContentPresenter);
            this.targetViewContentPresenter = (targetViewContentPresenter as ViewContentPresenter);
            this.configViewContentPresenter = (configViewContentPresenter as ViewContentPresenter);

            // This must run before the Setup calls and the feedback control, because it creates
            // the panels, label and activity indicator they use.
            this.InitializeComponent();
            // The title is the resource title and the subtitle joined by one space, e.g. "{0} {1}"
            // with "Reference image" and "Cam 1" gives "Reference image Cam 1".
            this.Text = string.Format(TitleFormatString, Resources.ReferenceImageFormTitle, subTitle);

            this.targetFeedback = new StatusFeedbackControl(this.labelProgressBarTarget, this.progressBarTarget);
            
            this.sourceViewContentPresenter.Setup(this.panelSource);
            this.targetViewContentPresenter.Setup(this.panelTarget);
            // The config presenter is placed inside the target presenter's host, so the target
            // must be set up first. The cast throws if Host is not a Control.
            this.configViewContentPresenter.Setup((Control)this.targetViewContentPresenter.Host);

            this.SetupControlElementsLayout(enableAreaSelection);
            // Both buttons start disabled until the presenter sets ActionsEnabled.
            this.EnableControlButtons(false);
        }
        #endregion

        #region Methods

        private void SetupControlElementsLayout(bool enableAreaSelection)
        {
            if (!enableAreaSelection)
            {
                // Moves the update button so its right edge lines up with the hidden select
                // button's right edge. E.g. select at X=300 with width 100 and update at X=180
                // with width 80 give deltaX = 120 + 100 - 80 = 140, so update moves to 320 and
                // ends at 400 like select did.
                var deltaX = (this.buttonSelectArea.Location.X - this.buttonUpdate.Location.X) + this.buttonSelectArea.Width - this.buttonUpdate.Width;
                this.buttonUpdate.Location = new System.Drawing.Point(this.buttonUpdate.Location.X + deltaX, this.buttonUpdate.Location.Y);
                this.buttonSelectArea.Visible = false;
            }
        }

        /// <summary>
        /// Enables the update and the area selection button.
        /// </summary>
        /// <param name="enabled">Flag indicating whether the control button is enabled.</param>
        private void EnableControlButtons(bool enabled)
        {
            // Both buttons always change together, which is why ActionsEnabled reads only
            // buttonUpdate.
            this.sc.Send(
                delegate
                    {
                        this.buttonUpdate.Enabled = enabled;
                        this.buttonSelectArea.Enabled = enabled;
                    },
                null);
        }

        #endregion

        #region ReferenceImageView public interface

        // IBasicView
        bool IBasicView.Show()
        {
            // Send blocks the calling thread until the modal dialog closes. buttonClose is both
            // accept and cancel button with DialogResult OK, so the close button and Escape return
            // true. Closing the form any other way returns false.
            var dr = DialogResult.None;

            this.sc.Send(
                delegate { dr = this.ShowDialog(this.guiApplication.MainForm); },
                null);

            return dr == DialogResult.OK;
        }

        // IBasicView
        void IBasicView.Close(string messageText)
        {
            // The error box is modal, so the dialog stays open until the operator acknowledges the
            // message and is closed only then.
            this.sc.Send(
                delegate { this.AbnormalViewTermination(messageText); },
                null);
        }

        // IBasicView
        void IBasicView.DisplayWarning(string messageText)
        {
            this.sc.Send(
                delegate { this.DisplayMessage(messageText); },
                null);
        }

        // IBasicView
        bool IBasicView.ActionsEnabled
        {
            get { return this.buttonUpdate.Enabled; }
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
        #endregion

        #region Event handling

        /// <summary>
        /// Sets up the dialog and starts initialization.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ReferenceImageViewLoad(object sender, EventArgs e)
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
        private void ReferenceImageViewFormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.TestMode)
            {
                return;
            }

            // Presenters are torn down on close unless GuiApplicationStopping has already torn
            // them down.
            if (!this.presentersTornDown)
            {
                this.TearDownPresenters();
            }

            this.guiApplication.Stopping -= this.GuiApplicationStopping;
        }

        /// <summary>
        /// Handler for the GuiApplication stopping event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void GuiApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            this.TearDownPresenters();
        }

        /// <summary>
        /// Deinitializes the presenters.
        /// </summary>
        private void TearDownPresenters()
        {
            this.presentersTornDown = true;

            // Deinitialization is announced before the presenters are torn down, so subscribers
            // still find them intact.
            EventRaiser.RaiseEvent(this.ViewDeinitializating, this, EventArgs.Empty);

            this.sourceViewContentPresenter.TearDown();
            this.targetViewContentPresenter.TearDown();
            this.configViewContentPresenter.TearDown();
        }

        /// <summary>
        /// The event handler for the update event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ButtonUpdateClick(object sender, EventArgs e)
        {
            EventRaiser.TryRaiseEvent(this.ReferenceImageUpdateRequested, this, EventArgs.Empty);
        }

        /// <summary>
        /// The event handler for the area selection action.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ButtonSelectAreaClick(object sender, EventArgs e)
        {
            EventRaiser.TryRaiseEvent(this.AreaSelectionRequested, this, EventArgs.Empty);
        }

        // IImageStateReceiver
        void IImageStateReceiver.AcceptImageState(ReferenceImageStateAccessResult stateResult)
        {
            this.sc.Send(
                delegate
                {
                },
                null);
        }

        private void AbnormalViewTermination(string messageText)
        {
            this.DisplayMessage(messageText);
            this.Close();
        }

        private void DisplayMessage(string messageText)
        {
            MessageBox.ShowError(messageText);
        }
        #endregion

        #region IMainView Members

        /// <summary>
        /// These expose the concrete presenters set in the constructor, so the presenter works with
        /// the same instances that are placed in the panels.
        /// </summary>
        IViewContentPresenter IMainView.SourceContentPresenter
        {
            get { return this.sourceViewContentPresenter; }
        }

        IViewContentPresenter IMainView.TargetContentPresenter
        {
            get { return this.targetViewContentPresenter; }
        }

        IViewContentPresenter IMainView.ConfigContentPresenter
        {
            get { return this.configViewContentPresenter; }
        }

        event EventHandler<EventArgs> IMainViewActionEventProvider.ReferenceImageUpdateRequested
        {
            add { this.ReferenceImageUpdateRequested += value; }
            remove { this.ReferenceImageUpdateRequested -= value; }
        }

        event EventHandler<EventArgs> IMainViewActionEventProvider.AreaSelectionRequested
        {
            add { this.AreaSelectionRequested += value; }
            remove { this.AreaSelectionRequested -= value; }
        }

        // IFeedbackProvider
        void IFeedbackProvider.ActivateFeedback(string message)
        {
            this.sc.Send(
                delegate
                {
                    this.targetFeedback.ActivateFeedback(message);
                },
                null);
        }

        // IFeedbackProvider
        void IFeedbackProvider.DeactivateFeedback()
        {
            this.sc.Send(
                delegate
                {
                    this.targetFeedback.DeactivateFeedback();
                },
                null);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private UltraButton buttonClose;
        private Panel panelSource;
        private Label label3;
        private Label label1;
        private Label label2;
        private UltraButton buttonUpdate;
        private UltraButton buttonSelectArea;
        private Panel panelTarget;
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
            var resources = new ComponentResourceManager(typeof(ReferenceImageView));
            this.buttonClose = new UltraButton();
            this.panelSource = new Panel();
            this.label3 = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.buttonUpdate = new UltraButton();
            this.buttonSelectArea = new UltraButton();
            this.panelTarget = new Panel();
            this.progressBarTarget = new Infragistics.Win.UltraActivityIndicator.UltraActivityIndicator();
            this.labelProgressBarTarget = new Label();
            this.panelTarget.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = DialogResult.OK;
            this.buttonClose.Name = "buttonClose";
            // 
            // panelSource
            // 
            resources.ApplyResources(this.panelSource, "panelSource");
            this.panelSource.Name = "panelSource";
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonUpdate
            // 
            resources.ApplyResources(this.buttonUpdate, "buttonUpdate");
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Click += this.ButtonUpdateClick;
            // 
            // buttonSelectArea
            // 
            resources.ApplyResources(this.buttonSelectArea, "buttonSelectArea");
            this.buttonSelectArea.Name = "buttonSelectArea";
            this.buttonSelectArea.Click += this.ButtonSelectAreaClick;
            // 
            // panelTarget
            // 
            this.panelTarget.Controls.Add(this.labelProgressBarTarget);
            this.panelTarget.Controls.Add(this.progressBarTarget);
            resources.ApplyResources(this.panelTarget, "panelTarget");
            this.panelTarget.Name = "panelTarget";
            // 
            // progressBarTarget
            // 
            this.progressBarTarget.CausesValidation = true;
            resources.ApplyResources(this.progressBarTarget, "progressBarTarget");
            this.progressBarTarget.Name = "progressBarTarget";
            this.progressBarTarget.TabStop = true;
            // 
            // labelProgressBarTarget
            // 
            this.labelProgressBarTarget.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProgressBarTarget, "labelProgressBarTarget");
            this.labelProgressBarTarget.Name = "labelProgressBarTarget";
            // 
            // ReferenceImageView
            // 
            this.AcceptButton = this.buttonClose;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonClose;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CanSize = false;
            this.Controls.Add(this.buttonSelectArea);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panelSource);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelTarget);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReferenceImageView";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.FormClosing += this.ReferenceImageViewFormClosing;
            this.Load += this.ReferenceImageViewLoad;
            this.panelTarget.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
