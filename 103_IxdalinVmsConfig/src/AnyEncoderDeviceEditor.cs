/*
 * Shows a read-only property page for one AnyEncoderDataObject: its display name, network address
 * and number of cameras. The host calls OnActivate with the selected objects. It stores the first
 * one as the current encoder, relabels the tab and address label for the VSG variants, and fills
 * the text boxes. Two ValidationNotifier instances read and write that same stored object through
 * lambdas. CheckNetworkAddress is attached to the address notifier and rejects malformed or
 * duplicate addresses for the plain Any type. The other IDeviceEditor callbacks do nothing and
 * report success.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.ConfigClient;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoC;
using ObjectRepository.Vms;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.Vms.Config
{
    public class AnyEncoderDeviceEditor : System.Windows.Forms.UserControl, IDeviceEditor
    {
        /// <summary>
        /// Current encoder, replaced on each OnActivate call and read later by the notifier lambdas
        /// and CheckNetworkAddress. It is null until the first activation, and also after an
        /// activation whose first object is not an AnyEncoderDataObject.
        /// </summary>
        ObjectRepository.Packages.Vcs.AnyEncoderDataObject anyEncoderDataObject;
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly DataChangedNotifier dataChangedNotifier;
        private readonly ValidationNotifier networkAddressValidationNotifier;
        private readonly ValidationNotifier nameValidationNotifier;
        private readonly ObjectBroker broker;
        /// <summary>
        /// Designer texts captured in the constructor, so OnActivate can restore them for the Any
        /// type after a VSG object has replaced them.
        /// </summary>
        private readonly string tabTextDefault;
        private readonly string networkAddressLabelDefault;

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPage1;
        private Infragistics.Win.Misc.UltraGroupBox capabilitiesGroupBox;
        private TextBox tbVideoInputs;
        private Label videoInputsLabel;
        private Infragistics.Win.Misc.UltraGroupBox identificationGroupBox;
        private TextBox tbNetworkAddress;
        private Label networkAddressLabel;
        private TextBox tbName;
        private Label nameLabel;

        public AnyEncoderDeviceEditor(ObjectBroker objectBroker, INetworkAddressValidator networkAddressValidator, DataChangedNotifier dataChangedNotifier)
        {
            this.broker = objectBroker;
            this.networkAddressValidator = networkAddressValidator;
            this.dataChangedNotifier = dataChangedNotifier;

            // Must run first, because every helper call and notifier below needs the
            // designer-created controls to exist.
            InitializeComponent();

            TabHelper.Init(tabControl);
            GroupBoxHelper.Init(identificationGroupBox, true);
            GroupBoxHelper.Init(capabilitiesGroupBox, true);

            // Blocks the device tree's forbidden characters in the name box and attaches that
            // provider's message to the rejection.
            TextBoxHelper.SetInvalidCharacters(
                tbName,
                DeviceTreeValidationProvider.ForbiddenCharacters,
                DeviceTreeValidationProvider.ForbiddenCharactersMessage,
                AllowedCharSet.None);

            // The getter and setter lambdas read anyEncoderDataObject when they are invoked, not
            // now, so they act on whichever encoder the latest OnActivate stored.
            networkAddressValidationNotifier = new ValidationNotifier(tbNetworkAddress, this.dataChangedNotifier);
            networkAddressValidationNotifier.PropertyGetter = () => anyEncoderDataObject.NetworkAddress;
            networkAddressValidationNotifier.PropertySetter = (string s) => anyEncoderDataObject.NetworkAddress = s;
            networkAddressValidationNotifier.Validate += CheckNetworkAddress;

            // No Validate handler is attached for the name, so tbName is limited only by the
            // forbidden character set above.
            nameValidationNotifier = new ValidationNotifier(tbName, this.dataChangedNotifier);
            nameValidationNotifier.PropertyGetter = () => anyEncoderDataObject.DisplayName;
            nameValidationNotifier.PropertySetter = (string s) => anyEncoderDataObject.DisplayName = s;

            tbName.ReadOnly = true;
            tbNetworkAddress.ReadOnly = true;

            // Read after InitializeComponent, so these are the texts applied from the resources.
            tabTextDefault = tabControl.Tabs[0].Text;
            networkAddressLabelDefault = networkAddressLabel.Text;
        }

        /// <summary>
        /// Raises the <see cref="IEditor.Activate"/> event.
        /// </summary>
        /// <param name="objects">The list of input objects, which belong to the editor's context,
        /// for which the editor should show their editing status.</param>
        /// <returns>The action result state for <see cref="IPage.Activate"/>.</returns>
        public EditorActionResult OnActivate(IList objects)
        {
            // A null or empty list yields Failure and leaves the previously stored encoder in
            // place.
            if (null == objects || 0 == objects.Count)
            {
                return EditorActionResult.Failure;
            }

            // Only the first object is used. If it is some other type, the field is still
            // overwritten with null before Failure is returned.
            anyEncoderDataObject = objects[0] as AnyEncoderDataObject;

            if (null == anyEncoderDataObject)
            {
                return EditorActionResult.Failure;
            }

            var tab = tabControl.Tabs[0];

            // Any restores the designer texts, while both VSG types share the URL label but get
            // distinct tab titles. Any other enum value throws, and by then the field has already
            // been updated.
            switch (anyEncoderDataObject.AnyEncoderType)
            {
                case AnyEncoderTypeEnum.Any:
                    tab.Text = this.tabTextDefault;
                    networkAddressLabel.Text = networkAddressLabelDefault;
                    break;

                case AnyEncoderTypeEnum.AnyVsgJpeg:
                    tab.Text = Resource.AnyVsgJpegEncoderTabTitle;
                    networkAddressLabel.Text = Resource.AnyVsgEncoderUrlLabel;
                    break;

                case AnyEncoderTypeEnum.AnyVsgRtsp:
                    tab.Text = Resource.AnyVsgRtspEncoderTabTitle;
                    networkAddressLabel.Text = Resource.AnyVsgEncoderUrlLabel;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(objects));
            }

            tbName.Text = anyEncoderDataObject.DisplayName;
            tbNetworkAddress.Text = anyEncoderDataObject.NetworkAddress;
            // Shows the camera count formatted with the invariant culture, so three cameras
            // display as "3" whatever the UI culture.
            tbVideoInputs.Text = anyEncoderDataObject.Cameras.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);

            return EditorActionResult.Success;
        }

        /// <summary>
        /// Raises the <see cref="IPage.DeActivate"/> event.
        /// </summary>
        /// <returns>The action result state for <see cref="IPage.DeActivate"/>.</returns>
        public EditorActionResult OnDeActivate()
        {
            // Deactivate, accept and cancel all report success without touching the encoder or the
            // controls.
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Raises the <see cref="IPage.Accept"/> event.
        /// </summary>
        /// <returns>The action result state for <see cref="IPage.Accept"/>.</returns>
        public EditorActionResult OnAccept()
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Raises the <see cref="IPage.Cancel"/> event.
        /// </summary>
        /// <returns>The action result state for <see cref="IPage.Cancel"/>.</returns>
        public EditorActionResult OnCancel()
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// <see cref="IEditor.Editor"/>
        /// </summary>
        public Control Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the help id for this editor.
        /// </summary>
        public Guid HelpId
        {
            // A new Guid is built on every read, but always with the same value, so callers must
            // compare it by value.
            get { return new Guid("{8F59F8F4-CA28-46A5-9406-D2AF5738A22F}"); }
        }

        /// <summary>
        /// Sets the theme.
        /// </summary>
        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Returning early leaves e.Result as it was. This covers removed objects, the VSG types
        /// and an unchanged address.
        /// </summary>
        private void CheckNetworkAddress(object sender, ValidateEventArgs e)
        {
            if (broker.IsRemoved(anyEncoderDataObject))
            {
                return;
            }

            if (anyEncoderDataObject.AnyEncoderType != AnyEncoderTypeEnum.Any)
            {
                return;
            }

            // An unchanged address is accepted without consulting the validator at all.
            if (string.Equals(anyEncoderDataObject.NetworkAddress, e.Text))
            {
                return;
            }

            // A malformed address shows an error and sets Result false, but does not stop the
            // duplicate check below.
            if (!networkAddressValidator.IsValid(e.Text))
            {
                GuiHost.MessageBox.ShowError(string.Format(Resource.InvalidNetworkAddress, e.Text));
                e.Result = false;
            }

            // Because both checks always run, an address that is both malformed and already in use
            // shows two error messages.
            if (networkAddressValidator.Exist(e.Text, AddressTypes.NetworkAddress))
            {
                GuiHost.MessageBox.ShowError(string.Format(Resource.DuplicateNetworkAddress, e.Text));
                e.Result = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the designer's component container released, before the
            // base control disposes itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnyEncoderDeviceEditor));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.capabilitiesGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tbVideoInputs = new System.Windows.Forms.TextBox();
            this.videoInputsLabel = new System.Windows.Forms.Label();
            this.identificationGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tbNetworkAddress = new System.Windows.Forms.TextBox();
            this.networkAddressLabel = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.capabilitiesGroupBox)).BeginInit();
            this.capabilitiesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.identificationGroupBox)).BeginInit();
            this.identificationGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.capabilitiesGroupBox);
            this.tabPage1.Controls.Add(this.identificationGroupBox);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // capabilitiesGroupBox
            // 
            this.capabilitiesGroupBox.Controls.Add(this.tbVideoInputs);
            this.capabilitiesGroupBox.Controls.Add(this.videoInputsLabel);
            resources.ApplyResources(this.capabilitiesGroupBox, "capabilitiesGroupBox");
            this.capabilitiesGroupBox.Name = "capabilitiesGroupBox";
            // 
            // tbVideoInputs
            // 
            resources.ApplyResources(this.tbVideoInputs, "tbVideoInputs");
            this.tbVideoInputs.Name = "tbVideoInputs";
            this.tbVideoInputs.ReadOnly = true;
            // 
            // videoInputsLabel
            // 
            resources.ApplyResources(this.videoInputsLabel, "videoInputsLabel");
            this.videoInputsLabel.Name = "videoInputsLabel";
            // 
            // identificationGroupBox
            // 
            this.identificationGroupBox.Controls.Add(this.tbNetworkAddress);
            this.identificationGroupBox.Controls.Add(this.networkAddressLabel);
            this.identificationGroupBox.Controls.Add(this.tbName);
            this.identificationGroupBox.Controls.Add(this.nameLabel);
            resources.ApplyResources(this.identificationGroupBox, "identificationGroupBox");
            this.identificationGroupBox.Name = "identificationGroupBox";
            // 
            // tbNetworkAddress
            // 
            this.tbNetworkAddress.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.tbNetworkAddress, "tbNetworkAddress");
            this.tbNetworkAddress.Name = "tbNetworkAddress";
            this.tbNetworkAddress.ReadOnly = true;
            // 
            // networkAddressLabel
            // 
            resources.ApplyResources(this.networkAddressLabel, "networkAddressLabel");
            this.networkAddressLabel.Name = "networkAddressLabel";
            // 
            // tbName
            // 
            this.tbName.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.tbName.ReadOnly = true;
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.tabPage1;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // AnyEncoderDeviceEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "AnyEncoderDeviceEditor";
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.capabilitiesGroupBox)).EndInit();
            this.capabilitiesGroupBox.ResumeLayout(false);
            this.capabilitiesGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.identificationGroupBox)).EndInit();
            this.identificationGroupBox.ResumeLayout(false);
            this.identificationGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
