/*
 * A modal dialog that collects a decoder's network address and type. The combo box holds an
 * auto-detect entry, present only when a capabilities reader was supplied, plus every known
 * decoder type except the unknown one. On Add, the address and the selection are checked. With
 * auto-detect, the device's capabilities are read over the default protocol and passed to the
 * caller's validity check. NetworkAddress is set and the dialog closes with OK only when every
 * check passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.HostApplication;
using GuiHost = Ixdalin.HostApplication.GuiHost;
using Ixdalin.Net;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Config
{
    public class AddDecoder : Form
    {
        /// <summary>
        /// Protocol for the auto-detect connection. The empty third argument is passed alongside
        /// it.
        /// </summary>
        private const string DefaultProtocol = "rcpp";

        #region Fields
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Infragistics.Win.Misc.UltraButton buttonAdd;
        private TextBox networkTextBox;
        private ComboBox decoderComboBox;
        /// <summary>
        /// Holds the same descriptors as the non-auto-detect combo entries, so that OnAddClick can
        /// match a descriptor rebuilt from a hardware id against the listed types.
        /// </summary>
        private readonly List<DeviceDescriptor> decoderTypes = new List<DeviceDescriptor>();
        private readonly ICapabilitiesReader capabilitiesReader;
        /// <summary>
        /// Caller-supplied test for the capabilities read during auto-detect. A false result shows
        /// an error and keeps the dialog open.
        /// </summary>
        private readonly Func<GenericCapabilities, bool> areDeviceCapabilitiesValid;
        private Container components = null;
        #endregion

        /// <summary>
        /// Lets the auto-detect choice and real descriptors share one list. Because the combo box
        /// is sorted, ToString decides both the displayed text and the order.
        /// </summary>
        private class ComboBoxItem
        {
            internal bool IsAutoDetect { get; set; }
            internal DeviceDescriptor DeviceDescriptor { get; set; }

            public override string ToString()
            {
                if (IsAutoDetect)
                {
                    return Resources.AutoDetect;
                }

                if (DeviceDescriptor != null)
                {
                    return DeviceDescriptor.ToString();
                }

                return string.Empty;
            }
        }

        public AddDecoder(ICapabilitiesReader capabilitiesReader, Func<GenericCapabilities, bool> areDeviceCapabilitiesValid)
        {
            this.capabilitiesReader = capabilitiesReader;
            this.areDeviceCapabilitiesValid = areDeviceCapabilitiesValid;

            InitializeComponent();

            // Needs the combo box created by InitializeComponent, so it must run after it.
            InitializeDecodersList();
        }

        public string NetworkAddress { get; private set; }

        public GenericCapabilities Capabilities { get; private set; }

        private void InitializeDecodersList()
        {
            // Sorting is switched on before items are added, so index 0 is the first entry by
            // text, not necessarily auto-detect.
            decoderComboBox.Sorted = true;
            if (capabilitiesReader != null)
            {
                decoderComboBox.Items.Add(new ComboBoxItem
                {
                    DeviceDescriptor = null,
                    IsAutoDetect = true,
                });
            }

            var decoders = VcsDeviceFactory.Instance.DecoderTypesList;
            foreach (var decoder in decoders)
            {
                if (decoder != UnknownDevice.Descriptor)
                {
                    decoderComboBox.Items.Add(new ComboBoxItem
                    {
                        DeviceDescriptor = decoder,
                        IsAutoDetect = false,
                    });
                    decoderTypes.Add(decoder);
                }
            }

            // If no reader was given and no decoder types were listed, the list is empty and
            // setting index 0 throws.
            decoderComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDecoder));
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.buttonAdd = new Infragistics.Win.Misc.UltraButton();
            this.decoderComboBox = new System.Windows.Forms.ComboBox();
            this.networkTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // ultraLabel2
            // 
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonAdd
            // 
            this.buttonAdd.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.OnAddClick);
            // 
            // decoderComboBox
            // 
            this.decoderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.decoderComboBox, "decoderComboBox");
            this.decoderComboBox.Name = "decoderComboBox";
            // 
            // networkTextBox
            // 
            resources.ApplyResources(this.networkTextBox, "networkTextBox");
            this.networkTextBox.Name = "networkTextBox";
            this.networkTextBox.TextChanged += new System.EventHandler(this.OnNetworkTextBoxTextChanged);
            // 
            // AddDecoder
            // 
            this.AcceptButton = this.buttonAdd;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.networkTextBox);
            this.Controls.Add(this.decoderComboBox);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.buttonAdd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddDecoder";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal bool IsAutoDetectSelected
        {
            get
            {
                var selectedItem = decoderComboBox.SelectedItem as ComboBoxItem;
                // False with no selection.
                return selectedItem != null && selectedItem.IsAutoDetect;
            }
        }

        /// <summary>
        /// Returns null both when nothing is selected and for the auto-detect entry, whose
        /// descriptor is null.
        /// </summary>
        internal DeviceDescriptor SelectedDeviceDescriptor
        {
            get
            {
                var selectedItem = decoderComboBox.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    return selectedItem.DeviceDescriptor;
                }
                return null;
            }
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // Rejects an address that ClassAbcIPAddress does not accept, or a selection that is
            // neither auto-detect nor a real descriptor.
            if (!ClassAbcIPAddress.IsValid(networkTextBox.Text) || (!IsAutoDetectSelected && SelectedDeviceDescriptor == null))
            {
                GuiHost.MessageBox.ShowError(Resources.AddDecoder_InvalidEntries);
                return;
            }

            if (capabilitiesReader != null && IsAutoDetectSelected)
            {
                // Capabilities is assigned before validation, so it keeps the read result even
                // when the checks below reject it.
                Capabilities = capabilitiesReader.RetrieveDeviceData(new ConnectionArg(DefaultProtocol, networkTextBox.Text, string.Empty));

                if (!areDeviceCapabilitiesValid(Capabilities))
                {
                    GuiHost.MessageBox.ShowError(Resources.DeviceCapabilitiesReadFailed);
                    return;
                }

                // When only a hardware id is available, a descriptor is built from the id, whether
                // the audio input count is above zero, and the variant. For example, two inputs
                // gives true. The device must equal one of the listed types.
                if (Capabilities.OnlyHardwareIdAvailable)
                {
                    var descriptor = new DeviceDescriptor(Capabilities.HardwareId,
                                                          Capabilities.NumberOfAudioInputs > 0,
                                                          Capabilities.VariantId);
                    var deviceSupportedByHardwareReader = decoderTypes.Find(a => a.Equals(descriptor)) != null;
                    if (!deviceSupportedByHardwareReader)
                    {
                        GuiHost.MessageBox.ShowError(Resources.DeviceCapabilitiesReadFailed);
                        return;
                    }
                }
            }
            // Reached for a manually chosen type, or for an auto-detect that passed the checks
            // above.
            NetworkAddress = networkTextBox.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnNetworkTextBoxTextChanged(object sender, EventArgs e)
        {
            var positionOfCursor = networkTextBox.SelectionStart;
            networkTextBox.Text = networkTextBox.Text.Replace(',', '.');
            networkTextBox.SelectionStart = positionOfCursor;
        }
    }


}
