/*
 * Edits a single AllegiantEmulationDataObject kept in the object repository broker: an enable
 * checkbox, serial port settings and a model choice. OnActivate loads the first such object from
 * the broker, fills the combo boxes from it and ticks the checkbox. Ticking the checkbox creates a
 * default object and adds it to the broker when none is loaded. Unticking removes that object from
 * the broker. Each combo box handler writes its choice straight into the loaded object, so edits
 * take effect as they are made rather than on accept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTabControl;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config {
    public class AllegiantEmulationEditor : UserControl, IDeviceEditor {
        /// <summary>
        /// Object being edited, or null while emulation is off; the combo handlers dereference it
        /// without a check, so they rely on both groups being disabled whenever it is null.
        /// </summary>
        private AllegiantEmulationDataObject allegEmuDO;
        private IContainer components;
        private UltraTabControl ultraTabControl1;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl ultraTabPageControl1;
        private CheckBox enableAllegiantEmulation;
        private UltraGroupBox portSettingsGroup;
        private ComboBox baudrateSelection;
        private ComboBox portSelection;
        private Label label2;
        private Label label1;
        private ComboBox dataBitSelection;
        private Label label3;
        private ComboBox handshakeSelection;
        private ComboBox paritySelection;
        private ComboBox stopBitSelection;
        private Label label6;
        private Label label5;
        private Label label4;
        private UltraGroupBox modelSelectionGroup;
        private ComboBox modelSelection;
        private Label label12;
        /// <summary>
        /// All lookups, additions and removals go through this broker, taken from
        /// ObjectRepositoryAccess.Latest when the control is constructed.
        /// </summary>
        private ObjectBroker broker = ObjectRepositoryAccess.Latest;

        public AllegiantEmulationEditor() {
            // Controls must exist before the helpers style them and before InitComboBoxes fills
            // their item lists.
            InitializeComponent();
            TabHelper.Init(ultraTabControl1);
            GroupBoxHelper.Init(portSettingsGroup);
            GroupBoxHelper.Init(modelSelectionGroup);
            InitComboBoxes();
        }

        private void InitComboBoxes() {
            //portSelection
            portSelection.Items.Add(Port.COM_1);
            portSelection.Items.Add(Port.COM_2);
            portSelection.Items.Add(Port.COM_3);
            portSelection.Items.Add(Port.COM_4);
            portSelection.Items.Add(Port.COM_5);
            portSelection.Items.Add(Port.COM_6);
            portSelection.Items.Add(Port.COM_7);
            portSelection.Items.Add(Port.COM_8);
            portSelection.Items.Add(Port.COM_9);
            portSelection.Items.Add(Port.COM_10);
            //baudrateSelection
            baudrateSelection.Items.Add(1200);
            baudrateSelection.Items.Add(2400);
            baudrateSelection.Items.Add(4800);
            baudrateSelection.Items.Add(9600);
            baudrateSelection.Items.Add(19200);
            //dataBitSelection
            dataBitSelection.Items.Add(7);
            dataBitSelection.Items.Add(8);
            //stopBitSelection
            stopBitSelection.Items.Add(1);
            stopBitSelection.Items.Add(2);
            //paritySelection
            paritySelection.Items.Add(Parity.None);
            paritySelection.Items.Add(Parity.Odd);
            paritySelection.Items.Add(Parity.Even);
            //handshakeSelection
            handshakeSelection.Items.Add(Handshake.XonXoff);
            handshakeSelection.Items.Add(Handshake.Hardware);
            handshakeSelection.Items.Add(Handshake.HardwareXonXoff);
            //modelSelection
            modelSelection.Items.Add(AllegiantModel.LTC8100);
            modelSelection.Items.Add(AllegiantModel.LTC8200);
            modelSelection.Items.Add(AllegiantModel.LTC8300);
            modelSelection.Items.Add(AllegiantModel.LTC8500);
            modelSelection.Items.Add(AllegiantModel.LTC8600);
            modelSelection.Items.Add(AllegiantModel.LTC8800);
            modelSelection.Items.Add(AllegiantModel.LTC8900);
        }

        public Guid HelpId {
            get {
                return new Guid("{2BAD751D-94AA-4fea-93D1-A333B95C9D49}");
            }
        }

        private void enableAllegiantEmulation_CheckedChanged(object sender, EventArgs e) {
            if (enableAllegiantEmulation.Checked) {
                // A new object is made only when none is loaded, so re-ticking after OnActivate
                // has loaded one keeps the stored settings; SetComboBoxValues then shows the
                // defaults.
                if (allegEmuDO == null) {
                    CreateDeviceDataObject();
                    SetComboBoxValues();
                }
                portSettingsGroup.Enabled = true;
                modelSelectionGroup.Enabled = true;
            } else {
                if (allegEmuDO != null) {
                    // Removing the object discards its settings; ticking again starts over from
                    // the defaults in CreateDeviceDataObject.
                    broker.Remove(allegEmuDO);
                    allegEmuDO = null;
                }
                portSettingsGroup.Enabled = false;
                modelSelectionGroup.Enabled = false;
            }
        }

        /// <summary>
        /// Defaults are COM_1, 9600 baud, 8 data bits, 1 stop bit, no parity and XonXoff; Model is
        /// not set here, so it keeps the data object's own initial value. Fields are filled before
        /// the object is added to the broker.
        /// </summary>
        private void CreateDeviceDataObject() {
            allegEmuDO = new AllegiantEmulationDataObject();
            allegEmuDO.DisplayName = "Allegiant CCL Emulation";
            allegEmuDO.ComPort = (int)Port.COM_1;
            allegEmuDO.BitsPerSecond = 9600;
            allegEmuDO.DataBits = 8;
            allegEmuDO.StopBits = 1;
            allegEmuDO.Parity = Parity.None;
            allegEmuDO.HandshakeMode = Handshake.XonXoff;
            broker.Add(allegEmuDO);
        }

        private void portSelection_SelectedValueChanged(object sender, EventArgs e) {
            // Compares the stored number with the list position, e.g. choosing the third entry,
            // COM_3, stores 2.
            if (allegEmuDO.ComPort != portSelection.SelectedIndex) {
                allegEmuDO.ComPort = portSelection.SelectedIndex;
            }
        }

        private void baudrateSelection_SelectedValueChanged(object sender, EventArgs e) {
            // The equality guard skips the write when the same value is chosen again, including
            // when SetComboBoxValues echoes a value that is already stored.
            if (allegEmuDO.BitsPerSecond != (int)baudrateSelection.SelectedItem) {
                allegEmuDO.BitsPerSecond = (int)baudrateSelection.SelectedItem;
            }
        }

        private void dataBitSelection_SelectedValueChanged(object sender, EventArgs e) {
            if (allegEmuDO.DataBits != (int)dataBitSelection.SelectedItem) {
                allegEmuDO.DataBits = (int)dataBitSelection.SelectedItem;
            }
        }

        private void stopBitSelection_SelectedValueChanged(object sender, EventArgs e) {
            if (allegEmuDO.StopBits != (int)stopBitSelection.SelectedItem) {
                allegEmuDO.StopBits = (int)stopBitSelection.SelectedItem;
            }
        }

        private void paritySelection_SelectedValueChanged(object sender, EventArgs e) {
            if (allegEmuDO.Parity != (Parity)paritySelection.SelectedItem) {
                allegEmuDO.Parity = (Parity)paritySelection.SelectedItem;
            }
        }

        private void handshakeSelection_SelectedValueChanged(object sender, EventArgs e) {
            if (allegEmuDO.HandshakeMode != (Handshake)handshakeSelection.SelectedItem) {
                allegEmuDO.HandshakeMode = (Handshake)handshakeSelection.SelectedItem;
            }
        }

        private void modelSelection_SelectedValueChanged(object sender, EventArgs e) {
            if (allegEmuDO.Model != (AllegiantModel)modelSelection.SelectedItem) {
                allegEmuDO.Model = (AllegiantModel)modelSelection.SelectedItem;
            }
        }

        /// <summary>
        /// Each assignment changes the selection and fires that box's SelectedValueChanged handler,
        /// which writes back only when the value differs from the object.
        /// </summary>
        private void SetComboBoxValues() {
            portSelection.SelectedItem = (Port)allegEmuDO.ComPort;
            baudrateSelection.SelectedItem = allegEmuDO.BitsPerSecond;
            dataBitSelection.SelectedItem = allegEmuDO.DataBits;
            stopBitSelection.SelectedItem = allegEmuDO.StopBits;
            paritySelection.SelectedItem = allegEmuDO.Parity;
            handshakeSelection.SelectedItem = allegEmuDO.HandshakeMode;
            modelSelection.SelectedItem = allegEmuDO.Model;
        }

        #region IDeviceEditor Members
        public EditorActionResult OnActivate(System.Collections.IList objects) {
            // Only the first stored object is edited, even if the broker holds more than one.
            if (broker[typeof(AllegiantEmulationDataObject)].Exists()) {
                allegEmuDO = broker[typeof(AllegiantEmulationDataObject)].GetFirst<AllegiantEmulationDataObject>();
                // The object and combo boxes are set before Checked becomes true, so the checkbox
                // handler finds allegEmuDO non-null and creates nothing.
                SetComboBoxValues();
                enableAllegiantEmulation.Checked = true;
                portSettingsGroup.Enabled = true;
                modelSelectionGroup.Enabled = true;
            } else {
                // Cleared before unticking, so the checkbox handler finds null and removes nothing
                // from the broker.
                allegEmuDO = null;
                portSettingsGroup.Enabled = false;
                modelSelectionGroup.Enabled = false;
                enableAllegiantEmulation.Checked = false;
            }
            return EditorActionResult.Success;
        }

        public EditorActionResult OnDeActivate() {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// Returns success without touching the broker, since the handlers have already written
        /// every change into the object.
        /// </summary>
        public EditorActionResult OnAccept() {
            return EditorActionResult.Success;
        }

        public EditorActionResult OnCancel() {
            return EditorActionResult.Success;
        }

        /// <summary>
        /// The host gets this control itself to place in its own layout.
        /// </summary>
        public Control Editor {
            get {
                return this;
            }
        }

        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance) {
            return EditorActionResult.Success;
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container only on explicit disposal, then lets the base
        /// class release the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both groups start disabled, and each combo box is wired to its handler here; adding
        /// items in InitComboBoxes does not change a selection, so no handler runs before
        /// OnActivate or the checkbox sets one.
        /// </summary>
        private void InitializeComponent() {
            UltraTab ultraTab1 = new UltraTab();
            ultraTabPageControl1 = new UltraTabPageControl();
            portSettingsGroup = new UltraGroupBox();
            handshakeSelection = new ComboBox();
            paritySelection = new ComboBox();
            stopBitSelection = new ComboBox();
            dataBitSelection = new ComboBox();
            baudrateSelection = new ComboBox();
            portSelection = new ComboBox();
            label6 = new Label();
            label5 = new Label();
            label4 = new Label();
            label3 = new Label();
            label2 = new Label();
            label1 = new Label();
            enableAllegiantEmulation = new CheckBox();
            ultraTabControl1 = new UltraTabControl();
            ultraTabSharedControlsPage1 = new UltraTabSharedControlsPage();
            modelSelectionGroup = new UltraGroupBox();
            modelSelection = new ComboBox();
            label12 = new Label();
            ultraTabPageControl1.SuspendLayout();
            ((ISupportInitialize)portSettingsGroup).BeginInit();
            portSettingsGroup.SuspendLayout();
            ((ISupportInitialize)ultraTabControl1).BeginInit();
            ultraTabControl1.SuspendLayout();
            ((ISupportInitialize)modelSelectionGroup).BeginInit();
            modelSelectionGroup.SuspendLayout();
            SuspendLayout();
            //
            // ultraTabPageControl1
            //
            ultraTabPageControl1.Controls.Add(modelSelectionGroup);
            ultraTabPageControl1.Controls.Add(portSettingsGroup);
            ultraTabPageControl1.Controls.Add(enableAllegiantEmulation);
            ultraTabPageControl1.Location = new Point(1, 23);
            ultraTabPageControl1.Name = "ultraTabPageControl1";
            ultraTabPageControl1.Size = new Size(683, 571);
            //
            // portSettingsGroup
            //
            portSettingsGroup.Controls.Add(handshakeSelection);
            portSettingsGroup.Controls.Add(paritySelection);
            portSettingsGroup.Controls.Add(stopBitSelection);
            portSettingsGroup.Controls.Add(dataBitSelection);
            portSettingsGroup.Controls.Add(baudrateSelection);
            portSettingsGroup.Controls.Add(portSelection);
            portSettingsGroup.Controls.Add(label6);
            portSettingsGroup.Controls.Add(label5);
            portSettingsGroup.Controls.Add(label4);
            portSettingsGroup.Controls.Add(label3);
            portSettingsGroup.Controls.Add(label2);
            portSettingsGroup.Controls.Add(label1);
            portSettingsGroup.Enabled = false;
            portSettingsGroup.Location = new Point(22, 61);
            portSettingsGroup.Name = "portSettingsGroup";
            portSettingsGroup.Size = new Size(321, 254);
            portSettingsGroup.TabIndex = 1;
            portSettingsGroup.Text = "Serial Port Settings";
            portSettingsGroup.ViewStyle = (GroupBoxViewStyle)4;
            //
            // handshakeSelection
            //
            handshakeSelection.FormattingEnabled = true;
            handshakeSelection.Location = new Point(132, 211);
            handshakeSelection.Name = "handshakeSelection";
            handshakeSelection.Size = new Size(148, 21);
            handshakeSelection.TabIndex = 1;
            handshakeSelection.SelectedValueChanged += new EventHandler(handshakeSelection_SelectedValueChanged);
            //
            // paritySelection
            //
            paritySelection.FormattingEnabled = true;
            paritySelection.Location = new Point(132, 176);
            paritySelection.Name = "paritySelection";
            paritySelection.Size = new Size(148, 21);
            paritySelection.TabIndex = 1;
            paritySelection.SelectedValueChanged += new EventHandler(paritySelection_SelectedValueChanged);
            //
            // stopBitSelection
            //
            stopBitSelection.FormattingEnabled = true;
            stopBitSelection.Location = new Point(132, 141);
            stopBitSelection.Name = "stopBitSelection";
            stopBitSelection.Size = new Size(148, 21);
            stopBitSelection.TabIndex = 1;
            stopBitSelection.SelectedValueChanged += new EventHandler(stopBitSelection_SelectedValueChanged);
            //
            // dataBitSelection
            //
            dataBitSelection.FormattingEnabled = true;
            dataBitSelection.Location = new Point(132, 106);
            dataBitSelection.Name = "dataBitSelection";
            dataBitSelection.Size = new Size(148, 21);
            dataBitSelection.TabIndex = 1;
            dataBitSelection.SelectedValueChanged += new EventHandler(dataBitSelection_SelectedValueChanged);
            //
            // baudrateSelection
            //
            baudrateSelection.FormattingEnabled = true;
            baudrateSelection.Location = new Point(132, 71);
            baudrateSelection.Name = "baudrateSelection";
            baudrateSelection.Size = new Size(148, 21);
            baudrateSelection.TabIndex = 1;
            baudrateSelection.SelectedValueChanged += new EventHandler(baudrateSelection_SelectedValueChanged);
            //
            // portSelection
            //
            portSelection.FormattingEnabled = true;
            portSelection.Location = new Point(132, 34);
            portSelection.Name = "portSelection";
            portSelection.Size = new Size(148, 21);
            portSelection.TabIndex = 1;
            portSelection.SelectedValueChanged += new EventHandler(portSelection_SelectedValueChanged);
            //
            // label6
            //
            label6.AutoSize = true;
            label6.BackColor = Color.Transparent;
            label6.Location = new Point(17, 214);
            label6.Name = "label6";
            label6.Size = new Size(65, 13);
            label6.TabIndex = 0;
            label6.Text = "Handshake:";
            //
            // label5
            //
            label5.AutoSize = true;
            label5.BackColor = Color.Transparent;
            label5.Location = new Point(17, 179);
            label5.Name = "label5";
            label5.Size = new Size(36, 13);
            label5.TabIndex = 0;
            label5.Text = "Parity:";
            //
            // label4
            //
            label4.AutoSize = true;
            label4.BackColor = Color.Transparent;
            label4.Location = new Point(16, 144);
            label4.Name = "label4";
            label4.Size = new Size(48, 13);
            label4.TabIndex = 0;
            label4.Text = "Stopbits:";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.BackColor = Color.Transparent;
            label3.Location = new Point(17, 109);
            label3.Name = "label3";
            label3.Size = new Size(49, 13);
            label3.TabIndex = 0;
            label3.Text = "Databits:";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.BackColor = Color.Transparent;
            label2.Location = new Point(16, 74);
            label2.Name = "label2";
            label2.Size = new Size(53, 13);
            label2.TabIndex = 0;
            label2.Text = "Baudrate:";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Location = new Point(16, 37);
            label1.Name = "label1";
            label1.Size = new Size(29, 13);
            label1.TabIndex = 0;
            label1.Text = "Port:";
            //
            // enableAllegiantEmulation
            //
            enableAllegiantEmulation.AutoSize = true;
            enableAllegiantEmulation.BackColor = Color.Transparent;
            enableAllegiantEmulation.Location = new Point(22, 28);
            enableAllegiantEmulation.Name = "enableAllegiantEmulation";
            enableAllegiantEmulation.Size = new Size(174, 17);
            enableAllegiantEmulation.TabIndex = 0;
            enableAllegiantEmulation.Text = "Enable Allegiant CCL Emulation";
            enableAllegiantEmulation.UseVisualStyleBackColor = false;
            enableAllegiantEmulation.CheckedChanged += new EventHandler(enableAllegiantEmulation_CheckedChanged);
            //
            // ultraTabControl1
            //
            ultraTabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ultraTabControl1.Controls.Add(ultraTabSharedControlsPage1);
            ultraTabControl1.Controls.Add(ultraTabPageControl1);
            ultraTabControl1.Location = new Point(12, 13);
            ultraTabControl1.Name = "ultraTabControl1";
            ultraTabControl1.SharedControlsPage = ultraTabSharedControlsPage1;
            ultraTabControl1.Size = new Size(687, 597);
            ultraTabControl1.TabIndex = 0;
            ultraTab1.TabPage = ultraTabPageControl1;
            ultraTab1.Text = "Allegiant CCL Emulation";
            ultraTabControl1.Tabs.AddRange(new UltraTab[] { ultraTab1 });
            //
            // ultraTabSharedControlsPage1
            //
            ultraTabSharedControlsPage1.Location = new Point(-10000, -10000);
            ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            ultraTabSharedControlsPage1.Size = new Size(683, 571);
            //
            // modelSelectionGroup
            //
            modelSelectionGroup.Controls.Add(modelSelection);
            modelSelectionGroup.Controls.Add(label12);
            modelSelectionGroup.Enabled = false;
            modelSelectionGroup.Location = new Point(22, 321);
            modelSelectionGroup.Name = "modelSelectionGroup";
            modelSelectionGroup.Size = new Size(321, 72);
            modelSelectionGroup.TabIndex = 2;
            modelSelectionGroup.Text = "Allegiant Model Settings";
            modelSelectionGroup.ViewStyle = (GroupBoxViewStyle)4;
            //
            // modelSelection
            //
            modelSelection.FormattingEnabled = true;
            modelSelection.Location = new Point(132, 34);
            modelSelection.Name = "modelSelection";
            modelSelection.Size = new Size(148, 21);
            modelSelection.TabIndex = 1;
            modelSelection.SelectedValueChanged += new EventHandler(modelSelection_SelectedValueChanged);
            //
            // label12
            //
            label12.AutoSize = true;
            label12.BackColor = Color.Transparent;
            label12.Location = new Point(16, 37);
            label12.Name = "label12";
            label12.Size = new Size(39, 13);
            label12.TabIndex = 0;
            label12.Text = "Model:";
            //
            // AllegiantEmulationEditor
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ultraTabControl1);
            Name = "AllegiantEmulationEditor";
            Size = new Size(712, 624);
            ultraTabPageControl1.ResumeLayout(false);
            ultraTabPageControl1.PerformLayout();
            ((ISupportInitialize)portSettingsGroup).EndInit();
            portSettingsGroup.ResumeLayout(false);
            portSettingsGroup.PerformLayout();
            ((ISupportInitialize)ultraTabControl1).EndInit();
            ultraTabControl1.ResumeLayout(false);
            ((ISupportInitialize)modelSelectionGroup).EndInit();
            modelSelectionGroup.ResumeLayout(false);
            modelSelectionGroup.PerformLayout();
            ResumeLayout(false);
        }
    }

}
