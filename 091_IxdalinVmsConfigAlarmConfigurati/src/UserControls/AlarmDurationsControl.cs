/*
 * Edits the pre-alarm and post-alarm durations of an alarm setting item, using time-of-day pickers
 * that count seconds from a fixed base date. InitializeControl stores the item, sets which
 * controls are enabled from its cameras, and loads both durations into the pickers.
 * ValidateSettings writes the override choice and the rounded, clamped durations back to the item.
 * The value-changed handlers warn when a picker goes past the maximum and put back the value
 * stored in the item.
 */
using System;
using System.Drawing;
using Ixdalin.HostApplication.GuiHost;
using System.Windows.Forms;
using log4net;
using objRepo = ObjectRepository;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;

namespace Ixdalin.Vms.Config.AlarmConfiguration.UserControls
{
    public class AlarmDurationsControl : UserControl, IOptionsControl
    {
        private objRepo.Packages.EventsAndAlarms.AlarmSettingItem alarmSettings;
        /// <summary>
        /// Largest duration in seconds that Duration returns (3 hours); anything longer is clamped
        /// to this.
        /// </summary>
        private const int MaxDuration = 10800;
        /// <summary>
        /// Base date: a picker value minus this gives the duration, so 00:00:00 means zero seconds.
        /// Both pickers are held between this and one day later.
        /// </summary>
        private static readonly DateTime MinTime = new DateTime(2010, 1, 1);
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
        private RadioButton rbOverrideSettings;
        private RadioButton rbUseProfileSettings;
        private DateTimePicker dtpPostalarmDuration;
        private DateTimePicker dtpPrealarmDuration;

        public AlarmDurationsControl()
        {
            InitializeComponent();
            // Overrides the designer's Time format with a 24-hour HH:mm:ss display, so the picker
            // reads as hours, minutes and seconds of duration.
            dtpPrealarmDuration.Format = DateTimePickerFormat.Custom;
            dtpPrealarmDuration.CustomFormat = "HH:mm:ss";
            dtpPrealarmDuration.MinDate = MinTime;
            dtpPrealarmDuration.MaxDate = MinTime.AddDays(1);

            dtpPostalarmDuration.Format = DateTimePickerFormat.Custom;
            dtpPostalarmDuration.CustomFormat = "HH:mm:ss";
            dtpPostalarmDuration.MinDate = MinTime;
            dtpPostalarmDuration.MaxDate = MinTime.AddDays(1);
        }

        public void InitializeControl(objRepo.Packages.EventsAndAlarms.AlarmSettingItem alarmSettingItem, IAlarmOptionsDataProvider alarmOptionsDataProvider)
        {
            // Must be set before the pickers' values are assigned below, because those assignments
            // raise the value-changed handlers, which read alarmSettings.
            alarmSettings = alarmSettingItem;

            EnableControls();
            // Seconds become a picker value, e.g. 90 gives 2010-01-01 00:01:30, shown as 00:01:30.
            dtpPrealarmDuration.Value = MinTime.AddSeconds(alarmSettings.PrealarmDuration);
            dtpPostalarmDuration.Value = MinTime.AddSeconds(alarmSettings.PostalarmDuration);
        }


        private void EnableControls()
        {
            bool IsEdDriverConnected = false;
            // The group is enabled only if at least one camera both records and has dual recording
            // Active; the loop stops at the first such camera.
            foreach (var camera in alarmSettings.AlarmCameraSettings)
            {
                if (camera.Recording && camera.Camera.EnabledDualRecording == Ixdalin.Cctv.DeviceApi.DualRecordingEnum.Active)
                {
                    IsEdDriverConnected = true;
                    break;
                }
            }

            if (!IsEdDriverConnected)
            {
                groupBox1.Enabled = false;
            }
            else
            {
                groupBox1.Enabled = true;
            }
            // Override is selected only when the group is enabled and the item overrides; in every
            // other case profile settings are selected and the pickers are disabled. Setting
            // Checked also raises RadioButtonCheckChanged.
            if (IsEdDriverConnected && alarmSettings.OverrideDurationSettings)
            {
                rbOverrideSettings.Checked = true;
                dtpPostalarmDuration.Enabled = true;
                dtpPrealarmDuration.Enabled = true;
            }
            else
            {
                rbUseProfileSettings.Checked = true;
                dtpPostalarmDuration.Enabled = false;
                dtpPrealarmDuration.Enabled = false;
            }
        }

        public bool ValidateSettings()
        {
            // Always succeeds, because Duration clamps out-of-range values instead of rejecting
            // them.
            UpdateRepository();
            return true;
        }

        public void UpdateState()
        {
            EnableControls();
        }

        private void UpdateRepository()
        {
            // Before InitializeControl there is no item, so nothing is written.
            if (null == alarmSettings)
            {
                return;
            }
            if (alarmSettings.OverrideDurationSettings != rbOverrideSettings.Checked)
            {
                alarmSettings.OverrideDurationSettings =  rbOverrideSettings.Checked;
            }

            if (alarmSettings.OverrideDurationSettings != rbOverrideSettings.Checked)
            {
                alarmSettings.OverrideDurationSettings = rbOverrideSettings.Checked;
            }

            // The limit flag is discarded here; the clamped value is stored.
            alarmSettings.PrealarmDuration = Duration(dtpPrealarmDuration.Value, out _);
            alarmSettings.PostalarmDuration = Duration(dtpPostalarmDuration.Value, out _);
        }

        private static int Duration(DateTime value, out bool limitExceeded)
        {
            limitExceeded = false;
            // Adding 0.5 before truncating rounds to the nearest second. For example, 04:00:00
            // gives 14400, which is above 10800, so the method returns 10800 and sets the flag.
            // 00:00:00 gives 0 and is stored as 1, so a saved duration is never zero.
            int duration = (int)(value.Subtract(MinTime).TotalSeconds + 0.5);
            if (duration > MaxDuration)
            {
                limitExceeded = true;
                return MaxDuration;
            }
            if (duration == 0)
            {
                return 1;
            }
            
            return duration;            
        }

        /// <summary>
        /// Shared by both radio buttons: the pickers are editable only while profile settings are
        /// not selected.
        /// </summary>
        private void RadioButtonCheckChanged(object sender, EventArgs e)
        {
            if (rbUseProfileSettings.Checked)
            {
                dtpPostalarmDuration.Enabled = false;
                dtpPrealarmDuration.Enabled = false;
            }
            else
            {
                dtpPostalarmDuration.Enabled = true;
                dtpPrealarmDuration.Enabled = true;
            }
        }

        private void OnPrealarmDurationValueChanged(object sender, EventArgs e)
        {
            bool limitExceeded;
            // Only the flag is used. On overflow the picker goes back to the duration last stored
            // in the item, which ValidateSettings updates.
            Duration(dtpPrealarmDuration.Value, out limitExceeded);
            if (limitExceeded) 
            {
                // the value was changed by user, so must alert 
                GuiHost.MessageBox.ShowInformation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.DurationExceeded);  
                dtpPrealarmDuration.Value = MinTime.AddSeconds(alarmSettings.PrealarmDuration);
            }
        }

        private void OnPostalarmDurationValueChanged(object sender, EventArgs e)
        {
            bool limitExceeded;
            Duration(dtpPostalarmDuration.Value, out limitExceeded);
            if (limitExceeded)
            {
                // the value was changed by user, so must alert 
                GuiHost.MessageBox.ShowInformation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.DurationExceeded);
                dtpPostalarmDuration.Value = MinTime.AddSeconds(alarmSettings.PostalarmDuration);
            }            
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmDurationsControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dtpPostalarmDuration = new System.Windows.Forms.DateTimePicker();
            this.dtpPrealarmDuration = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rbOverrideSettings = new System.Windows.Forms.RadioButton();
            this.rbUseProfileSettings = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dtpPostalarmDuration);
            this.groupBox1.Controls.Add(this.dtpPrealarmDuration);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.rbOverrideSettings);
            this.groupBox1.Controls.Add(this.rbUseProfileSettings);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // dtpPostalarmDuration
            // 
            resources.ApplyResources(this.dtpPostalarmDuration, "dtpPostalarmDuration");
            this.dtpPostalarmDuration.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpPostalarmDuration.MaxDate = new System.DateTime(2010, 1, 2, 0, 0, 0, 0);
            this.dtpPostalarmDuration.MinDate = new System.DateTime(2010, 1, 1, 0, 0, 0, 0);
            this.dtpPostalarmDuration.Name = "dtpPostalarmDuration";
            this.dtpPostalarmDuration.ShowUpDown = true;
            this.dtpPostalarmDuration.Value = new System.DateTime(2010, 1, 1, 0, 0, 0, 0);
            this.dtpPostalarmDuration.ValueChanged += new System.EventHandler(this.OnPostalarmDurationValueChanged);
            // 
            // dtpPrealarmDuration
            // 
            resources.ApplyResources(this.dtpPrealarmDuration, "dtpPrealarmDuration");
            this.dtpPrealarmDuration.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpPrealarmDuration.MaxDate = new System.DateTime(2010, 1, 2, 0, 0, 0, 0);
            this.dtpPrealarmDuration.MinDate = new System.DateTime(2010, 1, 1, 0, 0, 0, 0);
            this.dtpPrealarmDuration.Name = "dtpPrealarmDuration";
            this.dtpPrealarmDuration.ShowUpDown = true;
            this.dtpPrealarmDuration.Value = new System.DateTime(2010, 1, 1, 0, 0, 0, 0);
            this.dtpPrealarmDuration.ValueChanged += new System.EventHandler(this.OnPrealarmDurationValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbOverrideSettings
            // 
            resources.ApplyResources(this.rbOverrideSettings, "rbOverrideSettings");
            this.rbOverrideSettings.Name = "rbOverrideSettings";
            this.rbOverrideSettings.TabStop = true;
            this.rbOverrideSettings.UseVisualStyleBackColor = true;
            this.rbOverrideSettings.CheckedChanged += new System.EventHandler(this.RadioButtonCheckChanged);
            // 
            // rbUseProfileSettings
            // 
            resources.ApplyResources(this.rbUseProfileSettings, "rbUseProfileSettings");
            this.rbUseProfileSettings.Name = "rbUseProfileSettings";
            this.rbUseProfileSettings.TabStop = true;
            this.rbUseProfileSettings.UseVisualStyleBackColor = true;
            this.rbUseProfileSettings.CheckedChanged += new System.EventHandler(this.RadioButtonCheckChanged);
            // 
            // AlarmDurationsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "AlarmDurationsControl";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
