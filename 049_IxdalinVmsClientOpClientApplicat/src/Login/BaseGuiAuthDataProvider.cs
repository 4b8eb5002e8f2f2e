/*
 * A borderless login dialog sized to its background image, with a status label that can show up to
 * two lines of text and an icon. The full constructor runs the designer setup, stores the cancel
 * callback and the server manager, then calls Init. Init builds two backgrounds, one plain and one
 * with a message area, each merged with the application overlay. The top and bottom status setters
 * store text and images, and UpdateStatus then picks the background and shows or hides the label.
 * OK puts the result of the overridable HandleOkPressed into DialogResult, and Cancel runs the
 * callback.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.GuiHost.GuiElements;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    public class BaseGuiAuthDataProvider : IxdalinForm, IAuthDataProviderStatus
    {
        /// <summary>
        /// Gates SetTopStatus calls that don't force an update; a subclass can clear it so that
        /// only forced calls change the top status.
        /// </summary>
        protected bool allowWritingTopStatus;
        protected readonly ICentralServerManager centralServerManager;

        /// <summary>
        /// Null when the parameterless constructor is used, so Cancel then only closes the dialog
        /// through btnCancel's own DialogResult.
        /// </summary>
        private readonly Action cancelAction;
        private Image backgroundImageNormal;
        /// <summary>
        /// Same as backgroundImageNormal when no message-area image was supplied.
        /// </summary>
        private Image backgroundImageWithMessageArea;
        protected string statusTextTop;
        protected string statusTextBottom;
        protected Image statusImageTop;
        protected Image statusImageBottom;

        private System.ComponentModel.IContainer components;
        protected UltraButton btnCancel;
        protected UltraLabel labelStatus;
        protected UltraButton btnOK;
        protected Panel login;
        protected ApplicationLoginTagUserControl applicationLoginTagUserControl;

        /// <summary>
        /// Leaves Init uncalled, so the title, icon, size and both background fields keep their
        /// defaults.
        /// </summary>
        public BaseGuiAuthDataProvider()
        {
            InitializeComponent();
        }

        public BaseGuiAuthDataProvider(IGuiApplication guiApplication, AuthApplicationType applicationType, ICentralServerManager centralServerManager, Action cancelAction)
        {
            InitializeComponent();
            applicationLoginTagUserControl.ApplicationType = applicationType;
            this.centralServerManager = centralServerManager;
            this.cancelAction = cancelAction;
            // Init throws if InitializeComponent has not created btnOK yet, so this call must stay
            // after it.
            Init(guiApplication.Name, guiApplication.LoginImage, guiApplication.LoginImageWithMessageArea, guiApplication.ApplicationOverlayImage, guiApplication.Icon);
            allowWritingTopStatus = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Returning before base.OnLoad means the Load event is not raised in the designer and
            // the host appearance is not read.
            if (DesignMode)
            {
                return;
            }

            base.OnLoad(e);
            CustomizeAppearance(GuiHost.Application.Appearance);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reinitialises with placeholder images and texts so both status lines and the
            // message-area background can be previewed; statusImageBottom is left as it was and,
            // if set, wins over the test image.
            if (TestMode)
            {
                Init("[Application Name]", Resources.TestModeLoginBackground, Resources.TestModeLoginBackgroundWithMessageArea, Resources.TestModeOperatorClientLoginOverlay, SystemIcons.Asterisk);
                allowWritingTopStatus = true;
                statusTextBottom = "[Status text bottom]";
                statusTextTop = "[Status text top]";
                statusImageTop = Resources.TestModeInformation_22;
                UpdateStatus();
            }
        }

        protected override void OnAppearanceChanged(Appearance appearance)
        {
            CustomizeAppearance(appearance);
        }

        private void CustomizeAppearance(Appearance appearance)
        {
            appearance.ApplyTo(this);
            labelStatus.Appearance.ForeColor = GuiHost.Application.Appearance["LoginDialogStatusLabelForeground"];
            labelStatus.Appearance.TextVAlign = VAlign.Middle;
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            var previousCursor = Cursor;
            // Disabling OK blocks a second click while HandleOkPressed runs, and the finally block
            // restores the button and cursor even if it throws.
            btnOK.Enabled = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Any value other than None closes the modal form; returning None keeps the dialog
                // open.
                DialogResult = HandleOkPressed();
            }
            finally
            {
                btnOK.Enabled = true;
                Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Subclasses override this to validate input; the base version always accepts.
        /// </summary>
        protected virtual DialogResult HandleOkPressed()
        {
            return DialogResult.OK;
        }

        /// <summary>
        /// An empty override turns off form scaling, so the size set from the background image in
        /// Init is kept.
        /// </summary>
        protected sealed override void ScaleCore(float dx, float dy)
        {
        }

        public void SetBottomStatus(string statusText, Image img)
        {
            statusTextBottom = statusText;
            statusImageBottom = img;
            UpdateStatus();
        }

        public void SetTopStatus(string statusText, Image img)
        {
            SetTopStatusImp(statusText, img, false);
        }

        public void SetTopStatus(string statusText, Image img, bool forceUpdate)
        {
            SetTopStatusImp(statusText, img, forceUpdate);
        }

        private void Init(string applName, Image bgImage, Image bgImageWithMessageArea, Image applImageOverlay, Icon applIcon)
        {
            if (btnOK == null)
            {
                throw new ApplicationException("InitializedComponent method should be called before. Internal error.");
            }

            Text = applName;
            Icon = applIcon;
            BackgroundImage = bgImage;
            // The form takes the exact pixel size of the background image.
            Width = bgImage.Width;
            Height = bgImage.Height;

            login.Font = SettingFontForm.NormalFont;
            labelStatus.Font = SettingFontForm.SmallFont;
            btnOK.Font = SettingFontForm.SmallFont;
            btnCancel.Font = SettingFontForm.SmallFont;

            backgroundImageNormal = bgImage.MergeWith(applImageOverlay);
            backgroundImageWithMessageArea = bgImageWithMessageArea != null ? bgImageWithMessageArea.MergeWith(applImageOverlay) : backgroundImageNormal;
            // The mode marking is applied to both stored backgrounds, since UpdateStatus swaps
            // between them later.
            ApplicationModeVisualizer.VisualizeApplicationMode(backgroundImageNormal);
            ApplicationModeVisualizer.VisualizeApplicationMode(backgroundImageWithMessageArea);
            BackgroundImage = backgroundImageNormal;
            ApplicationModeVisualizer.VisualizeApplicationMode(BackgroundImage);
        }

        protected void SetTopStatusImp(string statusText, Image img, bool forceUpdate)
        {
            // forceUpdate bypasses the gate, so SetTopStatus(text, img, true) always writes.
            if (allowWritingTopStatus || forceUpdate)
            {
                statusTextTop = statusText;
                statusImageTop = img;
                UpdateStatus();
            }
        }

        protected void UpdateStatus()
        {
            // Empty parts are dropped: with top "Connecting" and bottom null the text is
            // "Connecting", with both set they are joined by a newline, and with neither the text
            // is empty.
            var statusText = string.Join(Environment.NewLine, new[] {statusTextTop, statusTextBottom}.Where(s => !string.IsNullOrEmpty(s)));
            if (string.IsNullOrEmpty(statusText))
            {
                BackgroundImage = backgroundImageNormal;
                labelStatus.Visible = false;
            }
            else
            {
                BackgroundImage = backgroundImageWithMessageArea;
                labelStatus.Text = statusText;
                // The bottom image takes precedence over the top one; the margin adds ten units on
                // the third side parameter.
                var image = (statusImageBottom ?? statusImageTop).AddMargin(0, 0, 10, 0);
                labelStatus.Appearance.Image = image;
                // The image size falls back to 0×0 when no image results.
                labelStatus.ImageSize = image?.Size ?? new Size(0, 0);
                labelStatus.Visible = true;
            }
        }

        private void OnBtnCancelClick(object sender, EventArgs e)
        {
            cancelAction?.Invoke();
        }

        /// <summary>
        /// Disposes the designer container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify 
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseGuiAuthDataProvider));
            var appearance1 = new Infragistics.Win.Appearance();
            login = new Panel();
            btnCancel = new UltraButton();
            btnOK = new UltraButton();
            applicationLoginTagUserControl = new ApplicationLoginTagUserControl();
            labelStatus = new UltraLabel();
            login.SuspendLayout();
            SuspendLayout();
            // 
            // login
            // 
            login.BackColor = System.Drawing.Color.Transparent;
            login.Controls.Add(btnCancel);
            login.Controls.Add(btnOK);
            resources.ApplyResources(login, "login");
            login.Name = "login";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.Click += OnBtnCancelClick;
            // 
            // btnOK
            // 
            // No DialogResult of its own: HandleOkPressed's result closes the dialog or keeps it open (under Mono a
            // button's DialogResult closes a modal form before its Click handler runs).
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.Name = "btnOK";
            btnOK.Click += OnOkButtonClick;
            // 
            // applicationLoginTagUserControl
            // 
            applicationLoginTagUserControl.ApplicationName = null;
            applicationLoginTagUserControl.ApplicationType = AuthApplicationType.OperatorClient;
            applicationLoginTagUserControl.BackColor = System.Drawing.Color.Transparent;
            applicationLoginTagUserControl.Bitmap = null;
            resources.ApplyResources(applicationLoginTagUserControl, "applicationLoginTagUserControl");
            applicationLoginTagUserControl.Name = "applicationLoginTagUserControl";
            // 
            // appearance1
            // 
            resources.ApplyResources(appearance1, "appearance1");
            labelStatus.Appearance = appearance1;
            labelStatus.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(labelStatus, "labelStatus");
            labelStatus.Name = "labelStatus";
            // 
            // BaseGuiAuthDataProvider
            // 
            AcceptButton = btnOK;
            AutoScaleMode = AutoScaleMode.Inherit;
            CancelButton = btnCancel;
            resources.ApplyResources(this, "$this");
            Controls.Add(labelStatus);
            Controls.Add(login);
            Controls.Add(applicationLoginTagUserControl);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "BaseGuiAuthDataProvider";
            ShowInTaskbar = true;
            login.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
