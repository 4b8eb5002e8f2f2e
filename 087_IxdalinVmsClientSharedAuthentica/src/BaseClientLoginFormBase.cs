/*
 * Provides a base for borderless login dialogs. The constructor checks the application name,
 * builds the controls, then copies the name, images and icon into fields and form properties and
 * applies host fonts and colours. Status text is held as a top part and a bottom part. Every
 * setter stores its part and calls UpdateStatus, which joins the non-empty parts into one label
 * and prefers the bottom image. On load, the stored name and image go to the tag control, and in a
 * terminal server session the login panel gets a solid colour taken from the background.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.GuiHost.GuiElements;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    public class BaseClientLoginFormBase : System.Windows.Forms.Form
    {
        protected string applicationName;
        protected string restartReason;

        protected Image backgroundImage;
        protected Image applicationImage;

        protected bool lastStatus;
        protected string statusTextTop;
        protected string statusTextBottom;
        protected Image statusImageTop;
        protected Image statusImageBottom;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Button btnOK;
        protected ApplicationLoginTagUserControl applicationLoginTagUserControl;
        protected System.Windows.Forms.Panel login;
        private Infragistics.Win.Misc.UltraLabel labelStatus;

        /// <summary>
        /// Only builds the controls and skips Init, so the name, images and fonts stay unset.
        /// </summary>
        public BaseClientLoginFormBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The name check runs before any control exists, and Init must follow InitializeComponent
        /// because it touches the controls.
        /// </summary>
        protected BaseClientLoginFormBase(string applicationName, Image backgroundImage, Image applicationImage, Icon applicationIcon)
        {
            if (string.IsNullOrEmpty(applicationName))
            {
                throw new ArgumentException("Application name must be a valid string");
            }

            InitializeComponent();

            Init(applicationName, backgroundImage, applicationImage, applicationIcon);

            // On Shown the caption is set back to the application name, so any Text change made
            // before the form appears is overwritten.
            this.Shown += this.OnFormShown;
        }

        /// <summary>
        /// Visibility is read from whether the tag control holds a name. Setting true copies the
        /// stored name, so with no stored name the property still reads false.
        /// </summary>
        public bool IsApplicationNameVisible
        {
            get
            {
                return this.applicationLoginTagUserControl.ApplicationName != null;
            }

            set
            {
                this.applicationLoginTagUserControl.ApplicationName = value ? applicationName : null;
            }
        }

        private void Init(string applName, Image bgImage, Image applImage, Icon applIcon)
        {
            // btnOK is created by InitializeComponent, so null here means the controls were not
            // built yet.
            if (this.btnOK == null)
            {
                throw new System.ApplicationException("InitializedComponent method should be called before. Internal error.");
            }

            this.applicationName = applName;
            this.backgroundImage = bgImage;
            this.applicationImage = applImage;

            this.Text = applName;
            this.Icon = applIcon;

            this.BackgroundImage = bgImage;

            this.login.Font = SettingFontForm.NormalFont;
            this.labelStatus.Font = SettingFontForm.SmallFont;

            this.btnOK.Font = SettingFontForm.NormalFont;
            this.btnCancel.Font = SettingFontForm.NormalFont;
            this.labelStatus.Appearance.ForeColor = GuiHost.Application.Appearance["LoginDialogStatusLabelForeground"];

            ApplicationModeVisualizer.VisualizeApplicationMode(this.BackgroundImage);
        }

        public string RestartReason
        {
            get
            {
                return this.restartReason;
            }

            set
            {
                this.restartReason = value;
                // Replaces the bottom text but keeps any bottom image set earlier by
                // SetBottomStatus.
                this.statusTextBottom = this.restartReason;
                this.UpdateStatus();
            }
        }

        public string CaptionText
        {
            get
            {
                return this.statusTextTop;
            }

            set
            {
                this.statusTextTop = value;
                this.UpdateStatus();
            }
        }

        public void SetBottomStatus(string statusText, Image img)
        {
            this.statusTextBottom = statusText;
            this.statusImageBottom = img;
            this.UpdateStatus();
        }

        public void SetTopStatus(string statusText, Image img)
        {
            SetTopStatusImp(statusText, img, false);
        }

        public void SetTopStatus(string statusText, Image img, bool forceUpdate)
        {
            SetTopStatusImp(statusText, img, forceUpdate);
        }

        protected void UpdateStatus()
        {
            // Null or empty parts are dropped before joining. For example, top "Connecting" with
            // bottom null gives "Connecting", and both set gives two lines.
            var statusText = string.Join(Environment.NewLine, new[] { this.statusTextTop, this.statusTextBottom }.Where(s => !string.IsNullOrEmpty(s)));
            if (string.IsNullOrEmpty(statusText))
            {
                // The previous text and image stay on the hidden label until the next visible
                // update replaces them.
                this.labelStatus.Visible = false;
                return;
            }

            this.labelStatus.Text = statusText;

            // The bottom image wins when both are set. ImageSize falls back to 0 by 0 when the
            // result is null.
            var img = ImageUtils.AddMargin(this.statusImageBottom ?? this.statusImageTop, 0, 0, 10, 0);
            this.labelStatus.Appearance.Image = img;
            this.labelStatus.ImageSize = img?.Size ?? new Size(0, 0);
            
            this.labelStatus.Visible = true;
        }

        /// <summary>
        /// The base implementation stores the values and redraws without reading forceUpdate, and
        /// overrides decide how to use it.
        /// </summary>
        protected virtual void SetTopStatusImp(string statusText, Image img, bool forceUpdate)
        {
            this.statusTextTop = statusText;
            this.statusImageTop = img;
            this.UpdateStatus();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Reapplies the stored name when visibility was switched on.
            if (IsApplicationNameVisible)
            {
                this.applicationLoginTagUserControl.ApplicationName = this.applicationName;
            }

            this.applicationLoginTagUserControl.Bitmap = this.applicationImage;
            // The cast yields null for images that are not a Bitmap, which skips the colour
            // sampling.
            var backgroundBitmap = (object) this.backgroundImage as Bitmap;

            if (SystemInformation.TerminalServerSession && backgroundBitmap != null)
            {
                // The panel's top-left position is used as pixel coordinates, so it must lie
                // inside the bitmap or GetPixel throws.
                var pixel = backgroundBitmap.GetPixel(this.login.Left, this.login.Top);
                this.login.BackColor = pixel;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This empty sealed override leaves controls unscaled when ScaleCore is called, and
        /// derived forms cannot change that.
        /// </summary>
        protected sealed override void ScaleCore(float dx, float dy)
        {
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            this.Text = this.applicationName;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseClientLoginFormBase));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.login = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.applicationLoginTagUserControl = new Ixdalin.HostApplication.GuiHost.GuiElements.ApplicationLoginTagUserControl();
            this.labelStatus = new Infragistics.Win.Misc.UltraLabel();
            this.login.SuspendLayout();
            this.SuspendLayout();
            // 
            // login
            // 
            this.login.BackColor = System.Drawing.Color.Transparent;
            this.login.Controls.Add(this.btnCancel);
            this.login.Controls.Add(this.btnOK);
            resources.ApplyResources(this.login, "login");
            this.login.Name = "login";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // No DialogResult: the derived form's click handler sets OK once the entries are accepted (Mono closes a
            // modal form as soon as OK is set, even if the handler sets None again).
            this.btnOK.Name = "btnOK";
            // 
            // applicationLoginTagUserControl
            // 
            this.applicationLoginTagUserControl.ApplicationName = null;
            this.applicationLoginTagUserControl.ApplicationType = Ixdalin.Vms.Core.AuthApplicationType.None;
            this.applicationLoginTagUserControl.BackColor = System.Drawing.Color.Transparent;
            this.applicationLoginTagUserControl.Bitmap = null;
            resources.ApplyResources(this.applicationLoginTagUserControl, "applicationLoginTagUserControl");
            this.applicationLoginTagUserControl.Name = "applicationLoginTagUserControl";
            // 
            // appearance1
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.labelStatus.Appearance = appearance1;
            this.labelStatus.BackColorInternal = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // BaseClientLoginFormBase
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.login);
            this.Controls.Add(this.applicationLoginTagUserControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BaseClientLoginFormBase";
            this.login.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
