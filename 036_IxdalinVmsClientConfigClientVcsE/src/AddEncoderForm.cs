/*
 * Lets the user pick an encoder type and enter its network address, then hands the choice back
 * through public results once the dialog ends with OK. The constructor fills the combo box with
 * the listed encoder types that pass an optional filter. When a capabilities reader is supplied,
 * an auto-detect entry is added as well. Choosing that entry makes the Add handler query the
 * device for its type, name and software version instead of taking them from the list. Commas
 * typed in the address box are turned into dots as the user types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Infragistics.Win.Misc;
using Ixdalin.Net;

namespace Ixdalin.Vms.Client.ConfigClient.VcsEncoder
{
    internal class AddEncoderForm : Form
    {
        private UltraLabel ultraLabel1;
        private UltraLabel ultraLabel2;
        private UltraButton buttonCancel;
        private UltraButton buttonAdd;
        /// <summary>
        /// EncoderType and NetworkAddress are set only on a successful Add, together with
        /// DisplayName, Capabilities and SoftwareVersion.
        /// </summary>
        public DeviceDescriptor EncoderType;
        public string NetworkAddress;
        private ComboBox encoderComboBox;
        private TextBox networkTextBox;
        private IDeviceEnumTranslator enumTranslator;
        private ICapabilitiesReader capabilitiesReader;

        /// <summary>
        /// Auto-detect queries the device over SecureProtocol first and falls back to
        /// DefaultProtocol.
        /// </summary>
        private const string DefaultProtocol = "rcpp";
        private const string SecureProtocol = "https";
        private Container components;
        /// <summary>
        /// Holds the descriptors offered in the combo box, so that an auto-detected descriptor can
        /// be recognised as a listed type.
        /// </summary>
        private readonly List<DeviceDescriptor> encoderTypes = new List<DeviceDescriptor>();

        public AddEncoderForm(IDeviceEnumTranslator enumTranslator, ICapabilitiesReader capabilitiesReader)
            : this(null, enumTranslator, capabilitiesReader)
        {
        }

        /// <summary>
        /// A null filter accepts every listed type, and a null capabilities reader means no
        /// auto-detect entry is shown.
        /// </summary>
        public AddEncoderForm(IDeviceDataPredicate filter, IDeviceEnumTranslator enumTranslator, ICapabilitiesReader capabilitiesReader)
        {
            this.capabilitiesReader = capabilitiesReader;
            this.enumTranslator = enumTranslator;

            // InitializeComponent creates the combo box, so it must run before the list is filled.
            this.InitializeComponent();
            this.InitializeEncodersList(filter);
        }

        public string DisplayName
        {
            get; private set;
        }

        public GenericCapabilities Capabilities
        {
            get; private set;
        }

        public Version SoftwareVersion
        {
            get; private set;
        }

        private void InitializeEncodersList(IDeviceDataPredicate filter)
        {
            this.encoderComboBox.Sorted = true;
            this.encoderComboBox.Items.Clear();

            // The auto-detect entry carries no descriptor and shows the AutoDetect resource text.
            if (this.capabilitiesReader != null)
            {
                this.encoderComboBox.Items.Add(new ComboBoxItem());
            }

            foreach (DeviceDescriptor device in VcsDeviceFactory.Instance.ListedEncoderTypesList)
            {
                if (device == UnknownDevice.Descriptor)
                {
                    continue;
                }

                string hardwareType = this.enumTranslator.GetEnumString(device.HardwareType);
                // The filter sees only the translated hardware-type string of each device, wrapped
                // in DeviceTypeDeviceData.
                if (filter == null || filter.Accepted(new DeviceTypeDeviceData(hardwareType)))
                {
                    this.encoderComboBox.Items.Add(new ComboBoxItem(device));
                    this.encoderTypes.Add(device);
                }
            }

            // Because Sorted is true, index 0 is the first entry in text order, and at least one
            // entry must exist for this assignment to succeed.
            this.encoderComboBox.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddEncoderForm));

            this.ultraLabel1 = new UltraLabel();
            this.ultraLabel2 = new UltraLabel();
            this.buttonCancel = new UltraButton();
            this.buttonAdd = new UltraButton();
            this.encoderComboBox = new System.Windows.Forms.ComboBox();
            this.networkTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();

            // ultraLabel1
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";

            // ultraLabel2
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";

            // buttonCancel
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;

            // buttonAdd
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.buttonAdd.Click += new System.EventHandler(this.OnButtonAddClick);

            // encoderComboBox
            this.encoderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.encoderComboBox, "encoderComboBox");
            this.encoderComboBox.Name = "encoderComboBox";

            // networkTextBox
            resources.ApplyResources(this.networkTextBox, "networkTextBox");
            this.networkTextBox.Name = "networkTextBox";
            this.networkTextBox.TextChanged += new System.EventHandler(this.OnNetworkTextBoxTextChanged);

            // AddEncoderForm
            this.AcceptButton = this.buttonAdd;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.networkTextBox);
            this.Controls.Add(this.encoderComboBox);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.buttonAdd);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEncoderForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void OnButtonAddClick(object sender, EventArgs e)
        {
            // Rejects a missing selection, or any address text that ClassAbcIPAddress.IsValid does
            // not accept, before any device is contacted.
            if ((this.encoderComboBox.SelectedItem == null) || ! ClassAbcIPAddress.IsValid(this.networkTextBox.Text))
            {
                GuiHost.MessageBox.ShowError(Resource.MessageInvalidEntries);
                return;
            }

            if (this.capabilitiesReader != null && ((ComboBoxItem)this.encoderComboBox.SelectedItem).IsAutoDetect)
            {
                // A null result, or one without encoder capabilities, from the secure query
                // triggers a second attempt with the default protocol.
                var capabilities = this.capabilitiesReader.RetrieveDeviceData(new ConnectionArg(SecureProtocol, this.networkTextBox.Text, string.Empty));
                if (capabilities == null || !capabilities.HasEncoderCapabilities)
                {
                    capabilities = this.capabilitiesReader.RetrieveDeviceData(new ConnectionArg(DefaultProtocol, this.networkTextBox.Text, string.Empty));
                }

                // A device that answers but reports zero video inputs is also treated as a failed
                // read.
                if (capabilities == null || !capabilities.HasEncoderCapabilities || capabilities.NumberOfVideoInputs <= 0)
                {
                    GuiHost.MessageBox.ShowError(Resource.DeviceCapabilitiesReadFailed);
                    return;
                }

                var knownDevice = false;
                this.NetworkAddress = this.networkTextBox.Text;
                this.Capabilities = capabilities;

                // The audio flag is derived from the audio input count, so a device reporting 2
                // audio inputs yields a descriptor with audio set to true.
                this.EncoderType = new DeviceDescriptor(Capabilities.HardwareId, Capabilities.NumberOfAudioInputs > 0, Capabilities.VariantId);
                if (this.encoderTypes.Find(a => a.Equals(this.EncoderType)) != null)
                {
                    knownDevice = true;
                }
                // Incomplete capabilities are accepted only if the detected descriptor equals one
                // of the listed types, so such data can still be tied to a known model.
                if (this.Capabilities.OnlyHardwareIdAvailable || (! this.Capabilities.DoNotNeedCodecs && ! this.Capabilities.CodecsAvailable))
                {
                    if (! knownDevice)
                    {
                        GuiHost.MessageBox.ShowError(Resource.DeviceCapabilitiesReadFailed);
                        return;
                    }
                }
                // On the auto-detect path the display name comes from the device's Ctn value
                // rather than from the list text.
                this.DisplayName = Capabilities.Ctn;
            }
            else
            {
                this.NetworkAddress = this.networkTextBox.Text;
                this.EncoderType = ((ComboBoxItem)this.encoderComboBox.SelectedItem).DeviceDescriptor;
                // For a manual choice no device is contacted, so Capabilities and SoftwareVersion
                // are cleared to null.
                this.DisplayName = this.encoderComboBox.SelectedItem.ToString();
                this.Capabilities = null;
                this.SoftwareVersion = null;
            }

            // Only the auto-detect path leaves Capabilities set, so only that path takes its
            // software version from the device.
            if (Capabilities != null)
            {
                SoftwareVersion = Capabilities.SofwareVersion;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnNetworkTextBoxTextChanged(object sender, EventArgs e)
        {
            int selectionStart = this.networkTextBox.SelectionStart;
            this.networkTextBox.Text = this.networkTextBox.Text.Replace(',', '.');
            this.networkTextBox.SelectionStart = selectionStart;
        }

        /// <summary>
        /// Wraps either a listed device descriptor or, when created without arguments, the
        /// auto-detect marker whose DeviceDescriptor is null.
        /// </summary>
        internal class ComboBoxItem
        {
            private readonly DeviceDescriptor descr;

            public ComboBoxItem()
            {
                this.IsAutoDetect = true;
            }

            public ComboBoxItem(DeviceDescriptor descr)
            {
                this.descr = descr;
            }

            public bool IsAutoDetect { get; private set; }

            public override string ToString()
            {
                // The combo box shows this text, and the manual path of the Add handler uses it as
                // the display name.
                return this.IsAutoDetect ? Resource.AutoDetect : (this.descr.ToString() ?? "huhu");
            }

            public DeviceDescriptor DeviceDescriptor
            {
                get
                {
                    return this.descr;
                }
            }
        }
    }
}
