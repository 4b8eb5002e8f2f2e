/*
 * Shows a camera's settings in a read-only panel inside a host editor. OnActivate takes the first
 * selected object and requires it to be an AnyCameraDataObject whose parent device is an
 * AnyEncoderDataObject. The encoder type then picks one of three Init methods, which fill the
 * single tab's title, the labels and the text boxes. The other editor callbacks return Success
 * without doing anything, and every text box is read-only, so nothing is written back to the
 * objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Infragistics.Win.UltraWinTabControl;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config
{
    public class AnyCameraDeviceEditor : UserControl, IDeviceEditor
    {
        public AnyCameraDeviceEditor()
        {
            // This must run before the helper calls below, because it creates the tab control and
            // group boxes they receive.
            InitializeComponent();

            TabHelper.Init(tabControl);
            GroupBoxHelper.Init(identificationGroupBox);
            GroupBoxHelper.Init(capabilitiesGroupBox);
            GroupBoxHelper.Init(vsgCapabilitiesGroupBox);
        }

        public EditorActionResult OnActivate(IList objects)
        {
            // A null or empty selection gives Failure rather than an exception; when several
            // objects are passed, only the first is shown.
            if (objects == null || objects.Count == 0)
            {
                return EditorActionResult.Failure;
            }

            AnyCameraDataObject anyCamera = objects[0] as AnyCameraDataObject;
            if (anyCamera == null)
            {
                return EditorActionResult.Failure;
            }

            // A camera with no encoder parent, or a different kind of parent, also gives Failure.
            AnyEncoderDataObject anyEncoderDataObject = anyCamera.ParentDevice as AnyEncoderDataObject;
            if (anyEncoderDataObject == null)
            {
                return EditorActionResult.Failure;
            }

            // This is the only tab built in InitializeComponent; each Init method retitles it.
            UltraTab tab = tabControl.Tabs[0];

            // Encoder types not listed here throw instead of returning Failure, so a new type
            // needs its own case.
            switch (anyEncoderDataObject.AnyEncoderType)
            {
                case AnyEncoderTypeEnum.Mpeg2:
                    InitMpeg2Camera(tab, anyCamera);
                    break;
                case AnyEncoderTypeEnum.VsgJpeg:
                    InitVsgJpegCamera(tab, anyCamera, anyCamera.StreamingGatewayChannel, anyEncoderDataObject);
                    break;
                case AnyEncoderTypeEnum.VsgRtsp:
                    InitVsgRtspCamera(tab, anyCamera, anyCamera.StreamingGatewayChannel, anyEncoderDataObject);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("objects");
            }

            return EditorActionResult.Success;
        }

        /// <summary>
        /// For Mpeg2 the gateway group is hidden, and the address box shows the camera URL decoded,
        /// so "a%20b" appears as "a b".
        /// </summary>
        private void InitMpeg2Camera(UltraTab tab, AnyCameraDataObject anyCamera)
        {
            tab.Text = Resource.AnyCameraTabTitle;

            vsgCapabilitiesGroupBox.Visible = false;
            nameTextBox.Text = anyCamera.DisplayName;
            networkAddressLabel.Text = Resource.AnyCameraUrlLabel;
            networkAddressTextBox.Text = DecodeUrlOnlyForReadOnlyDisplay(anyCamera.CameraUrl);
            videoInputTextBox.Text = anyCamera.VideoInputNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For a JPEG gateway encoder the address box shows the encoder's network address, and the
        /// gateway line number is formatted with the invariant culture.
        /// </summary>
        private void InitVsgJpegCamera(UltraTab tab,
                                       AnyCameraDataObject anyCamera,
                                       ObjectRepository.Packages.Nvr.StreamingGatewayChannelDataObject channel,
                                       AnyEncoderDataObject anyEncoderDataObject)
        {
            tab.Text = Resource.AnyVsgJpegEncoderTabTitle;

            vsgCapabilitiesGroupBox.Visible = true;
            nameTextBox.Text = anyCamera.DisplayName;
            networkAddressLabel.Text = Resource.AnyVsgCameraUrlLabel;
            networkAddressTextBox.Text = anyEncoderDataObject.NetworkAddress;
            assignedGatewayChannelTextBox.Text = channel.GatewayLineNumber.ToString(CultureInfo.InvariantCulture);
            videoInputTextBox.Text = anyCamera.VideoInputNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This matches InitVsgJpegCamera in every field except the tab title.
        /// </summary>
        private void InitVsgRtspCamera(UltraTab tab,
                                       AnyCameraDataObject anyCamera,
                                       ObjectRepository.Packages.Nvr.StreamingGatewayChannelDataObject channel,
                                       AnyEncoderDataObject anyEncoderDataObject)
        {
            tab.Text = Resource.AnyVsgRtspEncoderTabTitle;

            vsgCapabilitiesGroupBox.Visible = true;
            nameTextBox.Text = anyCamera.DisplayName;
            networkAddressLabel.Text = Resource.AnyVsgCameraUrlLabel;
            networkAddressTextBox.Text = anyEncoderDataObject.NetworkAddress;
            assignedGatewayChannelTextBox.Text = channel.GatewayLineNumber.ToString(CultureInfo.InvariantCulture);
            videoInputTextBox.Text = anyCamera.VideoInputNumber.ToString(CultureInfo.InvariantCulture);
        }

        public EditorActionResult OnDeActivate()
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Accept reports Success without saving, since the panel only displays values.
        /// </summary>
        public EditorActionResult OnAccept()
        {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel()
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// The host places this control itself as the editor UI.
        /// </summary>
        public Control Editor
        {
            get
            {
                return this;
            }
        }

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// A new Guid is built on each read, but it always has the same value.
        /// </summary>
        public Guid HelpId
        {
            get { return new Guid(0x2767F7A4, 0x9805, 0x404C, 0x8D, 0xA2, 0x9D, 0xF7, 0xCC, 0xA1, 0x98, 0x8C); }
        }

        /// <summary>
        /// Decoding affects only the displayed text; the camera's stored URL is left as it is.
        /// </summary>
        private static string DecodeUrlOnlyForReadOnlyDisplay(string url)
        {
            return HttpUtility.UrlDecode(url);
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
        /// Layout stays suspended until every control has been added and its resources applied,
        /// then resumes once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnyCameraDeviceEditor));
            UltraTab ultraTab1 = new UltraTab();
            tabPage1 = new UltraTabPageControl();
            vsgCapabilitiesGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            assignedGatewayChannelTextBox = new TextBox();
            assignedGatewayChannelLabel = new Label();
            capabilitiesGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            videoInputTextBox = new TextBox();
            videoInputLabel = new Label();
            identificationGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            networkAddressTextBox = new TextBox();
            networkAddressLabel = new Label();
            nameTextBox = new TextBox();
            nameLabel = new Label();
            tabControl = new UltraTabControl();
            ultraTabSharedControlsPage1 = new UltraTabSharedControlsPage();
            tabPage1.SuspendLayout();
            ((ISupportInitialize)(vsgCapabilitiesGroupBox)).BeginInit();
            vsgCapabilitiesGroupBox.SuspendLayout();
            ((ISupportInitialize)(capabilitiesGroupBox)).BeginInit();
            capabilitiesGroupBox.SuspendLayout();
            ((ISupportInitialize)(identificationGroupBox)).BeginInit();
            identificationGroupBox.SuspendLayout();
            ((ISupportInitialize)(tabControl)).BeginInit();
            tabControl.SuspendLayout();
            SuspendLayout();
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(vsgCapabilitiesGroupBox);
            tabPage1.Controls.Add(capabilitiesGroupBox);
            tabPage1.Controls.Add(identificationGroupBox);
            resources.ApplyResources(tabPage1, "tabPage1");
            tabPage1.Name = "tabPage1";
            // 
            // vsgCapabilitiesGroupBox
            // 
            vsgCapabilitiesGroupBox.Controls.Add(assignedGatewayChannelTextBox);
            vsgCapabilitiesGroupBox.Controls.Add(assignedGatewayChannelLabel);
            resources.ApplyResources(vsgCapabilitiesGroupBox, "vsgCapabilitiesGroupBox");
            vsgCapabilitiesGroupBox.Name = "vsgCapabilitiesGroupBox";
            // 
            // assignedGatewayChannelTextBox
            // 
            resources.ApplyResources(assignedGatewayChannelTextBox, "assignedGatewayChannelTextBox");
            assignedGatewayChannelTextBox.Name = "assignedGatewayChannelTextBox";
            assignedGatewayChannelTextBox.ReadOnly = true;
            // 
            // assignedGatewayChannelLabel
            // 
            resources.ApplyResources(assignedGatewayChannelLabel, "assignedGatewayChannelLabel");
            assignedGatewayChannelLabel.Name = "assignedGatewayChannelLabel";
            // 
            // capabilitiesGroupBox
            // 
            capabilitiesGroupBox.Controls.Add(videoInputTextBox);
            capabilitiesGroupBox.Controls.Add(videoInputLabel);
            resources.ApplyResources(capabilitiesGroupBox, "capabilitiesGroupBox");
            capabilitiesGroupBox.Name = "capabilitiesGroupBox";
            // 
            // videoInputTextBox
            // 
            resources.ApplyResources(videoInputTextBox, "videoInputTextBox");
            videoInputTextBox.Name = "videoInputTextBox";
            videoInputTextBox.ReadOnly = true;
            // 
            // videoInputLabel
            // 
            resources.ApplyResources(videoInputLabel, "videoInputLabel");
            videoInputLabel.Name = "videoInputLabel";
            // 
            // identificationGroupBox
            // 
            identificationGroupBox.Controls.Add(networkAddressTextBox);
            identificationGroupBox.Controls.Add(networkAddressLabel);
            identificationGroupBox.Controls.Add(nameTextBox);
            identificationGroupBox.Controls.Add(nameLabel);
            resources.ApplyResources(identificationGroupBox, "identificationGroupBox");
            identificationGroupBox.Name = "identificationGroupBox";
            // 
            // networkAddressTextBox
            // 
            networkAddressTextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(networkAddressTextBox, "networkAddressTextBox");
            networkAddressTextBox.Name = "networkAddressTextBox";
            networkAddressTextBox.ReadOnly = true;
            // 
            // networkAddressLabel
            // 
            resources.ApplyResources(networkAddressLabel, "networkAddressLabel");
            networkAddressLabel.Name = "networkAddressLabel";
            // 
            // nameTextBox
            // 
            nameTextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(nameTextBox, "nameTextBox");
            nameTextBox.Name = "nameTextBox";
            nameTextBox.ReadOnly = true;
            // 
            // nameLabel
            // 
            resources.ApplyResources(nameLabel, "nameLabel");
            nameLabel.Name = "nameLabel";
            // 
            // tabControl
            // 
            resources.ApplyResources(tabControl, "tabControl");
            tabControl.Controls.Add(ultraTabSharedControlsPage1);
            tabControl.Controls.Add(tabPage1);
            tabControl.Name = "tabControl";
            tabControl.SharedControlsPage = ultraTabSharedControlsPage1;
            ultraTab1.TabPage = tabPage1;
            tabControl.Tabs.AddRange(new UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // AnyCameraDeviceEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tabControl);
            Name = "AnyCameraDeviceEditor";
            tabPage1.ResumeLayout(false);
            ((ISupportInitialize)(vsgCapabilitiesGroupBox)).EndInit();
            vsgCapabilitiesGroupBox.ResumeLayout(false);
            vsgCapabilitiesGroupBox.PerformLayout();
            ((ISupportInitialize)(capabilitiesGroupBox)).EndInit();
            capabilitiesGroupBox.ResumeLayout(false);
            capabilitiesGroupBox.PerformLayout();
            ((ISupportInitialize)(identificationGroupBox)).EndInit();
            identificationGroupBox.ResumeLayout(false);
            identificationGroupBox.PerformLayout();
            ((ISupportInitialize)(tabControl)).EndInit();
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }

        private IContainer components;
        private UltraTabControl tabControl;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl tabPage1;
        private Infragistics.Win.Misc.UltraGroupBox capabilitiesGroupBox;
        private TextBox videoInputTextBox;
        private Label videoInputLabel;
        private Infragistics.Win.Misc.UltraGroupBox identificationGroupBox;
        /// <summary>
        /// Depending on the encoder type, this shows either the decoded camera URL or the encoder's
        /// address, with networkAddressLabel relabelled to match.
        /// </summary>
        private TextBox networkAddressTextBox;
        private Label networkAddressLabel;
        private TextBox nameTextBox;
        private Label nameLabel;
        /// <summary>
        /// Visible for both gateway encoder types and hidden for Mpeg2.
        /// </summary>
        private Infragistics.Win.Misc.UltraGroupBox vsgCapabilitiesGroupBox;
        private TextBox assignedGatewayChannelTextBox;
        private Label assignedGatewayChannelLabel;
    }
}
