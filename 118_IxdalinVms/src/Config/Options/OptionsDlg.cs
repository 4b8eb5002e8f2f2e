/*
 * A modal options dialog that loads logbook, device, system and map settings from an object broker
 * and writes the user's edits back to those settings objects. The constructor routes every map
 * view-model PropertyChanged to OnMapConfigurationViewModelChanged. OnLoad fetches the three
 * settings objects, fills the controls and then syncs the map controls once with a null property
 * name. OnOkClick copies control values back, stops early on a declined map-reset confirmation or
 * an invalid time server, and otherwise calls ApplyChanges and closes with OK. Scan mode is the
 * exception: it is written to the settings object as soon as the multicast radio changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Client.Shared.LanguageControl;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.SystemSettings;
using GuiHost = Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Config.Options {
   using Resources = Ixdalin.Vms.Config.Resources.Resources;

   /// <summary>
   /// Dialog class.
   /// </summary>
   public class OptionsDlg : Form {
      /// <summary>
      /// Nested per-user store that the language combo is initialised with; it saves and reads the
      /// "Language" value.
      /// </summary>
      private readonly LanguageSelection languageSelection;
      /// <summary>
      /// Assigned only in OnLoad, so it is null until the form loads.
      /// </summary>
      private ILog logger;
      private IContainer components;
      private UltraGroupBox deviceSettingsGroupBox;
      private UltraGroupBox configurationClientSettingsGroupBox;
      private UltraButton ok;
      private UltraButton cancel;
      /// <summary>
      /// These three settings objects are fetched in OnLoad and mutated in place by OnOkClick and
      /// OnMulticastCheckedChanged.
      /// </summary>
      private LogbookSettingsDataObject logbookSettingsDataObject;
      private SystemSettingsDataObject systemSettingsDataObject;
      private AmgGlobalSettings amgSettings;
      private Label languageSelectionLabel;
      private RadioButton broadcast;
      private RadioButton multicast;
      private LanguageComboBox languageComboBox1;
      private UltraGroupBox operatorClientSettingsGroupbox;
      private RadioButton rbAdvancedStateDisplayEnabledAlarm;
      private RadioButton rbAdvancedStateDisplayEnabled;
      private RadioButton rbAdvancedStateDisplayDisabled;
      private Label decodersUseAnyStreamLabel;
      private UltraCheckEditor decodersUseAnyStream;
      private Label automaticLogoffLabel;
      private Label logoffMinutesLabel;
      private NumericUpDown nuInactivityTime;
      private CheckBox cbEnforceAutoLogout;
      private Label scanOptionsLabel;
      private Label monitorGroupLabel;
      private Label advancedStateDisplayLabel;
      private UltraTextEditor timeServerForEncoderTextBox;
      private Label timeServerForEncoderLabel;
      private UltraCheckEditor cbEnableMultipleLogonOfOperators;
      private Label label1;
      private Label label3;
      private UltraGroupBox logbookConfigurationGroupBox;
      private UltraLabel logbookConfigDescriptionLabel;
      private Label logbookEntriesDaysLabel;
      private NumericUpDown logbookRetentionTimeInDays;
      private CheckBox logbookAutoDeleteEntriesOlderThanRetentionTime;
      private UltraTextEditor logbookConfigConnectionTextField;
      private Label maximumAgeOfEntriesLabel;
      private Label logbookConfigLabel;
      private UltraGroupBox mapConfigurationGroupBox;
      private UltraTextEditor apiKeyTextEditor;
      private UltraButton testApiKeyButton;
      private ComboBox mapTypeComboBox;
      private readonly IObjectBroker broker;
      private UltraLabel apiKeyLabel;
      private UltraLabel mapTypeLabel;
      private UltraLabel apiTestResultLabel;
      private UltraToolTipManager toolTipManager;
      private readonly MapConfigurationViewModel mapConfigurationViewModel;
      private UltraCheckEditor cbEnableMapBasedAssistant;
      private UltraLabel lblOnlineHereMapMessage;
      private UltraCheckEditor cbShowApiKey;
      private UltraLabel lblMapBasedAssistant;

      #region Constructor, Dispose
      /// <summary>
      /// Constructor.
      /// </summary>
      public OptionsDlg(IObjectBroker broker, MapConfigurationViewModel mapConfigurationViewModel) {
         this.broker = broker;
         this.mapConfigurationViewModel = mapConfigurationViewModel;
         // Each PropertyChanged raised by the view model, whatever its name, is passed by name to
         // the refresh method below.
         this.mapConfigurationViewModel.PropertyChanged += (sender, args) => this.OnMapConfigurationViewModelChanged(args.PropertyName);
         this.languageSelection = new LanguageSelection();
         // Creates every control, so all following lines that touch controls must come after it.
         InitializeComponent();
         // Closing the dialog any way other than a completed OnOkClick reports Cancel.
         this.DialogResult = DialogResult.Cancel;
         this.cancel.DialogResult = DialogResult.Cancel;
         this.lblOnlineHereMapMessage.Text = Resources.OnlineHereMapMessageWarningText;
         // The checkbox caption is built at runtime as "<enable text> <feature name>.
         // (<warning>)".
         this.cbEnableMapBasedAssistant.Text = Resources.MapBasedTrackingAssistantEnableText + " " +
                                               Resources.MapBasedTrackingAssistantFeatureName + ". " + "("
                                               + Resources.MapBasedTrackingAssistantWarning + ")";

         // Must follow InitializeComponent because the combo is created there.
         this.languageComboBox1.Init(this.languageSelection);
         AreaServiceAccessor.SetArea(AreasEnum.Options, this);
         AreaServiceAccessor.SetArea(AreasEnum.NoArea, this.cancel);
         
      }

      /// <summary>
      /// A null property name refreshes all four map-related controls; OnLoad uses this for the
      /// initial sync.
      /// </summary>
      private void OnMapConfigurationViewModelChanged(string propertyName) {
         if (propertyName == null || propertyName == nameof(this.mapConfigurationViewModel.IsApiKeyRequired)) {
              this.apiKeyTextEditor.Enabled = this.mapConfigurationViewModel.IsApiKeyRequired;
         }

         if (propertyName == null || propertyName == nameof(this.mapConfigurationViewModel.IsApiTestEnabled)) {
            this.testApiKeyButton.Enabled = this.mapConfigurationViewModel.IsApiTestEnabled;
         }

         if (propertyName == null || propertyName == nameof(this.mapConfigurationViewModel.ApiTestResultMessage)) {
            // The test message is split on Environment.NewLine with empty lines dropped:
            // "Failed\r\nTimeout" gives label "Failed" and tooltip "Timeout", a one-line message
            // gives a null tooltip, and an empty message gives null for both.
            var messageSplit = this.mapConfigurationViewModel.ApiTestResultMessage.Split(
               new string[] { Environment.NewLine },
               StringSplitOptions.RemoveEmptyEntries);
            SetApiTestResultMessage(messageSplit.ElementAtOrDefault(0), messageSplit.ElementAtOrDefault(1));
         }

         if (propertyName == null || propertyName == nameof(this.mapConfigurationViewModel.SelectedMapProviderIndex)) {
            // The index must lie within the combo's item range, which is why OnLoad fills the
            // items before its null sync. A changed index raises SelectedIndexChanged, which runs
            // OnMapTypeComboBoxValueChanged and writes the index back to the view model.
            this.mapTypeComboBox.SelectedIndex = this.mapConfigurationViewModel.SelectedMapProviderIndex;
         }
      }

      private void SetApiTestResultMessage(string message, string toolTip) {
         this.apiTestResultLabel.Text = message;
         // Resetting first stops an error tooltip from an earlier test from staying on a message
         // that now has no second line.
         this.toolTipManager.ResetUltraToolTip(this.apiTestResultLabel);
         if (toolTip != null) {
            this.toolTipManager.SetUltraToolTip(
               this.apiTestResultLabel,
               new UltraToolTipInfo(toolTip, ToolTipImage.Error, null, DefaultableBoolean.True));
         }
      }

      /// <summary>
      /// OnLoad override.
      /// </summary>
      protected override void OnLoad(EventArgs e) {
         base.OnLoad(e);
         this.logger = LogManager.GetLogger(this.GetType());
         try {
            // Field assignment order matters: systemSettingsDataObject must be set before the scan
            // radios are changed below, because their handler writes to it.
            this.logbookSettingsDataObject = this.broker.GetFirst<LogbookSettingsDataObject>();
            this.amgSettings = this.broker.GetFirst<AmgGlobalSettings>();
            this.systemSettingsDataObject = this.broker.GetFirst<SystemSettingsDataObject>();

            //Logbook settings
            this.logbookConfigConnectionTextField.Text = this.logbookSettingsDataObject.ConnectionString;
            this.logbookAutoDeleteEntriesOlderThanRetentionTime.Checked = this.logbookSettingsDataObject.AutoDeleteEntriesOlderThanRetentionTime;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside 1..3650; the
            // catch below logs and rethrows it.
            this.logbookRetentionTimeInDays.Value = this.logbookSettingsDataObject.RetentionTimeInDays;
            // CheckedChanged fires only when the value changes, so the enabled state is set
            // explicitly here for the case where Checked stays false.
            this.logbookRetentionTimeInDays.Enabled = this.logbookAutoDeleteEntriesOlderThanRetentionTime.Checked;

            //AmgSettings
            this.decodersUseAnyStream.Checked = this.amgSettings.DecodersUseAnyStream;

            //SystemSettings
            this.broadcast.Checked = this.systemSettingsDataObject.ScanMode.Equals(ScanMode.Broadcast);
            this.multicast.Checked = !this.broadcast.Checked;
            // Any other mode value leaves all three radios unchecked, and OnOkClick then leaves
            // the stored mode unchanged.
            switch (this.systemSettingsDataObject.AdvancedStateDisplayMode) {
               case AdvancedStateDisplayMode.Off: {
                  this.rbAdvancedStateDisplayDisabled.Checked = true;
                  break;
               }
               case AdvancedStateDisplayMode.On: {
                  this.rbAdvancedStateDisplayEnabled.Checked = true;
                  break;
               }
               case AdvancedStateDisplayMode.OnWithAlarm: {
                  this.rbAdvancedStateDisplayEnabledAlarm.Checked = true;
                  break;
               }
            }

            this.cbEnforceAutoLogout.Checked = this.systemSettingsDataObject.AutoLogoffEnforce;
            // Must lie within 5..60 or NumericUpDown throws, which the catch below logs and
            // rethrows.
            this.nuInactivityTime.Value = this.systemSettingsDataObject.AutoLogoffInactivityTimeInMin;
            this.nuInactivityTime.Enabled = this.cbEnforceAutoLogout.Checked;
            // The setting stores "denied", so the checkbox shows its inverse.
            this.cbEnableMultipleLogonOfOperators.Checked = !this.systemSettingsDataObject.MultipleLogonOfOperatorsDenied;
            this.timeServerForEncoderTextBox.Text = this.systemSettingsDataObject.TimeServerAddressForEncoder;
            // Each map provider item is displayed by its DisplayName property.
            this.mapTypeComboBox.DisplayMember = "DisplayName";
            this.mapTypeComboBox.Items.AddRange(this.mapConfigurationViewModel.MapProviders
                                                 .Cast<object>()
                                                 .ToArray());

            // Setting Text raises TextChanged, so OnApiKeyTextChanged runs here and sets the OK
            // and test button states from the loaded key.
            this.apiKeyTextEditor.Text = this.mapConfigurationViewModel.ApiKey;
            this.testApiKeyButton.Click += async (sender, args) => await this.mapConfigurationViewModel.PerformApiTestAsync();
            this.cbEnableMapBasedAssistant.Checked = this.systemSettingsDataObject.IsMapBasedTrackingAssistantEnabled;
            // Runs after the provider items are added, so the view model's selected index is valid
            // for the combo.
            this.OnMapConfigurationViewModelChanged(null);
            if (this.systemSettingsDataObject.IsPowerViewerInstallationMode)
            {
               // Only the configuration client box stays visible in this mode.
               HideNonPowerViewerOptions();
            }
         } catch (Exception) {
            // Any load failure is logged with a fixed message and rethrown to whoever shows the
            // dialog.
            this.logger.Error("read connection string from object broker");
            throw;
         }
      }

      private void HideNonPowerViewerOptions()
      {
         UltraGroupBox[] ultraGroupBoxes =
         {
            this.logbookConfigurationGroupBox,
            this.deviceSettingsGroupBox,
            this.operatorClientSettingsGroupbox,
            this.mapConfigurationGroupBox
         };

         // The vertical gap between the first two stacked boxes is reused as the spacing removed
         // with each hidden box.
         var offset =
            this.logbookConfigurationGroupBox.Top - this.configurationClientSettingsGroupBox.Bottom;

         // The form shrinks by gap plus box height per box; with a gap of 8 and heights 100, 80,
         // 120 and 90, Height drops by 4×8+390 = 422.
         foreach (var box in ultraGroupBoxes)
         {
            box.Visible = false;
            var height = box.Bottom - box.Top;
            this.Height -= offset + height;
         }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing && this.components != null) {
            this.components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Windows Support
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.components = new Container();
         var resources = new ComponentResourceManager(typeof(OptionsDlg));
         this.deviceSettingsGroupBox = new UltraGroupBox();
         this.timeServerForEncoderTextBox = new UltraTextEditor();
         this.timeServerForEncoderLabel = new Label();
         this.monitorGroupLabel = new Label();
         this.decodersUseAnyStreamLabel = new Label();
         this.decodersUseAnyStream = new UltraCheckEditor();
         this.ok = new UltraButton();
         this.cancel = new UltraButton();
         this.configurationClientSettingsGroupBox = new UltraGroupBox();
         this.label3 = new Label();
         this.automaticLogoffLabel = new Label();
         this.logoffMinutesLabel = new Label();
         this.nuInactivityTime = new NumericUpDown();
         this.cbEnforceAutoLogout = new CheckBox();
         this.scanOptionsLabel = new Label();
         this.broadcast = new RadioButton();
         this.multicast = new RadioButton();
         this.languageSelectionLabel = new Label();
         this.operatorClientSettingsGroupbox = new UltraGroupBox();
         this.label1 = new Label();
         this.cbEnableMultipleLogonOfOperators = new UltraCheckEditor();
         this.lblMapBasedAssistant = new UltraLabel();
         this.cbEnableMapBasedAssistant = new UltraCheckEditor();
         this.advancedStateDisplayLabel = new Label();
         this.rbAdvancedStateDisplayEnabledAlarm = new RadioButton();
         this.rbAdvancedStateDisplayEnabled = new RadioButton();
         this.rbAdvancedStateDisplayDisabled = new RadioButton();
         this.logbookConfigurationGroupBox = new UltraGroupBox();
         this.maximumAgeOfEntriesLabel = new Label();
         this.logbookConfigLabel = new Label();
         this.logbookConfigDescriptionLabel = new UltraLabel();
         this.logbookEntriesDaysLabel = new Label();
         this.logbookRetentionTimeInDays = new NumericUpDown();
         this.logbookAutoDeleteEntriesOlderThanRetentionTime = new CheckBox();
         this.logbookConfigConnectionTextField = new UltraTextEditor();
         this.mapConfigurationGroupBox = new UltraGroupBox();
         this.apiTestResultLabel = new UltraLabel();
         this.cbShowApiKey = new UltraCheckEditor();
         this.apiKeyTextEditor = new UltraTextEditor();
         this.testApiKeyButton = new UltraButton();
         this.mapTypeComboBox = new ComboBox();
         this.lblOnlineHereMapMessage = new UltraLabel();
         this.apiKeyLabel = new UltraLabel();
         this.mapTypeLabel = new UltraLabel();
         this.toolTipManager = new UltraToolTipManager(this.components);
         this.languageComboBox1 = new LanguageComboBox();
         ((System.ComponentModel.ISupportInitialize)(this.deviceSettingsGroupBox)).BeginInit();
         this.deviceSettingsGroupBox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.timeServerForEncoderTextBox)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.decodersUseAnyStream)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.configurationClientSettingsGroupBox)).BeginInit();
         this.configurationClientSettingsGroupBox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.nuInactivityTime)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.operatorClientSettingsGroupbox)).BeginInit();
         this.operatorClientSettingsGroupbox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.cbEnableMultipleLogonOfOperators)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.cbEnableMapBasedAssistant)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.logbookConfigurationGroupBox)).BeginInit();
         this.logbookConfigurationGroupBox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.logbookRetentionTimeInDays)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.logbookConfigConnectionTextField)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.mapConfigurationGroupBox)).BeginInit();
         this.mapConfigurationGroupBox.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.cbShowApiKey)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.apiKeyTextEditor)).BeginInit();
         this.SuspendLayout();
         //
         // deviceSettingsGroupBox
         //
         this.deviceSettingsGroupBox.Controls.Add(this.timeServerForEncoderTextBox);
         this.deviceSettingsGroupBox.Controls.Add(this.timeServerForEncoderLabel);
         this.deviceSettingsGroupBox.Controls.Add(this.monitorGroupLabel);
         this.deviceSettingsGroupBox.Controls.Add(this.decodersUseAnyStreamLabel);
         this.deviceSettingsGroupBox.Controls.Add(this.decodersUseAnyStream);
         resources.ApplyResources(this.deviceSettingsGroupBox, "deviceSettingsGroupBox");
         this.deviceSettingsGroupBox.Name = "deviceSettingsGroupBox";
         //
         // timeServerForEncoderTextBox
         //
         resources.ApplyResources(this.timeServerForEncoderTextBox, "timeServerForEncoderTextBox");
         this.timeServerForEncoderTextBox.Name = "timeServerForEncoderTextBox";
         this.timeServerForEncoderTextBox.WordWrap = false;
         //
         // timeServerForEncoderLabel
         //
         resources.ApplyResources(this.timeServerForEncoderLabel, "timeServerForEncoderLabel");
         this.timeServerForEncoderLabel.Name = "timeServerForEncoderLabel";
         //
         // monitorGroupLabel
         //
         resources.ApplyResources(this.monitorGroupLabel, "monitorGroupLabel");
         this.monitorGroupLabel.Name = "monitorGroupLabel";
         //
         // decodersUseAnyStreamLabel
         //
         resources.ApplyResources(this.decodersUseAnyStreamLabel, "decodersUseAnyStreamLabel");
         this.decodersUseAnyStreamLabel.Name = "decodersUseAnyStreamLabel";
         //
         // decodersUseAnyStream
         //
         this.decodersUseAnyStream.BackColor = Color.Transparent;
         this.decodersUseAnyStream.BackColorInternal = Color.Transparent;
         resources.ApplyResources(this.decodersUseAnyStream, "decodersUseAnyStream");
         this.decodersUseAnyStream.Name = "decodersUseAnyStream";
         //
         // ok
         //
         resources.ApplyResources(this.ok, "ok");
         this.ok.Name = "ok";
         this.ok.UseHotTracking = DefaultableBoolean.True;
         this.ok.WrapText = false;
         this.ok.Click += this.OnOkClick;
         //
         // cancel
         //
         resources.ApplyResources(this.cancel, "cancel");
         this.cancel.DialogResult = DialogResult.Cancel;
         this.cancel.Name = "cancel";
         this.cancel.UseHotTracking = DefaultableBoolean.True;
         this.cancel.WrapText = false;
         //
         // configurationClientSettingsGroupBox
         //
         this.configurationClientSettingsGroupBox.Controls.Add(this.label3);
         this.configurationClientSettingsGroupBox.Controls.Add(this.automaticLogoffLabel);
         this.configurationClientSettingsGroupBox.Controls.Add(this.logoffMinutesLabel);
         this.configurationClientSettingsGroupBox.Controls.Add(this.nuInactivityTime);
         this.configurationClientSettingsGroupBox.Controls.Add(this.cbEnforceAutoLogout);
         this.configurationClientSettingsGroupBox.Controls.Add(this.scanOptionsLabel);
         this.configurationClientSettingsGroupBox.Controls.Add(this.broadcast);
         this.configurationClientSettingsGroupBox.Controls.Add(this.languageComboBox1);
         this.configurationClientSettingsGroupBox.Controls.Add(this.multicast);
         this.configurationClientSettingsGroupBox.Controls.Add(this.languageSelectionLabel);
         resources.ApplyResources(this.configurationClientSettingsGroupBox, "configurationClientSettingsGroupBox");
         this.configurationClientSettingsGroupBox.Name = "configurationClientSettingsGroupBox";
         //
         // label3
         //
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         //
         // automaticLogoffLabel
         //
         resources.ApplyResources(this.automaticLogoffLabel, "automaticLogoffLabel");
         this.automaticLogoffLabel.Name = "automaticLogoffLabel";
         //
         // logoffMinutesLabel
         //
         resources.ApplyResources(this.logoffMinutesLabel, "logoffMinutesLabel");
         this.logoffMinutesLabel.Name = "logoffMinutesLabel";
         //
         // nuInactivityTime
         //
         resources.ApplyResources(this.nuInactivityTime, "nuInactivityTime");
         this.nuInactivityTime.Maximum = new decimal(new[] {
            60,
            0,
            0,
            0});
         this.nuInactivityTime.Minimum = new decimal(new[] {
            5,
            0,
            0,
            0});
         this.nuInactivityTime.Name = "nuInactivityTime";
         this.nuInactivityTime.Value = new decimal(new[] {
            30,
            0,
            0,
            0});
         //
         // cbEnforceAutoLogout
         //
         resources.ApplyResources(this.cbEnforceAutoLogout, "cbEnforceAutoLogout");
         this.cbEnforceAutoLogout.Name = "cbEnforceAutoLogout";
         this.cbEnforceAutoLogout.UseVisualStyleBackColor = true;
         this.cbEnforceAutoLogout.CheckStateChanged += this.OnEnforceAutoLogoutChanged;
         //
         // scanOptionsLabel
         //
         resources.ApplyResources(this.scanOptionsLabel, "scanOptionsLabel");
         this.scanOptionsLabel.Name = "scanOptionsLabel";
         //
         // broadcast
         //
         resources.ApplyResources(this.broadcast, "broadcast");
         this.broadcast.Name = "broadcast";
         this.broadcast.TabStop = true;
         this.broadcast.UseVisualStyleBackColor = true;
         //
         // multicast
         //
         resources.ApplyResources(this.multicast, "multicast");
         this.multicast.Name = "multicast";
         this.multicast.TabStop = true;
         this.multicast.UseVisualStyleBackColor = true;
         this.multicast.CheckedChanged += this.OnMulticastCheckedChanged;
         //
         // languageSelectionLabel
         //
         resources.ApplyResources(this.languageSelectionLabel, "languageSelectionLabel");
         this.languageSelectionLabel.Name = "languageSelectionLabel";
         //
         // operatorClientSettingsGroupbox
         //
         this.operatorClientSettingsGroupbox.Controls.Add(this.label1);
         this.operatorClientSettingsGroupbox.Controls.Add(this.cbEnableMultipleLogonOfOperators);
         this.operatorClientSettingsGroupbox.Controls.Add(this.lblMapBasedAssistant);
         this.operatorClientSettingsGroupbox.Controls.Add(this.cbEnableMapBasedAssistant);
         this.operatorClientSettingsGroupbox.Controls.Add(this.advancedStateDisplayLabel);
         this.operatorClientSettingsGroupbox.Controls.Add(this.rbAdvancedStateDisplayEnabledAlarm);
         this.operatorClientSettingsGroupbox.Controls.Add(this.rbAdvancedStateDisplayEnabled);
         this.operatorClientSettingsGroupbox.Controls.Add(this.rbAdvancedStateDisplayDisabled);
         resources.ApplyResources(this.operatorClientSettingsGroupbox, "operatorClientSettingsGroupbox");
         this.operatorClientSettingsGroupbox.Name = "operatorClientSettingsGroupbox";
         //
         // label1
         //
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         //
         // cbEnableMultipleLogonOfOperators
         //
         this.cbEnableMultipleLogonOfOperators.BackColor = Color.Transparent;
         this.cbEnableMultipleLogonOfOperators.BackColorInternal = Color.Transparent;
         resources.ApplyResources(this.cbEnableMultipleLogonOfOperators, "cbEnableMultipleLogonOfOperators");
         this.cbEnableMultipleLogonOfOperators.Name = "cbEnableMultipleLogonOfOperators";
         //
         // lblMapBasedAssistant
         //
         var appearance = new Infragistics.Win.Appearance();
         resources.ApplyResources(appearance, "appearance1");
         this.lblMapBasedAssistant.Appearance = appearance;
         resources.ApplyResources(this.lblMapBasedAssistant, "lblMapBasedAssistant");
         this.lblMapBasedAssistant.Name = "lblMapBasedAssistant";
         //
         // cbEnableMapBasedAssistant
         //
         this.cbEnableMapBasedAssistant.BackColor = Color.Transparent;
         this.cbEnableMapBasedAssistant.BackColorInternal = Color.Transparent;
         resources.ApplyResources(this.cbEnableMapBasedAssistant, "cbEnableMapBasedAssistant");
         this.cbEnableMapBasedAssistant.Name = "cbEnableMapBasedAssistant";
         //
         // advancedStateDisplayLabel
         //
         resources.ApplyResources(this.advancedStateDisplayLabel, "advancedStateDisplayLabel");
         this.advancedStateDisplayLabel.Name = "advancedStateDisplayLabel";
         //
         // rbAdvancedStateDisplayEnabledAlarm
         //
         resources.ApplyResources(this.rbAdvancedStateDisplayEnabledAlarm, "rbAdvancedStateDisplayEnabledAlarm");
         this.rbAdvancedStateDisplayEnabledAlarm.Name = "rbAdvancedStateDisplayEnabledAlarm";
         this.rbAdvancedStateDisplayEnabledAlarm.TabStop = true;
         this.rbAdvancedStateDisplayEnabledAlarm.UseVisualStyleBackColor = true;
         //
         // rbAdvancedStateDisplayEnabled
         //
         resources.ApplyResources(this.rbAdvancedStateDisplayEnabled, "rbAdvancedStateDisplayEnabled");
         this.rbAdvancedStateDisplayEnabled.Name = "rbAdvancedStateDisplayEnabled";
         this.rbAdvancedStateDisplayEnabled.TabStop = true;
         this.rbAdvancedStateDisplayEnabled.UseVisualStyleBackColor = true;
         //
         // rbAdvancedStateDisplayDisabled
         //
         resources.ApplyResources(this.rbAdvancedStateDisplayDisabled, "rbAdvancedStateDisplayDisabled");
         this.rbAdvancedStateDisplayDisabled.Name = "rbAdvancedStateDisplayDisabled";
         this.rbAdvancedStateDisplayDisabled.TabStop = true;
         this.rbAdvancedStateDisplayDisabled.UseVisualStyleBackColor = true;
         //
         // logbookConfigurationGroupBox
         //
         this.logbookConfigurationGroupBox.Controls.Add(this.maximumAgeOfEntriesLabel);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookConfigLabel);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookConfigDescriptionLabel);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookEntriesDaysLabel);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookRetentionTimeInDays);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookAutoDeleteEntriesOlderThanRetentionTime);
         this.logbookConfigurationGroupBox.Controls.Add(this.logbookConfigConnectionTextField);
         resources.ApplyResources(this.logbookConfigurationGroupBox, "logbookConfigurationGroupBox");
         this.logbookConfigurationGroupBox.Name = "logbookConfigurationGroupBox";
         //
         // maximumAgeOfEntriesLabel
         //
         resources.ApplyResources(this.maximumAgeOfEntriesLabel, "maximumAgeOfEntriesLabel");
         this.maximumAgeOfEntriesLabel.Name = "maximumAgeOfEntriesLabel";
         //
         // logbookConfigLabel
         //
         resources.ApplyResources(this.logbookConfigLabel, "logbookConfigLabel");
         this.logbookConfigLabel.Name = "logbookConfigLabel";
         //
         // logbookConfigDescriptionLabel
         //
         resources.ApplyResources(this.logbookConfigDescriptionLabel, "logbookConfigDescriptionLabel");
         this.logbookConfigDescriptionLabel.Name = "logbookConfigDescriptionLabel";
         //
         // logbookEntriesDaysLabel
         //
         resources.ApplyResources(this.logbookEntriesDaysLabel, "logbookEntriesDaysLabel");
         this.logbookEntriesDaysLabel.Name = "logbookEntriesDaysLabel";
         //
         // logbookRetentionTimeInDays
         //
         resources.ApplyResources(this.logbookRetentionTimeInDays, "logbookRetentionTimeInDays");
         this.logbookRetentionTimeInDays.Maximum = new decimal(new[] {
            3650,
            0,
            0,
            0});
         this.logbookRetentionTimeInDays.Minimum = new decimal(new[] {
            1,
            0,
            0,
            0});
         this.logbookRetentionTimeInDays.Name = "logbookRetentionTimeInDays";
         this.logbookRetentionTimeInDays.Value = new decimal(new[] {
            365,
            0,
            0,
            0});
         //
         // logbookAutoDeleteEntriesOlderThanRetentionTime
         //
         resources.ApplyResources(this.logbookAutoDeleteEntriesOlderThanRetentionTime, "logbookAutoDeleteEntriesOlderThanRetentionTime");
         this.logbookAutoDeleteEntriesOlderThanRetentionTime.Name = "logbookAutoDeleteEntriesOlderThanRetentionTime";
         this.logbookAutoDeleteEntriesOlderThanRetentionTime.UseVisualStyleBackColor = true;
         this.logbookAutoDeleteEntriesOlderThanRetentionTime.CheckedChanged += this.OnLogbookAutoDeleteEntriesOlderThanRetentionTimeCheckedChanged;
         //
         // logbookConfigConnectionTextField
         //
         resources.ApplyResources(this.logbookConfigConnectionTextField, "logbookConfigConnectionTextField");
         this.logbookConfigConnectionTextField.Name = "logbookConfigConnectionTextField";
         this.logbookConfigConnectionTextField.WordWrap = false;
         //
         // mapConfigurationGroupBox
         //
         this.mapConfigurationGroupBox.Controls.Add(this.apiTestResultLabel);
         this.mapConfigurationGroupBox.Controls.Add(this.cbShowApiKey);
         this.mapConfigurationGroupBox.Controls.Add(this.apiKeyTextEditor);
         this.mapConfigurationGroupBox.Controls.Add(this.testApiKeyButton);
         this.mapConfigurationGroupBox.Controls.Add(this.mapTypeComboBox);
         this.mapConfigurationGroupBox.Controls.Add(this.lblOnlineHereMapMessage);
         this.mapConfigurationGroupBox.Controls.Add(this.apiKeyLabel);
         this.mapConfigurationGroupBox.Controls.Add(this.mapTypeLabel);
         resources.ApplyResources(this.mapConfigurationGroupBox, "mapConfigurationGroupBox");
         this.mapConfigurationGroupBox.Name = "mapConfigurationGroupBox";
         //
         // apiTestResultLabel
         //
         resources.ApplyResources(this.apiTestResultLabel, "apiTestResultLabel");
         this.apiTestResultLabel.Name = "apiTestResultLabel";
         //
         // cbShowApiKey
         //
         this.cbShowApiKey.BackColor = Color.Transparent;
         this.cbShowApiKey.BackColorInternal = Color.Transparent;
         resources.ApplyResources(this.cbShowApiKey, "cbShowApiKey");
         this.cbShowApiKey.Name = "cbShowApiKey";
         this.cbShowApiKey.CheckedChanged += this.OnShowApiKeyCheckedChanged;
         //
         // apiKeyTextEditor
         //
         resources.ApplyResources(this.apiKeyTextEditor, "apiKeyTextEditor");
         this.apiKeyTextEditor.Name = "apiKeyTextEditor";
         this.apiKeyTextEditor.PasswordChar = '*';
         this.apiKeyTextEditor.WordWrap = false;
         this.apiKeyTextEditor.TextChanged += this.OnApiKeyTextChanged;
         //
         // testApiKeyButton
         //
         resources.ApplyResources(this.testApiKeyButton, "testApiKeyButton");
         this.testApiKeyButton.Name = "testApiKeyButton";
         //
         // mapTypeComboBox
         //
         this.mapTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         this.mapTypeComboBox.FormattingEnabled = true;
         resources.ApplyResources(this.mapTypeComboBox, "mapTypeComboBox");
         this.mapTypeComboBox.Name = "mapTypeComboBox";
         this.mapTypeComboBox.SelectedIndexChanged += this.OnMapTypeComboBoxValueChanged;
         //
         // lblOnlineHereMapMessage
         //
         resources.ApplyResources(this.lblOnlineHereMapMessage, "lblOnlineHereMapMessage");
         this.lblOnlineHereMapMessage.Name = "lblOnlineHereMapMessage";
         //
         // apiKeyLabel
         //
         this.apiKeyLabel.Appearance = appearance;
         resources.ApplyResources(this.apiKeyLabel, "apiKeyLabel");
         this.apiKeyLabel.Name = "apiKeyLabel";
         //
         // mapTypeLabel
         //
         var appearance2 = new Infragistics.Win.Appearance();
         resources.ApplyResources(appearance2, "appearance2");
         this.mapTypeLabel.Appearance = appearance2;
         resources.ApplyResources(this.mapTypeLabel, "mapTypeLabel");
         this.mapTypeLabel.Name = "mapTypeLabel";
         //
         // toolTipManager
         //
         this.toolTipManager.ContainingControl = this;
         this.toolTipManager.DisplayStyle = ToolTipDisplayStyle.Standard;
         //
         // languageComboBox1
         //
         this.languageComboBox1.AutoSave = false;
         this.languageComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
         this.languageComboBox1.FormattingEnabled = true;
         resources.ApplyResources(this.languageComboBox1, "languageComboBox1");
         this.languageComboBox1.Name = "languageComboBox1";
         //
         // OptionsDlg
         //
         this.AcceptButton = this.ok;
         resources.ApplyResources(this, "$this");
         this.CancelButton = this.cancel;
         this.Controls.Add(this.mapConfigurationGroupBox);
         this.Controls.Add(this.logbookConfigurationGroupBox);
         this.Controls.Add(this.operatorClientSettingsGroupbox);
         this.Controls.Add(this.configurationClientSettingsGroupBox);
         this.Controls.Add(this.cancel);
         this.Controls.Add(this.ok);
         this.Controls.Add(this.deviceSettingsGroupBox);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "OptionsDlg";
         ((System.ComponentModel.ISupportInitialize)(this.deviceSettingsGroupBox)).EndInit();
         this.deviceSettingsGroupBox.ResumeLayout(false);
         this.deviceSettingsGroupBox.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.timeServerForEncoderTextBox)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.decodersUseAnyStream)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.configurationClientSettingsGroupBox)).EndInit();
         this.configurationClientSettingsGroupBox.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.nuInactivityTime)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.operatorClientSettingsGroupbox)).EndInit();
         this.operatorClientSettingsGroupbox.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.cbEnableMultipleLogonOfOperators)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.cbEnableMapBasedAssistant)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.logbookConfigurationGroupBox)).EndInit();
         this.logbookConfigurationGroupBox.ResumeLayout(false);
         this.logbookConfigurationGroupBox.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.logbookRetentionTimeInDays)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.logbookConfigConnectionTextField)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.mapConfigurationGroupBox)).EndInit();
         this.mapConfigurationGroupBox.ResumeLayout(false);
         this.mapConfigurationGroupBox.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.cbShowApiKey)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.apiKeyTextEditor)).EndInit();
         this.ResumeLayout(false);
      }

      #endregion

      private void OnOkClick(object sender, EventArgs e) {
         // Declining the map-reset warning returns before any setting is written.
         if (this.mapConfigurationViewModel.IsResetGeoMapDataWarning) {
            var accepted = GuiHost.MessageBox.Show(
                  Resources.MapResetConfirmationMessage,
                  Resources.MapResetConfirmationTitle,
                  MessageBoxButtons.OKCancel,
                  MessageBoxIcon.Warning);

            if (accepted != DialogResult.OK) {
               return;
            }
         }
         this.logbookSettingsDataObject.ConnectionString = this.logbookConfigConnectionTextField.Text;
         this.logbookSettingsDataObject.AutoDeleteEntriesOlderThanRetentionTime = this.logbookAutoDeleteEntriesOlderThanRetentionTime.Checked;
         this.logbookSettingsDataObject.RetentionTimeInDays = (int)this.logbookRetentionTimeInDays.Value;
         this.amgSettings.DecodersUseAnyStream = this.decodersUseAnyStream.Checked;

         // AutoSave is off for this combo, so the language choice is stored only here.
         this.languageComboBox1.SaveSelectedLanguage();
         // At most one of these three radios is checked. Each setter below runs only when the
         // value differs, so unchanged settings are never reassigned.
         if (this.rbAdvancedStateDisplayDisabled.Checked && this.systemSettingsDataObject.AdvancedStateDisplayMode != AdvancedStateDisplayMode.Off) {
            this.systemSettingsDataObject.AdvancedStateDisplayMode = AdvancedStateDisplayMode.Off;
         }

         if (this.rbAdvancedStateDisplayEnabled.Checked && this.systemSettingsDataObject.AdvancedStateDisplayMode != AdvancedStateDisplayMode.On) {
            this.systemSettingsDataObject.AdvancedStateDisplayMode = AdvancedStateDisplayMode.On;
         }

         if (this.rbAdvancedStateDisplayEnabledAlarm.Checked && this.systemSettingsDataObject.AdvancedStateDisplayMode != AdvancedStateDisplayMode.OnWithAlarm) {
            this.systemSettingsDataObject.AdvancedStateDisplayMode = AdvancedStateDisplayMode.OnWithAlarm;
         }
         if (this.systemSettingsDataObject.AutoLogoffEnforce != this.cbEnforceAutoLogout.Checked) {
            this.systemSettingsDataObject.AutoLogoffEnforce = this.cbEnforceAutoLogout.Checked;
         }
         if (this.systemSettingsDataObject.AutoLogoffInactivityTimeInMin != (int)this.nuInactivityTime.Value) {
            this.systemSettingsDataObject.AutoLogoffInactivityTimeInMin = (int)this.nuInactivityTime.Value;
         }
         if (this.systemSettingsDataObject.MultipleLogonOfOperatorsDenied != !this.cbEnableMultipleLogonOfOperators.Checked) {
            this.systemSettingsDataObject.MultipleLogonOfOperatorsDenied = !this.cbEnableMultipleLogonOfOperators.Checked;
         }

         if (this.systemSettingsDataObject.IsMapBasedTrackingAssistantEnabled != this.cbEnableMapBasedAssistant.Checked)
         {
            this.systemSettingsDataObject.IsMapBasedTrackingAssistantEnabled = this.cbEnableMapBasedAssistant.Checked;
         }

         // Only a changed address is validated. An invalid one shows an error and returns with the
         // dialog open; ApplyChanges is not called.
         if (this.systemSettingsDataObject.TimeServerAddressForEncoder != this.timeServerForEncoderTextBox.Text) {
            if (!ValidateTimeServerForEncoder(this.timeServerForEncoderTextBox.Text)) {
               GuiHost.MessageBox.ShowError(Resources.InvalidTimeServerForEncoderMessage);
               return;
            }
            this.systemSettingsDataObject.TimeServerAddressForEncoder = this.timeServerForEncoderTextBox.Text;
         }

         this.mapConfigurationViewModel.ApplyChanges();

         // Setting DialogResult on a modal form closes it.
         this.DialogResult = DialogResult.OK;
      }

      /// <summary>
      /// Only multicast has this handler, since checking broadcast also flips multicast. The value
      /// goes to the settings object at once, not on OK.
      /// </summary>
      private void OnMulticastCheckedChanged(object sender, EventArgs e) {
         this.systemSettingsDataObject.ScanMode = this.broadcast.Checked ? ScanMode.Broadcast : ScanMode.Multicast;
      }

      private void OnEnforceAutoLogoutChanged(object sender, EventArgs e) {
         this.nuInactivityTime.Enabled = this.cbEnforceAutoLogout.Checked;
      }

      private void OnLogbookAutoDeleteEntriesOlderThanRetentionTimeCheckedChanged(object sender, EventArgs e) {
         this.logbookRetentionTimeInDays.Enabled = this.logbookAutoDeleteEntriesOlderThanRetentionTime.Checked;
      }

      private static bool ValidateTimeServerForEncoder(string timeServerForEncoder) {
         // A null or empty address is accepted; anything else must pass the validator.
         return string.IsNullOrEmpty(timeServerForEncoder) || TimeServerAddressValidator.IsTimeServerAddressValid(timeServerForEncoder);
      }

      private void OnApiKeyTextChanged(object sender, EventArgs e) {
         this.mapConfigurationViewModel.ApiKey = this.apiKeyTextEditor.Text;
         // Passes true when the key is non-empty, which enables the test and OK buttons. Clearing
         // the key disables both and blanks the old test result.
         this.EnableOrDisableButtonVisibility(!string.IsNullOrEmpty(this.apiKeyTextEditor.Text));
         if (string.IsNullOrEmpty(this.apiKeyTextEditor.Text)) {
            this.apiTestResultLabel.Text = string.Empty;
         }
      }


      /// <summary>
      /// The argument is true when the key text is non-empty.
      /// </summary>
      private void EnableOrDisableButtonVisibility(bool isApiKeyEmptyOrNull) {
         this.testApiKeyButton.Enabled = isApiKeyEmptyOrNull;
         this.ok.Enabled = isApiKeyEmptyOrNull;
      }

      private void OnMapTypeComboBoxValueChanged(object sender, EventArgs e) {
         this.mapConfigurationViewModel.SelectedMapProviderIndex = this.mapTypeComboBox.SelectedIndex;
         // First sets the buttons from the key, then applies the provider rule. With index 0 and
         // an empty key, OK is disabled here and re-enabled at 788. With index 2 and an empty key,
         // OK stays disabled.
         this.EnableOrDisableButtonVisibility(!string.IsNullOrEmpty(this.apiKeyTextEditor.Text));
         // Provider index 0 needs no key, so the key editor, test button and show-key box are
         // disabled. An index of -1 counts as non-zero and enables them.
         this.EnableOrDisableApiKeyTypeSelection(this.mapTypeComboBox.SelectedIndex != 0);
         if (!this.ok.Enabled) {
            this.ok.Enabled = this.mapTypeComboBox.SelectedIndex == 0;
         }
      }

      private void EnableOrDisableApiKeyTypeSelection(bool isEnabled) {
         this.apiKeyTextEditor.Enabled = isEnabled;
         // The test button additionally needs a non-empty key.
         this.testApiKeyButton.Enabled = isEnabled && !string.IsNullOrEmpty(this.apiKeyTextEditor.Text);
         this.cbShowApiKey.Enabled = isEnabled;
      }


      private void OnShowApiKeyCheckedChanged(object sender, EventArgs e) {
         if (this.cbShowApiKey.Checked) {
            // Resets PasswordChar to the control's default so the key is shown in clear;
            // unchecking restores '*' masking.
            this.apiKeyTextEditor.ResetPasswordChar();
         }
         else {
            this.apiKeyTextEditor.PasswordChar = '*';
         }
      }

       #region Nested type: LanguageSelectionHKCU
       /// <summary>
       /// Store selected language in HKCU
       /// </summary>
      private class LanguageSelection : ISelection {
         public void SaveSelectedLanguage(string LanguageName) {
            // Stored through CurrentUser under the fixed key "Language".
            CurrentUser.Save("Language", LanguageName);
         }

         public string SetSelectedLanguage() {
            // Returns an empty string when no language has been stored.
            var languageName = CurrentUser.Read("Language", "");
            return languageName;
         }
      }
      #endregion
   }
}
